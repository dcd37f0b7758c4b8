/*
 * Exposes a rectangle-blur pixel shader as a WPF effect, binding its input, inverse size and four
 * edge values to shader registers. Unlike the sibling effects, the shared PixelShader is created
 * by a field initializer and gets its source in the static constructor. Loading therefore happens
 * once, when the type is first used, rather than inside an instance constructor. Every instance
 * then points at that one shader and pushes its own property values into it.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace PelvaFen
{
	/// <summary>
	/// Performs a Gaussian blur in an retangle area on a visual
	/// </summary>
    public class RectBlurEffect : ShaderEffect
    {
        public static readonly DependencyProperty InputProperty =
            RegisterPixelShaderSamplerProperty("Input", typeof(RectBlurEffect), 0);

        /// <summary>
        /// InvWidth and InvHeight go to c0 and c1. The caller must set them; nothing here computes
        /// them from the element's size.
        /// </summary>
        public static readonly DependencyProperty InvWidthProperty =
            DependencyProperty.Register("InvWidth", typeof(Double), typeof(RectBlurEffect),
                new UIPropertyMetadata(0.0, PixelShaderConstantCallback(0)));

        public static readonly DependencyProperty InvHeightProperty =
            DependencyProperty.Register("InvHeight", typeof(Double), typeof(RectBlurEffect),
                new UIPropertyMetadata(0.0, PixelShaderConstantCallback(1)));

        /// <summary>
        /// Left, Right, Top and Bottom map to c3 through c6 in that order; this class binds nothing
        /// to c2.
        /// </summary>
        public static readonly DependencyProperty LeftProperty =
            DependencyProperty.Register("Left", typeof(Double), typeof(RectBlurEffect),
                new UIPropertyMetadata(0.0, PixelShaderConstantCallback(3)));

        public static readonly DependencyProperty RightProperty =
            DependencyProperty.Register("Right", typeof(Double), typeof(RectBlurEffect),
                new UIPropertyMetadata(0.0, PixelShaderConstantCallback(4)));

        public static readonly DependencyProperty TopProperty =
            DependencyProperty.Register("Top", typeof(Double), typeof(RectBlurEffect),
                new UIPropertyMetadata(0.0, PixelShaderConstantCallback(5)));

        public static readonly DependencyProperty BottomProperty =
            DependencyProperty.Register("Bottom", typeof(Double), typeof(RectBlurEffect),
                new UIPropertyMetadata(0.0, PixelShaderConstantCallback(6)));

        /// <summary>
        /// The field initializer runs before the static constructor body, so pixelShader is never
        /// null when the static constructor assigns its UriSource.
        /// </summary>
        private static PixelShader pixelShader = new PixelShader();

        static RectBlurEffect()
        {
            try
            {
                // Catching here keeps a failed URI build from failing type initialization.
                // Instances are then constructed with a shader that has no source.
                pixelShader.UriSource = Global.MakePackUri("ShaderBytecode/RectBlur.fx.ps");
            }
            catch (Exception)
            {
                // ignore error.
            }
        }

        public RectBlurEffect()
        {
            this.PixelShader = pixelShader;

            // Pushes all seven current values once. Later changes reach the shader through the
            // property callbacks.
            UpdateShaderValue(InputProperty);
            UpdateShaderValue(InvWidthProperty);
            UpdateShaderValue(InvHeightProperty);
            UpdateShaderValue(LeftProperty);
            UpdateShaderValue(RightProperty);
            UpdateShaderValue(TopProperty);
            UpdateShaderValue(BottomProperty);            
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

        public Double Left
        {
            get { return (Double)GetValue(LeftProperty); }
            set { SetValue(LeftProperty, value); }
        }
        public Double Right
        {
            get { return (Double)GetValue(RightProperty); }
            set { SetValue(RightProperty, value); }
        }
        public Double Top
        {
            get { return (Double)GetValue(TopProperty); }
            set { SetValue(TopProperty, value); }
        }
        public Double Bottom
        {
            get { return (Double)GetValue(BottomProperty); }
            set { SetValue(BottomProperty, value); }
        }
    }
}
