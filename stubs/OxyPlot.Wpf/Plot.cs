// Stand-in for OxyPlot.Wpf, which no NuGet registry here serves: the control that shows a plot model
// (the charts window). It is the model's view, so model.InvalidatePlot reaches it, and it draws the
// model as a picture rendered by OxyPlot.SkiaSharp at its own size; it has no mouse interaction.

using System;
using System.Windows;
using System.Windows.Media;

namespace OxyPlot.Wpf
{
    public class Plot : FrameworkElement, IPlotView
    {
        private PlotModel model;

        #region Model

        public PlotModel Model
        {
            get { return model; }
            set
            {
                if (model == value)
                {
                    return;
                }
                if (model != null)
                {
                    ((IPlotModel)model).AttachPlotView(null);
                }
                model = value;
                if (model != null)
                {
                    ((IPlotModel)model).AttachPlotView(this);
                }
                InvalidatePlot(true);
            }
        }

        /// <summary>Updates the model (its data too when updateData) and draws it again; callable from any thread.</summary>
        public void InvalidatePlot(bool updateData = true)
        {
            if (model != null)
            {
                lock (model.SyncRoot)
                {
                    ((IPlotModel)model).Update(updateData);
                }
            }
            if (Dispatcher.CheckAccess())
            {
                InvalidateVisual();
            }
            else
            {
                Dispatcher.BeginInvoke(new Action(InvalidateVisual));
            }
        }

        #endregion

        #region Drawing

        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect area = new Rect(RenderSize);
            if (model == null || area.Width < 1 || area.Height < 1)
            {
                return;
            }
            double scale = VisualTreeHelper.GetDpi(this).DpiScaleX;
            drawingContext.DrawImage(ModelImage.Render(model, area.Width, area.Height, scale), area);
        }

        #endregion

        #region IPlotView

        PlotModel IPlotView.ActualModel
        {
            get { return model; }
        }

        Model IView.ActualModel
        {
            get { return model; }
        }

        IController IView.ActualController
        {
            get { return null; }
        }

        OxyRect IView.ClientArea
        {
            get { return new OxyRect(0, 0, ActualWidth, ActualHeight); }
        }

        void IPlotView.HideTracker()
        {
        }

        void IPlotView.ShowTracker(TrackerHitResult trackerHitResult)
        {
        }

        void IPlotView.SetClipboardText(string text)
        {
            Clipboard.SetText(text);
        }

        void IView.HideZoomRectangle()
        {
        }

        void IView.ShowZoomRectangle(OxyRect rectangle)
        {
        }

        void IView.SetCursorType(CursorType cursorType)
        {
        }

        #endregion
    }
}
