using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Diamond.Viewport3DExt
{
    /// <summary>
    /// Holds the Viewport3D of a view: pans it with a left-button drag and zooms it with the mouse wheel
    /// </summary>
    public class ViewportDecorator : Border
    {
        #region Fields

        /// <summary>
        /// Zoom of the camera
        /// </summary>
        public ScaleTransform3D scale = new ScaleTransform3D();

        /// <summary>
        /// Position of the camera, before the rotation
        /// </summary>
        public TranslateTransform3D translate = new TranslateTransform3D();

        /// <summary>
        /// Rotation of the camera (the trackball transform)
        /// </summary>
        public RotateTransform3D rot = new RotateTransform3D(new QuaternionRotation3D());

        /// <summary>
        /// The mouse wheel is left to the window (time steps) and does not zoom
        /// </summary>
        public bool doNotAcceptMouseWheelEvent;

        /// <summary>
        /// The mouse is on the view and not on the global axes: dragging pans
        /// </summary>
        public bool isBorderActive = true;

        private Point lastPosition;
        private bool isPanning;
        /// <summary>
        /// Together with the NaN in lastScale, this makes the first wheel turn save a state.
        /// </summary>
        private int lastWheelTime = int.MinValue;
        /// <summary>
        /// NaN means no wheel zoom yet, and ComeBackLastZoom does nothing until then.
        /// </summary>
        private double lastScale = double.NaN;
        private Vector3D lastOffset;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates the decorator; transparent so that the empty parts of the view catch the mouse
        /// </summary>
        public ViewportDecorator()
        {
            Background = Brushes.Transparent;
            MouseLeftButtonDown += OnMouseLeftButtonDown;
            MouseLeftButtonUp += OnMouseLeftButtonUp;
            MouseMove += OnMouseMove;
            MouseWheel += OnMouseWheel;
        }

        #endregion

        #region Zoom

        /// <summary>
        /// Comes back to the zoom and position before the last wheel zoom
        /// </summary>
        public void ComeBackLastZoom()
        {
            if (double.IsNaN(lastScale))
                return;
            scale.ScaleX = scale.ScaleY = scale.ScaleZ = lastScale;
            translate.OffsetX = lastOffset.X;
            translate.OffsetY = lastOffset.Y;
            translate.OffsetZ = lastOffset.Z;
        }

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var viewport = Child as Viewport3D;
            if (doNotAcceptMouseWheelEvent || viewport == null)
                return;

            // one saved state for each series of wheel turns
            if (double.IsNaN(lastScale) || unchecked(e.Timestamp - lastWheelTime) > 500)
            {
                // A pause of more than 500 ms between turns starts a new series. The unchecked
                // difference of the int Timestamps stays right when they wrap.
                lastScale = scale.ScaleX;
                lastOffset = new Vector3D(translate.OffsetX, translate.OffsetY, translate.OffsetZ);
            }
            lastWheelTime = e.Timestamp;

            // zoom about the point under the mouse
            Point position = e.GetPosition(viewport);
            // The model point under the mouse is taken before scaling. Moving by its shift
            // afterwards brings the same model point back under the mouse.
            Point3D before = ToModel(viewport, position);
            // The two factors are reciprocal, so one turn each way gives back the scale, up to
            // rounding. Two turns with Delta > 0 give 1/1.21 ≈ 0.826.
            double factor = e.Delta > 0 ? 1 / 1.1 : 1.1;
            scale.ScaleX = scale.ScaleY = scale.ScaleZ = scale.ScaleX * factor;
            Move(before - ToModel(viewport, position));
        }

        #endregion

        #region Pan

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!isBorderActive || !(Child is Viewport3D viewport))
                return;
            lastPosition = e.GetPosition(viewport);
            // Capture waits for the first move, so a plain click does not capture the mouse.
            isPanning = true;
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isPanning = false;
            if (IsMouseCaptured)
                Mouse.Capture(this, CaptureMode.None);
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!isPanning || e.LeftButton != MouseButtonState.Pressed || !(Child is Viewport3D viewport))
            {
                // A button released where no up event reached this element ends the pan here.
                isPanning = false;
                return;
            }
            if (!IsMouseCaptured)
                Mouse.Capture(this, CaptureMode.Element);

            Point position = e.GetPosition(viewport);
            // Both ends are mapped with the same transform before Move changes it. The shift is
            // old minus new, so the content follows the mouse.
            Move(ToModel(viewport, lastPosition) - ToModel(viewport, position));
            lastPosition = position;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Model point shown at a point of the viewport
        /// </summary>
        private static Point3D ToModel(Viewport3D viewport, Point position)
        {
            // Depth 0 is used for both ends of a drag or zoom. A matrix with no inverse maps every
            // point to the origin, which gives a zero shift.
            Matrix3D m = viewport.GetTotalTransform2();
            if (!m.HasInverse)
                return new Point3D();
            m.Invert();
            return m.Transform(new Point3D(position.X, position.Y, 0));
        }

        /// <summary>
        /// Moves the camera by a model vector, given before the rotation in translate
        /// </summary>
        private void Move(Vector3D shift)
        {
            // The shift is measured after the rotation. Turning it by the inverse of rot expresses
            // it in the frame of translate.
            Matrix3D inverse = rot.Value;
            if (inverse.HasInverse)
            {
                inverse.Invert();
                shift = inverse.Transform(shift);
            }
            translate.OffsetX += shift.X;
            translate.OffsetY += shift.Y;
            translate.OffsetZ += shift.Z;
        }

        #endregion
    }
}
