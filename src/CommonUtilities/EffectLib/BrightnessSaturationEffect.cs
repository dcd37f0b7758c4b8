/*
 * Exposes a brightness, contrast and saturation pixel shader as a WPF effect; unlike the other
 * effects here, it has no inverse-size constants. The input image comes in through sampler 0, and
 * Brightness, Contrast and Saturation go to constant registers c3, c4 and c5. A static PixelShader
 * is created by the first construction and handed to every later instance.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace PelvaFen
{
	/// <summary>
	/// Performs a Brightness,Saturation adjustment on a visual
	/// </summary>
    public class BrightnessSaturationEffect : ShaderEffect
    {
        public static readonly DependencyProperty InputProperty =
           RegisterPixelShaderSamplerProperty("Input", typeof(BrightnessSaturationEffect), 0);

        public static readonly DependencyProperty BrightnessProperty =
            DependencyProperty.Register("Brightness", typeof(Double), typeof(BrightnessSaturationEffect),
                new UIPropertyMetadata(0.0, PixelShaderConstantCallback(3)));

        public static readonly DependencyProperty ContrastProperty =
            DependencyProperty.Register("Contrast", typeof(Double), typeof(BrightnessSaturationEffect),
                new UIPropertyMetadata(0.0, PixelShaderConstantCallback(4)));

        public static readonly DependencyProperty SaturationProperty =
           DependencyProperty.Register("Saturation", typeof(Double), typeof(BrightnessSaturationEffect),
               new UIPropertyMetadata(0.0, PixelShaderConstantCallback(5)));
        /// <summary>
        /// This stays null until the first constructor runs. After that, all instances reuse the
        /// same object, with whatever UriSource it was given.
        /// </summary>
        static PixelShader pixelShader = null;

        void CreatePixelShader()
        {
            // static to be compatible with both delay-loads and app load time
            if (pixelShader == null)
            {
                pixelShader = new PixelShader();
                try
                {
                    // If building the pack URI throws, the exception is caught and the shader
                    // keeps no source, so construction still completes.
                    pixelShader.UriSource = Global.MakePackUri("ShaderBytecode/BrightnessSaturation.fx.ps");
                }
                catch (Exception)
                {
                    // ignore error.
                }
            }
        }

        public BrightnessSaturationEffect()
        {
            this.CreatePixelShader();
            
            this.PixelShader = pixelShader;

            // Sends the initial value of each property to its register. The order of these calls
            // does not matter, because each one targets its own register.
            UpdateShaderValue(InputProperty);
            UpdateShaderValue(BrightnessProperty);
            UpdateShaderValue(ContrastProperty);
            UpdateShaderValue(SaturationProperty);
        }

        public Brush Input
        {
            get { return (Brush)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }

        public Double Brightness
        {
            get { return (Double)GetValue(BrightnessProperty); }
            set { SetValue(BrightnessProperty, value); }
        }

        public Double Contrast
        {
            get { return (Double)GetValue(ContrastProperty); }
            set { SetValue(ContrastProperty, value); }
        }

        public Double Saturation
        {
            get { return (Double)GetValue(SaturationProperty); }
            set { SetValue(SaturationProperty, value); }
        }
    }
}
