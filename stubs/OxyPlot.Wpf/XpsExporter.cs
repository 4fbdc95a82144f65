// Stand-in for OxyPlot.Wpf, which no NuGet registry here serves: prints a plot model (the charts
// window's Print button) as a picture of the model, through WPF's print dialog.

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace OxyPlot.Wpf
{
    public class XpsExporter
    {
        /// <summary>Asks for a printer and prints the model on the printable area of one page.</summary>
        public void Print(IPlotModel model)
        {
            PrintDialog dialog = new PrintDialog();
            if (dialog.ShowDialog() != true)
            {
                return;
            }
            Size page = new Size(dialog.PrintableAreaWidth, dialog.PrintableAreaHeight);
            BitmapSource picture = ModelImage.Render(model, page.Width, page.Height, 3);

            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext context = visual.RenderOpen())
            {
                context.DrawImage(picture, new Rect(page));
            }
            dialog.PrintVisual(visual, "Chart");
        }
    }
}
