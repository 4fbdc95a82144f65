using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;
using System.Windows.Media.TextFormatting;
using System.Windows.Shapes;
using System.Xml.Linq;
using Diamond.Common;
using Diamond.Common.Entities;
using Diamond.Common.Models;
using Diamond.Library;
using Diamond.Viewport3DExt;
using HelixToolkit.Wpf;
using Microsoft.Win32;
using OxyPlot;
using OxyPlot.Wpf;
using SharpAvi;
using SharpAvi.Codecs;
using SharpAvi.Output;
using Xceed.Wpf.Toolkit;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;
using DataFormats = System.Windows.DataFormats;
using Element = Diamond.Common.Element;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using Point = System.Windows.Point;
using Point3D = System.Windows.Media.Media3D.Point3D;
using Point3DCollection = System.Windows.Media.Media3D.Point3DCollection;
using Run = System.Windows.Documents.Run;
using Shape = System.Windows.Shapes.Shape;
using TextGroupVisual3D = Diamond.Common.Models.TextGroupVisual3D;
using Trackball = Diamond.Viewport3DExt.Trackball;
using VerticalAlignment = System.Windows.VerticalAlignment;
using System.Windows.Automation.Peers;
using System.Windows.Automation;

namespace Diamond
{
    /// <summary>
    /// Logique d'interaction pour MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Methods

        #region Methods (Initialize)

        /// <summary>
        /// Gets the element number of a beam from its etiquette number
        /// </summary>
        public int getElemFromEtiquette(Beam[] b, int etiq)
        {
            // Linear search, where the first match wins if etiquettes repeat. Returns -1 for an
            // empty array or a missing etiquette. A null array throws NullReferenceException.
            for (int i = 0; i < b.Length; i++)
            {
                if (b[i].Etiquette == etiq) return i;
            }

            return -1;
        }

