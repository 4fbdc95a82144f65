/*
 * Builds arrows for the speed or acceleration vector of each node at the time step selected in
 * Times, each drawn from the displaced node to that node plus the scaled vector. The out visual
 * stays an empty ModelVisual3D when no node has a vector.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Diamond.Common;
using Diamond.Common.Models;
using Diamond.Library;

namespace Diamond
{
    public partial class MainWindow
    {
        #region Speed and Acc Vectors

        private void GenDefVects(string VectType, out ModelVisual3D defV)
        {
            defV = new ModelVisual3D();
            var pointsArrow = new List<Point3D>();

            //Scale is displayed in the User interface...
            var oVal = VectorScale.Value;
            // A null scale falls back to 1.0, so vectors are drawn at their raw length.
            var scale = oVal != null ? oVal.GetValueOrDefault() : 1.0;

            //Define Step...
            var step = StepsDisp[Times.SelectedIndex];

            //Define the nodes with deformations...
            var nodes = GetDispNodes();

            var vVects = new Dictionary<int, DeformVect>();
            var color = Colors.Black;

            // Any other VectType leaves vVects empty, so no arrow is built.
            switch (VectType)
            {
                case "Speed":
                    vVects = step.DeformVectsV;
                    color = Colors.Black;
                    break;
                case "Acc":
                    vVects = step.DeformVectsA;
                    color = Colors.DarkGray;
                    break;
            }

            for (var i = 0; i < NbNodes; i++)
            {
                if (!vVects.TryGetValue(i, out DeformVect oVect)) continue;

                var node = nodes[i];
                // With scale 2 and vector (1, 0, 0) the tip lies 2 units along X from the node.
                var nodeVect = nodes[i] + scale * new Vector3D(oVect.X, oVect.Y, oVect.Z);

                pointsArrow.Add(node);
                pointsArrow.Add(nodeVect);
            }
            if (pointsArrow.Count <= 0) return;

            // Arrow size is the reciprocal of the viewport diagonal, so an 800 × 600 viewport
            // gives 0.001.
            var arrowSize = 1.0/Math.Sqrt(curView.Vp.ActualWidth*curView.Vp.ActualWidth + curView.Vp.ActualHeight*curView.Vp.ActualHeight);
            defV = new ArrowGroupVisual3D(pointsArrow, color, arrowSize, true, Scale);
        }
        #endregion
    }
}
