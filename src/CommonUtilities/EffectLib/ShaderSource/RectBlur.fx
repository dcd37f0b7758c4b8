// RectBlurEffect: inside the rectangle Left <= u <= Right, Top <= v <= Bottom (texture
// coordinates), a 3x3 Gaussian blur of pixels one InvWidth/InvHeight apart; outside, unchanged.

sampler2D Input : register(s0);
float InvWidth : register(c0);
float InvHeight : register(c1);
float Left : register(c3);
float Right : register(c4);
float Top : register(c5);
float Bottom : register(c6);

float4 main(float2 uv : TEXCOORD) : COLOR
{
    float4 color = tex2D(Input, uv);
    float2 dx = float2(InvWidth, 0);
    float2 dy = float2(0, InvHeight);
    // weights 4/16 at the centre, 2/16 at the sides, 1/16 at the corners
    float4 blur = color * 0.25
        + (tex2D(Input, uv - dx) + tex2D(Input, uv + dx) + tex2D(Input, uv - dy) + tex2D(Input, uv + dy)) * 0.125
        + (tex2D(Input, uv - dx - dy) + tex2D(Input, uv + dx + dy) + tex2D(Input, uv - dx + dy) + tex2D(Input, uv + dx - dy)) * 0.0625;
    bool inside = uv.x >= Left && uv.x <= Right && uv.y >= Top && uv.y <= Bottom;
    return inside ? blur : color;
}

// ps_2_0, translated by hand into ShaderBytecode/RectBlur.fx.ps:
//   def c2, 0.25, 0.125, 0.0625, 0
//   def c7, 1, 0, 0, 0
//   def c8, 0, 1, 0, 0
//   dcl t0.xy
//   dcl_2d s0
//   texld r0, t0, s0
//   mul r1, r0, c2.x
//   mul r2.xy, c0.x, c7
//   mul r3.xy, c1.x, c8
//   add r4.xy, r2, r3
//   add r5.xy, r2, -r3
//   add r6.xy, t0, -r2
//   add r7.xy, t0, r2
//   add r8.xy, t0, -r3
//   add r9.xy, t0, r3
//   texld r6, r6, s0
//   texld r7, r7, s0
//   texld r8, r8, s0
//   texld r9, r9, s0
//   add r6, r6, r7
//   add r6, r6, r8
//   add r6, r6, r9
//   mad r1, r6, c2.y, r1
//   add r6.xy, t0, -r4
//   add r7.xy, t0, r4
//   add r8.xy, t0, -r5
//   add r9.xy, t0, r5
//   texld r6, r6, s0
//   texld r7, r7, s0
//   texld r8, r8, s0
//   texld r9, r9, s0
//   add r6, r6, r7
//   add r6, r6, r8
//   add r6, r6, r9
//   mad r1, r6, c2.z, r1
//   add r2.x, t0.x, -c3.x
//   add r2.y, c4.x, -t0.x
//   add r2.z, t0.y, -c5.x
//   add r2.w, c6.x, -t0.y
//   cmp r1, r2.x, r1, r0
//   cmp r1, r2.y, r1, r0
//   cmp r1, r2.z, r1, r0
//   cmp r1, r2.w, r1, r0
//   mov oC0, r1
