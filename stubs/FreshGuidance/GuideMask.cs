// Stand-in for FreshGuidance's GuideMask (FreshGuidance is not served here): a ContentControl whose
// Show() lays a half-transparent layer with a line of guide text over its content until it is
// clicked.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace FreshGuidance
{
    public class GuideMask : ContentControl
    {
        public void Show()
        {
            var layer = AdornerLayer.GetAdornerLayer(this);
            var mask = new MaskAdorner(this);
            mask.MouseLeftButtonDown += (_, _) => layer.Remove(mask);
            layer.Add(mask);
        }

        private sealed class MaskAdorner : Adorner
        {
            public MaskAdorner(UIElement adornedElement) : base(adornedElement)
            {
            }

            protected override void OnRender(DrawingContext drawingContext)
            {
                var bounds = new Rect(AdornedElement.RenderSize);
                drawingContext.DrawRectangle(new SolidColorBrush(Color.FromArgb(160, 0, 0, 0)), null, bounds);

                var text = new FormattedText("Guide: click anywhere to go on.", CultureInfo.CurrentUICulture,
                    FlowDirection.LeftToRight, new Typeface("Segoe UI"), 20, Brushes.White,
                    VisualTreeHelper.GetDpi(this).PixelsPerDip);
                drawingContext.DrawText(text, new Point((bounds.Width - text.Width) / 2, (bounds.Height - text.Height) / 2));
            }
        }
    }
}
