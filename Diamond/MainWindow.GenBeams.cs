/*
 * Builds the WPF 3D visuals for the model's beam and shell elements, either at their original node
 * positions or moved by the selected time step's displacements times a scale factor. Both methods
 * first delete their own element type's entries from a facet-to-element dictionary chosen by idx:
 * ElemDisplacedByFacet for deformed drawing, ElemByFacet otherwise. They then rebuild the
 * geometry, as one group per section type when withProperties is set and as a single group when it
 * is not. Beams become pairs of line endpoints handed to LineGroupForElemsVisual3D together with
 * that dictionary. Shells become triangle meshes whose triangles are entered into the same
 * dictionary, each one mapped back to its shell.
 */
using System.Linq;

namespace Diamond
{
    public partial class MainWindow
    {
        /// <summary>
        /// Returns a ModelVisual3D with one child, the beam line visual. withDisplacement chooses
        /// deformed or original positions and which dictionary at idx is purged and passed on.
        /// withProperties splits the beams by section type and colours each section from a palette.
        /// singleColoured chooses the flat black colour and a thickness of 1. Only beams whose
        /// Visible flag is set are drawn.
        /// </summary>
        private System.Windows.Media.Media3D.ModelVisual3D GenBeams(
            bool withProperties, bool withDisplacement, bool singleColoured, int idx)
        {
            System.Windows.Media.Media3D.ModelVisual3D visual = new System.Windows.Media.Media3D.ModelVisual3D();
            // Starts as an empty group. The per-section branches add one child group per section
            // type to it, while the other branches replace it with a single group.
            Common.Models.LineGroupForElemsVisual3D line = new Common.Models.LineGroupForElemsVisual3D();
            // Base colour for single-coloured drawing. Only its RGB channels are copied into
            // colorLine; its alpha is not.
            System.Windows.Media.Color color = System.Windows.Media.Colors.Black;
            double lineThick = singleColoured ? 1 : System.Convert.ToDouble(this.BeamLineThick);

            if (withDisplacement)
            {
                // Keys are first copied into a list and removed in a second loop, because removing
                // entries from a Dictionary while enumerating it throws InvalidOperationException.
                System.Collections.Generic.List<Common.Entities.Facet> toRemove =
                    new System.Collections.Generic.List<Common.Entities.Facet>(this.ElemDisplacedByFacet[idx].Count);

                // Only Beam entries are removed. Shell entries written by GenShells into the same
                // dictionary at the same idx are kept.
                foreach (System.Collections.Generic.KeyValuePair<Common.Entities.Facet, Common.Element> kvp in ElemDisplacedByFacet[idx])
                    if (kvp.Value.Type == Common.TypeOfElement.Beam)
                        toRemove.Add(kvp.Key);

                foreach (Common.Entities.Facet facet in toRemove)
                    this.ElemDisplacedByFacet[idx].Remove(facet);

                // Displacements come from the time step selected in Times. Each node index of a
                // beam is used directly as an index into stepDisp.Displacements.
                Common.StepDisp stepDisp = this.StepsDisp[this.Times.SelectedIndex];
                // When UadScale has no value, the factor falls back to 1, which draws the true
                // displacements unscaled.
                double dispMag = this.UadScale.Value ?? 1;

                if (withProperties)
                {
                    // Makes one full pass over all beams for each section type, so the work grows
                    // as NbBeamSectionType times NbBeams. A beam whose Section lies outside
                    // 0..NbBeamSectionType-1 is never drawn in this mode.
                    for (int j = 0; j < this.NbBeamSectionType; j++)
                    {
                        System.Windows.Media.Color colorBeam;
                        // The debug modes "COLSECTYPE" and "ALL" colour sections from
                        // ColorBeamProps. Every other debugType value uses ColorBeam.
                        if (this.debugType == "COLSECTYPE" || this.debugType == "ALL")
                        {
                            // Sections beyond the end of the palette share its last colour. For
                            // example, with 3 colours, section j = 5 gets index 2.
                            if (j < this.ColorBeamProps.Count())
                                colorBeam = this.ColorBeamProps[j];
                            else
                                colorBeam = this.ColorBeamProps[this.ColorBeamProps.Count() - 1];
                        }
                        else
                        {
                            if (j < this.ColorBeam.Count())
                                colorBeam = this.ColorBeam[j];
                            else
                                colorBeam = this.ColorBeam[this.ColorBeam.Count() - 1];
                        }

                        // The capacity is only a starting size. Each drawn beam adds four points
                        // here, two segments of two endpoints, so the list can grow past 2 *
                        // NbBeams.
                        System.Collections.Generic.List<System.Windows.Media.Media3D.Point3D> points =
                            new System.Collections.Generic.List<System.Windows.Media.Media3D.Point3D>(2 * this.NbBeams);
                        System.Collections.Generic.List<Common.Element> elements =
                            new System.Collections.Generic.List<Common.Element>(this.NbBeams);

                        for (int i = 0; i < this.NbBeams; i++)
                        {
                            if (this.Beams[i].Section == j && this.Beams[i].Visible)
                            {
                                // Displacement of the beam's first node. Displacement1..3 become
                                // the X, Y and Z of the vector.
                                System.Windows.Media.Media3D.Vector3D displacement0 =
                                    new System.Windows.Media.Media3D.Vector3D(
                                        stepDisp.Displacements[this.Beams[i].Node1].Displacement1,
                                        stepDisp.Displacements[this.Beams[i].Node1].Displacement2,
                                        stepDisp.Displacements[this.Beams[i].Node1].Displacement3
                                    );
                                System.Windows.Media.Media3D.Vector3D displacement1 =
                                    new System.Windows.Media.Media3D.Vector3D(
                                        stepDisp.Displacements[this.Beams[i].Node2].Displacement1,
                                        stepDisp.Displacements[this.Beams[i].Node2].Displacement2,
                                        stepDisp.Displacements[this.Beams[i].Node2].Displacement3
                                    );
                                System.Windows.Media.Media3D.Vector3D displacement2 =
                                    new System.Windows.Media.Media3D.Vector3D(
                                        stepDisp.Displacements[this.Beams[i].Node3].Displacement1,
                                        stepDisp.Displacements[this.Beams[i].Node3].Displacement2,
                                        stepDisp.Displacements[this.Beams[i].Node3].Displacement3
                                    );

                                // The end points are moved by their own node's displacement times
                                // dispMag.
                                System.Windows.Media.Media3D.Point3D pt1 = this.ListNodes[this.Beams[i].Node1] + displacement0 * dispMag;
                                System.Windows.Media.Media3D.Point3D pt2 = this.ListNodes[this.Beams[i].Node2] + displacement1 * dispMag;
                                // The third point is moved by its own displacement plus the mean
                                // of the two end displacements. For example, with end
                                // displacements (2,0,0) and (4,0,0), own displacement (0,1,0) and
                                // dispMag 10, the offset is ((0,1,0)+(3,0,0))*10 = (30,10,0).
                                System.Windows.Media.Media3D.Point3D pt3 = this.ListNodes[this.Beams[i].Node3] + (displacement2 + (displacement0 + displacement1) / 2) * dispMag;

                                // The beam is drawn as two segments, pt1 to pt3 and then pt3 to
                                // pt2, so the deformed line passes through the third point.
                                points.Add(pt1);
                                points.Add(pt3);

                                // The same element object is added once per segment. This keeps
                                // elements[k] paired with the segment points[2k] and points[2k+1].
                                Common.Element element = new Common.Element { Type = Common.TypeOfElement.Beam, Id = i };
                                elements.Add(element);

                                points.Add(pt3);
                                points.Add(pt2);
                                elements.Add(element);
                            }
                        }

                        // FromArgb only gives a starting value. All four channels are overwritten
                        // on the lines below, so none of 0x32 or the white channels survive.
                        System.Windows.Media.Color colorLine = System.Windows.Media.Color.FromArgb(0x32, 0xFF, 0xFF, 0xFF);
                        colorLine.R = color.R;
                        colorLine.G = color.G;
                        colorLine.B = color.B;
                        // BeamLineOpacity is read as a percentage, so 0 to 100 maps to alpha 0 to
                        // 255. For example, 50 gives 50/100*255 = 127.5, which the byte cast
                        // truncates to 127.
                        colorLine.A = (byte)(System.Convert.ToDouble(this.BeamLineOpacity) / 100 * 0xFF);

                        // Same opacity as colorLine, but with the section colour picked above.
                        System.Windows.Media.Color colorLine2 = System.Windows.Media.Color.FromArgb(0x32, 0xFF, 0xFF, 0xFF);
                        colorLine2.R = colorBeam.R;
                        colorLine2.G = colorBeam.G;
                        colorLine2.B = colorBeam.B;
                        colorLine2.A = (byte)(System.Convert.ToDouble(this.BeamLineOpacity) / 100d * 0xFF);

                        // Both groups get the same points, elements, thickness and camera state;
                        // only the colour differs. The fifth argument is the reciprocal of the
                        // viewport diagonal in pixels. For example, an 800 by 600 viewport has a
                        // diagonal of 1000, giving 0.001. The purged displaced dictionary is
                        // passed in as well.
                        line.Children.Add(
                            singleColoured
                            ? new Common.Models.LineGroupForElemsVisual3D(
                                points, elements,
                                colorLine, lineThick, 1 / System.Math.Sqrt(this.curView.Vp.ActualWidth * this.curView.Vp.ActualWidth + this.curView.Vp.ActualHeight * this.curView.Vp.ActualHeight),
                                this.Scale, this.Rot, this.Camera.LookDirection, this.ElemDisplacedByFacet[idx], Common.TypeOfElement.Beam)
                            : new Common.Models.LineGroupForElemsVisual3D(
                                points, elements,
                                colorLine2, lineThick, 1 / System.Math.Sqrt(this.curView.Vp.ActualWidth * this.curView.Vp.ActualWidth + this.curView.Vp.ActualHeight * this.curView.Vp.ActualHeight),
                                this.Scale, this.Rot, this.Camera.LookDirection, this.ElemDisplacedByFacet[idx], Common.TypeOfElement.Beam)
                        );
                    }
                }
                else
                {
                    // Without properties, every visible beam goes into one group, whatever its
                    // section.
                    System.Collections.Generic.List<System.Windows.Media.Media3D.Point3D> points
                        = new System.Collections.Generic.List<System.Windows.Media.Media3D.Point3D>(2 * this.NbBeams);
                    System.Collections.Generic.List<Common.Element> elements
                        = new System.Collections.Generic.List<Common.Element>(this.NbBeams);

                    // Same per-beam geometry as the per-section branch: two segments through the
                    // moved third point, each one tagged with the beam's element.
                    for (int i = 0; i < this.NbBeams; i++)
                    {
                        if (this.Beams[i].Visible)
                        {
                            System.Windows.Media.Media3D.Vector3D displacement0 =
                                new System.Windows.Media.Media3D.Vector3D(
                                    stepDisp.Displacements[this.Beams[i].Node1].Displacement1,
                                    stepDisp.Displacements[this.Beams[i].Node1].Displacement2,
                                    stepDisp.Displacements[this.Beams[i].Node1].Displacement3
                                );
                            System.Windows.Media.Media3D.Vector3D displacement1 =
                                new System.Windows.Media.Media3D.Vector3D(
                                    stepDisp.Displacements[this.Beams[i].Node2].Displacement1,
                                    stepDisp.Displacements[this.Beams[i].Node2].Displacement2,
                                    stepDisp.Displacements[this.Beams[i].Node2].Displacement3
                                );
                            System.Windows.Media.Media3D.Vector3D displacement2 =
                                new System.Windows.Media.Media3D.Vector3D(
                                    stepDisp.Displacements[this.Beams[i].Node3].Displacement1,
                                    stepDisp.Displacements[this.Beams[i].Node3].Displacement2,
                                    stepDisp.Displacements[this.Beams[i].Node3].Displacement3
                                );

                            // End points moved by their own displacement. The third point is also
                            // moved by the mean of the end displacements, as above.
                            System.Windows.Media.Media3D.Point3D pt1 = this.ListNodes[this.Beams[i].Node1] + displacement0 * dispMag;
                            System.Windows.Media.Media3D.Point3D pt2 = this.ListNodes[this.Beams[i].Node2] + displacement1 * dispMag;
                            System.Windows.Media.Media3D.Point3D pt3 = this.ListNodes[this.Beams[i].Node3] + (displacement2 + (displacement0 + displacement1) / 2) * dispMag;

                            points.Add(pt1);
                            points.Add(pt3);

                            Common.Element element = new Common.Element { Type = Common.TypeOfElement.Beam, Id = i };
                            elements.Add(element);

                            points.Add(pt3);
                            points.Add(pt2);
                            elements.Add(element);
                        }
                    }

                    // Single-coloured variant: black RGB with alpha taken from BeamLineOpacity.
                    System.Windows.Media.Color colorLine
                        = System.Windows.Media.Color.FromArgb(0x32, 0xFF, 0xFF, 0xFF);
                    colorLine.R = color.R;
                    colorLine.G = color.G;
                    colorLine.B = color.B;
                    colorLine.A = (byte)(System.Convert.ToDouble(this.BeamLineOpacity) / 100d * 0xFF);

                    // With no section split, the first ColorBeam entry colours all beams, so
                    // ColorBeam must hold at least one colour.
                    System.Windows.Media.Color colorLine2
                        = System.Windows.Media.Color.FromArgb(0x32, 0xFF, 0xFF, 0xFF);
                    colorLine2.R = this.ColorBeam[0].R;
                    colorLine2.G = this.ColorBeam[0].G;
                    colorLine2.B = this.ColorBeam[0].B;
                    colorLine2.A = (byte)(System.Convert.ToDouble(this.BeamLineOpacity) / 100 * 0xFF);

                    // Replaces the empty group created at the start, so the returned visual holds
                    // this one group directly.
                    line = singleColoured
                        ? new Common.Models.LineGroupForElemsVisual3D(
                            points, elements,
                            colorLine, lineThick, 1 / System.Math.Sqrt(this.curView.Vp.ActualWidth * this.curView.Vp.ActualWidth + this.curView.Vp.ActualHeight * this.curView.Vp.ActualHeight),
                            this.Scale, this.Rot, this.Camera.LookDirection, this.ElemDisplacedByFacet[idx], Common.TypeOfElement.Beam)
                        : new Common.Models.LineGroupForElemsVisual3D(
                            points, elements,
                            colorLine2, lineThick, 1 / System.Math.Sqrt(this.curView.Vp.ActualWidth * this.curView.Vp.ActualWidth + this.curView.Vp.ActualHeight * this.curView.Vp.ActualHeight),
                            this.Scale, this.Rot, this.Camera.LookDirection, this.ElemDisplacedByFacet[idx], Common.TypeOfElement.Beam);
                }
            }
            else
            {
                // Undeformed drawing uses ElemByFacet, so entries for the deformed view in
                // ElemDisplacedByFacet are left untouched.
                System.Collections.Generic.List<Common.Entities.Facet> toRemove =
                    new System.Collections.Generic.List<Common.Entities.Facet>(this.ElemByFacet[idx].Count);

                // As in the displaced branch, only Beam keys are collected, and they are deleted
                // after enumeration ends.
                foreach (System.Collections.Generic.KeyValuePair<Common.Entities.Facet, Common.Element> kvp in ElemByFacet[idx])
                    if (kvp.Value.Type == Common.TypeOfElement.Beam)
                        toRemove.Add(kvp.Key);

                foreach (Common.Entities.Facet facet in toRemove)
                    this.ElemByFacet[idx].Remove(facet);

                if (withProperties)
                {
                    // One pass over all beams per section type, picking the colour with the same
                    // palette and clamp rules as the displaced branch.
                    for (int j = 0; j < this.NbBeamSectionType; j++)
                    {
                        System.Windows.Media.Color colorBeam;
                        // "COLSECTYPE" and "ALL" switch to ColorBeamProps; any index past the
                        // palette's end takes its last colour.
                        if (this.debugType == "COLSECTYPE" || this.debugType == "ALL")
                        {
                            if (j < this.ColorBeamProps.Count())
                                colorBeam = this.ColorBeamProps[j];
                            else
                                colorBeam = this.ColorBeamProps[this.ColorBeamProps.Count() - 1];
                        }
                        else
                        {
                            if (j < this.ColorBeam.Count())
                                colorBeam = this.ColorBeam[j];
                            else
                                colorBeam = this.ColorBeam[this.ColorBeam.Count() - 1];
                        }

                        // At most two points and one element per beam in this mode, so these
                        // capacities are never exceeded.
                        System.Collections.Generic.List<System.Windows.Media.Media3D.Point3D> points = new System.Collections.Generic.List<System.Windows.Media.Media3D.Point3D>(2 * this.NbBeams);
                        System.Collections.Generic.List<Common.Element> elements = new System.Collections.Generic.List<Common.Element>(this.NbBeams);
                        for (int i = 0; i < this.NbBeams; i++)
                        {
                            // Undeformed beams are single straight segments from Node1 to Node2.
                            // Node3 is not read here.
                            if (this.Beams[i].Section == j && this.Beams[i].Visible)
                            {
                                points.Add(this.ListNodes[this.Beams[i].Node1]);
                                points.Add(this.ListNodes[this.Beams[i].Node2]);

                                // One element per segment, so elements[k] belongs to points[2k]
                                // and points[2k+1].
                                Common.Element element = new Common.Element { Type = Common.TypeOfElement.Beam, Id = i };
                                elements.Add(element);
                            }
                        }

                        // colorLine is filled in here, but the single-coloured group below is
                        // given color instead.
                        System.Windows.Media.Color colorLine = System.Windows.Media.Color.FromArgb(0x32, 0xFF, 0xFF, 0xFF);
                        colorLine.R = color.R;
                        colorLine.G = color.G;
                        colorLine.B = color.B;
                        colorLine.A = (byte)(System.Convert.ToDouble(this.BeamLineOpacity) / 100 * 0xFF);

                        // Section colour with alpha taken from BeamLineOpacity, used when
                        // singleColoured is false.
                        System.Windows.Media.Color colorLine2 = System.Windows.Media.Color.FromArgb(0x32, 0xFF, 0xFF, 0xFF);
                        colorLine2.R = colorBeam.R;
                        colorLine2.G = colorBeam.G;
                        colorLine2.B = colorBeam.B;
                        colorLine2.A = (byte)(System.Convert.ToDouble(this.BeamLineOpacity) / 100 * 0xFF);

                        // The single-coloured group here is given color itself. Its alpha is
                        // therefore that of Colors.Black, not one derived from BeamLineOpacity.
                        line.Children.Add(
                            singleColoured
                            ? new Common.Models.LineGroupForElemsVisual3D(
                                points, elements,
                                color, lineThick, 1 / System.Math.Sqrt(this.curView.Vp.ActualWidth * this.curView.Vp.ActualWidth + this.curView.Vp.ActualHeight * this.curView.Vp.ActualHeight),
                                this.Scale, this.Rot, this.Camera.LookDirection, this.ElemByFacet[idx], Common.TypeOfElement.Beam)
                            : new Common.Models.LineGroupForElemsVisual3D(
                                points, elements,
                                colorLine2, lineThick, 1 / System.Math.Sqrt(this.curView.Vp.ActualWidth * this.curView.Vp.ActualWidth + this.curView.Vp.ActualHeight * this.curView.Vp.ActualHeight),
                                this.Scale, this.Rot, this.Camera.LookDirection, this.ElemByFacet[idx], Common.TypeOfElement.Beam)
                        );
                    }
                }
                else
                {
                    // Without properties, all visible beams form a single undeformed group.
                    System.Collections.Generic.List<System.Windows.Media.Media3D.Point3D> points
                        = new System.Collections.Generic.List<System.Windows.Media.Media3D.Point3D>(2 * this.NbBeams);
                    System.Collections.Generic.List<Common.Element> elements
                        = new System.Collections.Generic.List<Common.Element>(this.NbBeams);
                    // Each visible beam adds its two end nodes and one element. Hidden beams are
                    // skipped, so element Ids can have gaps while positions in the list stay
                    // contiguous.
                    for (int i = 0; i < this.NbBeams; i++)
                    {
                        if (this.Beams[i].Visible)
                        {
                            points.Add(this.ListNodes[this.Beams[i].Node1]);
                            points.Add(this.ListNodes[this.Beams[i].Node2]);

                            Common.Element element = new Common.Element { Type = Common.TypeOfElement.Beam, Id = i };
                            elements.Add(element);
                        }
                    }

                    // Black RGB with the opacity percentage converted to an alpha byte, as in the
                    // other branches.
                    System.Windows.Media.Color colorLine = System.Windows.Media.Color.FromArgb(0x32, 0xFF, 0xFF, 0xFF);
                    colorLine.R = color.R;
                    colorLine.G = color.G;
                    colorLine.B = color.B;
                    colorLine.A = (byte)(System.Convert.ToDouble(this.BeamLineOpacity) / 100d * 0xFF);

                    // The first ColorBeam colour stands for every section when sections are not
                    // separated.
                    System.Windows.Media.Color colorLine2 = System.Windows.Media.Color.FromArgb(0x32, 0xFF, 0xFF, 0xFF);
                    colorLine2.R = this.ColorBeam[0].R;
                    colorLine2.G = this.ColorBeam[0].G;
                    colorLine2.B = this.ColorBeam[0].B;
                    colorLine2.A = (byte)(System.Convert.ToDouble(this.BeamLineOpacity) / 100 * 0xFF);

                    // Replaces the initial empty group with the single group that holds all the
                    // beams.
                    line = singleColoured
                        ? new Common.Models.LineGroupForElemsVisual3D(
                            points, elements,
                            colorLine, lineThick, 1 / System.Math.Sqrt(this.curView.Vp.ActualWidth * this.curView.Vp.ActualWidth + this.curView.Vp.ActualHeight * this.curView.Vp.ActualHeight),
                            this.Scale, this.Rot, this.Camera.LookDirection, this.ElemByFacet[idx], Common.TypeOfElement.Beam)
                        : new Common.Models.LineGroupForElemsVisual3D(
                            points, elements,
                            colorLine2, lineThick, 1 / System.Math.Sqrt(this.curView.Vp.ActualWidth * this.curView.Vp.ActualWidth + this.curView.Vp.ActualHeight * this.curView.Vp.ActualHeight),
                            this.Scale, this.Rot, this.Camera.LookDirection, this.ElemByFacet[idx], Common.TypeOfElement.Beam);
                }
            }

            // The line group, whether it holds one child per section or is a single group, becomes
            // the only child of the returned visual.
            visual.Children.Add(line);

            return visual;
        }

