/*
 * Builds the 3D line visuals that draw springs, trusses, beam section contours and shell section
 * outlines for the window's model views. Each generator reads shared window state: the node list,
 * element arrays, selected time step, colour, opacity and thickness settings, viewport size,
 * camera, Scale and Rot. Geometry can be shifted by the selected step's nodal displacements,
 * scaled by UadScale. Each generator turns its geometry into a flat list of endpoint pairs and
 * hands it to a line-group visual. The spring and truss generators first drop their own element
 * type from the facet-to-element map at idx, then pass that map on with the new lines.
 */
using Diamond.Common.Entities;
using Diamond.Common.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Matrix = System.Windows.Media.Matrix;
using Diamond.Common;
using Diamond.Library;
using Xceed.Wpf.Toolkit;
using Color = System.Windows.Media.Color;
using Point = System.Windows.Media.Media3D.Point3D;
using TextBox = System.Windows.Controls.TextBox;
using Vector = System.Windows.Media.Media3D.Vector3D;

namespace Diamond
{
    /// <summary>
    /// generating models
    /// </summary>
    public partial class MainWindow
    {
        #region Generate Springs

        /// <summary>
        /// Returns one line group with a segment per visible spring, from its Node1 in ListNodes to
        /// the point stored in its Node2. When withDisplacement is set, ElemDisplacedByFacet[idx]
        /// is the map used, otherwise ElemByFacet[idx]. idx must be a valid index into whichever
        /// map list is used.
        /// </summary>
        private ModelVisual3D GenSprings(bool withDisplacement, bool singleColoured, int idx)
        {
            // singleColoured forces a black line of thickness 1 and ignores the user's spring
            // colour and thickness settings. The opacity setting still applies in both cases.
            var springEnter = singleColoured ? Colors.Black : SpringElemColor;
            double thick = singleColoured ? 1 : Convert.ToDouble(SpringLineThick);
            ModelVisual3D springLines;

            if (withDisplacement)
            {
                // Spring keys are gathered into a separate list and removed afterwards, because
                // removing entries from a collection while a foreach is walking it is not allowed.
                // Entries for other element types stay in the map.
                List<Facet> facetReplaces = new List<Facet>(ElemDisplacedByFacet[idx].Count);
                facetReplaces.AddRange(from elemForFace in ElemDisplacedByFacet[idx]
                    where elemForFace.Value.Type == TypeOfElement.Spring
                    select elemForFace.Key);

                foreach (var item in facetReplaces)
                    ElemDisplacedByFacet[idx].Remove(item);

                // The displacement record of the step picked in the Times list. Its Displacements
                // collection is indexed by node number.
                var stepDisp = StepsDisp[Times.SelectedIndex];

                // An empty scale box falls back to a factor of 1, so the true displacements are
                // drawn.
                double dscale = UadScale.Value ?? 1;
                var temp = new List<Point>(2 * NbSprings);
                var tempElements = new List<Common.Element>(NbSprings);
                for (int i = 0; i < NbSprings; i++)
                {
                    if (!Springs[i].Visible)
                        continue;

                    // Only Node1's displacement is read. Both spring endpoints are shifted by this
                    // same vector, so the spring moves rigidly with its first node.
                    Vector disp = new Vector(stepDisp.Displacements[Springs[i].Node1].Displacement1, 
                        stepDisp.Displacements[Springs[i].Node1].Displacement2, 
                        stepDisp.Displacements[Springs[i].Node1].Displacement3);
                    temp.Add(ListNodes[Springs[i].Node1] + disp * dscale);
                    temp.Add(Springs[i].Node2 + disp * dscale);

                    // Each Element record pairs with the two points just added. tempElements[k]
                    // therefore describes segment temp[2k]..temp[2k+1], and Id keeps the index in
                    // Springs even when hidden springs are skipped.
                    Common.Element newElem = new Common.Element()
                    {
                        Type = TypeOfElement.Spring,
                        Id = i
                    };
                    tempElements.Add(newElem);
                }

                // All four channels of this starting colour are overwritten below, so only the
                // copied RGB and the computed alpha take effect.
                Color springEnterDisp = Color.FromArgb((byte)50, (byte)255, (byte)255, (byte)255);
                springEnterDisp.R = springEnter.R;
                springEnterDisp.G = springEnter.G;
                springEnterDisp.B = springEnter.B;
                // Opacity is a percentage mapped to 0..255 and truncated by the byte cast. For
                // example, 50 gives 127.5, stored as 127.
                springEnterDisp.A = (byte)(Convert.ToDouble(SpringLineOpacity) / 100 * 255);

                // The fifth argument is the reciprocal of the viewport diagonal in pixels. For
                // example, an 800 by 600 viewport has a diagonal of 1000, giving 0.001.
                springLines = new LineGroupForElemsVisual3D(temp, tempElements, springEnterDisp, thick,
                    1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth +
                                  curView.Vp.ActualHeight * curView.Vp.ActualHeight),
                    Scale, Rot, Camera.LookDirection, ElemDisplacedByFacet[idx], TypeOfElement.Spring);
            }
            else
            {
                // Same cleanup as the displaced branch, but applied to the undeformed map for this
                // idx.
                List<Facet> facetReplaces = new List<Facet>(ElemByFacet[idx].Count);

                foreach (var elemForFace in ElemByFacet[idx])
                    if (elemForFace.Value.Type == TypeOfElement.Spring)
                        facetReplaces.Add(elemForFace.Key);

                foreach (var item in facetReplaces)
                    ElemByFacet[idx].Remove(item);

                var temp = new List<Point>(2 * NbSprings);
                var tempElements = new List<Common.Element>(NbSprings);
                for (int i = 0; i < NbSprings; i++)
                {   
                    if (Springs[i].Visible)
                    {
                        // Undeformed geometry: the first end comes from the node table by index,
                        // while Node2 is already a point and is used as is.
                        temp.Add(ListNodes[Springs[i].Node1]);
                        temp.Add(Springs[i].Node2);
                        Common.Element newElem = new Common.Element()
                        {
                            Type = TypeOfElement.Spring,
                            Id = i
                        };
                        tempElements.Add(newElem);
                    }
                }

                Color springEnterCol = Color.FromArgb((byte)50, (byte)255, (byte)255, (byte)255);
                springEnterCol.R = springEnter.R;
                springEnterCol.G = springEnter.G;
                springEnterCol.B = springEnter.B;
                springEnterCol.A = (byte)(Convert.ToDouble(SpringLineOpacity) / 100 * 255);

                springLines = new LineGroupForElemsVisual3D(temp, tempElements, springEnterCol, thick,
                    1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth +
                                  curView.Vp.ActualHeight * curView.Vp.ActualHeight),
                    Scale, Rot, Camera.LookDirection, ElemByFacet[idx], TypeOfElement.Spring);
            }

