/*
 * Builds contour geometry for displacement plots and rebuilds the displacement views.
 * GenDisplacements resets the options panel, reads the value range, step, curve count and paint
 * mode from DispOptions, and hands them to a generator for each kind of element present. The
 * triangle helpers sort a triangle's three vertices by their values and then walk one sequence of
 * contour levels. They either append the two points where a level crosses the triangle to that
 * level's list, or pass crossing codes to MathLib.BuildPolygon, which fills per-band dictionaries
 * and index lists. BeamTemperature3D cuts a two-point segment into the pieces that fall in each
 * band between consecutive levels.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using Diamond.Common;
using Diamond.Library;

namespace Diamond
{
    public partial class MainWindow
    {
        #region private members

        /// <summary>
        /// Appends each level's crossing segment to solidPos, as SolidLineTemperature3D does, and
        /// also returns only the points this triangle added, one list per level index 0..nbCurves.
        /// solidPos must hold at least nbCurves + 1 non-null lists. Every hit adds exactly two
        /// points, so each list stays a flat sequence of line-segment pairs.
        /// </summary>
        private List<Point3D>[] SolidLineTemperature3DOnlyAdds(Point3D vertex1, Point3D vertex2,
            Point3D vertex3, double tempVertex1, double tempVertex2, double tempVertex3,
            int nbCurves, double minTemp, double tempStep, bool automatic,
            double userMinTemp, List<Point3D>[] solidPos)
        {
            // A fresh result array is used so the caller gets this triangle's segments separately
            // from the running totals in solidPos.
            var addedPos = new List<Point3D>[nbCurves + 1];
            for (var i = 0; i <= nbCurves; i++)
                addedPos[i] = new List<Point3D>();

            #region Permutations

            // We'll do permutations in order to have :
            // tempVertex3 > tempVertex2 > tempVertex1
            // That'll simplify the calculus

            double t;
            Point3D p;

            #region permute 1-2

            // These three conditional swaps sort the vertices so their values do not decrease;
            // each vertex moves together with its value. Ties also swap because of <=, so equal
            // values are left next to each other and nothing else changes. Example: values 30, 0,
            // 10 become 0, 30, 10 after the first swap, and 0, 10, 30 after the third.
            if (tempVertex2 <= tempVertex1)
            {
                t = tempVertex1;
                tempVertex1 = tempVertex2;
                tempVertex2 = t;
                p = vertex1;
                vertex1 = vertex2;
                vertex2 = p;
            }

            #endregion

            #region permute 1-3

            if (tempVertex3 <= tempVertex1)
            {
                t = tempVertex1;
                tempVertex1 = tempVertex3;
                tempVertex3 = t;
                p = vertex1;
                vertex1 = vertex3;
                vertex3 = p;
            }

            #endregion

            #region permute 2-3

            if (tempVertex3 <= tempVertex2)
            {
                t = tempVertex2;
                tempVertex2 = tempVertex3;
                tempVertex3 = t;
                p = vertex2;
                vertex2 = vertex3;
                vertex3 = p;
            }

            #endregion

            #endregion

            // Level i is minTemp + i * tempStep in automatic mode. In manual mode, level 0 is
            // minTemp when it lies below userMinTemp and -10.0 otherwise, and level i ≥ 1 is
            // userMinTemp + (i - 1) * tempStep. Example: userMinTemp 5, step 2, i = 3 gives 9.
            for (var i = 0; i <= nbCurves; i++)
            {
                double temp;

                if (automatic)
                    temp = minTemp + i * tempStep;
                else
                {
                    if (i == 0)
                        temp = minTemp < userMinTemp ? minTemp : -10.0;
                    else
                        temp = userMinTemp + (i - 1) * tempStep;
                }

                // After the sort, a level below tempVertex1 or above tempVertex3 cannot cross the
                // triangle.
                if (temp < tempVertex1 || temp > tempVertex3) continue;

                Point3D first;
                Point3D second;

                // The level lies strictly between the middle and top values, so it cuts edge 2-3
                // and the long edge 3-1. Each point is interpolated linearly along its edge.
                // Example: tempVertex2 = 10, tempVertex3 = 30 and temp = 15 put the first point a
                // quarter of the way from vertex2 to vertex3.
                if (temp > tempVertex2 && temp < tempVertex3 && temp > tempVertex1)
                {
                    first = new Point3D(vertex2.X + (temp - tempVertex2) * (vertex3.X - vertex2.X) / (tempVertex3 - tempVertex2),
                        vertex2.Y + (temp - tempVertex2) * (vertex3.Y - vertex2.Y) / (tempVertex3 - tempVertex2),
                        vertex2.Z + (temp - tempVertex2) * (vertex3.Z - vertex2.Z) / (tempVertex3 - tempVertex2));

                    // Point on edge 3-1 at fraction (temp - tempVertex3) / (tempVertex1 -
                    // tempVertex3) from vertex3. With values 0 and 30 and temp = 15, the fraction
                    // is 0.5, so the point is the midpoint.
                    second = new Point3D(vertex3.X + (temp - tempVertex3) * (vertex1.X - vertex3.X) / (tempVertex1 - tempVertex3),
                        vertex3.Y + (temp - tempVertex3) * (vertex1.Y - vertex3.Y) / (tempVertex1 - tempVertex3),
                        vertex3.Z + (temp - tempVertex3) * (vertex1.Z - vertex3.Z) / (tempVertex1 - tempVertex3));
                }
                else if (temp > tempVertex1 && temp < tempVertex3 && temp > tempVertex1 && temp < tempVertex2)
                {
                    // The level lies strictly between the bottom and middle values, so it cuts the
                    // long edge 3-1 and edge 1-2.
                    first = new Point3D(vertex3.X + (temp - tempVertex3) * (vertex1.X - vertex3.X) / (tempVertex1 - tempVertex3),
                        vertex3.Y + (temp - tempVertex3) * (vertex1.Y - vertex3.Y) / (tempVertex1 - tempVertex3),
                        vertex3.Z + (temp - tempVertex3) * (vertex1.Z - vertex3.Z) / (tempVertex1 - tempVertex3));

                    second = new Point3D(vertex1.X + (temp - tempVertex1) * (vertex2.X - vertex1.X) / (tempVertex2 - tempVertex1),
                        vertex1.Y + (temp - tempVertex1) * (vertex2.Y - vertex1.Y) / (tempVertex2 - tempVertex1),
                        vertex1.Z + (temp - tempVertex1) * (vertex2.Z - vertex1.Z) / (tempVertex2 - tempVertex1));
                }
                else if (MathLib.DoublesAreEquals(temp, tempVertex1, double.Epsilon) &&
                         temp > tempVertex2 && temp < tempVertex3)
                {
                    first = vertex1;
                    second = new Point3D(vertex2.X + (temp - tempVertex2) * (vertex3.X - vertex2.X) / (tempVertex3 - tempVertex2),
                        vertex2.Y + (temp - tempVertex2) * (vertex3.Y - vertex2.Y) / (tempVertex3 - tempVertex2),
                        vertex2.Z + (temp - tempVertex2) * (vertex3.Z - vertex2.Z) / (tempVertex3 - tempVertex2));
                }
                else if (MathLib.DoublesAreEquals(temp, tempVertex2, double.Epsilon) && temp > tempVertex1 && temp < tempVertex3)
                {
                    // The level passes exactly through the middle vertex, so the segment runs from
                    // vertex2 to the opposite long edge.
                    first = vertex2;
                    second = new Point3D(vertex3.X + (temp - tempVertex3) * (vertex1.X - vertex3.X) / (tempVertex1 - tempVertex3),
                        vertex3.Y + (temp - tempVertex3) * (vertex1.Y - vertex3.Y) / (tempVertex1 - tempVertex3),
                        vertex3.Z + (temp - tempVertex3) * (vertex1.Z - vertex3.Z) / (tempVertex1 - tempVertex3));
                }
                else if (Math.Abs(temp - tempVertex3) < double.Epsilon && temp > tempVertex1 && temp < tempVertex2)
                {
                    first = vertex3;
                    second = new Point3D(vertex1.X + (temp - tempVertex1) * (vertex2.X - vertex1.X) / (tempVertex2 - tempVertex1),
                        vertex1.Y + (temp - tempVertex1) * (vertex2.Y - vertex1.Y) / (tempVertex2 - tempVertex1),
                        vertex1.Z + (temp - tempVertex1) * (vertex2.Z - vertex1.Z) / (tempVertex2 - tempVertex1));
                }
                else if (Math.Abs(temp - tempVertex1) < double.Epsilon && Math.Abs(temp - tempVertex2) < double.Epsilon)
                {
                    first = vertex1;
                    second = vertex2;
                }
                else if (Math.Abs(temp - tempVertex2) < double.Epsilon && Math.Abs(temp - tempVertex3) < double.Epsilon)
                {
                    first = vertex2;
                    second = vertex3;
                }
                else if (Math.Abs(temp - tempVertex3) < double.Epsilon && Math.Abs(temp - tempVertex1) < double.Epsilon)
                {
                    first = vertex3;
                    second = vertex1;
                }
                else
                    continue;

                // solidPos accumulates the segments across calls, while addedPos holds only this
                // call's segments.
                solidPos[i].Add(first);
                solidPos[i].Add(second);
                addedPos[i].Add(first);
                addedPos[i].Add(second);
            }

            return addedPos;
        }

        /// <summary>
        /// Computes the same crossing segments as SolidLineTemperature3DOnlyAdds, uses the same
        /// level sequence, and appends them to solidPos[i] only. solidPos needs at least nbCurves +
        /// 1 lists. A level that touches only one vertex adds nothing, so the lists keep whole
        /// pairs.
        /// </summary>
        private void SolidLineTemperature3D(Point3D vertex1, Point3D vertex2,
            Point3D vertex3, double tempVertex1, double tempVertex2, double tempVertex3,
            int nbCurves, double minTemp, double tempStep, bool automatic,
            double userMinTemp, List<Point3D>[] solidPos)
        {
            #region Permutations

            // We'll do permutations in order to have :
            // tempVertex3 > tempVertex2 > tempVertex1
            // That'll simplify the calculus

            double t;
            Point3D p;

            #region permute 1-2

            // Same sorting swaps as above: afterwards tempVertex1 ≤ tempVertex2 ≤ tempVertex3, and
            // each vertex still matches its value.
            if (tempVertex2 <= tempVertex1)
            {
                t = tempVertex1;
                tempVertex1 = tempVertex2;
                tempVertex2 = t;
                p = vertex1;
                vertex1 = vertex2;
                vertex2 = p;
            }

            #endregion

            #region permute 1-3

            if (tempVertex3 <= tempVertex1)
            {
                t = tempVertex1;
                tempVertex1 = tempVertex3;
                tempVertex3 = t;
                p = vertex1;
                vertex1 = vertex3;
                vertex3 = p;
            }

            #endregion

            #region permute 2-3

            if (tempVertex3 <= tempVertex2)
            {
                t = tempVertex2;
                tempVertex2 = tempVertex3;
                tempVertex3 = t;
                p = vertex2;
                vertex2 = vertex3;
                vertex3 = p;
            }

            #endregion

            #endregion

            for (var i = 0; i <= nbCurves; i++)
            {
                double temp;

                if (automatic)
                    temp = minTemp + i * tempStep;
                else
                {
                    if (i == 0)
                        temp = minTemp < userMinTemp ? minTemp : -10.0;
                    else
                        temp = userMinTemp + (i - 1) * tempStep;
                }

                // Levels outside [tempVertex1, tempVertex3] miss the triangle entirely.
                if (temp < tempVertex1 || temp > tempVertex3) continue;

                if (temp > tempVertex2 && temp < tempVertex3 && temp > tempVertex1)
                {
                    var vertex4 = new Point3D(vertex2.X + (temp - tempVertex2) * (vertex3.X - vertex2.X) / (tempVertex3 - tempVertex2),
                        vertex2.Y + (temp - tempVertex2) * (vertex3.Y - vertex2.Y) / (tempVertex3 - tempVertex2),
                        vertex2.Z + (temp - tempVertex2) * (vertex3.Z - vertex2.Z) / (tempVertex3 - tempVertex2));

                    var vertex5 = new Point3D(vertex3.X + (temp - tempVertex3) * (vertex1.X - vertex3.X) / (tempVertex1 - tempVertex3),
                        vertex3.Y + (temp - tempVertex3) * (vertex1.Y - vertex3.Y) / (tempVertex1 - tempVertex3),
                        vertex3.Z + (temp - tempVertex3) * (vertex1.Z - vertex3.Z) / (tempVertex1 - tempVertex3));

                    solidPos[i].Add(vertex4);
                    solidPos[i].Add(vertex5);
                }
                else if (temp > tempVertex1 && temp < tempVertex3 && temp > tempVertex1 && temp < tempVertex2)
                {
                    var vertex4 = new Point3D(vertex3.X + (temp - tempVertex3) * (vertex1.X - vertex3.X) / (tempVertex1 - tempVertex3),
                        vertex3.Y + (temp - tempVertex3) * (vertex1.Y - vertex3.Y) / (tempVertex1 - tempVertex3),
                        vertex3.Z + (temp - tempVertex3) * (vertex1.Z - vertex3.Z) / (tempVertex1 - tempVertex3));

                    var vertex5 = new Point3D(vertex1.X + (temp - tempVertex1) * (vertex2.X - vertex1.X) / (tempVertex2 - tempVertex1),
                        vertex1.Y + (temp - tempVertex1) * (vertex2.Y - vertex1.Y) / (tempVertex2 - tempVertex1),
                        vertex1.Z + (temp - tempVertex1) * (vertex2.Z - vertex1.Z) / (tempVertex2 - tempVertex1));

                    solidPos[i].Add(vertex4);
                    solidPos[i].Add(vertex5);
                }
                else if (MathLib.DoublesAreEquals(temp, tempVertex1, double.Epsilon) &&
                         temp > tempVertex2 && temp < tempVertex3)
                {
                    var vertex4 = new Point3D(vertex2.X + (temp - tempVertex2) * (vertex3.X - vertex2.X) / (tempVertex3 - tempVertex2),
                        vertex2.Y + (temp - tempVertex2) * (vertex3.Y - vertex2.Y) / (tempVertex3 - tempVertex2),
                        vertex2.Z + (temp - tempVertex2) * (vertex3.Z - vertex2.Z) / (tempVertex3 - tempVertex2));

                    solidPos[i].Add(vertex1);
                    solidPos[i].Add(vertex4);
                }
                else if (MathLib.DoublesAreEquals(temp, tempVertex2, double.Epsilon) && temp > tempVertex1 && temp < tempVertex3)
                {
                    var vertex5 = new Point3D(vertex3.X + (temp - tempVertex3) * (vertex1.X - vertex3.X) / (tempVertex1 - tempVertex3),
                        vertex3.Y + (temp - tempVertex3) * (vertex1.Y - vertex3.Y) / (tempVertex1 - tempVertex3),
                        vertex3.Z + (temp - tempVertex3) * (vertex1.Z - vertex3.Z) / (tempVertex1 - tempVertex3));

                    solidPos[i].Add(vertex2);
                    solidPos[i].Add(vertex5);
                }
                else if (Math.Abs(temp - tempVertex3) < double.Epsilon && temp > tempVertex1 && temp < tempVertex2)
                {
                    var vertex6 = new Point3D(vertex1.X + (temp - tempVertex1) * (vertex2.X - vertex1.X) / (tempVertex2 - tempVertex1),
                        vertex1.Y + (temp - tempVertex1) * (vertex2.Y - vertex1.Y) / (tempVertex2 - tempVertex1),
                        vertex1.Z + (temp - tempVertex1) * (vertex2.Z - vertex1.Z) / (tempVertex2 - tempVertex1));

                    solidPos[i].Add(vertex3);
                    solidPos[i].Add(vertex6);
                }
                else if (Math.Abs(temp - tempVertex1) < double.Epsilon && Math.Abs(temp - tempVertex2) < double.Epsilon)
                {
                    solidPos[i].Add(vertex1);
                    solidPos[i].Add(vertex2);
                }
                else if (Math.Abs(temp - tempVertex2) < double.Epsilon && Math.Abs(temp - tempVertex3) < double.Epsilon)
                {
                    solidPos[i].Add(vertex2);
                    solidPos[i].Add(vertex3);
                }
                else if (Math.Abs(temp - tempVertex3) < double.Epsilon && Math.Abs(temp - tempVertex1) < double.Epsilon)
                {
                    solidPos[i].Add(vertex3);
                    solidPos[i].Add(vertex1);
                }
            }
        }

        /// <summary>
        /// Fills the banded colour mesh for one triangle. After sorting, each level that crosses
        /// the triangle is classified by a code (imesh) with its crossing points v3 and v4. The
        /// code, together with the previous level's code and points v5 and v6, goes to
        /// MathLib.BuildPolygon, which writes into a block of band maxCurve. Each band keeps
        /// parallel lists of point dictionaries and index lists, split into blocks by index count.
        /// </summary>
        private void SolidTemperature3D(Point3D vertex1, Point3D vertex2, Point3D vertex3,
            double tempVertex1, double tempVertex2, double tempVertex3, int nbCurves, double minTemp,
            double tempStep, bool automatic, double userMinTemp,
            List<Dictionary<Point3D, int>>[] solidPos, List<List<int>>[] solidIndices) 
        {
            #region Permutations

            // We'll do permutations in order to have :
            // tempVertex3 > tempVertex2 > tempVertex1
            // That'll simplify the calculus

            double t;
            Point3D p;

            #region permute 1-2

            if (tempVertex2 <= tempVertex1)
            {
                t = tempVertex1;
                tempVertex1 = tempVertex2;
                tempVertex2 = t;
                p = vertex1;
                vertex1 = vertex2;
                vertex2 = p;
            }

            #endregion

            #region permute 1-3

            if (tempVertex3 <= tempVertex1)
            {
                t = tempVertex1;
                tempVertex1 = tempVertex3;
                tempVertex3 = t;
                p = vertex1;
                vertex1 = vertex3;
                vertex3 = p;
            }

            #endregion

            #region permute 2-3

            if (tempVertex3 <= tempVertex2)
            {
                t = tempVertex2;
                tempVertex2 = tempVertex3;
                tempVertex3 = t;
                p = vertex2;
                vertex2 = vertex3;
                vertex3 = p;
            }

            #endregion

            #endregion

            // Holds the last level actually processed. The very low start value makes the closing
            // step after the loop fire when no level reached the triangle.
            var idLastTemp = -1000000.0;

            // Code of the previous processed level, passed to BuildPolygon with its points v5 and
            // v6. It starts at 0, the code for no crossing.
            var prevIndex = 0;

            int imesh;
            // Point3D is a struct, so v5 = v3 below copies the point. Later in-place writes to
            // v3.X and the other coordinates do not change the previous level's stored point.
            var v3 = new Point3D(0.0, 0.0, 0.0);
            var v4 = new Point3D(0.0, 0.0, 0.0);
            var v5 = new Point3D(0.0, 0.0, 0.0);
            var v6 = new Point3D(0.0, 0.0, 0.0);
            int i;
            var minCurve = 0;
            var maxCurve = 0;

            for (i = 0; i <= nbCurves; i++)
            {
                // Same level sequence as the line helpers, except that in manual mode level 0
                // falls back to userMinTemp instead of a fixed value.
                double temp;

                if (automatic)
                    temp = minTemp + i * tempStep;
                else
                {
                    if (i == 0)
                        temp = minTemp < userMinTemp ? minTemp : userMinTemp;
                    else
                        temp = userMinTemp + (i - 1) * tempStep;
                }

                // For each level at or below the triangle's top value, minCurve becomes i and
                // maxCurve becomes max(i - 1, 0), the band below that level. Example: levels 0,
                // 10, 20 and tempVertex3 = 15 give minCurve 0, maxCurve 0 at i = 0, then minCurve
                // 1, maxCurve 0 at i = 1; level 20 leaves them unchanged. This update runs before
                // the range check, so levels below the triangle still move the band.
                if (tempVertex3 >= temp)
                {
                    minCurve = maxCurve = i;
                    if (maxCurve == 0)
                        maxCurve++;
                    maxCurve--;
                }

                if (temp < tempVertex1 || temp > tempVertex3)
                {
                    continue;
                }

                // Code 13: all three vertices lie on the level.
                if (Math.Abs(temp - tempVertex1) < double.Epsilon && Math.Abs(temp - tempVertex2) < double.Epsilon && Math.Abs(temp - tempVertex3) < double.Epsilon)
                {
                    imesh = 13;
                }
                else if (temp > tempVertex2 && temp < tempVertex3 && temp > tempVertex1)
                {
                    // Code 8: the level lies between the middle and top values; v3 is on edge 2-3
                    // and v4 on edge 3-1. The coordinates are written in place into the struct
                    // locals.
                    imesh = 8;
                    v3.X = vertex2.X + (temp - tempVertex2) * (vertex3.X - vertex2.X) /
                        (tempVertex3 - tempVertex2);
                    v3.Y = vertex2.Y + (temp - tempVertex2) * (vertex3.Y - vertex2.Y) /
                        (tempVertex3 - tempVertex2);
                    v3.Z = vertex2.Z + (temp - tempVertex2) * (vertex3.Z - vertex2.Z) /
                        (tempVertex3 - tempVertex2);
                    v4.X = vertex3.X + (temp - tempVertex3) * (vertex1.X - vertex3.X) /
                        (tempVertex1 - tempVertex3);
                    v4.Y = vertex3.Y + (temp - tempVertex3) * (vertex1.Y - vertex3.Y) /
                        (tempVertex1 - tempVertex3);
                    v4.Z = vertex3.Z + (temp - tempVertex3) * (vertex1.Z - vertex3.Z) /
                        (tempVertex1 - tempVertex3);
                }
                else if (temp > tempVertex1 && temp < tempVertex3 && temp > tempVertex1 && temp < tempVertex2)
                {
                    // Code 9: the level lies between the bottom and middle values; v3 is on edge
                    // 3-1 and v4 on edge 1-2.
                    imesh = 9;
                    v3.X = vertex3.X + (temp - tempVertex3) * (vertex1.X - vertex3.X) /
                        (tempVertex1 - tempVertex3);
                    v3.Y = vertex3.Y + (temp - tempVertex3) * (vertex1.Y - vertex3.Y) /
                        (tempVertex1 - tempVertex3);
                    v3.Z = vertex3.Z + (temp - tempVertex3) * (vertex1.Z - vertex3.Z) /
                        (tempVertex1 - tempVertex3);
                    v4.X = vertex1.X + (temp - tempVertex1) * (vertex2.X - vertex1.X) /
                        (tempVertex2 - tempVertex1);
                    v4.Y = vertex1.Y + (temp - tempVertex1) * (vertex2.Y - vertex1.Y) /
                        (tempVertex2 - tempVertex1);
                    v4.Z = vertex1.Z + (temp - tempVertex1) * (vertex2.Z - vertex1.Z) /
                        (tempVertex2 - tempVertex1);
                }
                else if (Math.Abs(temp - tempVertex1) < double.Epsilon && temp > tempVertex2 && temp < tempVertex3)
                {
                    imesh = 4;
                    v3 = vertex1;
                    v4.X = vertex2.X + (temp - tempVertex2) * (vertex3.X - vertex2.X) /
                        (tempVertex3 - tempVertex2);
                    v4.Y = vertex2.Y + (temp - tempVertex2) * (vertex3.Y - vertex2.Y) /
                        (tempVertex3 - tempVertex2);
                    v4.Z = vertex2.Z + (temp - tempVertex2) * (vertex3.Z - vertex2.Z) /
                        (tempVertex3 - tempVertex2);
                }
                else if (Math.Abs(temp - tempVertex2) < double.Epsilon && temp > tempVertex1 && temp < tempVertex3)
                {
                    imesh = 5;
                    v3 = vertex2;
                    v4.X = vertex3.X + (temp - tempVertex3) * (vertex1.X - vertex3.X) /
                        (tempVertex1 - tempVertex3);
                    v4.Y = vertex3.Y + (temp - tempVertex3) * (vertex1.Y - vertex3.Y) /
                        (tempVertex1 - tempVertex3);
                    v4.Z = vertex3.Z + (temp - tempVertex3) * (vertex1.Z - vertex3.Z) /
                        (tempVertex1 - tempVertex3);
                }
                else if (Math.Abs(temp - tempVertex3) < double.Epsilon && temp > tempVertex1 && temp < tempVertex2)
                {
                    imesh = 6;
                    v3 = vertex3;
                    v4.X = vertex1.X + (temp - tempVertex1) * (vertex2.X - vertex1.X) /
                        (tempVertex2 - tempVertex1);
                    v4.Y = vertex1.Y + (temp - tempVertex1) * (vertex2.Y - vertex1.Y) /
                        (tempVertex2 - tempVertex1);
                    v4.Z = vertex1.Z + (temp - tempVertex1) * (vertex2.Z - vertex1.Z) /
                        (tempVertex2 - tempVertex1);
                }
                else if (Math.Abs(temp - tempVertex1) < double.Epsilon && Math.Abs(temp - tempVertex2) < double.Epsilon)
                {
                    imesh = 1;
                    v3 = vertex1;
                    v4 = vertex2;
                }
                else if (Math.Abs(temp - tempVertex2) < double.Epsilon && Math.Abs(temp - tempVertex3) < double.Epsilon)
                {
                    imesh = 2;
                    v3 = vertex2;
                    v4 = vertex3;
                }
                else if (Math.Abs(temp - tempVertex3) < double.Epsilon && Math.Abs(temp - tempVertex1) < double.Epsilon)
                {
                    imesh = 3;
                    v3 = vertex3;
                    v4 = vertex1;
                }
                else if (Math.Abs(temp - tempVertex1) < double.Epsilon)
                {
                    imesh = 10;
                    v3 = vertex1;
                    v4 = vertex1;
                }
                else if (Math.Abs(temp - tempVertex2) < double.Epsilon)
                {
                    imesh = 11;
                    v3 = vertex2;
                    v4 = vertex2;
                }
                else if (Math.Abs(temp - tempVertex3) < double.Epsilon)
                {
                    imesh = 12;
                    v3 = vertex3;
                    v4 = vertex3;
                }
                else
                {
                    // Code 0: no crossing was matched, and v3 and v4 keep the previous level's
                    // values.
                    imesh = 0;
                }

                // Looks for the first block of band maxCurve whose index list has fewer than 55985
                // entries. When the loop ends without finding one, indexImesh equals the block
                // count, which is exactly the index of the block appended next.
                var bLimitesBlocFatteintes = false;
                var indexImesh = 0;
                for (; indexImesh < solidIndices[maxCurve].Count; indexImesh++)
                {
                    if (solidIndices[maxCurve][indexImesh].Count >= 55985)
                        continue;
                    bLimitesBlocFatteintes = true;
                    break;
                }

                // A new dictionary and index list are added together, so solidPos[maxCurve] and
                // solidIndices[maxCurve] stay the same length and indexImesh addresses a matching
                // pair in both.
                if (!bLimitesBlocFatteintes)
                {
                    solidPos[maxCurve].Add(new Dictionary<Point3D, int>(20000));
                    solidIndices[maxCurve].Add(new List<int>(60000));
                }

                MathLib.BuildPolygon(prevIndex, imesh, v5, v6, v3, v4, vertex1, vertex2, vertex3, solidPos[maxCurve][indexImesh], solidIndices[maxCurve][indexImesh]);

                idLastTemp = temp;
                // The current crossing becomes the previous one for the next level's polygon.
                v5 = v3;
                v6 = v4;
                prevIndex = imesh;
            }

            // When the last processed level lies below the top vertex, or no level was processed,
            // one more polygon is built with code 12. This is the code of a level that touches
            // only vertex3, so the part of the triangle above the last level is also emitted. It
            // goes into band minCurve, the index of the last level at or below tempVertex3.
            if (idLastTemp < tempVertex3)
            {
                imesh = 12;
                // Same block search and append as inside the loop, applied to band minCurve.
                maxCurve = minCurve;
                var bLimitesBlocFatteintes = false;
                var indexImesh = 0;
                for (; indexImesh < solidIndices[maxCurve].Count; indexImesh++)
                {
                    if (solidIndices[maxCurve][indexImesh].Count >= 55985)
                        continue;
                    bLimitesBlocFatteintes = true;
                    break;
                }

                if (!bLimitesBlocFatteintes)
                {
                    solidPos[maxCurve].Add(new Dictionary<Point3D, int>(20000));
                    solidIndices[maxCurve].Add(new List<int>(60000));
                }

                MathLib.BuildPolygon(prevIndex, imesh, v5, v6, v3, v4, vertex1, vertex2, vertex3, solidPos[maxCurve][indexImesh], solidIndices[maxCurve][indexImesh]);
            }
        }

        /// <summary>
        /// Rebuilds the displacement models for the selected time step. The ref parameters are only
        /// reassigned for element kinds that are present and supported by the paint mode; otherwise
        /// they keep the caller's models.
        /// </summary>
        private void GenDisplacements(ref ModelVisual3D modBeams,
            ref ModelVisual3D modShells, ref ModelVisual3D modSolids, ref ModelVisual3D modTrusses,
            bool withDisplacement)
        {
            #region Header

            // The panel is cleared and titled before DispOptions.CalculateValues receives it, so
            // anything it adds follows the heading.
            _spDisp.Children.Clear();
            _spDisp.Children.Add(new TextBlock
            {
                Text = "DISPLACEMENTS :",
                FontWeight = FontWeights.Bold
            });

            DispOptions.CalculateValues(ref _spDisp);
            var defaultMin = DispOptions.GetDefaultMin();
            var defaultMax = DispOptions.GetDefaultMax();
            var min = DispOptions.GetSelectedMin();
            var max = DispOptions.GetSelectedMax();
            var step = DispOptions.GetStepValue();
            var nbCurves = DispOptions.GetNBCurves();

            var isAutomatic = DispOptions.IsAutomatic();
            var typeOfPaint = DispOptions.GetPaintType();
            // The displacement set comes from the step selected in Times, and idSelectedComb from
            // the combination chosen in DispOptions.
            var displacements = StepsDisp[Times.SelectedIndex].Displacements;

            var idSelectedComb = DispOptions.typeComb.SelectedIndex;

            #endregion

            // Beams get no isoline model, so in isoline mode modBeams is left as passed in. Beams
            // and trusses also receive the default and selected maximum values.
            if (NbBeams > 0)
                if (typeOfPaint != TypeOfPaint.Isolines)
                {
                    modBeams = GenColorDispOnBeams(displacements, nbCurves, idSelectedComb, defaultMin, defaultMax,
                        min, max, step, isAutomatic, typeOfPaint == TypeOfPaint.Gray, withDisplacement);
                }

            // Shells and solids switch between an isoline generator and a colour generator; the
            // gray flag is forwarded in both cases.
            if (NbShells > 0)
                modShells = typeOfPaint == TypeOfPaint.Isolines
                    ? GenIsoLinesDispOnShells(displacements, nbCurves, idSelectedComb, defaultMin, min, step,
                        isAutomatic, typeOfPaint == TypeOfPaint.Gray, withDisplacement)
                    : GenColorDispOnShells(displacements, nbCurves, idSelectedComb, defaultMin,
                        min, step, isAutomatic, typeOfPaint == TypeOfPaint.Gray, withDisplacement);

            if (NbSolids > 0)
                modSolids = typeOfPaint == TypeOfPaint.Isolines
                    ? GenIsoLinesDispOnSolids(displacements, nbCurves, idSelectedComb, defaultMin, min, step,
                        isAutomatic, typeOfPaint == TypeOfPaint.Gray, withDisplacement)
                    : GenColorDispOnSolids(displacements, nbCurves, idSelectedComb, defaultMin, min, step,
                        isAutomatic, typeOfPaint == TypeOfPaint.Gray, withDisplacement);

            // Trusses follow the same rule as beams: no update in isoline mode.
            if (NbTrusses > 0)
                if (typeOfPaint != TypeOfPaint.Isolines)
                {
                    modTrusses = GenColorDispOnTrusses(displacements, nbCurves, idSelectedComb, defaultMin, defaultMax,
                        min, max, step, isAutomatic, typeOfPaint == TypeOfPaint.Gray, withDisplacement);
                }
        }

        /// <summary>
        /// Splits the segment vertex1-vertex2 into pieces by band, where band i covers values
        /// [tempA, tempB]. Each band that overlaps the segment appends exactly two points to
        /// beamPos[i], which therefore needs nbCurves + 1 lists.
        /// </summary>
        private void BeamTemperature3D(Point3D vertex1, Point3D vertex2,
            double tempVertex1, double tempVertex2, int nbCurves,
            double minTemp, double maxTemp, double tempStep,
            bool automatic, double userMinTemp, double userMaxTemp,
            List<Point3D>[] beamPos)
        {
            #region Permutations

            double t;
            Point3D p;

            #region permute 1-2

            // The vertices are ordered so that tempVertex1 ≤ tempVertex2. Equal values need no
            // swap.
            if (tempVertex2 < tempVertex1)
            {
                t = tempVertex1;
                tempVertex1 = tempVertex2;
                tempVertex2 = t;
                p = vertex1;
                vertex1 = vertex2;
                vertex2 = p;
            }

            #endregion

            #endregion

            // These struct locals are overwritten coordinate by coordinate. List.Add stores a
            // copy, so earlier entries are not changed by later writes.
            var const1 = new Point3D(0.0, 0.0, 0.0);
            var const2 = new Point3D(0.0, 0.0, 0.0);
            int typePoly;
            // A shift applied to manual band indices after band 0. It becomes -1 when band 0 is
            // used as an underflow band, and it keeps that value for every later iteration.
            var addPoly = 0;

            for (var i = 0; i <= nbCurves; i++)
            {
                double tempA, tempB;

                #region Compute TempA and TempB

                // In automatic mode, band i is [minTemp + i * step, minTemp + (i + 1) * step].
                if (automatic)
                {
                    tempA = minTemp + i * tempStep;
                    tempB = minTemp + (i + 1) * tempStep;
                }
                else
                {
                    if (i == 0)
                    {
                        // When the data go below userMinTemp, band 0 becomes the underflow band
                        // (-1.0e6, userMinTemp], and later bands shift back by one. Example:
                        // userMinTemp 0, step 5, minTemp -3 give band 0 up to 0, band 1 as [0, 5]
                        // and band 2 as [5, 10].
                        if (minTemp < userMinTemp)
                        {
                            tempA = -1.0e6;
                            tempB = userMinTemp;
                            addPoly = -1;
                        }
                        else
                        {
                            tempA = userMinTemp;
                            tempB = userMinTemp + tempStep;
                        }
                    }
                    else if (i == nbCurves && maxTemp > userMaxTemp)
                    {
                        tempA = userMaxTemp;
                        tempB = 1.0e8;
                    }
                    else
                    {
                        tempA = userMinTemp + (i + addPoly) * tempStep;
                        tempB = userMinTemp + (i + addPoly + 1) * tempStep;
                    }
                }

                #endregion

                typePoly = -1;

                #region in FatSize

                // Type 0: the band lies entirely above or below the segment's values, so nothing
                // is added.
                if (tempA > tempVertex2 || tempB < tempVertex1)
                {
                    typePoly = 0;
                }
                else if (tempA < tempVertex1 && tempB <= tempVertex2)
                {
                    typePoly = 1;
                    const1 = vertex1;
                    var factor2 = 0.0;
                    if (tempVertex2 != tempVertex1)
                        factor2 = (tempVertex2 - tempB) / (tempVertex2 - tempVertex1);
                    const2.X = vertex1.X * factor2 + vertex2.X * (1.0 - factor2);
                    const2.Y = vertex1.Y * factor2 + vertex2.Y * (1.0 - factor2);
                    const2.Z = vertex1.Z * factor2 + vertex2.Z * (1.0 - factor2);

                    beamPos[i].Add(const1);
                    beamPos[i].Add(const2);
                }
                else if (tempA <= tempVertex1 && tempB >= tempVertex2)
                {
                    typePoly = 2;
                    const1 = vertex1;
                    const2 = vertex2;
                    beamPos[i].Add(const1);
                    beamPos[i].Add(const2);
                }
                else if (tempA >= tempVertex1 && tempB > tempVertex2)
                {
                    typePoly = 3;
                    var factor1 = 0.0;
                    if (tempVertex2 != tempVertex1)
                        factor1 = (tempVertex2 - tempA) / (tempVertex2 - tempVertex1);
                    const1.X = vertex1.X * factor1 + vertex2.X * (1.0 - factor1);
                    const1.Y = vertex1.Y * factor1 + vertex2.Y * (1.0 - factor1);
                    const1.Z = vertex1.Z * factor1 + vertex2.Z * (1.0 - factor1);
                    const2 = vertex2;
                    beamPos[i].Add(const1);
                    beamPos[i].Add(const2);
                }
                else if (tempA >= tempVertex1 && tempB <= tempVertex2)
                {
                    typePoly = 4;
                    var factor1 = 0.0;
                    if (tempVertex2 != tempVertex1)
                        factor1 = (tempVertex2 - tempA) / (tempVertex2 - tempVertex1);
                    const1.X = vertex1.X * factor1 + vertex2.X * (1.0 - factor1);
                    const1.Y = vertex1.Y * factor1 + vertex2.Y * (1.0 - factor1);
                    const1.Z = vertex1.Z * factor1 + vertex2.Z * (1.0 - factor1);
                    var factor2 = 0.0;
                    if (tempVertex2 != tempVertex1)
                        factor2 = (tempVertex2 - tempB) / (tempVertex2 - tempVertex1);
                    const2.X = vertex1.X * factor2 + vertex2.X * (1.0 - factor2);
                    const2.Y = vertex1.Y * factor2 + vertex2.Y * (1.0 - factor2);
                    const2.Z = vertex1.Z * factor2 + vertex2.Z * (1.0 - factor2);

                    beamPos[i].Add(const1);
                    beamPos[i].Add(const2);
                }

                #endregion
            }
        }

        #endregion
    }
}
