/*
 * Loads one compiled pixel shader from EffectLib.dll's WPF resources and interprets it on the CPU
 * for a single pixel, so tests can check an effect's colour math without a GPU. Load finds the
 * bytecode through the library's own pack URI, and the constructor keeps it as 32-bit tokens. Run
 * seeds the texture coordinate and constant registers, walks the instructions in order, reads
 * textures through the caller's delegate and returns the colour output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Resources;
using Xunit;

namespace PelvaFen.Tests
{
    /// <summary>
    /// The smallest ps_2_0 interpreter that runs EffectLib's shaders: it reads the Direct3D 9
    /// token stream and runs the instructions they use on one pixel.
    /// </summary>
    class Ps20
    {
        static readonly Assembly effectLib = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "EffectLib.dll"));

        readonly uint[] tokens;

        /// <summary>Reads the shader from EffectLib.dll at Global.MakePackUri("ShaderBytecode/" + name + ".fx.ps").</summary>
        public static Ps20 Load(string name)
        {
            // registered as WPF registers it
            if (!UriParser.IsKnownScheme("pack"))
                UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), "pack", -1);
            Uri uri = (Uri)effectLib.GetType("PelvaFen.Global").GetMethod("MakePackUri")
                .Invoke(null, new object[] { "ShaderBytecode/" + name + ".fx.ps" });
            // The path holds the resource set's name before ";component/" and the resource key
            // after it, looked up lower-cased as WPF stores keys.
            string[] parts = uri.AbsolutePath.TrimStart('/').Split(";component/");
            using (var resources = new ResourceSet(effectLib.GetManifestResourceStream(parts[0] + ".g.resources")))
            using (var bytecode = new MemoryStream())
            {
                ((Stream)resources.GetObject(parts[1].ToLowerInvariant())).CopyTo(bytecode);
                return new Ps20(bytecode.ToArray());
            }
        }

        Ps20(byte[] bytecode)
        {
            // Four bytes per token; any trailing partial token is dropped.
            tokens = new uint[bytecode.Length / 4];
            Buffer.BlockCopy(bytecode, 0, tokens, 0, tokens.Length * 4);
            Assert.Equal(0xFFFF0200, tokens[0]); // ps_2_0
        }

        /// <summary>Runs the shader at texture coordinate (u, v) with constants[n] in cn.x; returns oC0.</summary>
        public float[] Run(float u, float v, float[] constants, Func<float, float, float[]> sample)
        {
            var registers = new Dictionary<uint, float[]>(); // by register type and number
            float[] Register(uint token)
            {
                // Keeps only the register type and number bits and drops swizzle, write-mask and
                // modifier bits, so a register named as destination and later as source maps to
                // one entry; unseen registers start at zero.
                uint key = token & 0x70001FFF;
                if (!registers.TryGetValue(key, out float[] register))
                    registers[key] = register = new float[4];
                return register;
            }
            float[] Source(uint token)
            {
                float[] register = Register(token), value = new float[4];
                for (int c = 0; c < 4; c++)
                    value[c] = ((token >> 24 & 0xF) == 1 ? -1 : 1) * register[token >> (16 + 2 * c) & 3];
                return value;
            }
            Register(0x30000000)[0] = u; // t0
            Register(0x30000000)[1] = v;
            // Only cn.x is set; the other components stay zero, and a def may overwrite the whole
            // register.
            for (uint n = 0; n < constants.Length; n++)
                Register(0x20000000 | n)[0] = constants[n];

            for (int at = 1; tokens[at] != 0xFFFF; )
            {
                uint op = tokens[at] & 0xFFFF;
                int p = at + 1;
                // Bits 24-27 give the instruction's length in tokens after itself, so at moves to
                // the next instruction before this one runs and p points at its destination.
                at = p + (int)(tokens[at] >> 24 & 0xF);
                if (op == 31) // dcl
                    continue;
                float[] dst = Register(tokens[p]);
                if (op == 81) // def
                {
                    for (int c = 0; c < 4; c++)
                        dst[c] = BitConverter.UInt32BitsToSingle(tokens[p + 1 + c]);
                    continue;
                }
                // Every operand after the destination is a source, so mad's length of 4 gives
                // three.
                var s = new float[at - p - 1][];
                for (int i = 0; i < s.Length; i++)
                    s[i] = Source(tokens[p + 1 + i]);
                // texld reads its coordinate from the first source's x and y; the sampler operand
                // is read as a source but not used.
                float[] texel = op == 66 ? sample(s[0][0], s[0][1]) : null;
                // The slack over pi lets a float-rounded pi through.
                if (op == 37 && MathF.Abs(s[0][0]) > MathF.PI * 1.0001f)
                    throw new ArgumentOutOfRangeException("sincos", s[0][0], "sincos takes -pi..pi");
                // All four channels are computed, with dp3 and sincos reading fixed channels, but
                // only the destination's write-mask bits 16-19 are stored.
                var result = new float[4];
                for (int c = 0; c < 4; c++)
                    result[c] = op switch
                    {
                        1 => s[0][c],                                                   // mov
                        2 => s[0][c] + s[1][c],                                         // add
                        4 => s[0][c] * s[1][c] + s[2][c],                               // mad
                        5 => s[0][c] * s[1][c],                                         // mul
                        6 => 1 / s[0][c],                                               // rcp
                        8 => s[0][0] * s[1][0] + s[0][1] * s[1][1] + s[0][2] * s[1][2], // dp3
                        18 => s[0][c] * (s[1][c] - s[2][c]) + s[2][c],                 // lrp
                        19 => s[0][c] - MathF.Floor(s[0][c]),                          // frc
                        37 => c == 0 ? MathF.Cos(s[0][0]) : MathF.Sin(s[0][0]),        // sincos
                        66 => texel[c],                                                 // texld
                        88 => s[0][c] >= 0 ? s[1][c] : s[2][c],                         // cmp
                        _ => throw new NotSupportedException("opcode " + op),
                    };
                // Result modifier 1 is saturate, which clamps each stored channel to 0..1.
                bool saturate = (tokens[p] >> 20 & 0xF) == 1;
                for (int c = 0; c < 4; c++)
                    if ((tokens[p] >> (16 + c) & 1) != 0)
                        dst[c] = saturate ? Math.Clamp(result[c], 0, 1) : result[c];
            }
            return Register(0x00000800); // oC0
        }
    }
}
