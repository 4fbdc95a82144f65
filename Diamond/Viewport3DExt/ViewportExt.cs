using System;
using System.Windows.Controls;
using System.Windows.Media.Media3D;

namespace Diamond.Viewport3DExt
{
    /// <summary>
    /// Transforms between the 3D model space and the 2D space of a Viewport3D
    /// </summary>
    public static class ViewportExt
    {
        #region Transforms

        /// <summary>
        /// Total transform of a viewport: model point to viewport pixel (X, Y) and depth (Z), invertible
        /// </summary>
        /// <param name="viewport">the viewport</param>
        /// <returns>camera transform, view, projection and viewport transform</returns>
        public static Matrix3D GetTotalTransform2(this Viewport3D viewport)
        {
            // Sizes are 0 before layout. The floor of 1 avoids dividing by zero and keeps the
            // viewport matrix invertible.
            double width = Math.Max(viewport.ActualWidth, 1.0);
            double height = Math.Max(viewport.ActualHeight, 1.0);
            var camera = viewport.Camera as ProjectionCamera;
            Matrix3D m = Matrix3D.Identity;
            // Without a projection camera, the identity maps pixels to model points unchanged.
            if (camera == null)
                return m;

            if (camera.Transform != null)
            {
                Matrix3D cameraTransform = camera.Transform.Value;
                // The camera transform moves the camera, so its inverse moves the world into the
                // camera's frame. A singular transform is skipped.
                if (cameraTransform.HasInverse)
                {
                    cameraTransform.Invert();
                    m.Append(cameraTransform);
                }
            }

            m.Append(GetViewMatrix(camera));
            m.Append(GetProjectionMatrix(camera, width / height));
            // Width 400 and height 300 map (-1, 1) to pixel (0, 0) and (1, -1) to (400, 300). Y is
            // flipped because pixels grow downward.
            m.Append(new Matrix3D(width / 2, 0, 0, 0,
                                  0, -height / 2, 0, 0,
                                  0, 0, 1, 0,
                                  width / 2, height / 2, 0, 1));
            return m;
        }

        /// <summary>
        /// View matrix of a camera: world to camera space
        /// </summary>
        private static Matrix3D GetViewMatrix(ProjectionCamera camera)
        {
            Vector3D zAxis = -camera.LookDirection;
            zAxis.Normalize();
            // An UpDirection parallel to LookDirection gives a zero cross product, and Normalize
            // then yields NaN.
            Vector3D xAxis = Vector3D.CrossProduct(camera.UpDirection, zAxis);
            xAxis.Normalize();
            Vector3D yAxis = Vector3D.CrossProduct(zAxis, xAxis);
            var position = (Vector3D)camera.Position;

            // Matrix3D takes row vectors, so the axes go in the columns and the translation in the
            // last row.
            return new Matrix3D(xAxis.X, yAxis.X, zAxis.X, 0,
                                xAxis.Y, yAxis.Y, zAxis.Y, 0,
                                xAxis.Z, yAxis.Z, zAxis.Z, 0,
                                -Vector3D.DotProduct(xAxis, position), -Vector3D.DotProduct(yAxis, position), -Vector3D.DotProduct(zAxis, position), 1);
        }

        /// <summary>
        /// Projection matrix of an orthographic camera: camera space to normalized [-1, 1] coordinates; the depth is kept so that the matrix can be inverted
        /// </summary>
        private static Matrix3D GetProjectionMatrix(ProjectionCamera camera, double aspectRatio)
        {
            // Other cameras use a width of 1. With w = 10 and an aspect ratio of 2, the visible
            // height is 5.
            double w = camera is OrthographicCamera orthographic ? orthographic.Width : 1.0;
            return new Matrix3D(2 / w, 0, 0, 0,
                                0, 2 * aspectRatio / w, 0, 0,
                                0, 0, 1, 0,
                                0, 0, 0, 1);
        }

        #endregion
    }
}
