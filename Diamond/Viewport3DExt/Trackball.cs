using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Media3D;

namespace Diamond.Viewport3DExt
{
    /// <summary>
    /// Mouse rotation of a view: a drag with the left button on EventSource turns Rotation, and so Transform
    /// </summary>
    public class Trackball
    {
        #region Fields

        private FrameworkElement eventSource;
        /// <summary>
        /// Starts at the pole facing the user, where a press at the centre of EventSource projects.
        /// </summary>
        private Vector3D previousPosition3D = new Vector3D(0, 0, 1);

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a trackball with no rotation
        /// </summary>
        public Trackball()
        {
            Rotation = new QuaternionRotation3D();
            Transform = new RotateTransform3D(Rotation);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The rotation turned by the mouse
        /// </summary>
        public QuaternionRotation3D Rotation { get; set; }

        /// <summary>
        /// The transform of the view (camera) built on Rotation
        /// </summary>
        public RotateTransform3D Transform { get; set; }

        /// <summary>
        /// The element whose mouse events drive the rotation
        /// </summary>
        public FrameworkElement EventSource
        {
            get { return eventSource; }
            set
            {
                // The handlers leave the old element before joining the new one, so the old
                // element stops turning Rotation and setting the same element twice never doubles
                // the handlers.
                if (eventSource != null)
                {
                    eventSource.MouseLeftButtonDown -= OnMouseLeftButtonDown;
                    eventSource.MouseLeftButtonUp -= OnMouseLeftButtonUp;
                    eventSource.MouseMove -= OnMouseMove;
                }
                eventSource = value;
                if (eventSource != null)
                {
                    eventSource.MouseLeftButtonDown += OnMouseLeftButtonDown;
                    eventSource.MouseLeftButtonUp += OnMouseLeftButtonUp;
                    eventSource.MouseMove += OnMouseMove;
                }
            }
        }

        #endregion

        #region Mouse events

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Capture keeps move and up events coming when the drag leaves the element.
            // OnMouseMove turns only while this capture holds.
            Mouse.Capture(eventSource, CaptureMode.Element);
            previousPosition3D = ProjectToTrackball(e.GetPosition(eventSource));
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (eventSource.IsMouseCaptured)
                Mouse.Capture(eventSource, CaptureMode.None);
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!eventSource.IsMouseCaptured || e.LeftButton != MouseButtonState.Pressed)
                return;

            Vector3D currentPosition3D = ProjectToTrackball(e.GetPosition(eventSource));
            Vector3D axis = Vector3D.CrossProduct(previousPosition3D, currentPosition3D);
            double angle = Vector3D.AngleBetween(previousPosition3D, currentPosition3D);
            // The last position is kept even when the step is skipped, so each move turns only by
            // its own step.
            previousPosition3D = currentPosition3D;
            // Equal or opposite points give a zero cross product and so no axis to turn about.
            if (axis.Length < 1e-12 || angle < 1e-9 || Rotation == null)
                return;

            // the rotation applies to the camera: turn it the opposite way of the drag
            Quaternion q = Rotation.Quaternion;
            // AngleBetween gives degrees, the unit this Quaternion constructor takes.
            q *= new Quaternion(axis, -angle);
            Rotation.Quaternion = q;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Projects a point of EventSource on the unit hemisphere facing the user
        /// </summary>
        private Vector3D ProjectToTrackball(Point point)
        {
            // ActualWidth and ActualHeight are 0 before layout. The floor of 1 keeps the divisions
            // finite.
            double width = Math.Max(eventSource.ActualWidth, 1.0);
            double height = Math.Max(eventSource.ActualHeight, 1.0);
            // The centre maps to 0 and the edges to -1 and 1. With a width of 200, X = 150 gives x
            // = 0.5. y is flipped because screen Y grows downward.
            double x = point.X / (width / 2) - 1;
            double y = 1 - point.Y / (height / 2);
            double z2 = 1 - x * x - y * y;
            // Points outside the unit circle, such as corners, land on the rim (z = 0) rather than
            // taking the square root of a negative.
            double z = z2 > 0 ? Math.Sqrt(z2) : 0;
            return new Vector3D(x, y, z);
        }

        #endregion
    }
}
