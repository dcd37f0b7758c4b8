using System;
using System.Linq;
using Xunit;

namespace PelvaFen.Tests
{
    /// <summary>
    /// Runs each effect's bytecode, as the built EffectLib.dll embeds it, with its properties
    /// at the registers the effect's PixelShaderConstantCallback gives them (constants[n] is cn).
    /// </summary>
    public class ShaderTests
    {
        static float[] Pixel(string shader, float[] constants, params float[] rgba)
        {
            return Ps20.Load(shader).Run(0.5f, 0.5f, constants, (u, v) => rgba);
        }

        static void AssertColor(float[] expected, float[] actual)
        {
            Assert.True(expected.Zip(actual, (e, a) => Math.Abs(e - a) < 1e-4).All(near => near),
                $"expected ({string.Join(", ", expected)}), got ({string.Join(", ", actual)})");
        }

        [Fact]
        public void BrightnessEffect_AddsBrightnessThenScalesContrast()
        {
            var constants = new float[] { 0, 0, 0, 0.2f, 0.5f };
            AssertColor(new[] { 0.35f, 0.8f, 1, 1 }, Pixel("Brightness", constants, 0.2f, 0.5f, 0.9f, 1));
            AssertColor(new[] { 0.175f, 0.325f, 0.475f, 0.5f }, Pixel("Brightness", constants, 0.1f, 0.2f, 0.3f, 0.5f));
        }

        [Theory]
        [InlineData(0f, 0f, new[] { 0.1f, 0.2f, 0.3f, 0.5f }, new[] { 0.1f, 0.2f, 0.3f, 0.5f })] // defaults
        [InlineData(0.3f, -1f, new[] { 0.1f, 0.2f, 0.3f, 0.5f }, new[] { 0.25f, 0.25f, 0.25f, 0.5f })] // flat grey
        [InlineData(0.3f, 0.5f, new[] { 0f, 0f, 0f, 0f }, new[] { 0f, 0f, 0f, 0f })] // transparent
        public void BrightnessEffect_Rules(float brightness, float contrast, float[] input, float[] expected)
        {
            AssertColor(expected, Pixel("Brightness", new[] { 0, 0, 0, brightness, contrast }, input));
        }

        [Fact]
        public void BrightnessSaturationEffect_AppliesBrightnessContrastThenSaturation()
        {
            var constants = new float[] { 0, 0, 0, 0.1f, 0.2f, -0.5f };
            AssertColor(new[] { 0.78236f, 0.54236f, 0.42236f, 1 }, Pixel("BrightnessSaturation", constants, 0.8f, 0.4f, 0.2f, 1));
            AssertColor(new[] { 0.181576f, 0.241576f, 0.301576f, 0.5f }, Pixel("BrightnessSaturation", constants, 0.1f, 0.2f, 0.3f, 0.5f));
        }

        [Theory]
        [InlineData(0f, 0f, 0f, new[] { 0.1f, 0.2f, 0.3f, 0.5f }, new[] { 0.1f, 0.2f, 0.3f, 0.5f })] // defaults
        [InlineData(0.1f, 0.2f, -1f, new[] { 0.8f, 0.4f, 0.2f, 1f }, new[] { 0.58472f, 0.58472f, 0.58472f, 1f })] // grey
        public void BrightnessSaturationEffect_Rules(float brightness, float contrast, float saturation, float[] input, float[] expected)
        {
            AssertColor(expected, Pixel("BrightnessSaturation", new[] { 0, 0, 0, brightness, contrast, saturation }, input));
        }

        [Fact]
        public void SaturationEffect_TurnsHueThenScalesSaturation()
        {
            AssertColor(new[] { 0, 0.87822f, 0.27822f, 1 }, Pixel("Saturation", new float[] { 0, 0, 0, 120, 0.5f }, 0.8f, 0.4f, 0.2f, 1));
        }

        [Theory]
        [InlineData(120f, 0f, new[] { 1f, 0f, 0f, 1f }, new[] { 0f, 1f, 0f, 1f })] // red turns green
        [InlineData(-240f, 0f, new[] { 1f, 0f, 0f, 1f }, new[] { 0f, 1f, 0f, 1f })] // any angle
        [InlineData(0f, -1f, new[] { 0.8f, 0.4f, 0.2f, 1f }, new[] { 0.4706f, 0.4706f, 0.4706f, 1f })] // greyscale
        [InlineData(0f, 0f, new[] { 0.1f, 0.2f, 0.3f, 0.5f }, new[] { 0.1f, 0.2f, 0.3f, 0.5f })] // defaults
        [InlineData(60f, 0.5f, new[] { 0.4f, 0.2f, 0.1f, 0.5f }, new[] { 0.23812667f, 0.38812667f, 0f, 0.5f })] // alpha kept
        [InlineData(60f, 0.5f, new[] { 0f, 0f, 0f, 0f }, new[] { 0f, 0f, 0f, 0f })] // transparent
        public void SaturationEffect_Rules(float hue, float saturation, float[] input, float[] expected)
        {
            AssertColor(expected, Pixel("Saturation", new[] { 0, 0, 0, hue, saturation }, input));
        }
    }
}