            return springLines;
        }

        #endregion

        #region Generate Trusses

        /// <summary>
        /// Builds truss lines. With withProperties set, it returns a container holding one child
        /// line group per truss section type. Otherwise it returns a single line group for all
        /// visible trusses. withDisplacement selects deformed coordinates and the displaced facet
        /// map, and singleColoured selects the black edge colour over the fill colour.
        /// </summary>
        private ModelVisual3D GenTrusses(bool withProperties, bool withDisplacement, bool singleColoured, int idx)
        {
            // The edge colour is fixed to black here, unlike springs. singleColoured only changes
            // the thickness and which colour is passed.
            Color trussEnter = Colors.Black;
            double thick = singleColoured ? 1 : Convert.ToDouble(TrussLineThick);

            // This container is used only in property mode, where children are added per section.
            // In the other modes it is replaced by a single line group.
            ModelVisual3D trussLines = new ModelVisual3D();

            if (withDisplacement)
            {
                // Truss entries are removed before rebuilding, collected first so that the map is
                // not modified while it is enumerated.
                List<Facet> facetReplaces = new List<Facet>(ElemDisplacedByFacet[idx].Count);

                foreach (var elemForFace in ElemDisplacedByFacet[idx])
                    if (elemForFace.Value.Type == TypeOfElement.Truss)
                        facetReplaces.Add(elemForFace.Key);

                foreach (var item in facetReplaces)
                    ElemDisplacedByFacet[idx].Remove(item);

                var stepDisp = StepsDisp[Times.SelectedIndex];

                double dscale = UadScale.Value ?? 1;

                // Property mode runs one pass over all trusses per section type. With S section
                // types and T trusses this is S*T visits, and a section with no visible trusses
                // still yields an empty child group.
                if (withProperties)
                {
                    for (int j = 0; j < NbTrussSectionType; j++)
                    {
                        Color fillColor;
                        // The debugType setting switches the palette from ColorTruss to
                        // ColorTrussProps. Other values use ColorTruss.
                        if (debugType == "COLSECTYPE" || debugType == "ALL")
                        {
                            // Section indices beyond the palette reuse its last colour. For
                            // example, with 3 colours, section 5 takes index 2. An empty palette
                            // has no last entry to fall back on.
                            if (j < ColorTrussProps.Count())
                                fillColor = ColorTrussProps[j];
                            else
                                fillColor = ColorTrussProps[ColorTrussProps.Count() - 1];
                        }
                        else
                        {
                            if (j < ColorTruss.Count())
                                fillColor = ColorTruss[j];
                            else
                                fillColor = ColorTruss[ColorTruss.Count() - 1];
                        }
                        var temp = new List<Point>(2 * NbTrusses);
                        var tempElements = new List<Common.Element>(NbTrusses);
                        for (int i = 0; i < NbTrusses; i++)
                        {
                            // Keeps only visible trusses of the current section j. The others are
                            // drawn in their own section's pass.
                            if (Trusses[i].Section != j ||
                                !Trusses[i].Visible)
                                continue;

                            // Unlike springs, each truss end is moved by its own node's
                            // displacement, so the segment can stretch and rotate.
                            Vector disp = new Vector(stepDisp.Displacements[Trusses[i].Node1].Displacement1,
                                stepDisp.Displacements[Trusses[i].Node1].Displacement2,
                                stepDisp.Displacements[Trusses[i].Node1].Displacement3);
                            temp.Add(ListNodes[Trusses[i].Node1] + disp * dscale);
                            disp = new Vector(stepDisp.Displacements[Trusses[i].Node2].Displacement1,
                                stepDisp.Displacements[Trusses[i].Node2].Displacement2,
                                stepDisp.Displacements[Trusses[i].Node2].Displacement3);
                            temp.Add(ListNodes[Trusses[i].Node2] + disp * dscale);

                            Common.Element newElem = new Common.Element()
                            {
                                Type = TypeOfElement.Truss,
                                Id = i
                            };
                            tempElements.Add(newElem);
                        }

                        // Both colours take their alpha from the truss opacity setting. The edge
                        // colour is black, and the fill colour comes from the section palette
                        // chosen above.
                        Color trussEnterDisp = Color.FromArgb((byte)50, (byte)255, (byte)255, (byte)255);
                        trussEnterDisp.R = trussEnter.R;
                        trussEnterDisp.G = trussEnter.G;
                        trussEnterDisp.B = trussEnter.B;
                        trussEnterDisp.A = (byte)(Convert.ToDouble(TrussLineOpacity) / 100 * 255);

                        Color trussFillColorDisp = Color.FromArgb((byte)50, (byte)255, (byte)255, (byte)255);
                        trussFillColorDisp.R = fillColor.R;
                        trussFillColorDisp.G = fillColor.G;
                        trussFillColorDisp.B = fillColor.B;
                        trussFillColorDisp.A = (byte)(Convert.ToDouble(TrussLineOpacity) / 100 * 255);

                        // The two branches differ only in colour: black edges when singleColoured,
                        // otherwise the section colour. Each section becomes its own child of
                        // trussLines.
                        trussLines.Children.Add(singleColoured
                            ? new LineGroupForElemsVisual3D(temp, tempElements, trussEnterDisp, thick,
                                1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth +
                                              curView.Vp.ActualHeight * curView.Vp.ActualHeight),
                                Scale, Rot, Camera.LookDirection, ElemDisplacedByFacet[idx], TypeOfElement.Truss)
                            : new LineGroupForElemsVisual3D(temp, tempElements, trussFillColorDisp, thick,
                                1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth +
                                              curView.Vp.ActualHeight * curView.Vp.ActualHeight),
                                Scale, Rot, Camera.LookDirection, ElemDisplacedByFacet[idx], TypeOfElement.Truss));
                    }
                }
                else
                {
                    // Without properties, all visible trusses go into one group regardless of
                    // section.
                    var temp = new List<Point>(2 * NbTrusses);
                    var tempElements = new List<Common.Element>(NbTrusses);
                    for (int i = 0; i < NbTrusses; i++)
                    {
                        if (!Trusses[i].Visible)
                            continue;

                        Vector disp = new Vector(stepDisp.Displacements[Trusses[i].Node1].Displacement1,
                            stepDisp.Displacements[Trusses[i].Node1].Displacement2,
                            stepDisp.Displacements[Trusses[i].Node1].Displacement3);
                        temp.Add(ListNodes[Trusses[i].Node1] + disp * dscale);
                        disp = new Vector(stepDisp.Displacements[Trusses[i].Node2].Displacement1,
                            stepDisp.Displacements[Trusses[i].Node2].Displacement2,
                            stepDisp.Displacements[Trusses[i].Node2].Displacement3);
                        temp.Add(ListNodes[Trusses[i].Node2] + disp * dscale);

                        Common.Element newElem = new Common.Element()
                        {
                            Type = TypeOfElement.Truss,
                            Id = i
                        };
                        tempElements.Add(newElem);
                    }

                    Color trussEnterDisp = Color.FromArgb((byte)50, (byte)255, (byte)255, (byte)255);
                    trussEnterDisp.R = trussEnter.R;
                    trussEnterDisp.G = trussEnter.G;
                    trussEnterDisp.B = trussEnter.B;
                    trussEnterDisp.A = (byte)(Convert.ToDouble(TrussLineOpacity) / 100 * 255);

                    // Outside property mode, the fill colour is always the first ColorTruss entry,
                    // whatever each truss's section is.
                    Color trussFillColorNoDisp = Color.FromArgb((byte)50, (byte)255, (byte)255, (byte)255);
                    trussFillColorNoDisp.R = ColorTruss[0].R;
                    trussFillColorNoDisp.G = ColorTruss[0].G;
                    trussFillColorNoDisp.B = ColorTruss[0].B;
                    trussFillColorNoDisp.A = (byte)(Convert.ToDouble(TrussLineOpacity) / 100 * 255);

                    // Replaces the empty container with a single line group, so the returned
                    // visual has no per-section children here.
                    trussLines = singleColoured
                        ? new LineGroupForElemsVisual3D(temp, tempElements, trussEnterDisp, thick,
                            1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth +
                                          curView.Vp.ActualHeight * curView.Vp.ActualHeight),
                            Scale, Rot, Camera.LookDirection, ElemDisplacedByFacet[idx], TypeOfElement.Truss)
                        : new LineGroupForElemsVisual3D(temp, tempElements, trussFillColorNoDisp, thick,
                            1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth +
                                          curView.Vp.ActualHeight * curView.Vp.ActualHeight),
                            Scale, Rot, Camera.LookDirection, ElemDisplacedByFacet[idx], TypeOfElement.Truss);
                }
            }
            else
            {
                // The undeformed branch mirrors the displaced one. It uses ElemByFacet[idx] and
                // raw node coordinates.
                List<Facet> facetReplaces = new List<Facet>(ElemByFacet[idx].Count);

                foreach (var elemForFace in ElemByFacet[idx])
                    if (elemForFace.Value.Type == TypeOfElement.Truss)
                        facetReplaces.Add(elemForFace.Key);

                foreach (var item in facetReplaces)
                    ElemByFacet[idx].Remove(item);

                // Palette choice and the per-section filtering work as in the displaced branch
                // above.
                if (withProperties)
                {
                    for (int j = 0; j < NbTrussSectionType; j++)
                    {
                        Color fillColor;
                        if (debugType == "COLSECTYPE" || debugType == "ALL")
                        {
                            if (j < ColorTrussProps.Count())
                                fillColor = ColorTrussProps[j];
                            else
                                fillColor = ColorTrussProps[ColorTrussProps.Count() - 1];
                        }
                        else
                        {
                            if (j < ColorTruss.Count())
                                fillColor = ColorTruss[j];
                            else
                                fillColor = ColorTruss[ColorTruss.Count() - 1];
                        }

                        var temp = new List<Point>(2 * NbTrusses);
                        var tempElements = new List<Common.Element>(NbTrusses);
                        for (int i = 0; i < NbTrusses; i++)
                        {
                            if (Trusses[i].Section != j ||
                                !Trusses[i].Visible)
                                continue;

                            // Both ends come from ListNodes by node index. No displacement or
                            // scale is applied.
                            temp.Add(ListNodes[Trusses[i].Node1]);
                            temp.Add(ListNodes[Trusses[i].Node2]);

                            Common.Element newElem = new Common.Element()
                            {
                                Type = TypeOfElement.Truss,
                                Id = i
                            };
                            tempElements.Add(newElem);
                        }

                        Color trussEnterCol = Color.FromArgb((byte)50, (byte)255, (byte)255, (byte)255);
                        trussEnterCol.R = trussEnter.R;
                        trussEnterCol.G = trussEnter.G;
                        trussEnterCol.B = trussEnter.B;
                        trussEnterCol.A = (byte)(Convert.ToDouble(TrussLineOpacity) / 100 * 255);

                        Color trussFillColorCol = Color.FromArgb((byte)50, (byte)255, (byte)255, (byte)255);
                        trussFillColorCol.R = fillColor.R;
                        trussFillColorCol.G = fillColor.G;
                        trussFillColorCol.B = fillColor.B;
                        trussFillColorCol.A = (byte)(Convert.ToDouble(TrussLineOpacity) / 100 * 255);

                        // One child group per section, tagged as trusses and passing the
                        // undeformed facet map.
                        trussLines.Children.Add(singleColoured
                            ? new LineGroupForElemsVisual3D(temp, tempElements, trussEnterCol, thick,
                                1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth +
                                              curView.Vp.ActualHeight * curView.Vp.ActualHeight),
                                Scale, Rot, Camera.LookDirection, ElemByFacet[idx], TypeOfElement.Truss)
                            : new LineGroupForElemsVisual3D(temp, tempElements, trussFillColorCol, thick,
                                1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth +
                                              curView.Vp.ActualHeight * curView.Vp.ActualHeight),
                                Scale, Rot, Camera.LookDirection, ElemByFacet[idx], TypeOfElement.Truss));
                    }
                }
                else
                {
                    // Single group for all visible trusses in undeformed coordinates.
                    var temp = new List<Point>(2 * NbTrusses);
                    var tempElements = new List<Common.Element>(NbTrusses);
                    for (int i = 0; i < NbTrusses; i++)
                    {
                        if (!Trusses[i].Visible)
                            continue;

                        temp.Add(ListNodes[Trusses[i].Node1]);
                        temp.Add(ListNodes[Trusses[i].Node2]);

                        Common.Element newElem = new Common.Element()
                        {
                            Type = TypeOfElement.Truss,
                            Id = i
                        };
                        tempElements.Add(newElem);
                    }

                    Color trussEnterCol = Color.FromArgb((byte)50, (byte)255, (byte)255, (byte)255);
                    trussEnterCol.R = trussEnter.R;
                    trussEnterCol.G = trussEnter.G;
                    trussEnterCol.B = trussEnter.B;
                    trussEnterCol.A = (byte)(Convert.ToDouble(TrussLineOpacity) / 100 * 255);

                    Color trussFillColorNoCol = Color.FromArgb((byte)50, (byte)255, (byte)255, (byte)255);
                    trussFillColorNoCol.R = ColorTruss[0].R;
                    trussFillColorNoCol.G = ColorTruss[0].G;
                    trussFillColorNoCol.B = ColorTruss[0].B;
                    trussFillColorNoCol.A = (byte)(Convert.ToDouble(TrussLineOpacity) / 100 * 255);

                    // Same choice as above: black edges or the first ColorTruss colour, both at
                    // truss opacity.
                    trussLines = singleColoured
                        ? new LineGroupForElemsVisual3D(temp, tempElements, trussEnterCol, thick,
                            1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth +
                                          curView.Vp.ActualHeight * curView.Vp.ActualHeight),
                            Scale, Rot, Camera.LookDirection, ElemByFacet[idx], TypeOfElement.Truss)
                        : new LineGroupForElemsVisual3D(temp, tempElements, trussFillColorNoCol, thick,
                            1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth +
                                          curView.Vp.ActualHeight * curView.Vp.ActualHeight),
                            Scale, Rot, Camera.LookDirection, ElemByFacet[idx], TypeOfElement.Truss);
                }
            }

            // Depending on withProperties, this is either the container with per-section children
            // or one line group.
            return trussLines;
        }
        #endregion

        #region Section Contours

        /// <summary>
        /// Draws the cross-section outline of every visible beam whose section has contour data.
        /// Each outline is placed at the beam's midpoint and oriented along the beam. The result is
        /// returned through outsect as a single line group, with no facet map, tagged as Beam.
        /// </summary>
        private void GenSectionContours(out ModelVisual3D outsect, bool withDisplacement, bool singleColoured)
        {
            Color sectionEnter = singleColoured ? Colors.Black : ColorSection;
            double thick = singleColoured ? 1 : Convert.ToDouble(SectionLineThick);
            // With displacement, the outlines follow the deformed node positions returned by
            // GetDispNodes. Otherwise they follow the original ListNodes.
            var nodes = withDisplacement ? GetDispNodes() : ListNodes;

            var contoursDouble = new List<Point>();

            // The out parameter must be assigned on every path. It is overwritten at the end, so
            // callers always receive a line group, which is empty when there is nothing to draw.
            outsect = null;

            if (NbSectionContours > 0)
            {
                for (int i = 0; i < NbBeams; i++)
                {
                    if (!Beams[i].Visible)
                    {
                        continue;
                    }

                    // A beam's section number is turned into a name and looked up in the list of
                    // sections that have contours. Beams whose section has no contour entry
                    // (IndexOf gives -1) are skipped.
                    var sectionIdx = BeamSectionNames.IndexOf(BeamSectionTypeNames[Beams[i].Section]);
                    if (sectionIdx != -1)
                    {
                        // t0 is the section's reference offset. Its X is subtracted from the
                        // contour's local Y, and its Y is applied to the local Z, in the branches
                        // below.
                        var t0 = BeamSectionNodeline[sectionIdx];

                        // Contour points are stored as consecutive pairs, each pair being one
                        // segment, so Count/2 segments are drawn. An odd trailing point is ignored
                        // by the integer division.
                        for (var j = 0; j < BeamSectionContours[sectionIdx].Count / 2; ++j)
                        {
                            int idxa = 2 * j;
                            int idxb = idxa + 1;
                    
                            // In 2D the outline is rotated in the XY plane to follow the beam. In
                            // 3D a full local frame is built from the beam and its Node4.
                            if (NDim == 2)
                            {
                                var n1 = Beams[i].Node1;
                                var n2 = Beams[i].Node2;
                                // c1 is the beam midpoint and pn1 the midpoint between c1 and
                                // Node2, which is the three-quarter point of the beam. The
                                // direction c1 to pn1 is the beam axis.
                                var c1 = MathLib.Center(nodes[n1], nodes[n2]);
                                var pn1 = MathLib.Center(c1, nodes[n2]);

                                var axis = new System.Windows.Vector(pn1.X - c1.X, pn1.Y - c1.Y);
                                axis.Normalize();

                                var org = new System.Windows.Vector(1, 0);
                                // AngleBetween returns the signed angle in degrees from the +X
                                // axis to the beam axis, which is what RotateTransform expects.
                                var angle = System.Windows.Vector.AngleBetween(org, axis);

                                // The contour point is placed relative to c1 and rotated about c1
                                // by the beam angle. For example, for a beam from (0,0) to (0,4),
                                // c1 is (0,2) and the angle is 90°, so a contour point (1,0) with
                                // t0.X = 0 starts at (1,2) and ends at (0,3).
                                var p1 = new RotateTransform(angle, c1.X, c1.Y).Transform(
                                    new System.Windows.Point(c1.X + BeamSectionContours[sectionIdx][idxa].X,
                                        c1.Y + BeamSectionContours[sectionIdx][idxa].Y - t0.X));
                                var p2 = new RotateTransform(angle, c1.X, c1.Y).Transform(
                                    new System.Windows.Point(c1.X + BeamSectionContours[sectionIdx][idxb].X,
                                        c1.Y + BeamSectionContours[sectionIdx][idxb].Y - t0.X));

                                // The 2D rotation leaves Z alone, so depth is c1.Z plus the
                                // contour Z plus the t0.Y offset.
                                contoursDouble.Add(new Point(p1.X, p1.Y, c1.Z + BeamSectionContours[sectionIdx][idxa].Z + t0.Y));
                                contoursDouble.Add(new Point(p2.X, p2.Y, c1.Z + BeamSectionContours[sectionIdx][idxb].Z + t0.Y));
                            }
                            else
                            {
                                var n1 = Beams[i].Node1;
                                var n2 = Beams[i].Node2;
                                var n4 = Beams[i].Node4;

                                var c1 = MathLib.Center(nodes[n1], nodes[n2]);
                                var pn1 = MathLib.Center(c1, nodes[n2]);
                                // w1 is the unit beam axis. ln1 is the distance from c1 to pn1, a
                                // quarter of the beam length, and it only sets the length of the
                                // helper point k.
                                Vector w1 = pn1 - c1;
                                w1.Normalize();

                                double ln1 = System.Math.Sqrt((pn1.X - c1.X) * (pn1.X - c1.X) + (pn1.Y - c1.Y)*(pn1.Y - c1.Y) +
                                                              (pn1.Z - c1.Z)*(pn1.Z - c1.Z));

                                // w2 is the unit direction from c1 to the point
                                // MathLib.ProjectPointAlongSegment returns for Node4 on the
                                // segment c1 to Node2. It serves as the section's local Y axis.
                                var w = Point.Subtract(MathLib.ProjectPointAlongSegment(nodes[n4], c1, nodes[n2]), c1);
                                w.Normalize();
                                Vector w2 = w;

                                // k lies at distance ln1 from c1 along w2. The cross product below
                                // therefore has the direction of w1 × w2.
                                var k = c1 + ln1 * w;

                                // w3 completes the frame as the section's local Z, perpendicular
                                // to both the beam axis and w2.
                                w = Vector.CrossProduct(Point.Subtract(pn1, c1), Point.Subtract(k, c1));
                                w.Normalize();
                                Vector w3 = w;
                                var p1 = BeamSectionContours[sectionIdx][idxa];
                                // The local point (x, y, z) maps to x·w1 + (y − t0.X)·w2 + (z −
                                // t0.Y)·w3, which is the frame matrix applied to the offset
                                // contour point. c1 is added afterwards to place it on the beam.
                                var pxy = new Point(p1.X*w1.X + (p1.Y - t0.X)*w2.X + (p1.Z - t0.Y)*w3.X,
                                    p1.X*w1.Y + (p1.Y - t0.X)*w2.Y + (p1.Z - t0.Y)*w3.Y,
                                    p1.X*w1.Z + (p1.Y - t0.X)*w2.Z + (p1.Z - t0.Y)*w3.Z);
                                p1 = BeamSectionContours[sectionIdx][idxb];
                                var p2 = new Point(p1.X*w1.X + (p1.Y - t0.X)*w2.X + (p1.Z - t0.Y)*w3.X,
                                    p1.X*w1.Y + (p1.Y - t0.X)*w2.Y + (p1.Z - t0.Y)*w3.Y,
                                    p1.X*w1.Z + (p1.Y - t0.X)*w2.Z + (p1.Z - t0.Y)*w3.Z);

                                contoursDouble.Add(new Point(pxy.X + c1.X, pxy.Y + c1.Y, pxy.Z + c1.Z));
                                contoursDouble.Add(new Point(p2.X + c1.X, p2.Y + c1.Y, p2.Z + c1.Z));
                            }
                        }
                    }
                }
            }

            // The starting ARGB is fully replaced by the section colour (black when
            // singleColoured) and by an alpha computed from SectionLineOpacity, as a percentage of
            // 255.
            Color sectionedge = Color.FromArgb((byte)100, (byte)250, (byte)0, (byte)0);
            sectionedge.R = sectionEnter.R;
            sectionedge.G = sectionEnter.G;
            sectionedge.B = sectionEnter.B;
            sectionedge.A = (byte)(Convert.ToDouble(SectionLineOpacity) / 100 * 255);
            // Both branches build the same line group from these arguments. The colour and
            // thickness already reflect singleColoured.
            outsect = singleColoured
                ? new LineGroupVisual3D(contoursDouble, sectionedge, thick,
                    1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth +
                                  curView.Vp.ActualHeight * curView.Vp.ActualHeight), Scale, Rot, Camera.LookDirection,
                    null, TypeOfElement.Beam)
                : new LineGroupVisual3D(contoursDouble, sectionedge, thick,
                    1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth +
                                  curView.Vp.ActualHeight * curView.Vp.ActualHeight), Scale, Rot, Camera.LookDirection,
                    null, TypeOfElement.Beam);
        }

        /// <summary>
        /// Draws a thickness box for each visible shell whose section is known. Each of the four
        /// corners is offset along the shell normal to a bottom and a top level, and the two levels
        /// are joined by 12 edges. The result is returned through localAx as one line group with no
        /// facet map.
        /// </summary>
        private void GenSSectionContours(out ModelVisual3D localAx, bool withDisplacement, bool singleColoured)
        {
            Color sectionEnter = singleColoured ? Colors.Black : ColorSSection;
            double thick = singleColoured ? 1 : Convert.ToDouble(SSectionLineThick);
            localAx = null;
            var contoursDouble = new List<Point>();
            var nodes = withDisplacement ? GetDispNodes() : ListNodes;
            // z0 is reset for every shell, so an offset from one shell never carries over to the
            // next.
            double z0;
            if (NbSSectionContours > 0)
            {
                for (int i = 0; i < NbShells; i++)
                {
                    if (!Shells[i].Visible)
                    {
                        continue;
                    }

                    // As with beams, the shell's section number is mapped by name to an index in
                    // the list of sections that have z bounds. Unknown sections are skipped.
                    int sectionIdx = ShellSectionNames.IndexOf(ShellSectionTypeNames[Shells[i].Section]);
                    if (sectionIdx != -1)
                    {
                        (double zb, double zt) = ShellSectionZBounds[sectionIdx];

                        // The extra offset is read only when the per-section Z0 list has entries.
                        // Otherwise the box is measured straight from the shell mid-plane.
                        z0 = 0;
                        if (ShellSectionTypeZ0.Count != 0)
                            z0 = ShellSectionTypeZ0[Shells[i].Section];
                        int n1 = Shells[i].Node1;
                        int n2 = Shells[i].Node2;
                        int n3 = Shells[i].Node3;
                        int n4 = Shells[i].Node4;
                        // The normal comes from the edges Node1 to Node2 and Node1 to Node4. The
                        // corners are wound so that this cross product points to the shell's
                        // positive side.
                        Vector xx = Vector.CrossProduct(Point.Subtract(nodes[n2], nodes[n1]), Point.Subtract(nodes[n4], nodes[n1]));
                        xx.Normalize();

                        // Odd-numbered points are bottom corners at zb + z0 and even-numbered
                        // points are top corners at zt + z0, each along the normal. For example,
                        // zb = −0.1, zt = 0.1 and z0 = 0.05 put the bottom at −0.05 and the top at
                        // 0.15.
                        Point p1 = nodes[n1] + (zb + z0) * xx;
                        Point p2 = nodes[n1] + (zt + z0) * xx;
                        Point p3 = nodes[n2] + (zb + z0) * xx;
                        Point p4 = nodes[n2] + (zt + z0) * xx;
                        Point p5 = nodes[n3] + (zb + z0) * xx;
                        Point p6 = nodes[n3] + (zt + z0) * xx;
                        Point p7 = nodes[n4] + (zb + z0) * xx;
                        Point p8 = nodes[n4] + (zt + z0) * xx;

                        // The bottom loop is n1→n2→n3→n4→n1, as four segments of two points each.
                        contoursDouble.Add(p1);
                        contoursDouble.Add(p3);
                        contoursDouble.Add(p3);
                        contoursDouble.Add(p5);
                        contoursDouble.Add(p5);
                        contoursDouble.Add(p7);
                        contoursDouble.Add(p7);
                        contoursDouble.Add(p1);
                        // The top loop follows the same order with the top-level points.
                        contoursDouble.Add(p2);
                        contoursDouble.Add(p4);
                        contoursDouble.Add(p4);
                        contoursDouble.Add(p6);
                        contoursDouble.Add(p6);
                        contoursDouble.Add(p8);
                        contoursDouble.Add(p8);
                        contoursDouble.Add(p2);
                        // Four vertical edges join each bottom corner to the top corner above it.
                        // With the two loops this makes 24 points, or 12 segments, per shell.
                        contoursDouble.Add(p1);
                        contoursDouble.Add(p2);
                        contoursDouble.Add(p3);
                        contoursDouble.Add(p4);
                        contoursDouble.Add(p5);
                        contoursDouble.Add(p6);
                        contoursDouble.Add(p7);
                        contoursDouble.Add(p8);
                    }
                }
            }

            // The colour is set the same way as for beam sections: the shell section colour (or
            // black) with alpha from SSectionLineOpacity as a percentage of 255.
            Color localAxedge = Color.FromArgb((byte)100, (byte)0, (byte)255, (byte)0);
            localAxedge.R = sectionEnter.R;
            localAxedge.G = sectionEnter.G;
            localAxedge.B = sectionEnter.B;
            localAxedge.A = (byte)(Convert.ToDouble(SSectionLineOpacity) / 100 * 255);
            // The group is tagged as Beam and gets no facet map, matching the beam contour output.
            localAx = singleColoured
                ? new LineGroupVisual3D(contoursDouble, localAxedge, thick,
                    1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth +
                                  curView.Vp.ActualHeight * curView.Vp.ActualHeight), Scale, Rot, Camera.LookDirection,
                    null, TypeOfElement.Beam)
                : new LineGroupVisual3D(contoursDouble, localAxedge, thick,
                    1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth +
                                  curView.Vp.ActualHeight * curView.Vp.ActualHeight), Scale, Rot, Camera.LookDirection,
                    null, TypeOfElement.Beam);
        }

        #endregion
    }
}
