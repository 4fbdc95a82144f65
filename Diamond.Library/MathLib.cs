/*
 * Geometry and numeric helpers built on WPF's Point3D and Vector3D, covering areas, centroids,
 * frame mapping, direction vectors, extrapolation, projection, rounding and mesh building. No
 * state is kept between calls. PolygonCentroid3D weights each fan triangle by the area from
 * TriangleArea3D. BuildPolygon writes into a caller-owned position-to-index dictionary and index
 * list. Points are shared as one mesh vertex across calls only if the caller keeps passing the
 * same dictionary.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Media3D;

namespace Diamond.Library
{
    public static class MathLib
    {
        /// <summary>
        /// Returns half the length of the cross product of the two edges leaving the first vertex.
        /// For example, (0,0,0), (1,0,0), (0,1,0) give a cross product of (0,0,1) and an area of
        /// 0.5. Collinear or coincident vertices give 0.
        /// </summary>
        public static double TriangleArea3D(double x1, double y1, double z1, double x2, double y2, double z2, double x3, double y3, double z3)
        {
            double xx2 = x2 - x1;
            double yy2 = y2 - y1;
            double zz2 = z2 - z1;
            double xx3 = x3 - x1;
            double yy3 = y3 - y1;
            double zz3 = z3 - z1;
            double xcross = yy2 * zz3 - zz2 * yy3;
            double ycross = zz2 * xx3 - xx2 * zz3;
            double zcross = xx2 * yy3 - yy2 * xx3;
            return Math.Sqrt(xcross * xcross + ycross * ycross + zcross * zcross) * 0.5;
        }

        /// <summary>
        /// Check whether the line and the point are collinear
        /// </summary>
        /// <param name="p1">The first point of the line</param>
        /// <param name="p2">The second point of the line</param>
        /// <param name="p">The point for check</param>
        /// <returns>True if the points are collinear, otherwise false</returns>
        public static bool ArePointsCollinear(Point3D p1, Point3D p2, Point3D p)
        {
            double dist1, dist2, dist3;
            dist1 = 0;
            dist2 = 0;
            dist3 = 0;
            // These are the three pairwise distances: segment length, p1 to p, and p to p2. The
            // points are collinear when one distance equals the sum of the other two, which is the
            // degenerate triangle inequality.
            dist1 = Math.Sqrt((p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y) + (p2.Z - p1.Z) * (p2.Z - p1.Z));
            dist2 = Math.Sqrt((p.X - p1.X) * (p.X - p1.X) + (p.Y - p1.Y) * (p.Y - p1.Y) + (p.Z - p1.Z) * (p.Z - p1.Z));
            dist3 = Math.Sqrt((p2.X - p.X) * (p2.X - p.X) + (p2.Y - p.Y) * (p2.Y - p.Y) + (p2.Z - p.Z) * (p2.Z - p.Z));
            // An absolute tolerance of 1e-6 is used, so it does not scale with coordinate size.
            // Testing all three orderings accepts p lying before, between or beyond the segment
            // ends. Coincident points also return true.
            if ((Math.Abs(dist1 - (dist2 + dist3)) < 0.000001) | (Math.Abs(dist2 - (dist1 + dist3)) < 0.000001) | (Math.Abs(dist3 - (dist2 + dist1)) < 0.000001))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Computes the area-weighted centroid from a fan of triangles that all share the last
        /// vertex poly[n-1]. Each triangle contributes its vertex average times its unsigned area.
        /// For the square (0,0,0),(1,0,0),(1,1,0),(0,1,0): both fan triangles have area 0.5, with
        /// centroids (1/3,1/3,0) and (2/3,2/3,0), so the result is (0.5,0.5,0).
        /// </summary>
        public static Point3D PolygonCentroid3D(int n, Point3D[] poly)
        {
            Point3D c = new Point3D(0.0, 0.0, 0.0);
            double sum = 0;
            // The loop runs n-2 times, once per fan triangle. Only the first n entries of poly are
            // read, so the array may be longer than n.
            for (int k = 0; k < n - 2; k++)
            {
                double area = MathLib.TriangleArea3D(poly[k].X, poly[k].Y, poly[k].Z,
                                                     poly[k + 1].X, poly[k + 1].Y, poly[k + 1].Z,
                                                     poly[n - 1].X, poly[n - 1].Y, poly[n - 1].Z);
                sum += area;
                c.X += area * (poly[k].X + poly[k + 1].X + poly[n - 1].X) / 3.0;
                c.Y += area * (poly[k].Y + poly[k + 1].Y + poly[n - 1].Y) / 3.0;
                c.Z += area * (poly[k].Z + poly[k + 1].Z + poly[n - 1].Z) / 3.0;
            }
            // The sum is zero when n < 3 or every triangle is degenerate, and the divisions then
            // give NaN coordinates.
            c.X = c.X / sum;
            c.Y = c.Y / sum;
            c.Z = c.Z / sum;
            return c;
        }

        /// <summary>
        /// Maps p, given in a local frame, to global coordinates and overwrites p. p1 is the origin
        /// and p1→p2 is the local x axis. Only p is written, although p1 to p3 are also passed by
        /// ref. An nDim of 3 uses the plane through p1, p2 and p3. Any other value uses a 2D frame
        /// in XY.
        /// </summary>
        public static void LocalToGlobal(int nDim, ref Point3D p, ref Point3D p1, ref Point3D p2, ref Point3D p3)
        {
            double xc = p.X;
            double yc = p.Y;
            double zc = p.Z;
            double x1 = p1.X;
            double y1 = p1.Y;
            double z1 = p1.Z;
            double x2 = p2.X;
            double y2 = p2.Y;
            double z2 = p2.Z;
            double x3 = p3.X;
            double y3 = p3.Y;
            double z3 = p3.Z;
            if (nDim == 3)
            {
                // x-axis
                double xn1 = x2 - x1;
                double xn2 = y2 - y1;
                double xn3 = z2 - z1;
                // A zero-length p1→p2 makes this divisor zero, which gives NaN axis components.
                double vLength = Math.Sqrt(xn1 * xn1 + xn2 * xn2 + xn3 * xn3);
                double px1 = xn1 / vLength;
                double px2 = xn2 / vLength;
                double px3 = xn3 / vLength;
                // y'-axis
                double yn1 = (y2 - y1) * (z3 - z1) - (y3 - y1) * (z2 - z1);
                double yn2 = -(x2 - x1) * (z3 - z1) + (x3 - x1) * (z2 - z1);
                double yn3 = (x2 - x1) * (y3 - y1) - (x3 - x1) * (y2 - y1);
                // This is the plane normal, the cross product of p1→p2 and p1→p3. It is zero, and
                // the result NaN, when p3 is collinear with p1 and p2.
                vLength = Math.Sqrt(yn1 * yn1 + yn2 * yn2 + yn3 * yn3);
                double yp1 = yn1 / vLength;
                double yp2 = yn2 / vLength;
                double yp3 = yn3 / vLength;
                // z'-axis
                double zp1 = yp2 * px3 - px2 * yp3;
                double zp2 = -yp1 * px3 + px1 * yp3;
                double zp3 = yp1 * px2 - px1 * yp2;

                // The global point is p1 + xc·x-axis + yc·(normal × x-axis) + zc·normal. Local y
                // is in-plane and local z is along the normal. With p1=(0,0,0), p2=(1,0,0),
                // p3=(0,1,0), the axes are the world axes, so (2,3,4) maps to itself.
                double xp1 = px1 * xc + zp1 * yc + yp1 * zc + p1.X;
                double xp2 = px2 * xc + zp2 * yc + yp2 * zc + p1.Y;
                double xp3 = px3 * xc + zp3 * yc + yp3 * zc + p1.Z;
                p.X = xp1;
                p.Y = xp2;
                p.Z = xp3;
            }
            else
            {
                // In 2D the x axis is p1→p2 projected to XY. The second axis is that axis turned
                // 90° counter-clockwise, (-px2, px1). Local z is ignored and the result lies at
                // Z=0, not at p1.Z.
                double vp1 = x2 - x1;
                double vp2 = y2 - y1;
                double vLength = Math.Sqrt(vp1 * vp1 + vp2 * vp2);
                double px1 = vp1 / vLength;
                double px2 = vp2 / vLength;
                double zp1 = -px2;
                double zp2 = px1;
                double xp = px1 * xc + zp1 * yc + p1.X;
                double yp = px2 * xc + zp2 * yc + p1.Y;
                double zp = 0;
                p.X = xp;
                p.Y = yp;
                p.Z = zp;
            }
        }

        /// <summary>
        /// Negates the three components and normalizes, so the result points opposite to the
        /// direction the cosines describe.
        /// </summary>
        public static Vector3D GetDirVector(double cosX, double cosY, double cosZ)
        {
            Vector3D res = new Vector3D(-cosX, -cosY, -cosZ);
            res.Normalize();
            return res;
        }

        /// <summary>
        /// The rotation angle is in degrees, as WPF's AxisAngleRotation3D requires, about +Z
        /// through pointNode. The unit +X offset is rotated, and the vector from the rotated point
        /// back to pointNode is returned. Angle 0 gives (-1,0,0) and angle 90 gives (0,-1,0).
        /// </summary>
        public static Vector3D GetDirVector(Point3D pointNode, double angle)
        {
            const double crushLength = 1;
            Point3D crushPoint = pointNode + new Vector3D(crushLength, 0, 0);
            Vector3D axis = new Vector3D(0, 0, 1);
            AxisAngleRotation3D myRotation = new AxisAngleRotation3D(axis, angle);
            RotateTransform3D myRotateTransform = new RotateTransform3D(myRotation, pointNode);
            Point3D transformedPoint = myRotateTransform.Transform(crushPoint);
            Vector3D resultVector = pointNode - transformedPoint;
            resultVector.Normalize();
            return resultVector;
        }

        /// <summary>
        /// Find fx1 and fx2 values at the extremities given f1, f2, f3.
        /// Logic depends on number of integration points
        /// </summary>
        public static void ExtremityForce(int nIntegrationPoints, double f1, double f2, double f3, out double fx1, out double fx2)
        {
            double x1 = 0, x2 = 0, xQ = 0;
            double coeff = 1;

            // With one point, both ends take the single value.
            if (nIntegrationPoints == 1)
            {
                fx1 = f1;
                fx2 = f1;
                return;
            }

            // With two points, the midpoint value is the average of f1 and f2, and f3 is not read.
            if (nIntegrationPoints == 2)
            {
                x1 = f1;
                xQ = (f1 + f2) * 0.5;
                x2 = f2;
                coeff = 0.5773502691896257;
            }
            else if (nIntegrationPoints == 3)
            {
                // With three points, the middle value f2 is the reference.
                x1 = f1;
                xQ = f2;
                x2 = f3;
                coeff = 0.7745966692414834;
            }

            // Each end is extrapolated linearly outward from xQ by dividing the sample's offset by
            // coeff. For example, three points with f1=1, f2=2, f3=3 give fx1 = 2 - 1/coeff and
            // fx2 = 2 + 1/coeff. Any other point count leaves x1, xQ, x2 at 0 and coeff at 1, so
            // both outputs are 0.
            fx1 = xQ - (xQ - x1) / coeff;
            fx2 = xQ + (x2 - xQ) / coeff;
        }

        /// <summary>
        /// Moves toProject parallel to the segment until it reaches the plane through startSegment
        /// that is perpendicular to the segment. It does not drop a perpendicular onto the line.
        /// With start (0,0,0), end (1,0,0) and point (3,2,0), the result is (0,2,0). A zero-length
        /// segment divides by zero.
        /// </summary>
        public static Point3D ProjectPointAlongSegment(Point3D toProject, Point3D startSegment, Point3D endSegment)
        {
            var direction = Point3D.Subtract(endSegment, startSegment);
            // t is the unnormalized dot product. Dividing by LengthSquared below turns it into the
            // offset along the direction.
            var t = ((toProject.X - startSegment.X) * direction.X +
                     (toProject.Y - startSegment.Y) * direction.Y +
                     (toProject.Z - startSegment.Z) * direction.Z);
            return new Point3D(toProject.X - t * direction.X/direction.LengthSquared,
                               toProject.Y - t * direction.Y/direction.LengthSquared,
                               toProject.Z - t * direction.Z/direction.LengthSquared);
        }

        /// <summary>
        /// The default tolerance is double.Epsilon, the smallest positive double. With it, only
        /// values that are equal or differ by that subnormal amount compare equal, so callers
        /// comparing computed values pass a larger epsilon.
        /// </summary>
        public static bool DoublesAreEquals(double d1, double d2, double epsilon = double.Epsilon)
        {
            if (Math.Abs(d1 - d2) <= epsilon)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Picks 3 to 5 of the given points from the pair of intersection codes and appends them to
        /// the mesh as triangles. Each point is looked up in trianglesPositions, which maps
        /// positions to vertex indices. Pairs matching no branch leave nClip at 0 and add nothing.
        /// </summary>
        public static void BuildPolygon(int oldIntersection, int curIntersection,
                                                        Point3D oldEdge1, Point3D oldEdge2, Point3D edge1, Point3D edge2,
                                                        Point3D vertex1, Point3D vertex2, Point3D vertex3,
                                                        Dictionary<Point3D, int> trianglesPositions, List<int> trianglesIndices)
        {
            Point3D p1;
            p1 = new Point3D();
            Point3D p2;
            p2 = new Point3D();
            Point3D p3 = new Point3D();
            Point3D p4 = new Point3D();
            Point3D p5 = new Point3D();
            bool bChanged = false;

            int nClip = 0;
            int iIndex;
            //CurIntersection should be bigger oldIntersection
            if (curIntersection < oldIntersection)
            {
                // After the swap, the branches only test ordered pairs. bChanged records the
                // original order so that some branches pick different points or a different
                // winding.
                bChanged = true;
                //swap old-current
                int temp = oldIntersection;
                oldIntersection = curIntersection;
                curIntersection = temp;
            }

            if (oldIntersection == 0 && curIntersection == 2)
            {
                //  vertex-vertex-edge
                nClip = 3; p1 = vertex1; p2 = vertex2; p3 = vertex3;
            }
            else if (oldIntersection == 0 && curIntersection == 5)
            {
                //  vertex-edge-edge
                nClip = 3;
                if (bChanged == true)
                {
                    p1 = vertex3; p2 = oldEdge1; p3 = oldEdge2;
                }
                else
                {
                    p1 = vertex1; p2 = edge1; p3 = edge2;
                }
            }
            else if (oldIntersection == 0 && curIntersection == 8)
            {
                //  vertex-vertex-edge-edge
                if (bChanged == true)
                {
                    nClip = 3; p1 = vertex3; p2 = oldEdge1; p3 = oldEdge2;
                }
                else
                {
                    nClip = 4; p1 = vertex1; p2 = vertex2; p3 = edge1; p4 = edge2;
                }
            }
            else if (oldIntersection == 0 && curIntersection == 9)
            {
                if (bChanged == true)
                {
                    nClip = 4;
                    p1 = vertex2; p2 = vertex3; p3 = oldEdge1; p4 = oldEdge2;
                }
                else
                {
                    nClip = 3;
                    p1 = vertex1; p2 = edge1; p3 = edge2;
                }
            }
            else if (oldIntersection == 0 && curIntersection == 12)
            {
                // This pair emits a triangle only when no swap happened. Otherwise nClip stays 0
                // and nothing is added.
                if (bChanged != true)
                {
                    nClip = 3;
                    p1 = vertex1; p2 = vertex2; p3 = vertex3;
                }
            }
            else if (oldIntersection == 0 && curIntersection == 13)
            {
                nClip = 3;
                p1 = vertex1; p2 = vertex2; p3 = vertex3;
            }
            else if (oldIntersection == 1 && curIntersection == 8)
            {
                //  edge-edge-edge-edge
                nClip = 4;
                p1 = edge1; p2 = edge2; p3 = oldEdge1; p4 = oldEdge2;
            }
            else if (oldIntersection == 2 && curIntersection == 9)
            {
                //  vertex-edge-edge-edge
                nClip = 4;
                p1 = edge1; p2 = edge2; p3 = oldEdge1; p4 = oldEdge2;
            }
            else if (oldIntersection == 2 && curIntersection == 10)
            {
                //  edge-vertex-vertex
                nClip = 3;
                p1 = vertex1; p2 = vertex2; p3 = vertex3;
            }
            else if (oldIntersection == 5 && curIntersection == 8)
            {
                //  vertex-vertex-edge-edge
                nClip = 4;
                p1 = edge1; p2 = edge2; p3 = oldEdge2; p4 = oldEdge1;
            }
            else if (oldIntersection == 5 && curIntersection == 9)
            {
                //  vertex-edge-edge-edge
                nClip = 4;
                p1 = edge1; p2 = edge2; p3 = oldEdge1; p4 = oldEdge2;
            }
            else if (oldIntersection == 5 && curIntersection == 10)
            {
                //  vertex-vertex-vertex
                nClip = 3;
                if (bChanged == true)
                {
                    p1 = vertex1; p2 = edge1; p3 = edge2;
                }
                else
                {
                    p1 = vertex1; p2 = oldEdge1; p3 = oldEdge2;
                }
            }
            else if (oldIntersection == 5 && curIntersection == 12)
            {
                //  vertex-edge-edge
                nClip = 3;
                if (bChanged == true)
                {
                    p1 = vertex3; p2 = edge1; p3 = edge2;
                }
                else
                {
                    p1 = vertex3; p2 = oldEdge1; p3 = oldEdge2;
                }
            }
            else if (oldIntersection == 8 && curIntersection == 8)
            {
                //  vertex-vertex-edge-edge
                nClip = 4;
                p1 = oldEdge1; p2 = oldEdge2; p3 = edge2; p4 = edge1;
            }
            else if (oldIntersection == 8 && curIntersection == 9)
            {
                //  vertex-vertex-edge-edge-edge
                nClip = 5;
                if (bChanged == true)
                {
                    p1 = oldEdge1; p2 = oldEdge2; p3 = vertex2; p4 = edge1; p5 = edge2;
                }
                else
                {
                    p1 = oldEdge1; p2 = oldEdge2; p3 = edge1; p4 = edge2; p5 = vertex2;
                }
            }
            else if (oldIntersection == 1 && curIntersection == 12)
            {
                nClip = 3;
                p1 = vertex1; p2 = vertex2; p3 = vertex3;
            }
            else if (oldIntersection == 8 && curIntersection == 10)
            {
                nClip = 4;
                if (bChanged == true)
                {
                    p1 = edge1; p2 = edge2; p3 = vertex1; p4 = vertex2;
                }
                else
                {
                    p1 = oldEdge1; p2 = oldEdge2; p3 = vertex1; p4 = vertex2;
                }
            }
            else if (oldIntersection == 9 && curIntersection == 9)
            {
                nClip = 4;
                p1 = oldEdge1; p2 = oldEdge2; p3 = edge2; p4 = edge1;
            }
            else if (oldIntersection == 9 && curIntersection == 10)
            {
                nClip = 3;
                if (bChanged == true)
                {
                    p1 = vertex1; p2 = edge1; p3 = edge2;
                }
                else
                {
                    p1 = vertex1; p2 = oldEdge1; p3 = oldEdge2;
                }
            }
            else if (oldIntersection == 8 && curIntersection == 12)
            {
                nClip = 3;
                if (bChanged == true)
                {
                    p1 = vertex3; p2 = edge1; p3 = edge2;
                }
                else
                {
                    p1 = vertex3; p2 = oldEdge1; p3 = oldEdge2;
                }
            }
            else if (oldIntersection == 9 && curIntersection == 12)
            {
                //  vertex-edge-edge
                nClip = 4;
                if (bChanged == true)
                {
                    p1 = vertex2; p2 = vertex3; p3 = edge1; p4 = edge2;
                }
                else
                {
                    p1 = vertex2; p2 = vertex3; p3 = oldEdge1; p4 = oldEdge2;
                }
            }
            else if (oldIntersection == 10 && curIntersection == 12)
            {
                //  vertex-vertex-vertex
                nClip = 3;
                p1 = vertex1; p2 = vertex2; p3 = vertex3;
            }

            // Each point is reused if the dictionary already holds it. Otherwise it gets the next
            // index, equal to Count before insertion, so indices run 0, 1, 2… Keys match only on
            // exactly equal coordinates. Starting from an empty dictionary, a triangle of three
            // distinct points adds indices 0, 1, 2.
            switch (nClip)
            {
                case 3:
                    if (!trianglesPositions.TryGetValue(p1, out iIndex))
                        trianglesPositions.Add(p1, iIndex = trianglesPositions.Count);

                    trianglesIndices.Add(iIndex);

                    if (!trianglesPositions.TryGetValue(p2, out iIndex))
                        trianglesPositions.Add(p2, iIndex = trianglesPositions.Count);

                    trianglesIndices.Add(iIndex);

                    if (!trianglesPositions.TryGetValue(p3, out iIndex))
                        trianglesPositions.Add(p3, iIndex = trianglesPositions.Count);

                    trianglesIndices.Add(iIndex);

                    break;
                // A quad is split along p1–p3 into triangles (p1,p2,p3) and (p3,p4,p1), which is
                // why iIndex3 and iIndex are appended twice.
                case 4:
                    if (!trianglesPositions.TryGetValue(p1, out iIndex))
                        trianglesPositions.Add(p1, iIndex = trianglesPositions.Count);

                    trianglesIndices.Add(iIndex);

                    int iIndex2;

                    if (!trianglesPositions.TryGetValue(p2, out iIndex2))
                        trianglesPositions.Add(p2, iIndex2 = trianglesPositions.Count);

                    trianglesIndices.Add(iIndex2);

                    int iIndex3;

                    if (!trianglesPositions.TryGetValue(p3, out iIndex3))
                        trianglesPositions.Add(p3, iIndex3 = trianglesPositions.Count);

                    trianglesIndices.Add(iIndex3);
                    trianglesIndices.Add(iIndex3);

                    int iIndex4;
                    if (trianglesPositions.TryGetValue(p4, out iIndex4) == false)
                        trianglesPositions.Add(p4, iIndex4 = trianglesPositions.Count);

                    trianglesIndices.Add(iIndex4);
                    trianglesIndices.Add(iIndex);

                    break;
                // A pentagon becomes triangles (p1,p2,p3), (p3,p4,p5) and (p3,p5,p1), which is
                // nine indices. The iIndex2 to iIndex4 variables declared in the quad section are
                // in scope here because switch sections share one block.
                case 5:
                    if (!trianglesPositions.TryGetValue(p1, out iIndex))
                        trianglesPositions.Add(p1, iIndex = trianglesPositions.Count);

                    trianglesIndices.Add(iIndex);

                    if (!trianglesPositions.TryGetValue(p2, out iIndex2))
                        trianglesPositions.Add(p2, iIndex2 = trianglesPositions.Count);

                    trianglesIndices.Add(iIndex2);

                    if (!trianglesPositions.TryGetValue(p3, out iIndex3))
                        trianglesPositions.Add(p3, iIndex3 = trianglesPositions.Count);

                    trianglesIndices.Add(iIndex3);
                    trianglesIndices.Add(iIndex3);

                    if (!trianglesPositions.TryGetValue(p4, out iIndex4))
                        trianglesPositions.Add(p4, iIndex4 = trianglesPositions.Count);

                    trianglesIndices.Add(iIndex4);

                    int iIndex5;
                    if (!trianglesPositions.TryGetValue(p5, out iIndex5))
                        trianglesPositions.Add(p5, iIndex5 = trianglesPositions.Count);

                    trianglesIndices.Add(iIndex5);
                    trianglesIndices.Add(iIndex3);
                    trianglesIndices.Add(iIndex5);
                    trianglesIndices.Add(iIndex);

                    break;
            }
        }

        /// <summary>
        /// Returns the midpoint of the two points, callable as an extension on Point3D.
        /// </summary>
        public static Point3D Center(this Point3D p1, Point3D p2)
        {
            return new Point3D((p1.X + p2.X) * 0.5, (p1.Y + p2.Y) * 0.5, (p1.Z + p2.Z) * 0.5);
        }

        public static double LinearInterpolation(double x0, double y0, double x1, double y1, double x)
        {
            // Uses the two-point Lagrange form of the line. For (0,10), (2,20) and x=1, this gives
            // 10·(−1)/(−2) + 20·1/2 = 15. Equal x0 and x1 divide by zero.
            return y0 * (x - x1) / (x0 - x1) + y1 * (x - x0) / (x1 - x0);
        }

        /// <summary>
        /// The vector runs from pt1 to pt2.
        /// </summary>
        public static Vector3D GetVector(Point3D pt1, Point3D pt2)
        {
            var v = new Vector3D {X = pt2.X - pt1.X, Y = pt2.Y - pt1.Y, Z = pt2.Z - pt1.Z};
            return v;
        }

        public static double GetLengthOfVector(Vector3D vect)
        {
            // Gives the Euclidean length, the same value as Vector3D.Length.
            return Math.Sqrt(Math.Pow(vect.X, 2) + Math.Pow(vect.Y, 2) + Math.Pow(vect.Z, 2));
        }

        /// <summary>
        /// Перегружает метод округления числа до n знаков
        /// </summary>
        public static double RoundToSignificantDigits(this double d, int digits)
        {
            // Zero is returned directly because Log10(0) is negative infinity, which would make
            // the scale zero.
            if (d == 0)
                return 0;

            // The scale is the power of ten just above |d|, so d/scale falls in [0.1, 1), and
            // rounding it to `digits` decimals keeps that many significant digits. For 1234.5 with
            // 2 digits: the scale is 10^4, 0.12345 rounds to 0.12, and the result is 1200.
            // Math.Round rounds midpoints to even by default.
            double scale = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(d))) + 1);
            return scale * Math.Round(d / scale, digits);
        }
    }
}
