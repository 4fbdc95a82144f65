/*
 * Builds the WPF 3D model of the visible solid elements, with one triangle mesh per material,
 * using either the original or the displaced node coordinates. For each material index it walks
 * every solid and looks up its corner points. Corners with equal coordinates are merged into
 * shared vertices, and each shape is turned into triangles: a triangle or quadrilateral in 2D, and
 * a tetrahedron, wedge or hexahedron in 3D. For each triangle it also records a Facet in
 * ElemByFacet[idx] or ElemDisplacedByFacet[idx], mapped to the solid's Element, after first
 * removing the solid entries already in that dictionary. Materials, collections, meshes and the
 * group are frozen before the visual is returned.
 */
using HelixToolkit.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Diamond.Common;
using Diamond.Common.Entities;

namespace Diamond
{
    public partial class MainWindow
    {
        /// <summary>
        /// withProperties picks per-material colours, withDisplacement switches to GetDispNodes and
        /// ElemDisplacedByFacet, and singleColoured forces gray. idx selects which dictionary of
        /// the chosen facet collection is rebuilt, so it must be a valid index into it. The result
        /// is a ModelVisual3D whose frozen Model3DGroup has at most one GeometryModel3D per
        /// material index from 0 to NbMaterials - 1.
        /// </summary>
        private ModelVisual3D GenSolids(bool withProperties, bool withDisplacement, bool singleColoured, int idx)
        {
            // Used for every mesh whenever singleColoured is set, whatever the material index or
            // withProperties.
            var singleColor = Colors.Gray;
            // Corner coordinates are fetched as nodes[NodeN], so nodes must hold a Point3D for
            // every node index any drawn solid refers to; the undisplaced branch keeps ListNodes.
            var nodes = ListNodes;
            // Stays null until the first pass of the material loop; when withProperties is false
            // the instance created then is reused for every material's mesh.
            DiffuseMaterial material = null;
            // Receives one child model per material index that has at least one visible solid, in
            // increasing material order.
            var gModel3D = new Model3DGroup();
            if (withDisplacement)
            {
                // The displaced coordinates replace ListNodes for this whole branch, so both the
                // triangles and the facets registered below describe the deformed shape.
                nodes = GetDispNodes();
                // Keys of solid entries are gathered first and removed in a second loop, so the
                // dictionary is not changed while it is being enumerated; entries of other element
                // types are kept, so only the solid part of this dictionary is rebuilt.
                var lstToRem = new List<Facet>(ElemDisplacedByFacet[idx].Count);
                foreach (var pair in ElemDisplacedByFacet[idx])
                    if (pair.Value.Type == TypeOfElement.Solid) lstToRem.Add(pair.Key);
                foreach (var rem in lstToRem) ElemDisplacedByFacet[idx].Remove(rem);
                // Each material index gets its own mesh, vertex table and GeometryModel3D, so
                // vertex indices restart at zero per material and a facet's indices only mean
                // something together with its Mesh.
                for (int i = 0; i < NbMaterials; i++)
                {
                    if (withProperties)
                    {
                        Color clr;
                        // Material indices past the end of ColorSolid reuse its last colour: with
                        // three colours, material 5 is drawn with ColorSolid[2], while materials 0
                        // to 2 get their own entries.
                        if (i < ColorSolid.Count()) clr = ColorSolid[i]; else clr = ColorSolid[ColorSolid.Count() - 1];
                        material = (singleColoured ? new DiffuseMaterial(new SolidColorBrush(singleColor)) : new DiffuseMaterial(new SolidColorBrush(clr)));
                        // Freezing makes the brush and material read-only, so the same instance
                        // can be assigned to both faces of the model without change tracking.
                        material.Freeze();
                    }
                    else
                    {
                        // Without properties a single material, built from the first entry of
                        // ColorSolid or from gray, is created on the first pass and shared by all
                        // material meshes.
                        if (material == null)
                        {
                            material = (singleColoured ? new DiffuseMaterial(new SolidColorBrush(singleColor)) : new DiffuseMaterial(new SolidColorBrush(ColorSolid[0])));
                            material.Freeze();
                        }
                    }

                    // Sized for the largest shape handled below, eight corners and twelve
                    // triangles (36 indices) per solid; these are capacity hints only and the
                    // collections grow if needed.
                    var indices = new Int32Collection(NbSolids * 36);
                    var positions = new Point3DCollection(NbSolids * 8);
                    // Maps a coordinate to its index in positions, merging points by exact Point3D
                    // value, so two distinct nodes at identical coordinates become one vertex,
                    // while points differing by any rounding stay separate.
                    var uniqpositions = new Dictionary<Point3D, int>(NbSolids * 8);

                    // Created before any triangle so each Facet can refer to the mesh it belongs
                    // to; its Positions and TriangleIndices are assigned only after all solids of
                    // this material are processed.
                    var sMesh = new MeshGeometry3D();

                    for (int j = 0; j < NbSolids; j++)
                    {
                        // Solids of other materials are handled in their own pass of the outer
                        // loop; hidden solids get neither triangles nor facets, so no facet in the
                        // dictionary points at them.
                        if ((Solids[j].Material == i) && (Solids[j].Visible))
                        {
                            // One Element instance is shared by all facets of this solid and names
                            // it by its index j in Solids.
                            var el = new Element { Type = TypeOfElement.Solid, Id = j };

                            var L0 = nodes[Solids[j].Node1];
                            var L1 = nodes[Solids[j].Node2];
                            var L2 = nodes[Solids[j].Node3];

                            // A new point gets the current dictionary count as its index, which
                            // equals its slot in positions because both grow together: if a first
                            // solid's corners are all new they become 0, 1 and 2, and a later
                            // solid touching the second one reuses index 1.
                            if (!uniqpositions.TryGetValue(L0, out var L0q))
                            {
                                positions.Add(L0);
                                uniqpositions.Add(L0, L0q = uniqpositions.Count);
                            }

                            if (!uniqpositions.TryGetValue(L1, out var L1q))
                            {
                                positions.Add(L1);
                                uniqpositions.Add(L1, L1q = uniqpositions.Count);
                            }

                            if (!uniqpositions.TryGetValue(L2, out var L2q))
                            {
                                positions.Add(L2);
                                uniqpositions.Add(L2, L2q = uniqpositions.Count);
                            }
                            // In 2D a solid is a flat triangle or quadrilateral; a negative Node4
                            // marks the three-node case.
                            if (NDim == 2)
                            {
                                if (Solids[j].Node4 >= 0)
                                {
                                    var L3 = nodes[Solids[j].Node4];
                                    if (!uniqpositions.TryGetValue(L3, out var L3q))
                                    {
                                        positions.Add(L3);
                                        uniqpositions.Add(L3, L3q = uniqpositions.Count);
                                    }

                                    // The quadrilateral L0-L1-L2-L3 is split along its diagonal
                                    // L0-L2 into the triangles (L0, L3, L2) and (L2, L1, L0).
                                    indices.Add(L0q);
                                    indices.Add(L3q);
                                    indices.Add(L2q);
                                    indices.Add(L2q);
                                    indices.Add(L1q);
                                    indices.Add(L0q);

                                    // Each facet repeats one triangle's vertex indices in the
                                    // order they were added to indices. ContainsKey skips a facet
                                    // the dictionary already treats as equal, so the first Element
                                    // stored for it is kept and Add is never reached with an
                                    // existing key.
                                    var facet1 = new Facet { Mesh = sMesh, I1 = L0q, I2 = L3q, I3 = L2q };
                                    if(!ElemDisplacedByFacet[idx].ContainsKey(facet1)) ElemDisplacedByFacet[idx].Add(facet1, el);
                                    var facet2 = new Facet { Mesh = sMesh, I1 = L2q, I2 = L1q, I3 = L0q };
                                    if (!ElemDisplacedByFacet[idx].ContainsKey(facet2)) ElemDisplacedByFacet[idx].Add(facet2, el);
                                }
                                else
                                {
                                    // A three-node 2D solid is a single triangle in the node order
                                    // given by the solid.
                                    indices.Add(L0q);
                                    indices.Add(L1q);
                                    indices.Add(L2q);
                                    var facet1 = new Facet { Mesh = sMesh, I1 = L0q, I2 = L1q, I3 = L2q };
                                    if (!ElemDisplacedByFacet[idx].ContainsKey(facet1)) ElemDisplacedByFacet[idx].Add(facet1, el);
                                }
                            }
                            else
                            {
                                // In 3D the fourth node is read for every shape, so each drawn 3D
                                // solid needs a valid Node4.
                                var L3 = nodes[Solids[j].Node4];
                                if (!uniqpositions.TryGetValue(L3, out var L3q))
                                {
                                    positions.Add(L3);
                                    uniqpositions.Add(L3, L3q = uniqpositions.Count);
                                }
                                // Node5 equal to -1 marks a four-node tetrahedron, drawn as its
                                // four triangular faces (0,1,3), (0,3,2), (1,3,2) and (0,1,2) in
                                // corner numbering.
                                if (Solids[j].Node5 == -1)
                                {
                                    indices.Add(L0q);
                                    indices.Add(L1q);
                                    indices.Add(L3q);

                                    indices.Add(L0q);
                                    indices.Add(L3q);
                                    indices.Add(L2q);

                                    indices.Add(L1q);
                                    indices.Add(L3q);
                                    indices.Add(L2q);

                                    indices.Add(L0q);
                                    indices.Add(L1q);
                                    indices.Add(L2q);

                                    // The four facets copy the four triangles just emitted, in the
                                    // same order and with the same vertex order.
                                    var f1 = new Facet { Mesh = sMesh, I1 = L0q, I2 = L1q, I3 = L3q };
                                    if (!ElemDisplacedByFacet[idx].ContainsKey(f1)) ElemDisplacedByFacet[idx].Add(f1, el);
                                    var f2 = new Facet { Mesh = sMesh, I1 = L0q, I2 = L3q, I3 = L2q };
                                    if (!ElemDisplacedByFacet[idx].ContainsKey(f2)) ElemDisplacedByFacet[idx].Add(f2, el);
                                    var f3 = new Facet { Mesh = sMesh, I1 = L1q, I2 = L3q, I3 = L2q };
                                    if (!ElemDisplacedByFacet[idx].ContainsKey(f3)) ElemDisplacedByFacet[idx].Add(f3, el);
                                    var f4 = new Facet { Mesh = sMesh, I1 = L0q, I2 = L1q, I3 = L2q };
                                    if (!ElemDisplacedByFacet[idx].ContainsKey(f4)) ElemDisplacedByFacet[idx].Add(f4, el);
                                }
                                else
                                {
                                    // Wedge and hexahedron both need Node5 and Node6, so they are
                                    // read and registered before the two shapes are told apart.
                                    var L4 = nodes[Solids[j].Node5];
                                    var L5 = nodes[Solids[j].Node6];

                                    if (!uniqpositions.TryGetValue(L4, out var L4q))
                                    {
                                        positions.Add(L4);
                                        uniqpositions.Add(L4, L4q = uniqpositions.Count);
                                    }

                                    if (!uniqpositions.TryGetValue(L5, out var L5q))
                                    {
                                        positions.Add(L5);
                                        uniqpositions.Add(L5, L5q = uniqpositions.Count);
                                    }

                                    // A non-negative Node7 selects the eight-node hexahedron and
                                    // Node8 is then read as well; otherwise the six-node wedge
                                    // below is drawn and neither is touched.
                                    if (Solids[j].Node7 >= 0)
                                    {
                                        var L6 = nodes[Solids[j].Node7];
                                        var L7 = nodes[Solids[j].Node8];

                                        if (!uniqpositions.TryGetValue(L6, out var L6q))
                                        {
                                            positions.Add(L6);
                                            uniqpositions.Add(L6, L6q = uniqpositions.Count);
                                        }

                                        if (!uniqpositions.TryGetValue(L7, out var L7q))
                                        {
                                            positions.Add(L7);
                                            uniqpositions.Add(L7, L7q = uniqpositions.Count);
                                        }

                                        // Six quadrilateral faces, each split into two triangles,
                                        // give 12 triangles and 36 indices; in corner numbering
                                        // the faces are (0,1,2,3), (1,5,6,2), (5,6,7,4),
                                        // (0,4,7,3), (2,6,7,3) and (0,1,5,4).
                                        indices.Add(L0q);
                                        indices.Add(L1q);
                                        indices.Add(L2q);
                                        indices.Add(L2q);
                                        indices.Add(L3q);
                                        indices.Add(L0q);

                                        indices.Add(L1q);
                                        indices.Add(L5q);
                                        indices.Add(L6q);
                                        indices.Add(L6q);
                                        indices.Add(L2q);
                                        indices.Add(L1q);

                                        indices.Add(L5q);
                                        indices.Add(L6q);
                                        indices.Add(L7q);
                                        indices.Add(L7q);
                                        indices.Add(L4q);
                                        indices.Add(L5q);

                                        indices.Add(L0q);
                                        indices.Add(L4q);
                                        indices.Add(L7q);
                                        indices.Add(L7q);
                                        indices.Add(L3q);
                                        indices.Add(L0q);

                                        indices.Add(L2q);
                                        indices.Add(L6q);
                                        indices.Add(L7q);
                                        indices.Add(L7q);
                                        indices.Add(L3q);
                                        indices.Add(L2q);

                                        indices.Add(L0q);
                                        indices.Add(L1q);
                                        indices.Add(L5q);
                                        indices.Add(L5q);
                                        indices.Add(L4q);
                                        indices.Add(L0q);

                                        // BASE
                                        var f1 = new Facet { Mesh = sMesh, I1 = L0q, I2 = L1q, I3 = L2q };
                                        // Facets f1 to f12 follow the twelve triangles above pair
                                        // by pair, with the same vertex order, so every triangle
                                        // of this hexahedron maps back to its Element.
                                        if (!ElemDisplacedByFacet[idx].ContainsKey(f1)) ElemDisplacedByFacet[idx].Add(f1, el);
                                        var f2 = new Facet { Mesh = sMesh, I1 = L2q, I2 = L3q, I3 = L0q };
                                        if (!ElemDisplacedByFacet[idx].ContainsKey(f2)) ElemDisplacedByFacet[idx].Add(f2, el);

                                        // FACE GAUCHE
                                        var f3 = new Facet { Mesh = sMesh, I1 = L1q, I2 = L5q, I3 = L6q };
                                        if (!ElemDisplacedByFacet[idx].ContainsKey(f3)) ElemDisplacedByFacet[idx].Add(f3, el);
                                        var f4 = new Facet { Mesh = sMesh, I1 = L6q, I2 = L2q, I3 = L1q };
                                        if (!ElemDisplacedByFacet[idx].ContainsKey(f4)) ElemDisplacedByFacet[idx].Add(f4, el);

                                        // FACE HAUTE
                                        var f5 = new Facet { Mesh = sMesh, I1 = L5q, I2 = L6q, I3 = L7q };
                                        if (!ElemDisplacedByFacet[idx].ContainsKey(f5)) ElemDisplacedByFacet[idx].Add(f5, el);
                                        var f6 = new Facet { Mesh = sMesh, I1 = L7q, I2 = L4q, I3 = L5q };
                                        if (!ElemDisplacedByFacet[idx].ContainsKey(f6)) ElemDisplacedByFacet[idx].Add(f6, el);

                                        // FACE DROITE
                                        var f7 = new Facet { Mesh = sMesh, I1 = L0q, I2 = L4q, I3 = L7q };
                                        if (!ElemDisplacedByFacet[idx].ContainsKey(f7)) ElemDisplacedByFacet[idx].Add(f7, el);
                                        var f8 = new Facet { Mesh = sMesh, I1 = L7q, I2 = L3q, I3 = L0q };
                                        if (!ElemDisplacedByFacet[idx].ContainsKey(f8)) ElemDisplacedByFacet[idx].Add(f8, el);

                                        // FACE AVANT
                                        var f9 = new Facet { Mesh = sMesh, I1 = L2q, I2 = L6q, I3 = L7q };
                                        if (!ElemDisplacedByFacet[idx].ContainsKey(f9)) ElemDisplacedByFacet[idx].Add(f9, el);
                                        var f10 = new Facet { Mesh = sMesh, I1 = L7q, I2 = L3q, I3 = L2q };
                                        if (!ElemDisplacedByFacet[idx].ContainsKey(f10)) ElemDisplacedByFacet[idx].Add(f10, el);

                                        // FACE ARRIERE
                                        var f11 = new Facet { Mesh = sMesh, I1 = L0q, I2 = L1q, I3 = L5q };
                                        if (!ElemDisplacedByFacet[idx].ContainsKey(f11)) ElemDisplacedByFacet[idx].Add(f11, el);
                                        var f12 = new Facet { Mesh = sMesh, I1 = L5q, I2 = L4q, I3 = L0q };
                                        if (!ElemDisplacedByFacet[idx].ContainsKey(f12)) ElemDisplacedByFacet[idx].Add(f12, el);
                                    }
                                    else
                                    {
                                        // The wedge has triangular ends (0,1,2) and (3,4,5) and
                                        // three quadrilateral sides (0,1,4,3), (1,4,5,2) and
                                        // (0,3,5,2), each split in two, giving 8 triangles and 24
                                        // indices.
                                        indices.Add(L0q);
                                        indices.Add(L1q);
                                        indices.Add(L2q);
                                        indices.Add(L3q);
                                        indices.Add(L4q);
                                        indices.Add(L5q);

                                        indices.Add(L0q);
                                        indices.Add(L1q);
                                        indices.Add(L3q);

                                        indices.Add(L1q);
                                        indices.Add(L4q);
                                        indices.Add(L3q);

                                        indices.Add(L1q);
                                        indices.Add(L4q);
                                        indices.Add(L5q);

                                        indices.Add(L5q);
                                        indices.Add(L2q);
                                        indices.Add(L1q);

                                        indices.Add(L0q);
                                        indices.Add(L3q);
                                        indices.Add(L5q);

                                        indices.Add(L5q);
                                        indices.Add(L2q);
                                        indices.Add(L0q);

                                        // BASE
                                        var f1 = new Facet { Mesh = sMesh, I1 = L0q, I2 = L1q, I3 = L2q };
                                        // All eight wedge triangles, the two ends included, get a
                                        // facet in the same order as their indices.
                                        if (!ElemDisplacedByFacet[idx].ContainsKey(f1)) ElemDisplacedByFacet[idx].Add(f1, el);
                                        var f2 = new Facet { Mesh = sMesh, I1 = L3q, I2 = L4q, I3 = L5q };
                                        if (!ElemDisplacedByFacet[idx].ContainsKey(f2)) ElemDisplacedByFacet[idx].Add(f2, el);
                                        var f3 = new Facet { Mesh = sMesh, I1 = L0q, I2 = L1q, I3 = L3q };
                                        if (!ElemDisplacedByFacet[idx].ContainsKey(f3)) ElemDisplacedByFacet[idx].Add(f3, el);
                                        var f4 = new Facet { Mesh = sMesh, I1 = L1q, I2 = L4q, I3 = L3q };
                                        if (!ElemDisplacedByFacet[idx].ContainsKey(f4)) ElemDisplacedByFacet[idx].Add(f4, el);
                                        var f5 = new Facet { Mesh = sMesh, I1 = L1q, I2 = L4q, I3 = L5q };
                                        if (!ElemDisplacedByFacet[idx].ContainsKey(f5)) ElemDisplacedByFacet[idx].Add(f5, el);
                                        var f6 = new Facet { Mesh = sMesh, I1 = L5q, I2 = L2q, I3 = L1q };
                                        if (!ElemDisplacedByFacet[idx].ContainsKey(f6)) ElemDisplacedByFacet[idx].Add(f6, el);
                                        var f7 = new Facet { Mesh = sMesh, I1 = L0q, I2 = L3q, I3 = L5q };
                                        if (!ElemDisplacedByFacet[idx].ContainsKey(f7)) ElemDisplacedByFacet[idx].Add(f7, el);
                                        var f8 = new Facet { Mesh = sMesh, I1 = L5q, I2 = L2q, I3 = L0q };
                                        if (!ElemDisplacedByFacet[idx].ContainsKey(f8)) ElemDisplacedByFacet[idx].Add(f8, el);
                                    }
                                }
                            }
                        }
                    }

                    // A material with no visible solids leaves positions empty and adds no child,
                    // so the group can hold fewer children than NbMaterials.
                    if (positions.Count > 0)
                    {
                        // The collections are frozen before they are assigned and the mesh after,
                        // so the finished geometry is read-only and can be shared across threads.
                        positions.Freeze();
                        indices.Freeze();

                        sMesh.TriangleIndices = indices;
                        sMesh.Positions = positions;
                        sMesh.Freeze();

                        // Using the same material on the back face shades each triangle whichever
                        // side of it faces the camera.
                        gModel3D.Children.Add(new GeometryModel3D { Geometry = sMesh, Material = material, BackMaterial = material });
                    }
                }
                // Freezing the group after every child is added makes the whole model read-only;
                // the ModelVisual3D wrapping it is created fresh on each call.
                gModel3D.Freeze();
                return new ModelVisual3D { Content = gModel3D };
            }
            else
            {
                // This branch repeats the same construction with ListNodes coordinates and
                // rebuilds the solid entries of ElemByFacet[idx]; ElemDisplacedByFacet is not
                // touched here, and here too only entries whose Element type is Solid are removed.
                var lstToRem = new List<Facet>(ElemByFacet[idx].Count);
                foreach (var pair in ElemByFacet[idx])
                    if (pair.Value.Type == TypeOfElement.Solid) lstToRem.Add(pair.Key);
                foreach (var rem in lstToRem) ElemByFacet[idx].Remove(rem);
                // As in the displaced branch, mesh i holds only solids whose Material equals i, so
                // a solid with a material index of NbMaterials or more is never drawn or
                // registered.
                for (int i = 0; i < NbMaterials; i++)
                {
                    if (withProperties)
                    {
                        Color clr;
                        // Same colour rule as above: the entry for i, the last entry once i passes
                        // the end of ColorSolid, or gray when singleColoured overrides it.
                        if (i < ColorSolid.Count()) clr = ColorSolid[i]; else clr = ColorSolid[ColorSolid.Count() - 1];
                        material = (singleColoured ? new DiffuseMaterial(new SolidColorBrush(singleColor)) : new DiffuseMaterial(new SolidColorBrush(clr)));
                        material.Freeze();
                    }
                    else
                    {
                        // Without properties every material mesh here also shares the one material
                        // made on the first pass.
                        if (material == null)
                        {
                            material = (singleColoured ? new DiffuseMaterial(new SolidColorBrush(singleColor)) : new DiffuseMaterial(new SolidColorBrush(ColorSolid[0])));
                            material.Freeze();
                        }
                    }

                    // Fresh collections and a fresh vertex table per material keep each mesh's
                    // indices local to it, starting from zero.
                    var indices = new Int32Collection(NbSolids * 36);
                    var positions = new Point3DCollection(NbSolids * 8);
                    var uniqpositions = new Dictionary<Point3D, int>(NbSolids * 8);

                    // The mesh object exists from the start so facets can refer to it before its
                    // geometry is set.
                    var sMesh = new MeshGeometry3D();

                    for (int j = 0; j < NbSolids; j++)
                    {
                        // Only visible solids of the current material contribute triangles and
                        // facets in this pass.
                        if ((Solids[j].Material == i) && (Solids[j].Visible))
                        {
                            // Every facet of this solid refers to this one Element, which carries
                            // the solid's index j.
                            var el = new Element { Type = TypeOfElement.Solid, Id = j };

                            var L0 = nodes[Solids[j].Node1];
                            var L1 = nodes[Solids[j].Node2];
                            var L2 = nodes[Solids[j].Node3];

                            // Vertex sharing works by coordinate value: a point seen for the first
                            // time is appended and given the next index, and later corners at the
                            // same point reuse it, so positions never holds more entries than
                            // there are distinct points.
                            if (!uniqpositions.TryGetValue(L0, out var L0q))
                            {
                                positions.Add(L0);
                                uniqpositions.Add(L0, L0q = uniqpositions.Count);
                            }

                            if (!uniqpositions.TryGetValue(L1, out var L1q))
                            {
                                positions.Add(L1);
                                uniqpositions.Add(L1, L1q = uniqpositions.Count);
                            }

                            if (!uniqpositions.TryGetValue(L2, out var L2q))
                            {
                                positions.Add(L2);
                                uniqpositions.Add(L2, L2q = uniqpositions.Count);
                            }
                            // 2D solids have four nodes when Node4 is non-negative and three
                            // otherwise.
                            if (NDim == 2)
                            {
                                if (Solids[j].Node4 >= 0)
                                {
                                    var L3 = nodes[Solids[j].Node4];
                                    if (!uniqpositions.TryGetValue(L3, out var L3q))
                                    {
                                        positions.Add(L3);
                                        uniqpositions.Add(L3, L3q = uniqpositions.Count);
                                    }

                                    // With vertex indices 0, 1, 2 and 3 for L0 to L3, this adds
                                    // the triangles 0, 3, 2 and 2, 1, 0, which share the L0-L2
                                    // diagonal.
                                    indices.Add(L0q);
                                    indices.Add(L3q);
                                    indices.Add(L2q);
                                    indices.Add(L2q);
                                    indices.Add(L1q);
                                    indices.Add(L0q);

                                    var facet1 = new Facet { Mesh = sMesh, I1 = L0q, I2 = L3q, I3 = L2q };
                                    // A facet is added only when absent, so a facet equal to one
                                    // already stored in this dictionary keeps pointing at the
                                    // solid that stored it first.
                                    if (!ElemByFacet[idx].ContainsKey(facet1)) ElemByFacet[idx].Add(facet1, el);
                                    var facet2 = new Facet { Mesh = sMesh, I1 = L2q, I2 = L1q, I3 = L0q };
                                    if (!ElemByFacet[idx].ContainsKey(facet2)) ElemByFacet[idx].Add(facet2, el);
                                }
                                else
                                {
                                    // The triangle keeps the solid's own node order.
                                    indices.Add(L0q);
                                    indices.Add(L1q);
                                    indices.Add(L2q);
                                    var facet1 = new Facet { Mesh = sMesh, I1 = L0q, I2 = L1q, I3 = L2q };
                                    if (!ElemByFacet[idx].ContainsKey(facet1)) ElemByFacet[idx].Add(facet1, el);
                                }
                            }
                            else
                            {
                                // In 3D Node4 is read for every shape; Node5 and Node7 then choose
                                // between tetrahedron, wedge and hexahedron.
                                var L3 = nodes[Solids[j].Node4];
                                if (!uniqpositions.TryGetValue(L3, out var L3q))
                                {
                                    positions.Add(L3);
                                    uniqpositions.Add(L3, L3q = uniqpositions.Count);
                                }
                                // Only the exact value -1 in Node5 selects the tetrahedron; any
                                // other value leads to Node5 and Node6 being read as node indices.
                                if (Solids[j].Node5 == -1)
                                {
                                    indices.Add(L0q);
                                    indices.Add(L1q);
                                    indices.Add(L3q);

                                    indices.Add(L0q);
                                    indices.Add(L3q);
                                    indices.Add(L2q);

                                    indices.Add(L1q);
                                    indices.Add(L3q);
                                    indices.Add(L2q);

                                    indices.Add(L0q);
                                    indices.Add(L1q);
                                    indices.Add(L2q);

                                    // One facet per tetrahedron face, matching the triangles above
                                    // one for one.
                                    var f1 = new Facet { Mesh = sMesh, I1 = L0q, I2 = L1q, I3 = L3q };
                                    if (!ElemByFacet[idx].ContainsKey(f1)) ElemByFacet[idx].Add(f1, el);
                                    var f2 = new Facet { Mesh = sMesh, I1 = L0q, I2 = L3q, I3 = L2q };
                                    if (!ElemByFacet[idx].ContainsKey(f2)) ElemByFacet[idx].Add(f2, el);
                                    var f3 = new Facet { Mesh = sMesh, I1 = L1q, I2 = L3q, I3 = L2q };
                                    if (!ElemByFacet[idx].ContainsKey(f3)) ElemByFacet[idx].Add(f3, el);
                                    var f4 = new Facet { Mesh = sMesh, I1 = L0q, I2 = L1q, I3 = L2q };
                                    if (!ElemByFacet[idx].ContainsKey(f4)) ElemByFacet[idx].Add(f4, el);
                                }
                                else
                                {
                                    // Both extra corners are shared by the wedge and the
                                    // hexahedron paths below.
                                    var L4 = nodes[Solids[j].Node5];
                                    var L5 = nodes[Solids[j].Node6];

                                    if (!uniqpositions.TryGetValue(L4, out var L4q))
                                    {
                                        positions.Add(L4);
                                        uniqpositions.Add(L4, L4q = uniqpositions.Count);
                                    }

                                    if (!uniqpositions.TryGetValue(L5, out var L5q))
                                    {
                                        positions.Add(L5);
                                        uniqpositions.Add(L5, L5q = uniqpositions.Count);
                                    }

                                    // The hexahedron test looks at Node7 alone, so Node8 is read
                                    // whenever Node7 is non-negative.
                                    if (Solids[j].Node7 >= 0)
                                    {
                                        var L6 = nodes[Solids[j].Node7];
                                        var L7 = nodes[Solids[j].Node8];

                                        if (!uniqpositions.TryGetValue(L6, out var L6q))
                                        {
                                            positions.Add(L6);
                                            uniqpositions.Add(L6, L6q = uniqpositions.Count);
                                        }

                                        if (!uniqpositions.TryGetValue(L7, out var L7q))
                                        {
                                            positions.Add(L7);
                                            uniqpositions.Add(L7, L7q = uniqpositions.Count);
                                        }

                                        // Faces in corner numbering: (0,1,2,3), (1,5,6,2),
                                        // (5,6,7,4), (0,4,7,3), (2,6,7,3) and (0,1,5,4), each as
                                        // two triangles sharing a diagonal.
                                        indices.Add(L0q);
                                        indices.Add(L1q);
                                        indices.Add(L2q);
                                        indices.Add(L2q);
                                        indices.Add(L3q);
                                        indices.Add(L0q);

                                        indices.Add(L1q);
                                        indices.Add(L5q);
                                        indices.Add(L6q);
                                        indices.Add(L6q);
                                        indices.Add(L2q);
                                        indices.Add(L1q);

                                        indices.Add(L5q);
                                        indices.Add(L6q);
                                        indices.Add(L7q);
                                        indices.Add(L7q);
                                        indices.Add(L4q);
                                        indices.Add(L5q);

                                        indices.Add(L0q);
                                        indices.Add(L4q);
                                        indices.Add(L7q);
                                        indices.Add(L7q);
                                        indices.Add(L3q);
                                        indices.Add(L0q);

                                        indices.Add(L2q);
                                        indices.Add(L6q);
                                        indices.Add(L7q);
                                        indices.Add(L7q);
                                        indices.Add(L3q);
                                        indices.Add(L2q);

                                        indices.Add(L0q);
                                        indices.Add(L1q);
                                        indices.Add(L5q);
                                        indices.Add(L5q);
                                        indices.Add(L4q);
                                        indices.Add(L0q);

                                        // BASE
                                        var f1 = new Facet { Mesh = sMesh, I1 = L0q, I2 = L1q, I3 = L2q };
                                        // The facets below follow the twelve triangles in order,
                                        // two per face.
                                        if (!ElemByFacet[idx].ContainsKey(f1)) ElemByFacet[idx].Add(f1, el);
                                        var f2 = new Facet { Mesh = sMesh, I1 = L2q, I2 = L3q, I3 = L0q };
                                        if (!ElemByFacet[idx].ContainsKey(f2)) ElemByFacet[idx].Add(f2, el);

                                        // FACE GAUCHE
                                        var f3 = new Facet { Mesh = sMesh, I1 = L1q, I2 = L5q, I3 = L6q };
                                        if (!ElemByFacet[idx].ContainsKey(f3)) ElemByFacet[idx].Add(f3, el);
                                        var f4 = new Facet { Mesh = sMesh, I1 = L6q, I2 = L2q, I3 = L1q };
                                        if (!ElemByFacet[idx].ContainsKey(f4)) ElemByFacet[idx].Add(f4, el);

                                        // FACE HAUTE
                                        var f5 = new Facet { Mesh = sMesh, I1 = L5q, I2 = L6q, I3 = L7q };
                                        if (!ElemByFacet[idx].ContainsKey(f5)) ElemByFacet[idx].Add(f5, el);
                                        var f6 = new Facet { Mesh = sMesh, I1 = L7q, I2 = L4q, I3 = L5q };
                                        if (!ElemByFacet[idx].ContainsKey(f6)) ElemByFacet[idx].Add(f6, el);

                                        // FACE DROITE
                                        var f7 = new Facet { Mesh = sMesh, I1 = L0q, I2 = L4q, I3 = L7q };
                                        if (!ElemByFacet[idx].ContainsKey(f7)) ElemByFacet[idx].Add(f7, el);
                                        var f8 = new Facet { Mesh = sMesh, I1 = L7q, I2 = L3q, I3 = L0q };
                                        if (!ElemByFacet[idx].ContainsKey(f8)) ElemByFacet[idx].Add(f8, el);

                                        // FACE AVANT
                                        var f9 = new Facet { Mesh = sMesh, I1 = L2q, I2 = L6q, I3 = L7q };
                                        if (!ElemByFacet[idx].ContainsKey(f9)) ElemByFacet[idx].Add(f9, el);
                                        var f10 = new Facet { Mesh = sMesh, I1 = L7q, I2 = L3q, I3 = L2q };
                                        if (!ElemByFacet[idx].ContainsKey(f10)) ElemByFacet[idx].Add(f10, el);

                                        // FACE ARRIERE
                                        var f11 = new Facet { Mesh = sMesh, I1 = L0q, I2 = L1q, I3 = L5q };
                                        if (!ElemByFacet[idx].ContainsKey(f11)) ElemByFacet[idx].Add(f11, el);
                                        var f12 = new Facet { Mesh = sMesh, I1 = L5q, I2 = L4q, I3 = L0q };
                                        if (!ElemByFacet[idx].ContainsKey(f12)) ElemByFacet[idx].Add(f12, el);
                                    }
                                    else
                                    {
                                        // Two triangular ends first, then each of the three side
                                        // quadrilaterals as two triangles, for 24 indices.
                                        indices.Add(L0q);
                                        indices.Add(L1q);
                                        indices.Add(L2q);
                                        indices.Add(L3q);
                                        indices.Add(L4q);
                                        indices.Add(L5q);

                                        indices.Add(L0q);
                                        indices.Add(L1q);
                                        indices.Add(L3q);

                                        indices.Add(L1q);
                                        indices.Add(L4q);
                                        indices.Add(L3q);

                                        indices.Add(L1q);
                                        indices.Add(L4q);
                                        indices.Add(L5q);

                                        indices.Add(L5q);
                                        indices.Add(L2q);
                                        indices.Add(L1q);

                                        indices.Add(L0q);
                                        indices.Add(L3q);
                                        indices.Add(L5q);

                                        indices.Add(L5q);
                                        indices.Add(L2q);
                                        indices.Add(L0q);

                                        // BASE
                                        var f1 = new Facet { Mesh = sMesh, I1 = L0q, I2 = L1q, I3 = L2q };
                                        // Eight facets, one per wedge triangle, in the order the
                                        // indices were added.
                                        if (!ElemByFacet[idx].ContainsKey(f1)) ElemByFacet[idx].Add(f1, el);
                                        var f2 = new Facet { Mesh = sMesh, I1 = L3q, I2 = L4q, I3 = L5q };
                                        if (!ElemByFacet[idx].ContainsKey(f2)) ElemByFacet[idx].Add(f2, el);
                                        var f3 = new Facet { Mesh = sMesh, I1 = L0q, I2 = L1q, I3 = L3q };
                                        if (!ElemByFacet[idx].ContainsKey(f3)) ElemByFacet[idx].Add(f3, el);
                                        var f4 = new Facet { Mesh = sMesh, I1 = L1q, I2 = L4q, I3 = L3q };
                                        if (!ElemByFacet[idx].ContainsKey(f4)) ElemByFacet[idx].Add(f4, el);
                                        var f5 = new Facet { Mesh = sMesh, I1 = L1q, I2 = L4q, I3 = L5q };
                                        if (!ElemByFacet[idx].ContainsKey(f5)) ElemByFacet[idx].Add(f5, el);
                                        var f6 = new Facet { Mesh = sMesh, I1 = L5q, I2 = L2q, I3 = L1q };
                                        if (!ElemByFacet[idx].ContainsKey(f6)) ElemByFacet[idx].Add(f6, el);
                                        var f7 = new Facet { Mesh = sMesh, I1 = L0q, I2 = L3q, I3 = L5q };
                                        if (!ElemByFacet[idx].ContainsKey(f7)) ElemByFacet[idx].Add(f7, el);
                                        var f8 = new Facet { Mesh = sMesh, I1 = L5q, I2 = L2q, I3 = L0q };
                                        if (!ElemByFacet[idx].ContainsKey(f8)) ElemByFacet[idx].Add(f8, el);
                                    }
                                }
                            }
                        }
                    }

                    // Skipping empty materials keeps the group free of meshes without geometry.
                    if (positions.Count > 0)
                    {
                        // Freezing the collections and then the mesh makes the geometry read-only
                        // before it is attached to a model.
                        positions.Freeze();
                        indices.Freeze();

                        sMesh.TriangleIndices = indices;
                        sMesh.Positions = positions;
                        sMesh.Freeze();

                        // Front and back faces share one material, so each triangle is shaded from
                        // both sides.
                        gModel3D.Children.Add(new GeometryModel3D { Geometry = sMesh, Material = material, BackMaterial = material });
                    }
                }
                // The group holds one child per non-empty material and is frozen before it is
                // wrapped and returned.
                gModel3D.Freeze();
                return new ModelVisual3D { Content = gModel3D };         
            }
        }
    }
}
