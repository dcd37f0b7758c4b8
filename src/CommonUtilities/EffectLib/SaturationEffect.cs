/*
 * Exposes a hue and saturation pixel shader as a WPF effect. The input image goes to sampler 0,
 * and InvWidth, InvHeight, Hue and Saturation go to constant registers c0, c1, c3 and c4. The
 * shared PixelShader is created lazily by the first constructor and reused by every later
 * instance. Setters write through the dependency-property system, whose change callbacks copy each
 * new value into its register.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace PelvaFen
{
	/// <summary>
	/// Performs Saturation on a visual
	/// </summary>
    public class SaturationEffect : ShaderEffect
    {
        public static readonly DependencyProperty InputProperty =
            RegisterPixelShaderSamplerProperty("Input", typeof(SaturationEffect), 0);

        public static readonly DependencyProperty InvWidthProperty =
            DependencyProperty.Register("InvWidth", typeof(Double), typeof(SaturationEffect),
                new UIPropertyMetadata(0.0, PixelShaderConstantCallback(0)));

        public static readonly DependencyProperty InvHeightProperty =
            DependencyProperty.Register("InvHeight", typeof(Double), typeof(SaturationEffect),
                new UIPropertyMetadata(0.0, PixelShaderConstantCallback(1)));

        /// <summary>
        /// Hue and Saturation default to 0.0, and the shader receives that default until a caller
        /// sets something else.
        /// </summary>
        public static readonly DependencyProperty HueProperty =
            DependencyProperty.Register("Hue", typeof(Double), typeof(SaturationEffect),
                new UIPropertyMetadata(0.0, PixelShaderConstantCallback(3)));

        public static readonly DependencyProperty SaturationProperty =
            DependencyProperty.Register("Saturation", typeof(Double), typeof(SaturationEffect),
                new UIPropertyMetadata(0.0, PixelShaderConstantCallback(4)));

        static PixelShader pixelShader = null;
        /// <summary>
        /// The constructor calls this before assigning PixelShader. Because of the null check, only
        /// the first instance loads the bytecode.
        /// </summary>
        void CreatePixelShader()
        {
            // static to be compatible with both delay-loads and app load time
            if (pixelShader == null)
            {
                pixelShader = new PixelShader();
                try
                {
                    // Global.MakePackUri resolves this path against the assembly's resources. If
                    // it throws, the shader is left with no source.
                    pixelShader.UriSource = Global.MakePackUri("ShaderBytecode/Saturation.fx.ps");
                }
                catch (Exception)
                {
                    // ignore error.
                }
            }
        }

        public SaturationEffect()
        {
            this.CreatePixelShader();
            
            this.PixelShader = pixelShader;

            // These calls force the starting values into the shader, because the change callbacks
            // do not run for values that were never changed.
            UpdateShaderValue(InputProperty);
            UpdateShaderValue(InvWidthProperty);
            UpdateShaderValue(InvHeightProperty);
            UpdateShaderValue(HueProperty);
            UpdateShaderValue(SaturationProperty);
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

        public Double Hue
        {
            get { return (Double)GetValue(HueProperty); }
            set { SetValue(HueProperty, value); }
        }
        public Double Saturation
        {
            get { return (Double)GetValue(SaturationProperty); }
            set { SetValue(SaturationProperty, value); }
        }
    }
}
