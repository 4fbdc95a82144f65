/*
 * Builds the 3D warping display: it reads its levels and paint mode from WarpingOptions, then
 * walks every visible solid and breaks it into triangles. Each triangle takes its corner positions
 * from ListNodes and its corner values from Warpings. In isoline mode each triangle goes to
 * SolidLineTemperature3D along with one point list per level bucket, and each non-empty list
 * becomes a LineGroupVisual3D added to modwarp's children. In every other paint mode each triangle
 * goes to SolidTemperature3D along with per-bucket vertex maps and index lists, which become
 * coloured GeometryModel3D meshes gathered into one group set as modwarp's content. Four-sided
 * elements and faces are fanned into four triangles around their averaged centre, so every call
 * passes exactly three points and three values.
 */
using Diamond.Common;
using Diamond.Common.Entities;
using Diamond.Common.Models;
using Diamond.Library;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using TPoint3D = System.Windows.Media.Media3D.Point3D;

namespace Diamond
{
    public partial class MainWindow
    {
        /// <summary>
        /// Returns the same modwarp instance it was given, because the ref parameter is never
        /// reassigned. The method relies on Solids, NbSolids, NDim, ListNodes and Warpings being in
        /// step: every node index stored in a visible solid must be valid for both ListNodes and
        /// Warpings, and -1 in a node slot marks an unused node. Invisible solids are never read
        /// past their Visible flag.
        /// </summary>
        private ModelVisual3D GenWarping(ref ModelVisual3D modwarp)
        {
            // Empties the warping side panel before it is rebuilt, so repeated calls do not stack
            // old headers under each other.
            _spWarp.Children.Clear();
            _spWarp.Children.Add(new TextBlock { Text = "WARPING :", FontWeight = FontWeights.Bold });
            // The panel is passed by ref to CalculateValues. Every getter below is read only after
            // this call, so they see whatever state it leaves in WarpingOptions.
            WarpingOptions.CalculateValues(ref _spWarp);
            double mindef = WarpingOptions.GetDefaultMin(), maxdef = WarpingOptions.GetDefaultMax();
            double minsel = WarpingOptions.GetSelectedMin(), maxsel = WarpingOptions.GetSelectedMax();
            // The step, mindef and minsel are passed unchanged to every triangle call, so all
            // solids are measured against the same level grid in a single pass.
            double stepval = WarpingOptions.GetStepValue();
            // nbcurves fixes the number of level buckets. The arrays below hold nbcurves + 1
            // entries, indexed 0 through nbcurves inclusive, so nbcurves = 10 gives 11 buckets.
            int nbcurves = WarpingOptions.GetNBCurves();
            // The automatic flag is forwarded to every triangle routine. It also shifts the colour
            // index and range when buckets are turned into visuals at the end.
            bool withautoincrease = WarpingOptions.IsAutomatic();
            // Isolines selects the line path. Every other paint type falls through to the
            // filled-mesh path in the else branch.
            TypeOfPaint paintType = WarpingOptions.GetPaintType();

            // Node indices are captured inside the ListNodes lookups through assignment
            // expressions. They are then reused to index Warpings, so each position stays paired
            // with the value of the same node.
            int node1, node2, node3, node4, node5, node6, node7, node8;
            // Point3D is a struct, so this single local is overwritten in place for each face
            // centre. Every call receives a copy of its value at that moment, and later updates
            // cannot change points already handed over.
            TPoint3D paintpt1 = new TPoint3D(0, 0, 0);
            TPoint3D paint1, paint2, paint3, paint4, paint5, paint6, paint7, paint8;

            // Only the mesh path fills and publishes this group. The isoline path leaves it empty
            // and never reads it.
            Model3DGroup wgroup = new Model3DGroup();
            if (paintType == TypeOfPaint.Isolines)
            {
                double temp;
                // This is only an initial capacity per bucket list, scaled by the number of
                // solids. Lists still grow past it, so it affects allocation, not the result.
                int ncap = 144 * NbSolids;
                // Holds one point list per level bucket. The whole array goes to each
                // SolidLineTemperature3D call, so any single call may write into any bucket.
                List<TPoint3D>[] warpinglines = new List<TPoint3D>[nbcurves + 1];
                for (int j = 0; j <= nbcurves; j++)
                    warpinglines[j] = new List<TPoint3D>(ncap);

                // With NDim equal to 2, each solid is a surface element with three nodes, or four
                // when Node4 is not -1.
                if (NDim == 2)
                    for (int ns = 0; ns < NbSolids; ns++)
                    {
                        // Hidden solids are skipped before any node is read, so they add nothing
                        // to any bucket and their node slots need not be valid.
                        if (!Solids[ns].Visible)
                            continue;
                        // Node1 to Node3 are read for every 2D solid without a check. The -1
                        // sentinel is tested only from Node4 on.
                        paint1 = ListNodes[node1 = Solids[ns].Node1];
                        paint2 = ListNodes[node2 = Solids[ns].Node2];
                        paint3 = ListNodes[node3 = Solids[ns].Node3];
                        var warp1 = Warpings[node1];
                        var warp2 = Warpings[node2];
                        var warp3 = Warpings[node3];
                        // -1 in Node4 marks a three-node element, which is passed as one triangle
                        // with its own corner values.
                        if ((node4 = Solids[ns].Node4) == -1)
                        {
                            SolidLineTemperature3D(paint1, paint2, paint3, warp1, warp2, warp3,
                            nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                        }
                        else
                        {
                            paint4 = ListNodes[node4];
                            var warp4 = Warpings[node4];
                            // A four-node element is fanned into four triangles that share the
                            // average of its corners. For example, corners (0,0,0), (2,0,0),
                            // (2,2,0) and (0,2,0) give the centre (1,1,0).
                            paintpt1.X = (paint1.X + paint2.X + paint3.X + paint4.X) / 4;
                            paintpt1.Y = (paint1.Y + paint2.Y + paint3.Y + paint4.Y) / 4;
                            paintpt1.Z = (paint1.Z + paint2.Z + paint3.Z + paint4.Z) / 4;
                            // The centre value is the plain mean of the four corner values: values
                            // 1, 2, 3 and 4 give 2.5.
                            var warppt1 = (warp1 + warp2 + warp3 + warp4) / 4;
                            // The four calls walk the edges 1-2, 2-3, 3-4 and 4-1, each closed
                            // with the centre. The fan covers the element once only when the nodes
                            // are stored in order around its perimeter.
                            SolidLineTemperature3D(paint1, paint2, paintpt1, warp1, warp2, warppt1,
                                nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                            SolidLineTemperature3D(paint2, paint3, paintpt1, warp2, warp3, warppt1,
                                nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                            SolidLineTemperature3D(paint3, paint4, paintpt1, warp3, warp4, warppt1,
                                nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                            SolidLineTemperature3D(paint4, paint1, paintpt1, warp4, warp1, warppt1,
                                nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                        }
                    }
                else
                    for (int ns = 0; ns < NbSolids; ns++)
                    {
                        // In 3D, Node1 to Node4 are always read, so every visible 3D solid must
                        // have at least four valid nodes.
                        if (!Solids[ns].Visible)
                            continue;
                        paint1 = ListNodes[node1 = Solids[ns].Node1];
                        paint2 = ListNodes[node2 = Solids[ns].Node2];
                        paint3 = ListNodes[node3 = Solids[ns].Node3];
                        paint4 = ListNodes[node4 = Solids[ns].Node4];
                        var warp1 = Warpings[node1];
                        var warp2 = Warpings[node2];
                        var warp3 = Warpings[node3];
                        var warp4 = Warpings[node4];
                        // -1 in Node5 marks a four-node solid. Its four triangular faces are
                        // formed by leaving out one node at a time: node 4, then node 2, then node
                        // 3, then node 1.
                        if (Solids[ns].Node5 == -1)
                        {
                            SolidLineTemperature3D(paint1, paint2, paint3, warp1, warp2, warp3,
                                nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                            SolidLineTemperature3D(paint1, paint3, paint4, warp1, warp3, warp4,
                                nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                            SolidLineTemperature3D(paint1, paint2, paint4, warp1, warp2, warp4,
                                nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                            SolidLineTemperature3D(paint2, paint3, paint4, warp2, warp3, warp4,
                                nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                        }
                        else
                        {
                            // From here on, Node5 and Node6 are real nodes. Node7 decides between
                            // the six-node and eight-node layouts.
                            paint5 = ListNodes[node5 = Solids[ns].Node5];
                            paint6 = ListNodes[node6 = Solids[ns].Node6];
                            var warp5 = Warpings[node5];
                            var warp6 = Warpings[node6];
                            // -1 in Node7 marks a six-node solid. Triangles 1-2-3 and 4-5-6 are
                            // drawn whole, and the four-sided faces 2-5-6-3, 1-4-6-3 and 1-2-5-4
                            // are each fanned around their centre. That gives 2 + 12 = 14 triangle
                            // calls per solid.
                            if (Solids[ns].Node7 == -1)
                            {
                                SolidLineTemperature3D(paint1, paint2, paint3, warp1, warp2, warp3,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                SolidLineTemperature3D(paint4, paint5, paint6, warp4, warp5, warp6,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                // The centre point and temp are recomputed before each face's four
                                // calls. Moving a centre update after its calls would fan a face
                                // around the previous face's centre.
                                paintpt1.X = (paint2.X + paint5.X + paint6.X + paint3.X) / 4;
                                paintpt1.Y = (paint2.Y + paint5.Y + paint6.Y + paint3.Y) / 4;
                                paintpt1.Z = (paint2.Z + paint5.Z + paint6.Z + paint3.Z) / 4;
                                // temp holds the current face's centre value and is overwritten
                                // per face, just like paintpt1.
                                temp = (warp2 + warp5 + warp6 + warp3) / 4;
                                SolidLineTemperature3D(paint2, paint5, paintpt1, warp2, warp5, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                SolidLineTemperature3D(paint5, paint6, paintpt1, warp5, warp6, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                SolidLineTemperature3D(paint6, paint3, paintpt1, warp6, warp3, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                SolidLineTemperature3D(paint3, paint2, paintpt1, warp3, warp2, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                // Same fan for the face 1-4-6-3. The edge order 1, 4, 6, 3 must
                                // trace that face's perimeter for the four triangles to tile it.
                                paintpt1.X = (paint1.X + paint4.X + paint6.X + paint3.X) / 4;
                                paintpt1.Y = (paint1.Y + paint4.Y + paint6.Y + paint3.Y) / 4;
                                paintpt1.Z = (paint1.Z + paint4.Z + paint6.Z + paint3.Z) / 4;
                                temp = (warp1 + warp4 + warp6 + warp3) / 4;
                                SolidLineTemperature3D(paint1, paint4, paintpt1, warp1, warp4, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                SolidLineTemperature3D(paint4, paint6, paintpt1, warp4, warp6, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                SolidLineTemperature3D(paint6, paint3, paintpt1, warp6, warp3, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                SolidLineTemperature3D(paint3, paint1, paintpt1, warp3, warp1, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                // Same fan for the face 1-2-5-4, the last of the three four-sided
                                // faces.
                                paintpt1.X = (paint1.X + paint2.X + paint5.X + paint4.X) / 4;
                                paintpt1.Y = (paint1.Y + paint2.Y + paint5.Y + paint4.Y) / 4;
                                paintpt1.Z = (paint1.Z + paint2.Z + paint5.Z + paint4.Z) / 4;
                                temp = (warp1 + warp2 + warp5 + warp4) / 4;
                                SolidLineTemperature3D(paint1, paint2, paintpt1, warp1, warp2, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                SolidLineTemperature3D(paint2, paint5, paintpt1, warp2, warp5, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                SolidLineTemperature3D(paint5, paint4, paintpt1, warp5, warp4, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                SolidLineTemperature3D(paint4, paint1, paintpt1, warp4, warp1, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                            }
                            else
                            {
                                // Eight-node solid: all six faces are four-sided, and each is
                                // fanned into four triangles around its own centre. That gives 24
                                // calls per solid.
                                paint7 = ListNodes[node7 = Solids[ns].Node7];
                                paint8 = ListNodes[node8 = Solids[ns].Node8];
                                var warp7 = Warpings[node7];
                                var warp8 = Warpings[node8];
                                // Face 1-2-3-4, whose centre value warppt1 is the mean of those
                                // four corner values.
                                paintpt1.X = (paint1.X + paint2.X + paint3.X + paint4.X) / 4;
                                paintpt1.Y = (paint1.Y + paint2.Y + paint3.Y + paint4.Y) / 4;
                                paintpt1.Z = (paint1.Z + paint2.Z + paint3.Z + paint4.Z) / 4;
                                var warppt1 = (warp1 + warp2 + warp3 + warp4) / 4;
                                SolidLineTemperature3D(paint1, paint2, paintpt1, warp1, warp2, warppt1,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                SolidLineTemperature3D(paint2, paint3, paintpt1, warp2, warp3, warppt1,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                SolidLineTemperature3D(paint3, paint4, paintpt1, warp3, warp4, warppt1,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                SolidLineTemperature3D(paint4, paint1, paintpt1, warp4, warp1, warppt1,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                // Face 1-2-6-5. Its edges are walked in the order 1, 2, 6, 5, not
                                // in ascending node order, because that order follows the face's
                                // perimeter.
                                paintpt1.X = (paint1.X + paint2.X + paint6.X + paint5.X) / 4;
                                paintpt1.Y = (paint1.Y + paint2.Y + paint6.Y + paint5.Y) / 4;
                                paintpt1.Z = (paint1.Z + paint2.Z + paint6.Z + paint5.Z) / 4;
                                temp = (warp1 + warp2 + warp6 + warp5) / 4;
                                SolidLineTemperature3D(paint1, paint2, paintpt1, warp1, warp2, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                SolidLineTemperature3D(paint2, paint6, paintpt1, warp2, warp6, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                SolidLineTemperature3D(paint6, paint5, paintpt1, warp6, warp5, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                SolidLineTemperature3D(paint5, paint1, paintpt1, warp5, warp1, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                // Face 4-3-7-8.
                                paintpt1.X = (paint4.X + paint3.X + paint7.X + paint8.X) / 4;
                                paintpt1.Y = (paint4.Y + paint3.Y + paint7.Y + paint8.Y) / 4;
                                paintpt1.Z = (paint4.Z + paint3.Z + paint7.Z + paint8.Z) / 4;
                                temp = (warp4 + warp3 + warp7 + warp8) / 4;
                                SolidLineTemperature3D(paint4, paint3, paintpt1, warp4, warp3, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                SolidLineTemperature3D(paint3, paint7, paintpt1, warp3, warp7, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                SolidLineTemperature3D(paint7, paint8, paintpt1, warp7, warp8, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                SolidLineTemperature3D(paint8, paint4, paintpt1, warp8, warp4, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                // Face 2-6-7-3.
                                paintpt1.X = (paint2.X + paint6.X + paint7.X + paint3.X) / 4;
                                paintpt1.Y = (paint2.Y + paint6.Y + paint7.Y + paint3.Y) / 4;
                                paintpt1.Z = (paint2.Z + paint6.Z + paint7.Z + paint3.Z) / 4;
                                temp = (warp2 + warp6 + warp7 + warp3) / 4;
                                SolidLineTemperature3D(paint2, paint6, paintpt1, warp2, warp6, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                SolidLineTemperature3D(paint6, paint7, paintpt1, warp6, warp7, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                SolidLineTemperature3D(paint7, paint3, paintpt1, warp7, warp3, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                SolidLineTemperature3D(paint3, paint2, paintpt1, warp3, warp2, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                // Face 5-6-7-8, the face opposite 1-2-3-4.
                                paintpt1.X = (paint5.X + paint6.X + paint7.X + paint8.X) / 4;
                                paintpt1.Y = (paint5.Y + paint6.Y + paint7.Y + paint8.Y) / 4;
                                paintpt1.Z = (paint5.Z + paint6.Z + paint7.Z + paint8.Z) / 4;
                                temp = (warp5 + warp6 + warp7 + warp8) / 4;
                                SolidLineTemperature3D(paint5, paint6, paintpt1, warp5, warp6, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                SolidLineTemperature3D(paint6, paint7, paintpt1, warp6, warp7, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                SolidLineTemperature3D(paint7, paint8, paintpt1, warp7, warp8, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                SolidLineTemperature3D(paint8, paint5, paintpt1, warp8, warp5, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                // Face 1-5-8-4, which closes the six faces. Each node appears in
                                // exactly three of them.
                                paintpt1.X = (paint1.X + paint5.X + paint8.X + paint4.X) / 4;
                                paintpt1.Y = (paint1.Y + paint5.Y + paint8.Y + paint4.Y) / 4;
                                paintpt1.Z = (paint1.Z + paint5.Z + paint8.Z + paint4.Z) / 4;
                                temp = (warp1 + warp5 + warp8 + warp4) / 4;
                                SolidLineTemperature3D(paint1, paint5, paintpt1, warp1, warp5, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                SolidLineTemperature3D(paint5, paint8, paintpt1, warp5, warp8, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                SolidLineTemperature3D(paint8, paint4, paintpt1, warp8, warp4, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                                SolidLineTemperature3D(paint4, paint1, paintpt1, warp4, warp1, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, warpinglines);
                            }
                        }
                    }
                // Each non-empty bucket becomes one line visual. Buckets that no call wrote to are
                // skipped and add no child.
                for (int j = 0; j <= nbcurves; j++)
                {
                    if (warpinglines[j].Count != 0)
                    {
                        // In automatic mode the colour call gets j + 1 as index and nbcurves + 1
                        // as range; with nbcurves = 10, bucket 0 gets index 1 of 11. Otherwise it
                        // gets j and nbcurves - 1. The gray flag comes from paintType. The
                        // thickness factor is the reciprocal of the viewport diagonal, so an 800
                        // by 600 viewport gives 1 / 1000 = 0.001. Scale, Rot and the camera
                        // direction are passed once at creation.
                        modwarp.Children.Add(new LineGroupVisual3D(warpinglines[j], Convertor.GenerateColor(paintType == TypeOfPaint.Gray,
                            withautoincrease ? j + 1 : j, withautoincrease ? nbcurves + 1 : nbcurves - 1, true),
                            1, 1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight),
                            Scale, Rot, Camera.LookDirection));
                    }
                }
            }
            else
            {
                // Mesh path: each bucket holds a list of vertex maps, and each map pairs a point
                // with an int.
                List<Dictionary<TPoint3D, int>>[] mwarp = new List<Dictionary<TPoint3D, int>>[nbcurves + 1];
                // This array parallels mwarp. Entry c of mwarpind[j] is read as the triangle
                // indices for entry c of mwarp[j], so each index list must be at least as long as
                // its map list.
                List<List<int>>[] mwarpind = new List<List<int>>[nbcurves + 1];
                // Every bucket starts with empty lists, so the final loop never reads a null
                // entry, even for levels no triangle reached.
                for (int j = 0; j <= nbcurves; j++)
                {
                    mwarp[j] = new List<Dictionary<TPoint3D, int>>();
                    mwarpind[j] = new List<List<int>>();
                }

                // Same 2D walk as the isoline path: one triangle, or a four-triangle fan for
                // four-node elements. Only the target changes, from line lists to vertex maps and
                // index lists.
                if (NDim == 2)
                    for (int ns = 0; ns < NbSolids; ns++)
                    {
                        // Hidden solids are skipped here too, so they never create a mesh piece.
                        if (!Solids[ns].Visible)
                            continue;
                        paint1 = ListNodes[node1 = Solids[ns].Node1];
                        paint2 = ListNodes[node2 = Solids[ns].Node2];
                        paint3 = ListNodes[node3 = Solids[ns].Node3];
                        var warp1 = Warpings[node1];
                        var warp2 = Warpings[node2];
                        var warp3 = Warpings[node3];
                        // As in the line path, -1 in Node4 means the element is passed as one
                        // triangle.
                        if ((node4 = Solids[ns].Node4) == -1)
                        {
                            SolidTemperature3D(paint1, paint2, paint3,
                                warp1, warp2, warp3,
                                nbcurves, mindef, stepval, withautoincrease, minsel,
                                mwarp, mwarpind);
                        }
                        else
                        {
                            paint4 = ListNodes[node4];
                            var warp4 = Warpings[node4];
                            // The centre is computed exactly as in the line path, so both modes
                            // split a four-node element identically.
                            paintpt1.X = (paint1.X + paint2.X + paint3.X + paint4.X) / 4;
                            paintpt1.Y = (paint1.Y + paint2.Y + paint3.Y + paint4.Y) / 4;
                            paintpt1.Z = (paint1.Z + paint2.Z + paint3.Z + paint4.Z) / 4;
                            var warppt1 = (warp1 + warp2 + warp3 + warp4) / 4;
                            // The edges are walked in the order 1-2, 2-3, 3-4, 4-1 around the
                            // shared centre.
                            SolidTemperature3D(paint1, paint2, paintpt1,
                                warp1, warp2, warppt1,
                                nbcurves, mindef, stepval, withautoincrease, minsel,
                                mwarp, mwarpind);
                            SolidTemperature3D(paint2, paint3, paintpt1,
                                warp2, warp3, warppt1,
                                nbcurves, mindef, stepval, withautoincrease, minsel,
                                mwarp, mwarpind);
                            SolidTemperature3D(paint3, paint4, paintpt1,
                                warp3, warp4, warppt1,
                                nbcurves, mindef, stepval, withautoincrease, minsel,
                                mwarp, mwarpind);
                            SolidTemperature3D(paint4, paint1, paintpt1,
                                warp4, warp1, warppt1,
                                nbcurves, mindef, stepval, withautoincrease, minsel,
                                mwarp, mwarpind);
                        }
                    }
                else
                    for (int ns = 0; ns < NbSolids; ns++)
                    {
                        // 3D walk mirroring the isoline path. The face sets and centres match it
                        // call for call.
                        if (!Solids[ns].Visible)
                            continue;
                        paint1 = ListNodes[node1 = Solids[ns].Node1];
                        paint2 = ListNodes[node2 = Solids[ns].Node2];
                        paint3 = ListNodes[node3 = Solids[ns].Node3];
                        paint4 = ListNodes[node4 = Solids[ns].Node4];
                        var warp1 = Warpings[node1];
                        var warp2 = Warpings[node2];
                        var warp3 = Warpings[node3];
                        var warp4 = Warpings[node4];
                        // Four-node solid: the four faces are formed by leaving out node 4, node
                        // 2, node 3 and node 1 in turn.
                        if (Solids[ns].Node5 == -1)
                        {
                            SolidTemperature3D(paint1, paint2, paint3,
                                warp1, warp2, warp3,
                                nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                            SolidTemperature3D(paint1, paint3, paint4,
                                warp1, warp3, warp4,
                                nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                            SolidTemperature3D(paint1, paint2, paint4,
                                warp1, warp2, warp4,
                                nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                            SolidTemperature3D(paint2, paint3, paint4,
                                warp2, warp3, warp4,
                                nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                        }
                        else
                        {
                            paint5 = ListNodes[node5 = Solids[ns].Node5];
                            paint6 = ListNodes[node6 = Solids[ns].Node6];
                            var warp5 = Warpings[node5];
                            var warp6 = Warpings[node6];
                            // Six-node solid: two triangles plus three fanned four-sided faces,
                            // giving 14 calls.
                            if (Solids[ns].Node7 == -1)
                            {
                                SolidTemperature3D(paint1, paint2, paint3,
                                    warp1, warp2, warp3,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                SolidTemperature3D(paint4, paint5, paint6,
                                    warp4, warp5, warp6,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                // The centre of face 2-5-6-3 is computed. temp is declared with
                                // var here because this branch and the eight-node branch are
                                // separate scopes, and each declares its own.
                                paintpt1.X = (paint2.X + paint5.X + paint6.X + paint3.X) / 4;
                                paintpt1.Y = (paint2.Y + paint5.Y + paint6.Y + paint3.Y) / 4;
                                paintpt1.Z = (paint2.Z + paint5.Z + paint6.Z + paint3.Z) / 4;
                                var temp = (warp2 + warp5 + warp6 + warp3) / 4;
                                SolidTemperature3D(paint2, paint5, paintpt1,
                                    warp2, warp5, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                SolidTemperature3D(paint5, paint6, paintpt1,
                                    warp5, warp6, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                SolidTemperature3D(paint6, paint3, paintpt1,
                                    warp6, warp3, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                SolidTemperature3D(paint3, paint2, paintpt1,
                                    warp3, warp2, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                // Face 1-4-6-3.
                                paintpt1.X = (paint1.X + paint4.X + paint6.X + paint3.X) / 4;
                                paintpt1.Y = (paint1.Y + paint4.Y + paint6.Y + paint3.Y) / 4;
                                paintpt1.Z = (paint1.Z + paint4.Z + paint6.Z + paint3.Z) / 4;
                                temp = (warp1 + warp4 + warp6 + warp3) / 4;
                                SolidTemperature3D(paint1, paint4, paintpt1,
                                    warp1, warp4, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                SolidTemperature3D(paint4, paint6, paintpt1,
                                    warp4, warp6, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                SolidTemperature3D(paint6, paint3, paintpt1,
                                    warp6, warp3, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                SolidTemperature3D(paint3, paint1, paintpt1,
                                    warp3, warp1, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                // Face 1-2-5-4.
                                paintpt1.X = (paint1.X + paint2.X + paint5.X + paint4.X) / 4;
                                paintpt1.Y = (paint1.Y + paint2.Y + paint5.Y + paint4.Y) / 4;
                                paintpt1.Z = (paint1.Z + paint2.Z + paint5.Z + paint4.Z) / 4;
                                temp = (warp1 + warp2 + warp5 + warp4) / 4;
                                SolidTemperature3D(paint1, paint2, paintpt1,
                                    warp1, warp2, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                SolidTemperature3D(paint2, paint5, paintpt1,
                                    warp2, warp5, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                SolidTemperature3D(paint5, paint4, paintpt1,
                                    warp5, warp4, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                SolidTemperature3D(paint4, paint1, paintpt1,
                                    warp4, warp1, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                            }
                            else
                            {
                                // Eight-node solid: six fanned faces, giving 24 calls, in the same
                                // order as the line path.
                                paint7 = ListNodes[node7 = Solids[ns].Node7];
                                paint8 = ListNodes[node8 = Solids[ns].Node8];
                                var warp7 = Warpings[node7];
                                var warp8 = Warpings[node8];
                                // Face 1-2-3-4.
                                paintpt1.X = (paint1.X + paint2.X + paint3.X + paint4.X) / 4;
                                paintpt1.Y = (paint1.Y + paint2.Y + paint3.Y + paint4.Y) / 4;
                                paintpt1.Z = (paint1.Z + paint2.Z + paint3.Z + paint4.Z) / 4;
                                var warppt1 = (warp1 + warp2 + warp3 + warp4) / 4;
                                SolidTemperature3D(paint1, paint2, paintpt1,
                                    warp1, warp2, warppt1,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                SolidTemperature3D(paint2, paint3, paintpt1,
                                    warp2, warp3, warppt1,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                SolidTemperature3D(paint3, paint4, paintpt1,
                                    warp3, warp4, warppt1,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                SolidTemperature3D(paint4, paint1, paintpt1,
                                    warp4, warp1, warppt1,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                // Face 1-2-6-5.
                                paintpt1.X = (paint1.X + paint2.X + paint6.X + paint5.X) / 4;
                                paintpt1.Y = (paint1.Y + paint2.Y + paint6.Y + paint5.Y) / 4;
                                paintpt1.Z = (paint1.Z + paint2.Z + paint6.Z + paint5.Z) / 4;
                                var temp = (warp1 + warp2 + warp6 + warp5) / 4;
                                SolidTemperature3D(paint1, paint2, paintpt1,
                                    warp1, warp2, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                SolidTemperature3D(paint2, paint6, paintpt1,
                                    warp2, warp6, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                SolidTemperature3D(paint6, paint5, paintpt1,
                                    warp6, warp5, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                SolidTemperature3D(paint5, paint1, paintpt1,
                                    warp5, warp1, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                // Face 4-3-7-8.
                                paintpt1.X = (paint4.X + paint3.X + paint7.X + paint8.X) / 4;
                                paintpt1.Y = (paint4.Y + paint3.Y + paint7.Y + paint8.Y) / 4;
                                paintpt1.Z = (paint4.Z + paint3.Z + paint7.Z + paint8.Z) / 4;
                                temp = (warp4 + warp3 + warp7 + warp8) / 4;
                                SolidTemperature3D(paint4, paint3, paintpt1,
                                    warp4, warp3, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                SolidTemperature3D(paint3, paint7, paintpt1,
                                    warp3, warp7, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                SolidTemperature3D(paint7, paint8, paintpt1,
                                    warp7, warp8, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                SolidTemperature3D(paint8, paint4, paintpt1,
                                    warp8, warp4, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                // Face 2-6-7-3.
                                paintpt1.X = (paint2.X + paint6.X + paint7.X + paint3.X) / 4;
                                paintpt1.Y = (paint2.Y + paint6.Y + paint7.Y + paint3.Y) / 4;
                                paintpt1.Z = (paint2.Z + paint6.Z + paint7.Z + paint3.Z) / 4;
                                temp = (warp2 + warp6 + warp7 + warp3) / 4;
                                SolidTemperature3D(paint2, paint6, paintpt1,
                                    warp2, warp6, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                SolidTemperature3D(paint6, paint7, paintpt1,
                                    warp6, warp7, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                SolidTemperature3D(paint7, paint3, paintpt1,
                                    warp7, warp3, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                SolidTemperature3D(paint3, paint2, paintpt1,
                                    warp3, warp2, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                // Face 5-6-7-8.
                                paintpt1.X = (paint5.X + paint6.X + paint7.X + paint8.X) / 4;
                                paintpt1.Y = (paint5.Y + paint6.Y + paint7.Y + paint8.Y) / 4;
                                paintpt1.Z = (paint5.Z + paint6.Z + paint7.Z + paint8.Z) / 4;
                                temp = (warp5 + warp6 + warp7 + warp8) / 4;
                                SolidTemperature3D(paint5, paint6, paintpt1,
                                    warp5, warp6, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                SolidTemperature3D(paint6, paint7, paintpt1,
                                    warp6, warp7, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                SolidTemperature3D(paint7, paint8, paintpt1,
                                    warp7, warp8, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                SolidTemperature3D(paint8, paint5, paintpt1,
                                    warp8, warp5, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                // Face 1-5-8-4.
                                paintpt1.X = (paint1.X + paint5.X + paint8.X + paint4.X) / 4;
                                paintpt1.Y = (paint1.Y + paint5.Y + paint8.Y + paint4.Y) / 4;
                                paintpt1.Z = (paint1.Z + paint5.Z + paint8.Z + paint4.Z) / 4;
                                temp = (warp1 + warp5 + warp8 + warp4) / 4;
                                SolidTemperature3D(paint1, paint5, paintpt1,
                                    warp1, warp5, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                SolidTemperature3D(paint5, paint8, paintpt1,
                                    warp5, warp8, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                SolidTemperature3D(paint8, paint4, paintpt1,
                                    warp8, warp4, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                                SolidTemperature3D(paint4, paint1, paintpt1,
                                    warp4, warp1, temp,
                                    nbcurves, mindef, stepval, withautoincrease, minsel, mwarp, mwarpind);
                            }
                        }
                    }
                // Builds one GeometryModel3D for each vertex map in each bucket. Buckets with no
                // maps are skipped.
                for (int j = 0; j <= nbcurves; j++)
                {
                    int max;
                    if ((max = mwarp[j].Count) == 0)
                        continue;
                    for (int c = 0; c < max; c++)
                    {
                        // Positions are the map's keys in their enumeration order. The stored int
                        // values are not read here, so the index list for the same c must refer to
                        // that key order.
                        Point3DCollection myPoint3DCollection = new Point3DCollection(mwarp[j][c].Keys);
                        // Freezing makes the collection read-only and lets WPF skip change
                        // tracking on it. Nothing here modifies it afterwards.
                        myPoint3DCollection.Freeze();
                        // The indices are read in groups of three as triangles by MeshGeometry3D.
                        // Each index must be less than the number of keys in mwarp[j][c].
                        var trianglesIndices = new Int32Collection(mwarpind[j][c]);
                        trianglesIndices.Freeze();
                        // The colour index and range follow the same automatic rule as the line
                        // path, so a bucket gets the same index arguments in both modes. Here the
                        // gray flag comes from the plot-type selector being at index 1, not from
                        // paintType.
                        DiffuseMaterial material = new DiffuseMaterial(new SolidColorBrush(Convertor.GenerateColor(WarpingOptions.typePlot.SelectedIndex == 1,
                            withautoincrease ? j + 1 : j, withautoincrease ? nbcurves + 1 : nbcurves - 1, true)));
                        material.Freeze();
                        // BackMaterial reuses the same frozen material, so each triangle shows its
                        // colour from both sides whatever its winding order.
                        wgroup.Children.Add(new GeometryModel3D
                        {
                            Geometry = new MeshGeometry3D
                            {
                                Positions = myPoint3DCollection,
                                TriangleIndices = trianglesIndices
                            },
                            Material = material,
                            BackMaterial = material
                        });
                    }
                }
                // Content is replaced with the new group only in this path. The isoline path adds
                // to Children and leaves Content as it was.
                modwarp.Content = wgroup;
            }
            // The caller gets back the instance it passed in, now filled either through Children
            // (isolines) or through Content (mesh).
            return modwarp;
        }
    }
}
