// Stand-in for OxyPlot.Wpf, which no NuGet registry here serves: exports a plot model as a PNG picture
// (the charts window's Export button); OxyPlot.SkiaSharp's PNG exporter does the drawing.

using System.IO;

namespace OxyPlot.Wpf
{
    public class PngExporter
    {
        public PngExporter()
        {
            Width = 800;
            Height = 600;
            Dpi = 96;
        }

        /// <summary>Width of the picture in pixels.</summary>
        public int Width { get; set; }

        /// <summary>Height of the picture in pixels.</summary>
        public int Height { get; set; }

        /// <summary>Resolution of the picture (96 draws the model at its own size).</summary>
        public double Dpi { get; set; }

        public void Export(IPlotModel model, Stream stream)
        {
            OxyPlot.SkiaSharp.PngExporter exporter = new OxyPlot.SkiaSharp.PngExporter
            {
                Width = Width,
                Height = Height,
                Dpi = (float)Dpi
            };
            exporter.Export(model, stream);
        }
    }
}
