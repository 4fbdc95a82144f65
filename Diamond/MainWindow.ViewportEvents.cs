/*
 * The multi-view 3D viewport's user input is handled here: key presses, mouse wheel, scroll bars,
 * mouse movement over the view sectors, numbering toggles, printing, and opening model files.
 * Almost every handler returns at once while formActive is false, and ReadFile clears that flag at
 * the start of a load and sets it again only after a load succeeds. Keyboard and scroll-bar
 * panning map points through the inverted total transform of curView and the inverse of Rot, then
 * add the difference to the shared Trans offsets. Hovering a different sector saves the old view,
 * makes it curView and restores its state. Opening a file updates the recent-files list, reads the
 * file through ReadFile, reapplies settings, redraws everything and zooms to the model bounds.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Diagnostics;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using System.Windows.Media.Imaging;
using HelixToolkit.Wpf;
using Diamond.Viewport3DExt;
using Diamond.Library;
using Diamond.Common;
using ImageSource = System.Windows.Media.ImageSource;
using Rect = System.Windows.Rect;
using Point = System.Windows.Point;
using PrintDocument = System.Drawing.Printing.PrintDocument;
using PrintPageEventArgs = System.Drawing.Printing.PrintPageEventArgs;
using Brushes = System.Drawing.Brushes;
using MessageBox = System.Windows.MessageBox;
using Application = System.Windows.Application;
using Drawing2D = System.Drawing.Drawing2D;
using DoubleUpDown = Xceed.Wpf.Toolkit.DoubleUpDown;
using Microsoft.Win32;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Diamond
{
    public partial class MainWindow : Window
    {
         /// <summary>
         /// This saves twelve force display values to forces.safircfg, one per line in the order
         /// below. The first value is written as the control's Text; the others are cast to double.
         /// </summary>
         private void ForcesSaveUserConfig(object sender, RoutedEventArgs e)
        {
            try {
                // The Configs folder is relative to the current directory and is created if
                // missing.
                string specificFolder = Directory.CreateDirectory("Configs").FullName;
                string objectsFileName = Path.Combine(specificFolder, "forces.safircfg");
                // If any of the twelve inputs is empty, the method returns before the file is
                // opened, so the previous forces.safircfg is kept whole.
                if (ForcesOptions.PonctLoads_N.Value == null || ForcesOptions.LinDistLoads_Nm.Value == null || ForcesOptions.SurfDistLoad_Nmsquare.Value == null || ForcesOptions.React_N.Value == null || ForcesOptions.ForceDiag_N.Value == null || ForcesOptions.StiffDiag_N.Value == null || ForcesOptions.BendMomDiag_Nm.Value == null || ForcesOptions.StiffMomDiag_Nm2.Value == null || ForcesOptions.SpringForce_kN.Value == null|| ForcesOptions.SpringPress_Nmsquare.Value == null || ForcesOptions.MembForc_kNm.Value == null || ForcesOptions.BendForc_kNmm.Value == null) {
                    return;
                }
                // The file is overwritten, not appended to.
                using(StreamWriter writer = new StreamWriter(objectsFileName)) {
                    // Ponctual Loads:
                    writer.WriteLine(ForcesOptions.PonctLoads_N.Text);
                    // Line Distributed Forces:
                    writer.WriteLine((double)ForcesOptions.LinDistLoads_Nm.Value);
                    // Surface Distributed Forces:
                    writer.WriteLine((double)ForcesOptions.SurfDistLoad_Nmsquare.Value);
                    // Reactions:
                    writer.WriteLine((double)ForcesOptions.React_N.Value);
                    // Diagram Force:
                    writer.WriteLine((double)ForcesOptions.ForceDiag_N.Value);
                    // Diagram Stiff:
                    writer.WriteLine((double)ForcesOptions.StiffDiag_N.Value);
                    // Diagram Bending Moment:
                    writer.WriteLine((double)ForcesOptions.BendMomDiag_Nm.Value);
                    // Diagram Stiff Moment:
                    writer.WriteLine((double)ForcesOptions.StiffMomDiag_Nm2.Value);
                    // Springs Space Force:
                    writer.WriteLine((double)ForcesOptions.SpringForce_kN.Value);
                    // Springs Space Pressure:
                    writer.WriteLine((double)ForcesOptions.SpringPress_Nmsquare.Value);
                    // Beams Truss Force:
                    writer.WriteLine((double)ForcesOptions.MembForc_kNm.Value);
                    // Beams Bending Moment:
                    writer.WriteLine((double)ForcesOptions.BendForc_kNmm.Value);
                }
            }
            catch(Exception){
            }
            


        }

        

        #region display and user settings

        /// <summary>
        /// Each click flips NodeNumbering. The button is drawn black when numbering is on and gray
        /// when it is off, then the labels are redrawn.
        /// </summary>
        private void NodeNumberingButton_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive)
                return;
            NodeNumbering = !NodeNumbering;
            NodeNumberingButton.Foreground = NodeNumbering ? System.Windows.Media.Brushes.Black : System.Windows.Media.Brushes.Gray;
            UpdateNodeNumbering();
        }

        /// <summary>
        /// This is the same toggle pattern for element numbering.
        /// </summary>
        private void ElementNumberingButton_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive)
                return;
            ElementNumbering = !ElementNumbering;
            ElementNumberingButton.Foreground = ElementNumbering ? System.Windows.Media.Brushes.Black : System.Windows.Media.Brushes.Gray;
            UpdateElementNumbering();
        }

        private void PropertiesButton_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive)
                return;

            // After the flag flips, every element family (solids, shells, beams, trusses, springs)
            // is redrawn, whichever one is visible.
            GeomOrMatProperties = !GeomOrMatProperties;
            PropertiesButton.Foreground = GeomOrMatProperties ? System.Windows.Media.Brushes.Black : System.Windows.Media.Brushes.Gray;

            UpdateSolids();
            UpdateShells();
            UpdateBeams();
            UpdateTrusses();
            UpdateSprings();

        }

        /// <summary>
        /// Once Times has focus, Window_MouseWheel steps through time steps instead of leaving the
        /// wheel to the viewport. Focus on the viewport or a mouse down on its border clears the
        /// flag again.
        /// </summary>
        private void times_GotFocus(object sender, RoutedEventArgs e)
        {
            if (!formActive)
                return;
            curView.DiamondViewport.doNotAcceptMouseWheelEvent = true;
        }

        /// <summary>
        /// The TypeOfElem list is rebuilt whenever the TabSelection tab becomes the selected tab.
        /// It lists only entry types that the loaded model actually contains.
        /// </summary>
        private void toolz_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!formActive)
                return;
            // SelectionChanged is a routed event, so it also bubbles up from combo boxes and lists
            // inside the tabs. Only a change raised by a TabControl is handled.
            if (!(e.Source is TabControl))             
                return;

            if (!Equals(e.AddedItems[0], TabSelection)) return;

            TypeOfElem.Items.Clear();

            TypeOfElem.Items.Add("Nodes");

            if (NbBeams > 0)
            {
                TypeOfElem.Items.Add("Beam Elements");
                TypeOfElem.Items.Add("Beam Geometric Properties");
            }
            if (NbShells > 0)
            {
                TypeOfElem.Items.Add("Shell Elements");
                TypeOfElem.Items.Add("Shell Geometric Properties");
            }
            if (NbSprings > 0)
                TypeOfElem.Items.Add("Spring Elements");
            if (NbTrusses > 0)
            {
                TypeOfElem.Items.Add("Truss Elements");
                TypeOfElem.Items.Add("Truss Geometric Properties");
            }

            if (NbSolids > 0)
            {
                TypeOfElem.Items.Add("Solid Elements");

                // The second solid entry depends on the scenario. Mechanical gets geometric
                // properties; torsion, both temperature scenarios and fibre results get Materials;
                // any other scenario adds nothing.
                switch (TypeScenario)
                {
                    case Scenario.Mechanical:
                        TypeOfElem.Items.Add("Solid Geometric Properties");
                        break;
                    case Scenario.Torsion:
                    case Scenario.OldTemperat  :
                    case Scenario.Temperature:
                    case Scenario.StressesStrainsOrModulusInFibers :
                        TypeOfElem.Items.Add("Materials");
                        break;
                }
            }

            // Assigning 0 when the index is already 0 raises no SelectionChanged. Stepping through
            // -1 first makes the next line always fire one.
            if (TypeOfElem.SelectedIndex == 0) TypeOfElem.SelectedIndex = -1;
            TypeOfElem.SelectedIndex = 0;

            //« bof » otherwise the display does not change when clicking on the tab...
        }

        #endregion

        #region transformations

        /// <summary>
        /// L locks the current view, U unlocks all views, and the arrow keys pan the view under the
        /// mouse. The global axes are refreshed after any key.
        /// </summary>
        private void Diamond_KeyDown(object sender, KeyEventArgs e)
        {
            if (!formActive)
                return;
            if (e.Key == Key.L) //Lock
            {
                IsLocked = true;
                // Children are indexed from 0 while view indices start at 1, so i + 1 ==
                // curViewIdx is the current view. Its coordinate controls stay visible while the
                // others are hidden.
                for (int i = 0; i < TotNbViews; i++)
                {
                    var vp = (myVp)DiamondViewport0.Children[i];
                    if (curViewIdx == i + 1) continue;
                    vp.CopyCoord.Visibility = Visibility.Collapsed;
                    vp.CoordBorder.Visibility = Visibility.Collapsed;
                }
            }
            else if (e.Key == Key.U) //UnLock
            {
                IsLocked = false;
                // Unlocking returns the current view's border to the passive colour before every
                // view's coordinate controls are shown again.
                curView.BorderBorder.BorderBrush = new SolidColorBrush(PassiveBorderColor);
                for (int i = 0; i < TotNbViews; i++)
                {
                    var vp = (myVp)DiamondViewport0.Children[i];
                    vp.CopyCoord.Visibility = Visibility.Visible;
                    vp.CoordBorder.Visibility = Visibility.Visible;
                }
            }

            //change center of rotation and move viewport with arrows
            if (curView.DiamondViewport.IsMouseOver &&
                (e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Up || e.Key == Key.Down))
            {

                // (1,1,0) is the reference point. The other point sits one unit left, right, above
                // or below it. Both go through the inverted view transform and then through Rot's
                // inverse. Their difference is added to Trans. Example: Left maps (0,1,0) and
                // (1,1,0), and Trans moves by their model-space difference.
                Point3D ptDiamond;
                Point3D ptWPF;
                Matrix3D m = ViewportExt.GetTotalTransform2(curView.Vp);
                m.Invert();
                switch (e.Key)
                {
                    case Key.Left:
                        ptDiamond = m.Transform(new Point3D(0, 1, 0));
                        break;
                    case Key.Right:
                        ptDiamond = m.Transform(new Point3D(2, 1, 0));
                        break;
                    case Key.Up:
                        ptDiamond = m.Transform(new Point3D(1, 0, 0));
                        break;
                    case Key.Down:
                        ptDiamond = m.Transform(new Point3D(1, 2, 0));
                        break;
                    default:
                        ptDiamond = m.Transform(new Point3D(1, 1, 0));
                        break;
                }
                ptWPF = m.Transform(new Point3D(1, 1, 0));

                // Inverse is null when Rot cannot be inverted. In that case the two points are
                // used without undoing the rotation.
                if (Rot.Inverse != null)
                {
                    ptDiamond = Rot.Inverse.Transform(ptDiamond);
                    ptWPF = Rot.Inverse.Transform(ptWPF);
                }

                Trans.OffsetX += ptWPF.X - ptDiamond.X;
                Trans.OffsetY += ptWPF.Y - ptDiamond.Y;
                Trans.OffsetZ += ptWPF.Z - ptDiamond.Z;
            }
            UpdateGlobalAxes();
        }

        private void Diamond_KeyUp(object sender, KeyEventArgs e)
        {
            if (!formActive)
                return;
            UpdateGlobalAxes();
        }

        //Four connections for keyboard and scroll transformation
        private void transDelayed_Tick(object sender, EventArgs e)
        {
            if (!formActive)
                return;
            // This timer copies the current viewport's own scale, translation and trackball
            // rotation into the shared Scale, Trans and Rot whenever they differ by more than
            // double.Epsilon. Scale is made uniform from ScaleX alone.
            if (Math.Abs(curView.DiamondViewport.scale.ScaleX - Scale.ScaleX) > double.Epsilon)
                Scale.ScaleX = Scale.ScaleY = Scale.ScaleZ = curView.DiamondViewport.scale.ScaleX;

            if (Math.Abs(curView.DiamondViewport.translate.OffsetX - Trans.OffsetX) > double.Epsilon)
                Trans.OffsetX = curView.DiamondViewport.translate.OffsetX;
            if (Math.Abs(curView.DiamondViewport.translate.OffsetY - Trans.OffsetY) > double.Epsilon)
                Trans.OffsetY = curView.DiamondViewport.translate.OffsetY;
            if (Math.Abs(curView.DiamondViewport.translate.OffsetZ - Trans.OffsetZ) > double.Epsilon)
                Trans.OffsetZ = curView.DiamondViewport.translate.OffsetZ;
            // The rotation is copied only when the quaternions differ, which avoids setting an
            // identical rotation again.
            if (((QuaternionRotation3D)Rot.Rotation).Quaternion != ((QuaternionRotation3D)Track.Transform.Rotation).Quaternion)
                ((QuaternionRotation3D)Rot.Rotation).Quaternion = ((QuaternionRotation3D)Track.Transform.Rotation).Quaternion;
            UpdateGlobalAxes();
        }

        //the view angle & transform info is displayed on the targeted direction (X,Y,Z) :
        private void Transform_Changed(object sender, EventArgs e)
        {
            if (!formActive)
                return;
            // When the global axes are pinned to the origin, they are moved back there on every
            // transform change.
            if (curView.GlobalAxesInOrigin) curView.moveToOrigin_Click(null, null);
            // The look direction is turned by Rot and normalized. Components below 1e-6 in
            // magnitude are snapped to 0, so a direction like (1e-17, 0, -1) is shown as (0, 0,
            // -1).
            Vector3D vect = Rot.Transform(Camera.LookDirection);
            vect.Normalize();

            if (Math.Abs(vect.X) < 1e-06) vect.X = 0.0;
            if (Math.Abs(vect.Y) < 1e-06) vect.Y = 0.0;
            if (Math.Abs(vect.Z) < 1e-06) vect.Z = 0.0;

            // The three direction spinners are set at Background priority, after pending
            // higher-priority work. They show the negated view vector.
            Dispatcher.
                BeginInvoke(DispatcherPriority.Background,
                    new Action(() =>
                    {
                        XPos.Value = -vect.X;
                        YPos.Value = -vect.Y;
                        ZPos.Value = -vect.Z;
                    }));

        }
        #endregion

        #region scroll wheel events

        private void Window_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!formActive)
                return;
            // While Times has focus, each wheel notch moves one time step. Delta > 0 goes back and
            // Delta < 0 goes forward. The first and last steps clamp: at index 0 with Delta > 0
            // the increment stays 0.
            if (curView.DiamondViewport.doNotAcceptMouseWheelEvent)
            {
                int scrollIncrement = 0;
                if (Times.SelectedIndex == 0)
                {
                    if (e.Delta < 0)
                        scrollIncrement++;
                }
                else
                {
                    if (Times.SelectedIndex == (Times.Items.Count - 1))
                    {
                        if (e.Delta > 0)
                            scrollIncrement--;
                    }
                    else
                    {
                        // For a middle step, example: index 2 of 5 with Delta -120 gives +1, so
                        // index 3.
                        scrollIncrement = (e.Delta > 0 ? -1 : 1);
                    }
                }
                Times.SelectedIndex += scrollIncrement;
            }
            UpdateGlobalAxes();
        }
        #endregion

        #region view sectors

        private void vp_GotFocus(object sender, RoutedEventArgs e)
        {
            if (!formActive)
                return;
            // Focus on the viewport gives the mouse wheel back to the viewport instead of the time
            // selector.
            curView.DiamondViewport.doNotAcceptMouseWheelEvent = false;
            UpdateGlobalAxes();
        }

        private void vp_MouseMove(object sender, MouseEventArgs e)
        {
            if (!formActive)
                return;
            // The spy readout updates on every move, even while views are locked. Only the choice
            // of the current view is frozen by IsLocked.
            ShowSpy(e);
            if (IsLocked)
                return;
            // selViewIdx ends as the last hovered child (1-based). It keeps its previous value
            // when no child is under the mouse.
            for (int i = 0; i < TotNbViews; i++)
            {
                var vp = (myVp)DiamondViewport0.Children[i];
                if (!vp.IsMouseOver) continue;
                selViewIdx = i + 1;
            }

            // The old view is saved under its own index before curViewIdx and curView are
            // replaced, then the new view's stored state is applied with SetView.
            if (selViewIdx != curViewIdx && selViewIdx != 0)
            {
                IsNewView = true;
                curView.BorderBorder.BorderBrush = new SolidColorBrush(PassiveBorderColor);
                SaveView(curViewIdx);
                curViewIdx = selViewIdx;
                curView = (myVp)DiamondViewport0.Children[curViewIdx - 1];
                SetView(curViewIdx);
            }

            // A newly selected view gets the active border colour once, and the flag is then
            // cleared so the brush is not recreated on every move.
            if (IsNewView)
            {
                curView.BorderBorder.BorderBrush = new SolidColorBrush(ActiveBorderColor);
                IsNewView = false;
            }
        }

        private void DiamondBorder_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!formActive)
                return;
            curView.DiamondViewport.doNotAcceptMouseWheelEvent = false;
            UpdateGlobalAxes();

            // Clicks place labels only when the labels panel is visible and label selection mode
            // is on.
            if (LabelsPanel.Visibility == Visibility.Visible && LabelsSelectionMode)
                ShowLabelsInElem(e);
        }

        private void uadScale_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!formActive)
                return;
            var value = sender as DoubleUpDown;
            if (value == null) return;
            var upDown = value;
            // The text is reset to DefaultValue when it is empty or cannot be parsed as a double
            // in the current culture.
            bool parsingOK = double.TryParse(upDown.Text, out double newVal);
            if (upDown.Text == null || parsingOK == false || upDown.Text == "")
                upDown.Text = upDown.DefaultValue.ToString();
        }

        private void DiamondBorder_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!formActive)
                return;
            UpdateGlobalAxes();
        }

        private void DiamondBorder_MouseMove(object sender, MouseEventArgs e)
        {
            if (!formActive)
                return;
            // isBorderActive is false while the mouse is over the coordinate box and true
            // everywhere else in the border.
            if (curView.CoordBorder.IsMouseOver)
            {
                curView.DiamondViewport.isBorderActive = false; 
            }
            else
            {
                curView.DiamondViewport.isBorderActive = true;
            }
        }


        #endregion

        #region forces on the viewport

        private void Dud_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!formActive)
                return;
            var value = sender as DoubleUpDown;
            if (value == null) return;
            var upDown = value;
            // Unlike uadScale_LostFocus, this only restores DefaultValue for empty text;
            // non-numeric text is left alone.
            if (string.IsNullOrEmpty(upDown.Text)) upDown.Text = upDown.DefaultValue.ToString();
        }

        #endregion

        #region Up and down arrow commands on viewport

        /// <summary>
        /// The scroll direction comes from comparing the old and new values. The pan uses the same
        /// mapping as the arrow keys: the point one unit to either side of (1,1,0) against (1,1,0)
        /// itself.
        /// </summary>
        private void scrolls_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!formActive)
                return;
            var scroll = sender as ScrollBar;
            if (scroll != null)
            {
                Matrix3D matrix = ViewportExt.GetTotalTransform2(curView.Vp);
                matrix.Invert();
                Point3D oldPosition;
                if (Equals(scroll, ScrollBarHor))
                {
                    oldPosition =
                        matrix.Transform(new Point3D((e.OldValue < e.NewValue ? 2 : 0), 1, 0));
                }
                else
                {
                    oldPosition = matrix.Transform(new Point3D(1, (e.OldValue < e.NewValue ? 2 : 0), 0));
                }
                Point3D newPosition = matrix.Transform(new Point3D(1, 1, 0));

                if (Rot.Inverse != null)
                {
                    oldPosition = Rot.Inverse.Transform(oldPosition);
                    newPosition = Rot.Inverse.Transform(newPosition);
                }

                Trans.OffsetX += newPosition.X - oldPosition.X;
                Trans.OffsetY += newPosition.Y - oldPosition.Y;
                Trans.OffsetZ += newPosition.Z - oldPosition.Z;

                // Minimum and Maximum both move 0.01 in the scroll direction. Example: a range of
                // 0..1 with the value rising becomes 0.01..1.01.
                scroll.Minimum += (e.OldValue < e.NewValue ? 0.01 : -0.01);
                scroll.Maximum += (e.OldValue < e.NewValue ? 0.01 : -0.01);
            }
            UpdateGlobalAxes();
        }

        #endregion

        #region Print

        private void printDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            if (!formActive)
                return;
            e.Graphics.SmoothingMode = Drawing2D.SmoothingMode.AntiAlias;
            e.Graphics.InterpolationMode = Drawing2D.InterpolationMode.HighQualityBicubic;
            // The first Toolz tab is selected, then ViewableZone is rendered at 96 dpi into a
            // bitmap of its actual size, truncated to whole pixels.
            Toolz.SelectedIndex = 0;
            var targetBmp = new RenderTargetBitmap((int)ViewableZone.ActualWidth, (int)ViewableZone.ActualHeight, 96, 96, PixelFormats.Default);
            targetBmp.Render(ViewableZone);
            System.Drawing.Image img = Convertor.ToImage(targetBmp);
            float renderWidth = img.Width;
            float renderHeight = img.Height;
            float renderWidthRatio = renderWidth / e.MarginBounds.Width;
            float renderHeightRatio = renderHeight / e.MarginBounds.Height;
            // The image is scaled only down, never up, by the larger of the two ratios, which
            // keeps its aspect. Example: a 1200x600 image in 600x800 margins gives ratios 2 and
            // 0.75, so it prints at 600x300.
            if (renderWidthRatio > 1.0f || renderHeightRatio > 1.0f)
            {
                if (renderWidthRatio > renderHeightRatio)
                {
                    renderWidth /= renderWidthRatio;
                    renderHeight /= renderWidthRatio;
                }
                else
                {
                    renderWidth /= renderHeightRatio;
                    renderHeight /= renderHeightRatio;
                }
            }
            e.Graphics.DrawImage(img, e.MarginBounds.X, e.MarginBounds.Y, renderWidth, renderHeight);
        }

        #endregion

        #region opening and reading an input file

        /// <summary>
        /// The window is disabled while the file loads and re-enabled afterwards. A failure while
        /// closing the wait indicator shuts the application down.
        /// </summary>
        private void OpenFile(string fname)
        {
            WaitManager waiter = new WaitManager();
            IsEnabled = false;
            OpenFile(fname, waiter);
            try
            {
                waiter?.EndWaiting();
            }
            catch (Exception ex)
            {
                MessageBox.Show("A fatal error occured, the application will close : " + ex.Message);
                Application.Current.Shutdown();
            }
            IsEnabled = true;
        }

        public void OpenFile(string fName, WaitManager waiter)
        {
            ResetGUI();
            ClearFields();
            int p;
            // The recent-files list holds at most 10 names. A new name goes to the front and drops
            // the tenth entry. A known name swaps places with the first entry: [a,b,c] opening c
            // gives [c,b,a].
            if ((p = LastFiles.IndexOf(fName)) == -1)
            {
                if (LastFiles.Count == 10)
                    LastFiles.RemoveAt(9);
                LastFiles.Insert(0, fName);
            }
            else
            {
                string tmp = LastFiles[0];
                LastFiles[p] = tmp;
                LastFiles[0] = fName;
            }
            SaveSettings();

            modelWithResults = true;

            fileName = fName;

            // compaVersion is reset before reading. ReadFile calls CheckLFireFile only if reading
            // sets it to 0 or more.
            compaVersion = -1;

            ReadFile(fName, waiter, modelWithResults);


            if (TypeScenario == Scenario.Mechanical)
            {
                Initialize_Views();
                finishLoadWindow();
                IsNewNbViews = true;
                // Per the inline comment, index 2 selects four views and index 0 one view.
                // IsNewNbViews is raised just before this change.
                nbViews.SelectedIndex = TotNbViews == 4 ? 2 : 0; //items 1, 2, 4
            }


            ApplySettings();

            ApplyFontToLegend();
            // IsOpenFile is true only while UpdateAll runs during a file open.
            IsOpenFile = true;
            UpdateAll();
            IsOpenFile = false;

            // After loading, the current view zooms to BoundTotal and the global axes are
            // refreshed.
            MyZoomExtents(curView.Vp, BoundTotal);
            UpdateGlobalAxes();

        }


        /// <summary>
        /// Unlike OpenFile, this leaves the recent-files list and compaVersion untouched. Results
        /// are read only for a "ZENVOLIN" code version when mainCall is false.
        /// </summary>
        public void OpenFileWithoutResults(string fName, WaitManager waiter, bool mainCall)
        {
            ResetGUI();
            ClearFields();
            SaveSettings();

            modelWithResults = false;
            if (codeVersion == "ZENVOLIN" && mainCall == false)
            {
                modelWithResults = true;
            }
            fileName = fName;

            ReadFile(fName, waiter, modelWithResults);


            ApplySettings();

            ApplyFontToLegend();
            UpdateAll();

            MyZoomExtents(curView.Vp, BoundTotal);
            UpdateGlobalAxes();


        }

        private void ReadFile(string fileName, WaitManager waitingReadFile, bool readResults)
        {
            // The form stays inactive if the file is missing or any step throws, because only a
            // successful run reaches setformActive(true).
            setformActive(false);

            // TypeScenario is cleared so that the callers' Mechanical check reflects only what
            // this file sets.
            TypeScenario = Scenario.None;

            // A missing file shows a message and returns with the form still inactive and the
            // window title unchanged.
            if (!File.Exists(fileName))
            {
                MessageBox.Show("File is not found in the current directory");
                return;
            }

            // update window title
            Title = Path.GetFileName(fileName);

            // «sickness capture»
            bool catchStat = true;
            // Each flag is cleared once its step succeeds, and the catch reports the first flag
            // still set. Example: if ReadXMLFile throws, only catchReadXML and the later flags are
            // set, so the read error is shown. A failure in CheckLFireFile is reported as a form
            // initialization error.
            bool catchReadXML = true;
            bool catchCheckThermoFiles = true;
            bool catchClearFields = true;
            bool catchInitForm = true;
            bool catchStatEnd = true;

            try
            {
                ClearFormFieldsAndViewport();
                catchClearFields = false;

                Stopwatch catchs = new Stopwatch();

                catchs.Start();
                catchStat = false;


                ReadXMLFile(fileName, waitingReadFile, readResults);
                catchReadXML = false;

                // The window is added to Session.Windows only once, on its first successful read.
                if (!Session.Windows.Contains(this))
                {
                    string tempName = Path.GetFileName(fileName);
                    AddNewWindow(tempName);
                    Session.Windows.Add(this);
                }

                CheckExistanceOfThermalFiles(fileName, waitingReadFile);
                catchCheckThermoFiles = false;

                if (compaVersion >= 0)
                    CheckLFireFile(fileName);

                InitForm();

                // Dynamic section colours are loaded only for mechanical models when debugType is
                // "COLSECTYPE" or "ALL".
                if (TypeScenario == Scenario.Mechanical && (debugType == "COLSECTYPE" || debugType == "ALL"))
                {
                    DynLoadColors();
                }
                catchInitForm = false;



                catchs.Stop();
                // The elapsed load time in milliseconds goes to the console.
                Console.WriteLine(catchs.ElapsedMilliseconds);
                catchStatEnd = false;

                setformActive(true);
            }
            catch (Exception ex)
            {
                

                if (catchClearFields)
                {
                    MessageBox.Show(@"Cannot clear the form fields : " + ex.Message);
                    return;
                }
                if (catchStat)
                {
                    MessageBox.Show(@"Stat Start error : " + ex.Message);
                    return;
                }
                if (catchReadXML)
                {
                    MessageBox.Show(@"Error occured when Reading the file : " + ex.Message);
                    return;
                }
                if (catchCheckThermoFiles)
                {
                    MessageBox.Show(@"Error occured when checking the existence of thermal files within the folder : " + ex.Message);
                    return;
                }
                if (catchInitForm)
                {
                    MessageBox.Show(@"Cannot initialize form : " + ex.Message);
                    return;
                }
                if (catchStatEnd)
                {
                    MessageBox.Show(@"Stat End error : " + ex.Message);
                    return;
                }
            }

        }


        #endregion
    }
}