        /// <summary>
        /// Builds a frozen Model3DGroup of shell meshes, with one GeometryModel3D per section type
        /// that has at least one visible shell, and wraps it in a ModelVisual3D. Each quadrilateral
        /// shell is split into four triangles that meet at its centre. Each triangle is entered
        /// into the chosen facet dictionary at idx, mapped to that shell's element.
        /// </summary>
        private System.Windows.Media.Media3D.ModelVisual3D GenShells(
            bool withProperties, bool withDisplacement, bool singleColoured, int idx)
        {
            // DimGray is the flat colour used for every shell when singleColoured is set.
            System.Windows.Media.Color color = System.Windows.Media.Colors.DimGray;
            // Left null so that the branch without properties builds the material on its first
            // section and reuses it for all later sections.
            System.Windows.Media.Media3D.DiffuseMaterial material = null;
            System.Windows.Media.Media3D.Model3DGroup model = new System.Windows.Media.Media3D.Model3DGroup();

            // The deformed branch works on ElemDisplacedByFacet and returns from inside this
            // block.
            if (withDisplacement)
            {
                // Keys are copied first because a Dictionary cannot be changed while it is being
                // enumerated.
                System.Collections.Generic.List<Common.Entities.Facet> toRemove =
                    new System.Collections.Generic.List<Common.Entities.Facet>(this.ElemDisplacedByFacet[idx].Count);

                // Only Shell entries are deleted; beam entries in the shared dictionary stay.
                foreach (System.Collections.Generic.KeyValuePair<Common.Entities.Facet, Common.Element> kvp in ElemDisplacedByFacet[idx])
                    if (kvp.Value.Type == Common.TypeOfElement.Shell)
                        toRemove.Add(kvp.Key);

                foreach (Common.Entities.Facet facet in toRemove)
                    this.ElemDisplacedByFacet[idx].Remove(facet);

                // The time step selected in Times supplies the nodal displacements, indexed by
                // node number.
                Common.StepDisp stepDisp
                    = this.StepsDisp[this.Times.SelectedIndex];
                // A null scale falls back to 1, which shows the displacements unmagnified.
                double dispMag = this.UadScale.Value ?? 1;

                // Even without properties, shells are grouped into one mesh per section type. Only
                // the material differs between the two modes.
                for (int j = 0; j < this.NbShellSectionType; j++)
                {
                    if (withProperties)
                    {
                        System.Windows.Media.Color colorShell;
                        // The debug modes "COLSECTYPE" and "ALL" take section colours from
                        // ColorShellProps; otherwise ColorShell is used. Any index past a
                        // palette's end clamps to its last colour.
                        if (this.debugType == "COLSECTYPE" || this.debugType == "ALL")
                        {
                            if (j < this.ColorShellProps.Count())
                                colorShell = this.ColorShellProps[j];
                            else
                                colorShell = this.ColorShellProps[this.ColorShellProps.Count() - 1];
                        }
                        else
                        {
                            if (j < this.ColorShell.Count())
                                colorShell = this.ColorShell[j];
                            else
                                colorShell = this.ColorShell[this.ColorShell.Count() - 1];
                        }

                        // A new material is made for each section. Freezing it makes it read-only,
                        // and WPF can then share it without tracking changes.
                        material = singleColoured
                            ? new System.Windows.Media.Media3D.DiffuseMaterial(new System.Windows.Media.SolidColorBrush(color))
                            : new System.Windows.Media.Media3D.DiffuseMaterial(new System.Windows.Media.SolidColorBrush(colorShell));
                        material.Freeze();
                    }
                    else
                    {
                        // Created once, from DimGray or the first ColorShell entry, and then
                        // shared by every section's model.
                        if (material == null)
                        {
                            material = singleColoured
                                ? new System.Windows.Media.Media3D.DiffuseMaterial(new System.Windows.Media.SolidColorBrush(color))
                                : new System.Windows.Media.Media3D.DiffuseMaterial(new System.Windows.Media.SolidColorBrush(this.ColorShell[0]));
                            material.Freeze();
                        }
                    }

                    // Sized for the most a section could need: four triangles of three indices and
                    // five points per shell.
                    System.Windows.Media.Int32Collection indices = new System.Windows.Media.Int32Collection(this.NbShells * 12);
                    System.Windows.Media.Media3D.Point3DCollection points = new System.Windows.Media.Media3D.Point3DCollection(this.NbShells * 5);

                    // Maps each distinct position to its index in points, so corners shared by
                    // neighbouring shells are stored once. Point3D equality is exact, so corners
                    // that differ only by rounding are stored twice.
                    System.Collections.Generic.Dictionary<System.Windows.Media.Media3D.Point3D, int> indexOfPoints
                        = new System.Collections.Generic.Dictionary<System.Windows.Media.Media3D.Point3D, int>(this.NbShells * 12);

                    // The mesh is created before the loop so that each Facet can refer to it. Its
                    // positions and indices are attached only after the loop ends.
                    System.Windows.Media.Media3D.MeshGeometry3D mesh = new System.Windows.Media.Media3D.MeshGeometry3D();

                    // Shells whose Section is outside 0..NbShellSectionType-1, and shells that are
                    // not visible, are never meshed.
                    for (int i = 0; i < this.NbShells; i++)
                    {
                        if (this.Shells[i].Section == j && this.Shells[i].Visible)
                        {
                            Common.Element element = new Common.Element { Type = Common.TypeOfElement.Shell, Id = i };

                            // Unlike the beam's third point, each shell corner moves only by its
                            // own node's displacement times dispMag.
                            System.Windows.Media.Media3D.Vector3D displacement0 =
                                new System.Windows.Media.Media3D.Vector3D(
                                    stepDisp.Displacements[this.Shells[i].Node1].Displacement1,
                                    stepDisp.Displacements[this.Shells[i].Node1].Displacement2,
                                    stepDisp.Displacements[this.Shells[i].Node1].Displacement3
                                );
                            System.Windows.Media.Media3D.Point3D pt1
                                = this.ListNodes[this.Shells[i].Node1] + displacement0 * dispMag;

                            // The displacement vector is reused for each of the remaining corners
                            // in turn.
                            displacement0 =
                                new System.Windows.Media.Media3D.Vector3D(
                                    stepDisp.Displacements[this.Shells[i].Node2].Displacement1,
                                    stepDisp.Displacements[this.Shells[i].Node2].Displacement2,
                                    stepDisp.Displacements[this.Shells[i].Node2].Displacement3
                                );
                            System.Windows.Media.Media3D.Point3D pt2
                                = this.ListNodes[this.Shells[i].Node2] + displacement0 * dispMag;

                            displacement0 =
                                new System.Windows.Media.Media3D.Vector3D(
                                    stepDisp.Displacements[this.Shells[i].Node3].Displacement1,
                                    stepDisp.Displacements[this.Shells[i].Node3].Displacement2,
                                    stepDisp.Displacements[this.Shells[i].Node3].Displacement3
                                );
                            System.Windows.Media.Media3D.Point3D pt3
                                = this.ListNodes[this.Shells[i].Node3] + displacement0 * dispMag;

                            displacement0 =
                                new System.Windows.Media.Media3D.Vector3D(
                                    stepDisp.Displacements[this.Shells[i].Node4].Displacement1,
                                    stepDisp.Displacements[this.Shells[i].Node4].Displacement2,
                                    stepDisp.Displacements[this.Shells[i].Node4].Displacement3
                                );
                            System.Windows.Media.Media3D.Point3D pt4
                                = this.ListNodes[this.Shells[i].Node4] + displacement0 * dispMag;

                            // The centre is the mean of the four moved corners, so it follows the
                            // deformed shape. For example, corners (0,0,0), (2,0,0), (2,2,0) and
                            // (0,2,0) give (1,1,0).
                            System.Windows.Media.Media3D.Point3D pt5 = new System.Windows.Media.Media3D.Point3D(
                                (pt1.X + pt2.X + pt3.X + pt4.X) / 4,
                                (pt1.Y + pt2.Y + pt3.Y + pt4.Y) / 4,
                                (pt1.Z + pt2.Z + pt3.Z + pt4.Z) / 4);

                            // The new index is taken from Count before Add. points and the
                            // dictionary grow together, so this equals the point's position in
                            // points. For example, if the first shell gets 0 to 4 and the next
                            // shell shares two corners, those two reuse 1 and 2 and its new points
                            // get 5, 6 and 7.
                            if (!indexOfPoints.TryGetValue(pt1, out int index0))
                            {
                                points.Add(pt1);
                                indexOfPoints.Add(pt1, index0 = indexOfPoints.Count);
                            }

                            if (!indexOfPoints.TryGetValue(pt2, out int index1))
                            {
                                points.Add(pt2);
                                indexOfPoints.Add(pt2, index1 = indexOfPoints.Count);
                            }

                            if (!indexOfPoints.TryGetValue(pt3, out int index2))
                            {
                                points.Add(pt3);
                                indexOfPoints.Add(pt3, index2 = indexOfPoints.Count);
                            }

                            if (!indexOfPoints.TryGetValue(pt4, out int index3))
                            {
                                points.Add(pt4);
                                indexOfPoints.Add(pt4, index3 = indexOfPoints.Count);
                            }

                            if (!indexOfPoints.TryGetValue(pt5, out int index4))
                            {
                                points.Add(pt5);
                                indexOfPoints.Add(pt5, index4 = indexOfPoints.Count);
                            }

                            // Four triangles fan around the centre (index4): corners 0-1, 0-3, 2-3
                            // and 1-2, each paired with the centre.
                            indices.Add(index0);
                            indices.Add(index1);
                            indices.Add(index4);

                            indices.Add(index0);
                            indices.Add(index3);
                            indices.Add(index4);

                            indices.Add(index2);
                            indices.Add(index3);
                            indices.Add(index4);

                            indices.Add(index1);
                            indices.Add(index2);
                            indices.Add(index4);

                            // Each triangle becomes a key made of the mesh and its three indices,
                            // mapped to the shell's element. The ContainsKey check skips a key
                            // that is already present, so Add never throws and the first element
                            // entered keeps that key.
                            Common.Entities.Facet facet = new Common.Entities.Facet { Mesh = mesh, I1 = index0, I2 = index1, I3 = index4 };
                            if (!this.ElemDisplacedByFacet[idx].ContainsKey(facet))
                                this.ElemDisplacedByFacet[idx].Add(facet, element);

                            facet = new Common.Entities.Facet { Mesh = mesh, I1 = index0, I2 = index3, I3 = index4 };
                            if (!this.ElemDisplacedByFacet[idx].ContainsKey(facet))
                                this.ElemDisplacedByFacet[idx].Add(facet, element);

                            facet = new Common.Entities.Facet { Mesh = mesh, I1 = index2, I2 = index3, I3 = index4 };
                            if (!this.ElemDisplacedByFacet[idx].ContainsKey(facet))
                                this.ElemDisplacedByFacet[idx].Add(facet, element);

                            facet = new Common.Entities.Facet { Mesh = mesh, I1 = index1, I2 = index2, I3 = index4 };
                            if (!this.ElemDisplacedByFacet[idx].ContainsKey(facet))
                                this.ElemDisplacedByFacet[idx].Add(facet, element);
                        }
                    }

                    // A section with no visible shells adds no model. Its empty mesh is dropped,
                    // and it was never used as a facet key.
                    if (points.Count > 0)
                    {
                        // The collections are frozen before being assigned, then the mesh is
                        // frozen. After this none of them can be modified.
                        points.Freeze();
                        indices.Freeze();

                        mesh.TriangleIndices = indices;
                        mesh.Positions = points;
                        mesh.Freeze();

                        // Setting BackMaterial to the same material draws every triangle from both
                        // sides, whichever way its corners wind.
                        model.Children.Add(
                            new System.Windows.Media.Media3D.GeometryModel3D
                            {
                                Geometry = mesh,
                                Material = material,
                                BackMaterial = material
                            }
                        );
                    }
                }

                // The whole group is frozen once all sections have been added, so the returned
                // content is read-only.
                model.Freeze();
                return new System.Windows.Media.Media3D.ModelVisual3D { Content = model };
            }
            else
            {
                // The undeformed branch mirrors the one above, but uses ElemByFacet and the
                // original node positions.
                System.Collections.Generic.List<Common.Entities.Facet> toRemove =
                    new System.Collections.Generic.List<Common.Entities.Facet>(this.ElemByFacet[idx].Count);

                // Only Shell keys are collected for removal; entries added by GenBeams are kept.
                foreach (System.Collections.Generic.KeyValuePair<Common.Entities.Facet, Common.Element> kvp in ElemByFacet[idx])
                    if (kvp.Value.Type == Common.TypeOfElement.Shell)
                        toRemove.Add(kvp.Key);

                foreach (Common.Entities.Facet facet in toRemove)
                    this.ElemByFacet[idx].Remove(facet);

                // One mesh per section type, as in the deformed branch.
                for (int j = 0; j < this.NbShellSectionType; j++)
                {
                    if (withProperties)
                    {
                        System.Windows.Media.Color colorShell;
                        // Palette choice and clamping to the last colour follow the same rules as
                        // the deformed branch.
                        if (this.debugType == "COLSECTYPE" || this.debugType == "ALL")
                        {
                            if (j < this.ColorShellProps.Count())
                                colorShell = this.ColorShellProps[j];
                            else
                                colorShell = this.ColorShellProps[this.ColorShellProps.Count() - 1];
                        }
                        else
                        {
                            if (j < this.ColorShell.Count())
                                colorShell = this.ColorShell[j];
                            else
                                colorShell = this.ColorShell[this.ColorShell.Count() - 1];
                        }

                        // Per-section material, either DimGray or the section's colour, frozen
                        // before it is used.
                        material = singleColoured
                            ? new System.Windows.Media.Media3D.DiffuseMaterial(new System.Windows.Media.SolidColorBrush(color))
                            : new System.Windows.Media.Media3D.DiffuseMaterial(new System.Windows.Media.SolidColorBrush(colorShell));
                        material.Freeze();
                    }
                    else
                    {
                        // Without properties, the material is built on the first pass and shared
                        // by all section meshes.
                        if (material == null)
                        {
                            material = singleColoured
                                ? new System.Windows.Media.Media3D.DiffuseMaterial(new System.Windows.Media.SolidColorBrush(color))
                                : new System.Windows.Media.Media3D.DiffuseMaterial(new System.Windows.Media.SolidColorBrush(this.ColorShell[0]));
                            material.Freeze();
                        }
                    }

                    // Capacity for four triangles (12 indices) and five points per shell.
                    System.Windows.Media.Int32Collection indices = new System.Windows.Media.Int32Collection(this.NbShells * 12);
                    System.Windows.Media.Media3D.Point3DCollection points = new System.Windows.Media.Media3D.Point3DCollection(this.NbShells * 5);

                    // Deduplicates positions so that corners shared by adjacent shells map to one
                    // vertex index.
                    System.Collections.Generic.Dictionary<System.Windows.Media.Media3D.Point3D, int> indexOfPoints
                        = new System.Collections.Generic.Dictionary<System.Windows.Media.Media3D.Point3D, int>(this.NbShells * 5);

                    System.Windows.Media.Media3D.MeshGeometry3D mesh = new System.Windows.Media.Media3D.MeshGeometry3D();

                    for (int i = 0; i < this.NbShells; i++)
                    {
                        if (this.Shells[i].Section == j && this.Shells[i].Visible)
                        {
                            Common.Element element = new Common.Element { Type = Common.TypeOfElement.Shell, Id = i };

                            // The undeformed corners are taken straight from ListNodes, with no
                            // displacement applied.
                            System.Windows.Media.Media3D.Point3D pt1 = this.ListNodes[this.Shells[i].Node1];
                            System.Windows.Media.Media3D.Point3D pt2 = this.ListNodes[this.Shells[i].Node2];
                            System.Windows.Media.Media3D.Point3D pt3 = this.ListNodes[this.Shells[i].Node3];
                            System.Windows.Media.Media3D.Point3D pt4 = this.ListNodes[this.Shells[i].Node4];
                            // The centre vertex averages the four corners and serves as the common
                            // apex of the four triangles.
                            System.Windows.Media.Media3D.Point3D pt5 = new System.Windows.Media.Media3D.Point3D(
                                (pt1.X + pt2.X + pt3.X + pt4.X) / 4,
                                (pt1.Y + pt2.Y + pt3.Y + pt4.Y) / 4,
                                (pt1.Z + pt2.Z + pt3.Z + pt4.Z) / 4);

                            // An index is reused when the exact position is already stored;
                            // otherwise the point is appended and given the next index.
                            if (!indexOfPoints.TryGetValue(pt1, out int index0))
                            {
                                points.Add(pt1);
                                indexOfPoints.Add(pt1, index0 = indexOfPoints.Count);
                            }

                            if (!indexOfPoints.TryGetValue(pt2, out int index1))
                            {
                                points.Add(pt2);
                                indexOfPoints.Add(pt2, index1 = indexOfPoints.Count);
                            }

                            if (!indexOfPoints.TryGetValue(pt3, out int index2))
                            {
                                points.Add(pt3);
                                indexOfPoints.Add(pt3, index2 = indexOfPoints.Count);
                            }

                            if (!indexOfPoints.TryGetValue(pt4, out int index3))
                            {
                                points.Add(pt4);
                                indexOfPoints.Add(pt4, index3 = indexOfPoints.Count);
                            }

                            if (!indexOfPoints.TryGetValue(pt5, out int index4))
                            {
                                points.Add(pt5);
                                indexOfPoints.Add(pt5, index4 = indexOfPoints.Count);
                            }

                            // The same four-triangle fan around the centre as in the deformed
                            // branch, which keeps the triangle order identical between the two
                            // dictionaries.
                            indices.Add(index0);
                            indices.Add(index1);
                            indices.Add(index4);

                            indices.Add(index0);
                            indices.Add(index3);
                            indices.Add(index4);

                            indices.Add(index2);
                            indices.Add(index3);
                            indices.Add(index4);

                            indices.Add(index1);
                            indices.Add(index2);
                            indices.Add(index4);

                            // These triangles are entered into ElemByFacet, keyed by mesh and
                            // indices, and a duplicate key is skipped.
                            Common.Entities.Facet facet = new Common.Entities.Facet { Mesh = mesh, I1 = index0, I2 = index1, I3 = index4 };
                            if (!this.ElemByFacet[idx].ContainsKey(facet))
                                this.ElemByFacet[idx].Add(facet, element);

                            facet = new Common.Entities.Facet { Mesh = mesh, I1 = index0, I2 = index3, I3 = index4 };
                            if (!this.ElemByFacet[idx].ContainsKey(facet))
                                this.ElemByFacet[idx].Add(facet, element);

                            facet = new Common.Entities.Facet { Mesh = mesh, I1 = index2, I2 = index3, I3 = index4 };
                            if (!this.ElemByFacet[idx].ContainsKey(facet))
                                this.ElemByFacet[idx].Add(facet, element);

                            facet = new Common.Entities.Facet { Mesh = mesh, I1 = index1, I2 = index2, I3 = index4 };
                            if (!this.ElemByFacet[idx].ContainsKey(facet))
                                this.ElemByFacet[idx].Add(facet, element);
                        }
                    }

                    // Only sections that produced points get a model; the rest are skipped.
                    if (points.Count > 0)
                    {
                        points.Freeze();
                        indices.Freeze();

                        mesh.TriangleIndices = indices;
                        mesh.Positions = points;
                        mesh.Freeze();

                        // Front and back use the same material, so shells stay visible from either
                        // side.
                        model.Children.Add(
                            new System.Windows.Media.Media3D.GeometryModel3D
                            {
                                Geometry = mesh,
                                Material = material,
                                BackMaterial = material
                            }
                        );
                    }
                }

                // The group is frozen and returned. If no section produced a mesh, the visual
                // holds an empty group.
                model.Freeze();
                return new System.Windows.Media.Media3D.ModelVisual3D { Content = model };
            }
        }
    }
}
