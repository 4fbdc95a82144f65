/*
 * Builds a fixed axis marker: a red arrow along X, a green one along Y and a blue one along Z,
 * each of the given length, plus a small black cube at the origin. Everything is made once in the
 * constructor, frozen and set as Content in one Model3DGroup. The three arrows share one
 * triangle-index list because their vertex lists have the same layout and differ only in which
 * coordinate runs along the axis.
 */
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System;

namespace Diamond.Common.Models
{
    public class CoordinateSystemVisual3D : ModelVisual3D
    {
        public CoordinateSystemVisual3D()
            : this(1)
        { }

        public CoordinateSystemVisual3D(double length)
        {
            var redMaterial = new DiffuseMaterial(Brushes.Red);
            var greenMaterial = new DiffuseMaterial(Brushes.Green);
            var blueMaterial = new DiffuseMaterial(Brushes.Blue);
            var blackMaterial = new DiffuseMaterial(Brushes.Black);

            redMaterial.Freeze();
            greenMaterial.Freeze();
            blueMaterial.Freeze();
            blackMaterial.Freeze();

            var grp = new Model3DGroup();
            // Each arrow has 3 vertices per degree for 360 degrees plus one tip vertex, 1081 in
            // all. Its index list holds 9 indices per degree, 3240 = 180 * 18.
            var pc1 = new Point3DCollection(360 * 3 + 1);
            var pc2 = new Point3DCollection(360 * 3 + 1);
            var pc3 = new Point3DCollection(360 * 3 + 1);
            var tic = new Int32Collection(180 * 18);
            double angle = 0;
            double angleRadian = 0;

            // Each degree adds three points. Index i*3 lies on the shaft base at 0 and i*3+1 on
            // the shaft end at 0.7*length, both at radius 0.05. Index i*3+2 is at 0.7*length with
            // radius sqrt(2)*0.1, about 0.141, and forms the cone base. These radii do not scale
            // with length.
            for (int i = 0; i < 360; i++)
            {
                angleRadian = angle * Math.PI / 180;

                pc1.Add(new Point3D(0, 0.05 * Math.Cos(angleRadian), 0.05 * Math.Sin(angleRadian)));
                pc1.Add(new Point3D(length * 0.7, 0.05 * Math.Cos(angleRadian), 0.05 * Math.Sin(angleRadian)));
                pc1.Add(new Point3D(length * 0.7, Math.Sqrt(2) * 0.1 * Math.Cos(angleRadian), Math.Sqrt(2) * 0.1 * Math.Sin(angleRadian)));

                pc2.Add(new Point3D(0.05 * Math.Cos(angleRadian), 0, 0.05 * Math.Sin(angleRadian)));
                pc2.Add(new Point3D(0.05 * Math.Cos(angleRadian), length * 0.7, 0.05 * Math.Sin(angleRadian)));
                pc2.Add(new Point3D(Math.Sqrt(2) * 0.1 * Math.Cos(angleRadian), length * 0.7, Math.Sqrt(2) * 0.1 * Math.Sin(angleRadian)));

                pc3.Add(new Point3D(0.05 * Math.Cos(angleRadian), 0.05 * Math.Sin(angleRadian), 0));
                pc3.Add(new Point3D(0.05 * Math.Cos(angleRadian), 0.05 * Math.Sin(angleRadian), length * 0.7));
                pc3.Add(new Point3D(Math.Sqrt(2) * 0.1 * Math.Cos(angleRadian), Math.Sqrt(2) * 0.1 * Math.Sin(angleRadian), length * 0.7));

                // Two triangles join degree i to degree i+1 between the shaft's base and end
                // rings. The (i+1)%360 term wraps degree 359 back to 0, so the tube closes.
                tic.Add(i*3);
                tic.Add(i*3 + 1);
                tic.Add(((i+1)%360) * 3 + 1);

                tic.Add(((i + 1)%360) * 3 + 1);
                tic.Add(((i + 1) % 360) * 3);
                tic.Add(i * 3);

                // This third triangle fans from the tip vertex at index 1080 to two neighbouring
                // cone-base points.
                tic.Add(1080);
                tic.Add(i * 3 + 2);
                tic.Add( ((i + 1)%360) * 3 + 2);

                angle++;
            }

            // Added last so it lands at index 360*3 = 1080, the tip used by the cone triangles.
            // With length 1 the cone runs from x = 0.7 to x = 1.
            pc1.Add(new Point3D(length, 0, 0));
            pc2.Add(new Point3D(0, length, 0));
            pc3.Add(new Point3D(0, 0, length));
            
            pc1.Freeze();
            pc2.Freeze();
            pc3.Freeze();

            tic.Freeze();

            MeshGeometry3D mg3 = new MeshGeometry3D { Positions = pc1, TriangleIndices = tic };
            mg3.Freeze();
            // BackMaterial is set too, so triangles stay visible from either side whatever their
            // winding.
            GeometryModel3D gm = new GeometryModel3D(mg3, redMaterial) { BackMaterial = redMaterial };
            gm.Freeze();
            grp.Children.Add(gm);
            //------------------------------------------
            mg3 = new MeshGeometry3D { Positions = pc2, TriangleIndices = tic };
            mg3.Freeze();
            gm = new GeometryModel3D(mg3, greenMaterial) { BackMaterial = greenMaterial };
            gm.Freeze();
            grp.Children.Add(gm);
            //------------------------------------------
            mg3 = new MeshGeometry3D { Positions = pc3, TriangleIndices = tic };
            mg3.Freeze();
            gm = new GeometryModel3D(mg3, blueMaterial) { BackMaterial = blueMaterial };
            gm.Freeze();
            grp.Children.Add(gm);
            //------------------------------------------
            pc1 = new Point3DCollection(8);

            // The cube's half-edge is length*0.1/sqrt(2), about 0.0707 for length 1. The cube
            // scales with length while the arrow radii do not.
            var p = length * 0.1 / Math.Sqrt(2);

            tic = new Int32Collection(36);
            
            // In corner k, x is +p when bit 0 of k is set, y when bit 1 is set and z when bit 2 is
            // set. The index triples below rely on this numbering.
            pc1.Add(new Point3D(-p, -p, -p));
            pc1.Add(new Point3D(p, -p, -p));
            pc1.Add(new Point3D(-p, p, -p));
            pc1.Add(new Point3D(p, p, -p));
            pc1.Add(new Point3D(-p, -p, p));
            pc1.Add(new Point3D(p, -p, p));
            pc1.Add(new Point3D(-p, p, p));
            pc1.Add(new Point3D(p, p, p));
            
            // Two triangles per face: 0-1-3-2 is z = -p, 2-3-7-6 is y = +p, 6-7-5-4 is z = +p,
            // 0-1-5-4 is y = -p, 7-3-1-5 is x = +p and 6-2-0-4 is x = -p.
            tic.Add(0);
            tic.Add(1);
            tic.Add(3);

            tic.Add(3);
            tic.Add(2);
            tic.Add(0);

            tic.Add(2);
            tic.Add(3);
            tic.Add(7);
            
            tic.Add(7);
            tic.Add(6);
            tic.Add(2);
            
            tic.Add(6);
            tic.Add(7);
            tic.Add(5);
            
            tic.Add(5);
            tic.Add(4);
            tic.Add(6);
            
            tic.Add(0);
            tic.Add(1);
            tic.Add(5);
            
            tic.Add(5);
            tic.Add(4);
            tic.Add(0);
            
            tic.Add(7);
            tic.Add(3);
            tic.Add(1);
            
            tic.Add(1);
            tic.Add(5);
            tic.Add(7);

            tic.Add(6);
            tic.Add(2);
            tic.Add(0);

            tic.Add(0);
            tic.Add(4);
            tic.Add(6);

            mg3 = new MeshGeometry3D { Positions = pc1, TriangleIndices = tic };
            mg3.Freeze();
            gm = new GeometryModel3D(mg3, blackMaterial) { BackMaterial = blackMaterial };
            gm.Freeze();
            grp.Children.Add(gm);

            Content = grp;
        }
    }
}