        /// <summary>
        /// Gets the element number of a shell from its etiquette number
        /// </summary>
        public int getElemFromEtiquette(Shell[] s, int etiq)
        {
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i].Etiquette == etiq) return i;
            }

            return -1;
        }

        /// <summary>
        /// Gets the element number of a spring from its etiquette number
        /// </summary>
        public int getElemFromEtiquette(Spring[] s, int etiq)
        {
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i].Etiquette == etiq) return i;
            }

            return -1;
        }

        /// <summary>
        /// Gets the element number of a solid from its etiquette number
        /// </summary>
        public int getElemFromEtiquette(Solid[] s, int etiq)
        {
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i].Etiquette == etiq) return i;
            }

            return -1;
        }

        /// <summary>
        /// Gets the element number of a truss from its etiquette number
        /// </summary>
        public int getElemFromEtiquette(Truss[] t, int etiq)
        {
            for (int i = 0; i < t.Length; i++)
            {
                if (t[i].Etiquette == etiq) return i;
            }

            return -1;
        }

        /// <summary>
        /// Initializes all the views
        /// </summary>
        private void Initialize_Views()
        {
            //Initialization of file-related elements
            IsLocked = false;
            curViewIdx = 1;
            selViewIdx = 0;
            Rots = new List<RotateTransform3D>(4);
            Scales = new List<ScaleTransform3D>(4);
            Tracks = new List<Trackball>(4);
            Transs = new List<TranslateTransform3D>(4);
            Transformationss = new List<Transform3DGroup>(4);
            Cameras = new List<OrthographicCamera>(4);
            CopyCoordTxts = new List<TextGroupVisual3D>(4);
            BoundTotals = new List<Rect3D>(4);
            StoreBeamDiag = new List<ModelVisual3D>(4);
            StoreBeamCol = new List<ModelVisual3D>(4);
            StoreBeamDiagMaxV = new List<TextGroupVisual3D>(4);
            StoreShellFMCol = new List<ModelVisual3D>(4);
            StoreShellNGSSDCol = new List<ModelVisual3D>(4);
            StoreCurrentBeamStress = new List<string>(4);
            StoreCurrentShellNGSSD = new List<string>(4);
            StoreCurrentShellFM = new List<string>(4);
            StoreSpForcesInBeams = new List<StackPanel>(4);
            StoreCurrentBSTemp = new List<string>(4);
            StoreBSTempCol = new List<ModelVisual3D>(4);
            StoreSSTempCol = new List<ModelVisual3D>(4);

            // Always creates 2 x 2 = 4 slots in every per-view list, even when only one view is
            // shown. Indices 0 to 3 are therefore always valid.
            for (int i = 0; i < 2; i++)
            {
                for (int j = 1; j >= 0; j--)
                {
                    Rots.Add(new RotateTransform3D());
                    Scales.Add(new ScaleTransform3D());
                    Tracks.Add(new Trackball());
                    Transs.Add(new TranslateTransform3D());
                    Transformationss.Add(new Transform3DGroup());
                    Cameras.Add(new OrthographicCamera());
                    CopyCoordTxts.Add(new TextGroupVisual3D());
                    BoundTotals.Add(new Rect3D());
                    StoreBeamDiag.Add(new ModelVisual3D());
                    StoreBeamCol.Add(new ModelVisual3D());
                    StoreBeamDiagMaxV.Add(new TextGroupVisual3D());
                    StoreShellFMCol.Add(new ModelVisual3D());
                    StoreShellNGSSDCol.Add(new ModelVisual3D());
                    StoreBSTempCol.Add(new ModelVisual3D());
                    StoreSSTempCol.Add(new ModelVisual3D());

                    StoreSpForcesInBeams.Add(new StackPanel());
                    StoreCurrentBeamStress.Add("");
                    StoreCurrentShellNGSSD.Add("");
                    StoreCurrentShellFM.Add("");
                    StoreCurrentBSTemp.Add("");

                    ElemByFacet.Add(new Dictionary<Facet, Element>());
                    ElemDisplacedByFacet.Add(new Dictionary<Facet, Element>());
                }
            }

            //Initialization of Viewports
            DiamondViewport0.Children.Clear();
            // MULTIVIEW or ALL gives a 2 x 2 grid of views. Any other value gives a single view.
            if (debugType == "MULTIVIEW" || debugType == "ALL")
            {
                jmax = 2;
                imax = 2;
                nbViews.Visibility = Visibility.Visible;
            }
            else
            {
                jmax = 1;
                imax = 1;
                nbViews.Visibility = Visibility.Hidden;
            }

            // j is the grid column and i the row, filled from the bottom row up. With four views,
            // Children holds (row 1, col 0), (row 0, col 0), (row 1, col 1), (row 0, col 1) in
            // that order, and index i of the per-view lists follows that order.
            for (int j = 0; j < jmax; j++)
            {
                for (int i = imax - 1; i >= 0; i--)
                {
                    int curElt = 2 * j + i;
                    curView = new myVp();
                    Grid.SetColumn(curView, j);
                    Grid.SetRow(curView, i);
                    curView.Vp.Children.Clear();
                    curView.Vp.Children.Add(curView.Lights);
                    DiamondViewport0.Children.Add(curView);
                }
            }

            // curViewIdx is 1-based. Callers use SetView(curViewIdx) and Children[curViewIdx - 1].
            curViewIdx = 1;

            // Either 1 or 4, depending on the grid chosen above.
            TotNbViews = DiamondViewport0.Children.Count;

            for (int i = 0; i < TotNbViews; i++)
            {
                curView = (myVp)DiamondViewport0.Children[i];
                // Replaces the placeholder camera with the viewport's own camera. The transform
                // group is then attached to that camera.
                Cameras[i] = (OrthographicCamera)curView.Vp.Camera;
                Camera = (OrthographicCamera)curView.Vp.Camera;
                Tracks[i].EventSource = curView.CoordBorder;
                Cameras[i].Transform = Transformationss[i];

                // Group order is scale, then translate, then the trackball rotation. The
                // viewport's own scale and translate objects are stored, so changes made through
                // Scales[i] or Transs[i] act on the viewport directly.
                Transformationss[i].Children.Add(Scales[i] = curView.DiamondViewport.scale);
                Transformationss[i].Children.Add(Transs[i] = curView.DiamondViewport.translate);

                // One trackball transform is shared by the coordinate-axes camera, the viewport,
                // Rot and Rots[i]. Rotating the view therefore rotates the axes inset with it.
                Transformationss[i].Children.Add(
                    curView.CopyCoord.Camera.Transform = curView.DiamondViewport.rot = Rot = Rots[i] = Tracks[i].Transform);
                Tracks[i].Transform.Changed += this.Transform_Changed;
                curView.DiamondViewport.doNotAcceptMouseWheelEvent = false;

                RenderOptions.SetEdgeMode(curView.Vp, EdgeMode.Unspecified);
                curView.Vp.ClipToBounds = DoClipBounds;

                // After the loop, the single-view fields point at the objects of the last view,
                // index TotNbViews - 1.
                Rot = Rots[i];
                Scale = Scales[i];
                Track = Tracks[i];
                Transformations = Transformationss[i];
                Camera = Cameras[i];
                Trans = Transs[i];
                BoundTotal = BoundTotals[i];
            }

            if (TypeScenario == Scenario.None)
                InitForm();
            else
                InitForm_curview();

            // A new worker is created on every call, and its handlers are attached here.
            animationWorker = new BackgroundWorker();
            animationWorker.WorkerReportsProgress = true;
            animationWorker.WorkerSupportsCancellation = true;
            animationWorker.DoWork += worker_DoWork;
            animationWorker.RunWorkerCompleted += worker_RunWorkerCompleted;
            animationWorker.ProgressChanged += worker_ProgressChanged;
        }

        #endregion

        #region Events (Window)

        /// <summary>
        /// Window loaded event
        /// </summary>
        /// <param name="sender">Source of event call</param>
        /// <param name="e">Event inputs</param>
        private void WindowLoaded(object sender, EventArgs e)
        {
            // Loading is finished only while formActive is set.
            if (!formActive) return;

            finishLoadWindow();
        }

        private void addCoordsText(int idx)
        {
            // Labels sit at 1.1 along each axis.
            Point3D pos1 = new Point3D(1.1, 0.0, 0.0);
            Point3D pos2 = new Point3D(0.0, 1.1, 0.0);
            Point3D pos3 = new Point3D(0.0, 0.0, 1.1);

            List<TextModel3D> mg = new List<TextModel3D>
            {
                new TextModel3D("X", pos1),
                new TextModel3D("Y", pos2),
                new TextModel3D("Z", pos3)
            };

            // Up x (-Look) gives the screen's right direction. For look (0,0,-1) and up (0,1,0) it
            // is (1,0,0). The labels are oriented with this vector and the up vector.
            Vector3D viewVectorUpOrCross = Vector3D.CrossProduct(Cameras[idx].UpDirection, -Cameras[idx].LookDirection);
            Vector3D viewVectorLook = Cameras[idx].UpDirection;
            // The size is read from curView, not from idx. Callers must set curView to the view
            // that matches idx first.
            double width = curView.CopyCoord.ActualWidth;
            double height = curView.CopyCoord.ActualHeight;
            // One over the diagonal of the axes inset. For 300 x 400 this is 1 / 500 = 0.002. If
            // both sizes are 0, the result is positive infinity.
            double scale = 1 / Math.Sqrt(width * width + height * height);
            ScaleTransform3D stt = new ScaleTransform3D(1.0, 1, 1);

            curView.CopyCoord.Children.Add(CopyCoordTxt = new TextGroupVisual3D(mg, PlotFont.Name, PlotFont.Size * 4, Colors.Black,
                viewVectorUpOrCross, viewVectorLook, scale, HorizontalAlignment.Center, VerticalAlignment.Center, Rots[idx], stt));
        }

        /// <summary>
        /// Finish loading window
        /// </summary>
        private void finishLoadWindow()
        {
            // Each view in turn is made current, labelled, zoomed to the model bounds and saved
            // under its 1-based number. UpdateGlobalAxes runs once per view.
            if (TotNbViews > 1)
            {
                for (int i = 0; i < TotNbViews; i++)
                {
                    curView = (myVp)DiamondViewport0.Children[i];
                    SetView(i + 1);
                    addCoordsText(i);
                    MyZoomExtents(curView.Vp, BoundTotal);
                    SaveView(i + 1);

                    UpdateGlobalAxes();
                }
            }

            // Fixes the window size to what it was laid out to.
            Width = ActualWidth;
            Height = ActualHeight;

            PassiveBorderColor = (Color)ColorConverter.ConvertFromString("Black");
            ActiveBorderColor = (Color)ColorConverter.ConvertFromString("Red");

            // Makes the view at curViewIdx the active one again after the multi-view loop.
            curView = (myVp)DiamondViewport0.Children[curViewIdx - 1];

            SetView(curViewIdx);
            addCoordsText(curViewIdx - 1);
            MyZoomExtents(curView.Vp, BoundTotal);
            UpdateAll();
            IsWindowLoaded = true;

            // The list holds the items 1, 2 and 4, so index 2 is chosen for four views and index 0
            // otherwise.
            nbViews.SelectedIndex = TotNbViews == 4 ? 2 : 0; //items 1, 2, 4
        }

        /// <summary>
        /// The MainWindow_DragEnter method
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e DragEventArgs</param>
        private void MainWindow_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effects = DragDropEffects.Copy;
            else
                e.Effects = DragDropEffects.None;
        }

        /// <summary>
        /// The MainWindow_Drop method
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e DragEventArgs</param>
        private void MainWindow_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Only the first dropped file is opened. The others are ignored.
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);

                if (files.Length == 0)
                    return;

                string filename = files[0];
                // Clears the session's windows and the Window menu before the new file replaces
                // the model.
                Session.Windows.Clear();
                WindowMenuItem.Items.Clear();
                OpenFile(filename);
            }
        }

        #endregion

        #region Events (File menu)

        /// <summary>
        /// Called when the openMenuItem is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void openMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var result = Ofd.ShowDialog();
            // ShowDialog returns bool?. Both null and false mean the dialog was cancelled.
            if (!(result != null && result.Value)) return;
            Session.Windows.Clear();
            WindowMenuItem.Items.Clear();
            var waitManager = new WaitManager();
            // Input is blocked while the file opens, and restored once the wait message ends.
            IsEnabled = false;
            waitManager?.ShowMessage("Opening file");
            OpenFile(Ofd.FileName, waitManager);
            waitManager?.EndWaiting();
            IsEnabled = true;
        }

        /// <summary>
        /// Called when the openFileWithoutResultsMenuItem is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void openFileWithoutResultsMenuItem_Click(object sender, RoutedEventArgs e)
        {

            var result = Ofd.ShowDialog();
            if (!(result != null && result.Value)) return;
            Session.Windows.Clear();
            WindowMenuItem.Items.Clear();
            var waitManager = new WaitManager();
            IsEnabled = false;
            waitManager?.ShowMessage("Opening file without results");
            OpenFileWithoutResults(Ofd.FileName, waitManager, true);
            waitManager?.EndWaiting();
            IsEnabled = true;
        }

        /// <summary>
        /// Called when the saveMenuButton is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void saveMenuButton_Click(object sender, RoutedEventArgs e)
        {
            var result = SfdSave.ShowDialog();
            if (!(result != null && result.Value)) return;
            // Rendered at 96 dpi, so the bitmap's pixel size equals the zone's size in
            // device-independent units.
            RenderTargetBitmap rtb = new RenderTargetBitmap((int)ViewableZone.ActualWidth, (int)ViewableZone.ActualHeight, 96, 96, PixelFormats.Default);
            rtb.Render(ViewableZone);
            BitmapEncoder encoder;
            // FilterIndex is 1-based. This mapping must follow the order of SfdSave's filter list,
            // because the encoder is chosen by index and not by file extension. Any other index
            // saves nothing.
            switch (SfdSave.FilterIndex)
            {
                case 1:
                    encoder = new BmpBitmapEncoder();
                    break;
                case 2:
                    encoder = new GifBitmapEncoder();
                    break;
                case 3:
                    encoder = new JpegBitmapEncoder();
                    break;
                case 4:
                    encoder = new PngBitmapEncoder();
                    break;
                case 5:
                    encoder = new TiffBitmapEncoder();
                    break;
                default:
                    encoder = null;
                    break;
            }

            if (encoder == null) return;
            encoder.Frames.Add(BitmapFrame.Create(rtb));
            using (Stream stm = File.Create(SfdSave.FileName))
            {
                encoder.Save(stm);
            }
        }

        #endregion

        #region Events (Animation)

        /// <summary>
        /// Called when the buildAnimation is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void buildAnimation_Click(object sender, RoutedEventArgs e)
        {
            //(Not for optiwaitTransformation)
            if (TypeScenario == Scenario.Torsion)
                return;

            if (Times.Items != null && modelWithResults)
            {
                frmAnim = new formAnimation(Times.Items);
                frmAnim.ShowDialog();
                // The animation dialog was closed without confirming, so nothing is built.
                if (frmAnim.confirmation == false)
                {
                    return;
                }

                var result = SfdAnimation.ShowDialog();
                if (!(result != null && result.Value)) return;
                // Saved here so it can be restored in worker_RunWorkerCompleted.
                lastSelectedTimeStep = Times.SelectedIndex;

                animationWaitManager = new WaitManager();
                IsEnabled = false;
                animationWaitManager?.ShowMessage("Building animation");

                // Starts only when no animation build is already running. The window is disabled
                // meanwhile and re-enabled on completion.
                if (animationWorker.IsBusy != true)
                {
                    animationWorker.RunWorkerAsync();
                }
            }
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            ItemCollection iColl = Times.Items;
            // Rounds the width down to an even number, for example 1023 / 2 * 2 = 1022. The same
            // value sizes both the AVI stream and every RenderTargetBitmap, so each frame buffer
            // matches the stream size.
            int width = (int)ViewableZone.ActualWidth / 2 * 2;
            int height = (int)ViewableZone.ActualHeight / 2 * 2;
            // Fps goes through double to reach the decimal that FramesPerSecond expects.
            // EmitIndex1 adds the legacy AVI index.
            var aviWriter = new AviWriter(SfdAnimation.FileName) { FramesPerSecond = (decimal)(double)Fps, EmitIndex1 = true };
            // Placeholder only. Each iteration replaces it with the rendered frame before it is
            // written.
            byte[] pixels = new byte[1];
            var stream = aviWriter.AddVideoStream(width, height, BitsPerPixel.Bpp32);

          
            //dÃ©finir les bornes
            double minVal = frmAnim.minVal;
            double maxVal = frmAnim.maxVal;

            // Steps outside [minVal, maxVal] are skipped. The loop still runs over every item, so
            // the percentage below is measured against the full list.
            for (int i = 0; i < iColl.Count; i++)
            {
                // Each time item must be a boxed double, otherwise this cast throws
                // InvalidCastException.
                double n = (double)iColl[i];
                if (n>maxVal || n<minVal)
                {
                    continue;
                }

                // Invoke is synchronous, so the frame is rendered and pixels is filled before
                // WriteFrame runs. It also means the captured loop variable i still holds this
                // iteration's value inside the lambda. Times and ViewableZone belong to the UI
                // thread, so they are only touched inside this call.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    
                    Times.SelectedIndex = i;
                   
                    // Forces layout after the selection change, so Render draws the visual tree in
                    // its current state.
                    ViewableZone.UpdateLayout();
                    // Pbgra32 is 4 bytes per pixel, which matches the Bpp32 stream. A 1022 x 768
                    // frame is therefore 1022 * 768 * 4 = 3,139,584 bytes.
                    RenderTargetBitmap rtb = new RenderTargetBitmap(width, height, 96d, 96d, PixelFormats.Pbgra32);
                    // Starts each frame from a cleared bitmap, so nothing from a previous render
                    // is kept.
                    rtb.Clear();
                    rtb.Render(ViewableZone);

                    pixels = Convertor.ToArray(rtb);
                }));

                stream.WriteFrame(true, pixels, 0, pixels.Length);

                // Percentage done over all items, skipped ones included. For example, i = 4 of 10
                // items gives 5 / 10 * 100 = 50.
                int prog = Convert.ToInt32(Convert.ToDouble(i + 1) / Convert.ToDouble(iColl.Count) * 100);
                worker.ReportProgress(prog);
            }



            // Closing the writer completes the AVI file. Frames written before this point are not
            // a finished file until it runs.
            aviWriter.Close();
        }

        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Reports the time step now selected, along with the upper bound chosen in the
            // animation dialog.
            string message = "Time step = " + (Times.SelectedItem?.ToString()) + " seconds (maximum time set at " + (frmAnim.maxVal).ToString() + " seconds)";

            animationWaitManager.ShowMessage(message);
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Puts back the time step that was selected before the animation, since the loop
            // changed the selection.
            Times.SelectedIndex = lastSelectedTimeStep;

            animationWaitManager.EndWaiting();
            IsEnabled = true;
        }
        #endregion

        #region Events (print)

        /// <summary>
        /// Called when the pageSetupMenuItem is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void pageSetupMenuItem_Click(object sender, RoutedEventArgs e)
        {
            PageSetupDialog.ShowDialog();
        }

        /// <summary>
        /// Called when the printPreviewMenuItem is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void printPreviewMenuItem_Click(object sender, RoutedEventArgs e)
        {
            PrintPreviewDialog.ShowDialog();
        }

        /// <summary>
        /// Called when the printMenuItem is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void printMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // This is the Windows Forms print dialog, which is why the result is compared with
            // System.Windows.Forms.DialogResult.
            if (PrintDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
            PrintDocument.PrinterSettings = PrintDialog.PrinterSettings;
            PrintDocument.Print();
        }

        #endregion

        #region Events (exit)

        /// <summary>
        /// Called when the exitMenuItem is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void exitMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        #endregion

        #region Events (last files opened menu buttons)

        /// <summary>
        /// Called when the file0 is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void file0_Click(object sender, RoutedEventArgs e)
        {
            Session.Windows.Clear();
            WindowMenuItem.Items.Clear();
            // LastFiles must hold at least this many entries, otherwise the index throws.
            OpenFile(LastFiles[0]);
        }

        /// <summary>
        /// Called when the file1 is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void file1_Click(object sender, RoutedEventArgs e)
        {
            Session.Windows.Clear();
            WindowMenuItem.Items.Clear();
            OpenFile(LastFiles[1]);
        }

        /// <summary>
        /// Called when the file2 is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void file2_Click(object sender, RoutedEventArgs e)
        {
            Session.Windows.Clear();
            WindowMenuItem.Items.Clear();
            OpenFile(LastFiles[2]);
        }

        /// <summary>
        /// Called when the file3 is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void file3_Click(object sender, RoutedEventArgs e)
        {
            Session.Windows.Clear();
            WindowMenuItem.Items.Clear();
            OpenFile(LastFiles[3]);
        }

        /// <summary>
        /// Called when the file4 is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void file4_Click(object sender, RoutedEventArgs e)
        {
            Session.Windows.Clear();
            WindowMenuItem.Items.Clear();
            OpenFile(LastFiles[4]);
        }

        /// <summary>
        /// Called when the file5 is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void file5_Click(object sender, RoutedEventArgs e)
        {
            Session.Windows.Clear();
            WindowMenuItem.Items.Clear();
            OpenFile(LastFiles[5]);
        }

        /// <summary>
        /// Called when the file6 is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void file6_Click(object sender, RoutedEventArgs e)
        {
            Session.Windows.Clear();
            WindowMenuItem.Items.Clear();
            OpenFile(LastFiles[6]);
        }

        /// <summary>
        /// Called when the file7 is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void file7_Click(object sender, RoutedEventArgs e)
        {
            Session.Windows.Clear();
            WindowMenuItem.Items.Clear();
            OpenFile(LastFiles[7]);
        }

        /// <summary>
        /// Called when the file8 is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void file8_Click(object sender, RoutedEventArgs e)
        {
            Session.Windows.Clear();
            WindowMenuItem.Items.Clear();
            OpenFile(LastFiles[8]);
        }

        /// <summary>
        /// Called when the file9 is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void file9_Click(object sender, RoutedEventArgs e)
        {
            Session.Windows.Clear();
            WindowMenuItem.Items.Clear();
            OpenFile(LastFiles[9]);
        }
        #endregion

        #region Events (clear)

        /// <summary>
        /// Called when the clear is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void clear_Click(object sender, RoutedEventArgs e)
        {
            ResetGUI();
        }

        #endregion

        #region Events (Edit menu)

        /// <summary>
        /// The copyMenuItem_Click method
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void copyMenuItem_Click(object sender, RoutedEventArgs e)
        {
            RenderTargetBitmap rtb = new RenderTargetBitmap((int)ViewableZone.ActualWidth,
                (int)ViewableZone.ActualHeight, 96, 96, PixelFormats.Default);
            rtb.Render(ViewableZone);
            Clipboard.SetImage(rtb);
        }

        #endregion

        #region Events (Actions menu)

        #region Events (Actions menu - View)

        /// <summary>
        /// Called when the zoomPreviousMenuItem is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void zoomPreviousMenuItem_Click(object sender, RoutedEventArgs e)
        {
            curView.DiamondViewport.ComeBackLastZoom();


            // The global axes are redrawn to follow the restored camera.
            UpdateGlobalAxes();
        }

        /// <summary>
        /// Called when the zoomAllMenuItem is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void zoomAllMenuItem_Click(object sender, RoutedEventArgs e)
        {
            MyZoomExtents(curView.Vp, BoundTotal);
            UpdateGlobalAxes();
        }
        #endregion

        #region Events (Actions menu - Entities)

        #region Events (Actions menu - Entities - Solids)

        /// <summary>
        /// Called when the solidsButton is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void solidsButton_Click(object sender, RoutedEventArgs e)
        {
            // Other paintable results are turned off only when solids become checked. Unchecking
            // just redraws.
            if (SolidsButton.IsChecked != null && SolidsButton.IsChecked.Value)
            {
                PlottingPaintableResults = false;
                UncheckAllPaintablesExcept(sender);
            }

            UpdateSolids();
            ApplyFontToLegend();
            UpdateElementNumbering();
        }
        #endregion

        #region Events (Actions menu - Entities - Elements)

        /// <summary>
        /// Called when the elementsButtonMenuAll is checked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void elementsButtonMenuAll_Checked(object sender, RoutedEventArgs e)
        {
            // Only entries still present in the context menu are changed. Setting IsChecked raises
            // each entry's own Checked handler, which redraws that element type.
            if (ElementsButtonMenu.ContextMenu.Items.Contains(ElementsButtonMenuBeams)) ElementsButtonMenuBeams.IsChecked = true;
            if (ElementsButtonMenu.ContextMenu.Items.Contains(ElementsButtonMenuTrusses)) ElementsButtonMenuTrusses.IsChecked = true;
            if (ElementsButtonMenu.ContextMenu.Items.Contains(ElementsButtonMenuShells)) ElementsButtonMenuShells.IsChecked = true;
            if (ElementsButtonMenu.ContextMenu.Items.Contains(ElementsButtonMenuSprings)) ElementsButtonMenuSprings.IsChecked = true;
            if (ElementsButtonMenu.ContextMenu.Items.Contains(ElementsButtonMenuSolids)) ElementsButtonMenuSolids.IsChecked = true;
        }

        /// <summary>
        /// Called when the elementsButtonMenuAll is unchecked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void elementsButtonMenuAll_Unchecked(object sender, RoutedEventArgs e)
        {
            if (ElementsButtonMenu.ContextMenu.Items.Contains(ElementsButtonMenuBeams)) ElementsButtonMenuBeams.IsChecked = false;
            if (ElementsButtonMenu.ContextMenu.Items.Contains(ElementsButtonMenuTrusses)) ElementsButtonMenuTrusses.IsChecked = false;
            if (ElementsButtonMenu.ContextMenu.Items.Contains(ElementsButtonMenuShells)) ElementsButtonMenuShells.IsChecked = false;
            if (ElementsButtonMenu.ContextMenu.Items.Contains(ElementsButtonMenuSprings)) ElementsButtonMenuSprings.IsChecked = false;
            if (ElementsButtonMenu.ContextMenu.Items.Contains(ElementsButtonMenuSolids)) ElementsButtonMenuSolids.IsChecked = false;
        }

        /// <summary>
        /// Called when the elementsButtonMenuBeams is checked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void elementsButtonMenuBeams_Checked(object sender, RoutedEventArgs e)
        {
            PlottingPaintableResults = false;
            UnCheckDisplacements();
            // BS temperature display is turned off only when codeVersion is ZENVOLIN.
            if (codeVersion == "ZENVOLIN")
                UnCheckBSTemp();
            UnCheckAllPaintableStresses(sender);
            UncheckAllPaintablesExcept(sender);
            UpdateBeams();
            UpdateElementNumbering();
        }

        /// <summary>
        /// Called when the elementsButtonMenuBeams is unchecked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void elementsButtonMenuBeams_Unchecked(object sender, RoutedEventArgs e)
        {
            UpdateBeams();
            UpdateElementNumbering();
        }

        /// <summary>
        /// Called when the elementsButtonMenuShells is checked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void elementsButtonMenuShells_Checked(object sender, RoutedEventArgs e)
        {
            PlottingPaintableResults = false;
            UnCheckDisplacements();
            if (codeVersion == "ZENVOLIN")
                UnCheckBSTemp();
            UnCheckAllPaintableStresses(sender);
            UpdateShells();
            UpdateElementNumbering();
        }

        /// <summary>
        /// Called when the elementsButtonMenuShells is unchecked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void elementsButtonMenuShells_Unchecked(object sender, RoutedEventArgs e)
        {
            UpdateShells();
            UpdateElementNumbering();
        }

        /// <summary>
        /// Called when the elementsButtonMenuSolids is checked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void elementsButtonMenuSolids_Checked(object sender, RoutedEventArgs e)
        {
            PlottingPaintableResults = false;
            UnCheckDisplacements();
            if (codeVersion == "ZENVOLIN")
                UnCheckBSTemp();
            UnCheckAllPaintableStresses(sender);
            UpdateSolids();
            UpdateElementNumbering();
        }

        /// <summary>
        /// Called when the elementsButtonMenuSolids is unchecked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void elementsButtonMenuSolids_Unchecked(object sender, RoutedEventArgs e)
        {
            UpdateSolids();
            UpdateElementNumbering();
        }

        /// <summary>
        /// Called when the elementsButtonMenuSprings is checked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void elementsButtonMenuSprings_Checked(object sender, RoutedEventArgs e)
        {
            PlottingPaintableResults = false;
            UnCheckDisplacements();
            if (codeVersion == "ZENVOLIN")
                UnCheckBSTemp();
            UnCheckAllPaintableStresses(sender);
            UpdateSprings();
            UpdateElementNumbering();
        }

        /// <summary>
        /// Called when the elementsButtonMenuSprings is unchecked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void elementsButtonMenuSprings_Unchecked(object sender, RoutedEventArgs e)
        {
            UpdateSprings();
            UpdateElementNumbering();
        }

        /// <summary>
        /// Called when the elementsButtonMenuTrusses is checked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void elementsButtonMenuTrusses_Checked(object sender, RoutedEventArgs e)
        {
            PlottingPaintableResults = false;
            UnCheckDisplacements();
            if (codeVersion == "ZENVOLIN")
                UnCheckBSTemp();
            UnCheckAllPaintableStresses(sender);
            UpdateTrusses();
            UpdateElementNumbering();
        }

        /// <summary>
        /// Called when the elementsButtonMenuTrusses is unchecked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void elementsButtonMenuTrusses_Unchecked(object sender, RoutedEventArgs e)
        {
            UpdateTrusses();
            UpdateElementNumbering();
        }

        /// <summary>
        /// Called when the elementsButtonMenu is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void elementsButtonMenu_Click(object sender, RoutedEventArgs e)
        {
            ElementsButtonMenu.ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// Called when the elementsButton is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void elementsButton_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is bool?. Negating null leaves it null, so no Checked or Unchecked handler
            // fires.
            ElementsButtonMenuAll.IsChecked = !ElementsButtonMenuAll.IsChecked;
        }

        #endregion

        #region Events (Actions menu - Entities - Sections)

        /// <summary>
        /// Called when the sectionsButtonMenu is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void sectionsButtonMenu_Click(object sender, RoutedEventArgs e)
        {
            SectionsButtonMenu.ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// Called when the sectionsButton is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void sectionsButton_Click(object sender, RoutedEventArgs e)
        {
            SectionsButtonMenuAll.IsChecked = !SectionsButtonMenuAll.IsChecked;
        }

        /// <summary>
        /// Called when the sectionsButtonMenuAll is checked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void sectionsButtonMenuAll_Checked(object sender, RoutedEventArgs e)
        {
            SectionsButtonMenuBeams.IsChecked = true;
            SectionsButtonMenuShells.IsChecked = true;
        }

        /// <summary>
        /// Called when the sectionsButtonMenuAll is unchecked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void sectionsButtonMenuAll_Unchecked(object sender, RoutedEventArgs e)
        {
            SectionsButtonMenuBeams.IsChecked = false;
            SectionsButtonMenuShells.IsChecked = false;
        }

        /// <summary>
        /// Called when the sectionsButtonMenuBeams is checked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void sectionsButtonMenuBeams_Checked(object sender, RoutedEventArgs e)
        {
            PlottingPaintableResults = false;
            // A negative compaVersion skips the contour redraw, but PlottingPaintableResults has
            // already been reset.
            if (compaVersion < 0) return;
            UpdateSectionContours();
        }

        /// <summary>
        /// Called when the sectionsButtonMenuBeams is unchecked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void sectionsButtonMenuBeams_Unchecked(object sender, RoutedEventArgs e)
        {
            // If All was checked, clearing it raises sectionsButtonMenuAll_Unchecked, which also
            // clears the shells entry.
            SectionsButtonMenuAll.IsChecked = false;
            if (compaVersion < 0) return;
            UpdateSectionContours();
        }

        /// <summary>
        /// Called when the sectionsButtonMenuShells is checked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void sectionsButtonMenuShells_Checked(object sender, RoutedEventArgs e)
        {
            PlottingPaintableResults = false;
            if (compaVersion < 0) return;
            UpdateSectionContours();
        }

        /// <summary>
        /// Called when the sectionsButtonMenuShells is unchecked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void sectionsButtonMenuShells_Unchecked(object sender, RoutedEventArgs e)
        {
            SectionsButtonMenuAll.IsChecked = false;
            if (compaVersion < 0) return;
            UpdateSectionContours();
        }

        /// <summary>
        /// Called when the frontiersButton is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void frontiersButton_Click(object sender, RoutedEventArgs e)
        {
            UpdateFrontiers();
        }

        /// <summary>
        /// Called when the nodesButton is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void nodesButton_Click(object sender, RoutedEventArgs e)
        {
            // With no scenario loaded, the button state is not copied into Nodes and nothing is
            // redrawn.
            if (TypeScenario == Scenario.None)
                return;
            // A null IsChecked leaves Nodes unchanged, but the nodes are still redrawn.
            if (NodesButton.IsChecked != null) Nodes = NodesButton.IsChecked.Value;
            UpdateNodes();
        }

        /// <summary>
        /// Called when the contourButton is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void contourButton_Click(object sender, RoutedEventArgs e)
        {
            if (TypeScenario == Scenario.None)
                return;
            if (ContourButton.IsChecked != null) Contour = ContourButton.IsChecked.Value;
            UpdateContour();
            ApplyFontToLegend();
        }

        /// <summary>
        /// Called when the voidsButton is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void voidsButton_Click(object sender, RoutedEventArgs e)
        {
            if (TypeScenario == Scenario.None)
                return;
            if (VoidsButton.IsChecked != null) Voids = VoidsButton.IsChecked.Value;
            UpdateVoids();
            ApplyFontToLegend();
        }

        /// <summary>
        /// Called when the meshButton is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void meshButton_Click(object sender, RoutedEventArgs e)
        {
            if (TypeScenario == Scenario.None)
                return;
            if (MeshButton.IsChecked != null) Mesh = MeshButton.IsChecked.Value;
            UpdateMesh();
        }

        /// <summary>
        /// Called when the sameButton is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void sameButton_Click(object sender, RoutedEventArgs e)
        {
            if (TypeScenario == Scenario.None)
                return;
            if (SameButton.IsChecked != null) SAME = SameButton.IsChecked.Value;
            UpdateSAME();
        }

        /// <summary>
        /// Called when the lfiresButton is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void lfiresButton_Click(object sender, RoutedEventArgs e)
        {
            if (TypeScenario == Scenario.None)
                return;
            if (LFiresButton.IsChecked != null) LFires = LFiresButton.IsChecked.Value;
            UpdateLFires();
        }

        /// <summary>
        /// Called when the axesButton is clicked
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The e RoutedEventArgs</param>
        private void axesButton_Click(object sender, RoutedEventArgs e)
        {
            if (TypeScenario == Scenario.None)
                return;
            if (AxesButton.IsChecked != null) LocalAxes = AxesButton.IsChecked.Value;
            UpdateLocalAxes();
        }
        #endregion
        #endregion
        #endregion

        #endregion
    }
}
