// MjWpfForms.ColorsBase / ButtonsBase: the shared look that views take by {x:Static}: the brush of
// the thin splitter lines between a window's parts, the dimmed text of its created/updated line,
// and the styles of the main and the ordinary function buttons at its foot.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MjWpfForms
{
    public static class ColorsBase
    {
        /// <summary>A splitter line: grey in the middle, fading out to both ends.</summary>
        public static Brush Content_Splitter_Gradient { get; } = Frozen(new LinearGradientBrush(new GradientStopCollection
        {
            new GradientStop(Colors.Transparent, 0), new GradientStop(Colors.Silver, 0.5), new GradientStop(Colors.Transparent, 1),
        }, new Point(0, 0), new Point(1, 0)));

        /// <summary>Text that only informs (who made or changed the data, and when).</summary>
        public static Brush Content_Ghosted_Text { get; } = Frozen(new SolidColorBrush(Colors.Gray));

        static Brush Frozen(Brush brush)
        {
            brush.Freeze();
            return brush;
        }
    }

    public static class ButtonsBase
    {
        /// <summary>The window's main action (save, confirm): bold.</summary>
        public static Style MainButtonFunctionControl { get; } = ButtonStyle(FontWeights.Bold);

        /// <summary>The window's other actions (close, delete...).</summary>
        public static Style FunctionButtonControl { get; } = ButtonStyle(FontWeights.Normal);

        static Style ButtonStyle(FontWeight weight)
        {
            var style = new Style(typeof(Button));
            style.Setters.Add(new Setter(FrameworkElement.MinWidthProperty, 80.0));
            style.Setters.Add(new Setter(FrameworkElement.HeightProperty, 28.0));
            style.Setters.Add(new Setter(FrameworkElement.MarginProperty, new Thickness(0, 4, 6, 4)));
            style.Setters.Add(new Setter(Control.FontWeightProperty, weight));
            style.Seal();
            return style;
        }
    }
}
