/*
 * Wraps a compiled pixel shader from the assembly's resources as a WPF effect, and feeds it the
 * sampled input plus four double parameters. Each dependency property is tied to a shader
 * register, so setting a property from code or a binding pushes the new value to the GPU. Every
 * instance shares one PixelShader object. The first constructor loads it through
 * Global.MakePackUri, and later constructors reuse it.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace PelvaFen
{
	/// <summary>
	/// Performs a Brightness change on a visual
	/// </summary>
    public class BrightnessEffect : ShaderEffect
    {
        /// <summary>
        /// Sampler register 0. When the effect is applied to an element, WPF supplies the element's
        /// rendered image here unless another brush is set.
        /// </summary>
        public static readonly DependencyProperty InputProperty =
            RegisterPixelShaderSamplerProperty("Input", typeof(BrightnessEffect), 0);

        /// <summary>
        /// The index passed to PixelShaderConstantCallback is the shader constant register (c0
        /// here). It must match the register the compiled shader reads, or the value lands in the
        /// wrong variable.
        /// </summary>
        public static readonly DependencyProperty InvWidthProperty =
            DependencyProperty.Register("InvWidth", typeof(Double), typeof(BrightnessEffect),
                new UIPropertyMetadata(0.0, PixelShaderConstantCallback(0)));

        public static readonly DependencyProperty InvHeightProperty =
            DependencyProperty.Register("InvHeight", typeof(Double), typeof(BrightnessEffect),
                new UIPropertyMetadata(0.0, PixelShaderConstantCallback(1)));

        /// <summary>
        /// The registers skip from c1 to c3, so Brightness and Contrast go to c3 and c4.
        /// </summary>
        public static readonly DependencyProperty BrightnessProperty =
            DependencyProperty.Register("Brightness", typeof(Double), typeof(BrightnessEffect),
                new UIPropertyMetadata(0.0, PixelShaderConstantCallback(3)));

        public static readonly DependencyProperty ContrastProperty =
            DependencyProperty.Register("Contrast", typeof(Double), typeof(BrightnessEffect),
                new UIPropertyMetadata(0.0, PixelShaderConstantCallback(4)));


        static PixelShader pixelShader = null;

        /// <summary>
        /// Because pixelShader is static and checked for null, only the first constructed instance
        /// creates the shader and sets its source.
        /// </summary>
        void CreatePixelShader()
        {
            // static to be compatible with both delay-loads and app load time
            if (pixelShader == null)
            {
                pixelShader = new PixelShader();
                try
                {
                    pixelShader.UriSource = Global.MakePackUri("ShaderBytecode/Brightness.fx.ps");
                }
                catch (Exception)
                {
                    // ignore error.
                }
            }
        }

        public BrightnessEffect()
        {
            this.CreatePixelShader();
            
            this.PixelShader = pixelShader;

            // These calls send the starting values (0.0 for each double) to the shader. The change
            // callbacks only fire when a value changes, so without these calls the defaults would
            // never be written.
            UpdateShaderValue(InputProperty);
            UpdateShaderValue(InvWidthProperty);
            UpdateShaderValue(InvHeightProperty);
            UpdateShaderValue(BrightnessProperty);
            UpdateShaderValue(ContrastProperty);
        }

        public Brush Input
        {
            get { return (Brush)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }

        public Double InvWidth
        {
            get { return (Double)GetValue(InvWidthProperty); }
            set { SetValue(InvWidthProperty, value); }
        }

        public Double InvHeight
        {
            get { return (Double)GetValue(InvHeightProperty); }
            set { SetValue(InvHeightProperty, value); }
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
    }
}
