/*
 * Checks each EffectLib shader's colour output against hand-worked values by running its compiled
 * bytecode through Ps20. Pixel runs a shader at the texture centre with a sampler that always
 * returns one colour, and AssertColor compares channels within 1e-4. The RectBlur helper instead
 * runs the blur over a whole small grey image, so the tests can see how one bright pixel spreads.
 */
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
            // The sampler ignores its coordinates, so every texel the shader reads is rgba.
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
            // Brightness sits in c3 and contrast in c4; c0 to c2 stay zero.
            var constants = new float[] { 0, 0, 0, 0.2f, 0.5f };
            // Brightness is added first, then the value is scaled around 0.5 by one plus contrast.
            // For blue, (0.9 + 0.2 - 0.5) * 1.5 + 0.5 = 1.4, which is clamped to 1.
            AssertColor(new[] { 0.35f, 0.8f, 1, 1 }, Pixel("Brightness", constants, 0.2f, 0.5f, 0.9f, 1));
            // Colours are premultiplied: red 0.1 at alpha 0.5 is 0.2, then (0.2 + 0.2 - 0.5) * 1.5
            // + 0.5 = 0.35, and times alpha again gives 0.175.
            AssertColor(new[] { 0.175f, 0.325f, 0.475f, 0.5f }, Pixel("Brightness", constants, 0.1f, 0.2f, 0.3f, 0.5f));
        }

        [Theory]
        [InlineData(0f, 0f, new[] { 0.1f, 0.2f, 0.3f, 0.5f }, new[] { 0.1f, 0.2f, 0.3f, 0.5f })] // defaults
        [InlineData(0.3f, -1f, new[] { 0.1f, 0.2f, 0.3f, 0.5f }, new[] { 0.25f, 0.25f, 0.25f, 0.5f })] // flat grey
        [InlineData(0.3f, 0.5f, new[] { 0f, 0f, 0f, 0f }, new[] { 0f, 0f, 0f, 0f })] // transparent
        public void BrightnessEffect_Rules(float brightness, float contrast, float[] input, float[] expected)
        {
            // Contrast -1 makes the scale zero, so every channel becomes 0.5, which is 0.25 at
            // alpha 0.5. A fully transparent pixel stays zero whatever the settings.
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
            // 120 and -240 give the same result, so the hue angle wraps. Saturation -1 gives grey,
            // and alpha always passes through unchanged.
            AssertColor(expected, Pixel("Saturation", new[] { 0, 0, 0, hue, saturation }, input));
        }

        /// <summary>Runs RectBlur on every pixel of a grey image, sampled at the nearest texel with edges clamped.</summary>
        static float[,] RectBlur(float[,] image, params float[] constants)
        {
            var shader = Ps20.Load("RectBlur");
            int height = image.GetLength(0), width = image.GetLength(1);
            var result = new float[height, width];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    // (x + 0.5) / width is the centre of pixel x. The sampler maps a coordinate
                    // back to the texel that contains it, clamps outside coordinates to the
                    // nearest edge texel, and copies the grey value into all four channels.
                    float[] color = shader.Run((x + 0.5f) / width, (y + 0.5f) / height, constants, (u, v) =>
                        Enumerable.Repeat(image[Math.Clamp((int)MathF.Floor(v * height), 0, height - 1),
                            Math.Clamp((int)MathF.Floor(u * width), 0, width - 1)], 4).ToArray());
                    Assert.All(color, channel => Assert.Equal(color[0], channel));
                    result[y, x] = color[0];
                }
            return result;
        }

        static float[,] BrightDot()
        {
            var image = new float[5, 5];
            image[2, 2] = 1;
            return image;
        }

        [Fact]
        public void RectBlurEffect_SpreadsAPixelWithTheKernelsWeightsInsideTheRectangle()
        {
            // one pixel is 0.2 wide; the rectangle's edges fall on the centres of pixels 1 and 3
            var expected = new float[,]
            {
                { 0, 0, 0, 0, 0 },
                { 0, 1 / 16f, 2 / 16f, 1 / 16f, 0 },
                { 0, 2 / 16f, 4 / 16f, 2 / 16f, 0 },
                { 0, 1 / 16f, 2 / 16f, 1 / 16f, 0 },
                { 0, 0, 0, 0, 0 },
            };
            // The first two constants are one pixel's size, 1/5. Weights 1, 2, 1 along each axis
            // give a 3 by 3 kernel whose sixteenths sum to one, so the dot's brightness is spread
            // rather than lost.
            Assert.Equal(expected, RectBlur(BrightDot(), 0.2f, 0.2f, 0, 0.3f, 0.7f, 0.3f, 0.7f));
        }

        [Fact]
        public void RectBlurEffect_Rules()
        {
            // outside the rectangle, here the centre pixel alone, a pixel keeps its colour on every side
            var centre = new float[5, 5];
            centre[2, 2] = 4 / 16f;
            // The centre drops from 1 to 4/16, the kernel's middle weight, while its neighbours
            // stay black instead of taking 2/16 or 1/16.
            Assert.Equal(centre, RectBlur(BrightDot(), 0.2f, 0.2f, 0, 0.5f, 0.5f, 0.5f, 0.5f));

            // an even colour stays even, to the image's clamped edges
            var even = new float[3, 3];
            for (int n = 0; n < 9; n++)
                even[n / 3, n % 3] = 0.6f;
            // A pixel size of 1/3 fits the 3 by 3 image. Samples beyond its border clamp back to
            // 0.6, so every blurred pixel stays 0.6 to five decimals.
            Assert.All(RectBlur(even, 1 / 3f, 1 / 3f, 0, 0, 1, 0, 1).Cast<float>(), color => Assert.Equal(0.6f, color, 5));

            // the defaults, an empty rectangle, change nothing
            Assert.Equal(BrightDot(), RectBlur(BrightDot(), 0, 0, 0, 0, 0, 0, 0));
        }
    }
}
