// Stand-in for OxyPlot.Wpf, which no NuGet registry here serves: renders a plot model to a WPF bitmap
// through OxyPlot.SkiaSharp's PNG exporter, for the Plot control and the printing.

using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace OxyPlot.Wpf
{
    internal static class ModelImage
    {
        /// <summary>Renders the model on width x height device-independent units, at scale pixels per unit.</summary>
        internal static BitmapSource Render(IPlotModel model, double width, double height, double scale)
        {
            PngExporter exporter = new PngExporter
            {
                Width = Math.Max(1, (int)Math.Ceiling(width * scale)),
                Height = Math.Max(1, (int)Math.Ceiling(height * scale)),
                Dpi = 96 * scale
            };
            using (MemoryStream stream = new MemoryStream())
            {
                exporter.Export(model, stream);
                stream.Position = 0;
                BitmapFrame frame = BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                frame.Freeze();
                return frame;
            }
        }
    }
}
