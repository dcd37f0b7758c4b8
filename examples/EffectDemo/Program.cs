/*
 * Builds a WPF window with four identical gradient panels in a two-column grid, each carrying a
 * different EffectLib shader effect so they can be compared. Main sets up each effect and Sample
 * wraps it around a panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Effects;
using PelvaFen;

namespace EffectDemo
{
    /// <summary>
    /// Shows one element four times, each under one of EffectLib's effects (Windows only).
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            var grid = new UniformGrid { Columns = 2 };
            grid.Children.Add(Sample(new BrightnessEffect { Brightness = 0.2, Contrast = 0.5 }));
            grid.Children.Add(Sample(new BrightnessSaturationEffect { Brightness = 0.1, Contrast = 0.2, Saturation = -0.5 }));
            grid.Children.Add(Sample(new SaturationEffect { Hue = 120, Saturation = 0.5 }));
            // InvWidth and InvHeight are the reciprocals of the panel's 200 by 100 size, and edges
            // at 0.25 and 0.75 mark its middle half.
            grid.Children.Add(Sample(new RectBlurEffect
            {
                InvWidth = 1.0 / 200, InvHeight = 1.0 / 100,
                Left = 0.25, Right = 0.75, Top = 0.25, Bottom = 0.75,
            }));
            // Each panel takes 220 by 120 with its margins, so two columns and two rows need 440
            // by 240.
            new Application().Run(new Window { Title = "EffectLib", Width = 440, Height = 260, Content = grid });
        }

        static UIElement Sample(ShaderEffect effect)
        {
            return new Border
            {
                Width = 200, Height = 100, Margin = new Thickness(10),
                Background = new LinearGradientBrush(Colors.OrangeRed, Colors.SteelBlue, 0),
                Child = new TextBlock { Text = effect.GetType().Name, FontSize = 16, Foreground = Brushes.White, Margin = new Thickness(8) },
                Effect = effect,
            };
        }
    }
}
