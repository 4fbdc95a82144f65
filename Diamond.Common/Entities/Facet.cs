/*
 * Represents a triangle as three vertex indices plus the MeshGeometry3D they belong to, and also
 * acts as its own IEqualityComparer so facets can key hash sets and dictionaries. Two facets are
 * equal when their meshes are equal and their index triples hold the same indices in any order.
 * The hash combines the indices with XOR, which ignores order, so equal facets get equal hashes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Media3D;

namespace Diamond.Common.Entities
{
    public class Facet : IEqualityComparer<Facet>
    {
        public int I1;
        public int I2;
        public int I3;
        public MeshGeometry3D Mesh;

        public Facet()
        {

        }

        /// <summary>
        /// Picks which index of f2 matches f1.I1, then checks the remaining two indices both ways.
        /// For example (4,7,9) equals (9,4,7): I1 4 matches f2.I2, I2 7 matches f2.I3, and I3 9
        /// equals f2.I1.
        /// </summary>
        public bool Equals(Facet f1, Facet f2)
        {
            if(!f1.Mesh.Equals(f2.Mesh))
                return false;
            else if (f1.I1 == f2.I1)
            {
                if (f1.I2 == f2.I2)
                    return f1.I3 == f2.I3;
                else  if (f1.I2 == f2.I3)
                    return f1.I3 == f2.I2;
                else
                    return false;
            }
            else if (f1.I1 == f2.I2)
            {
                if (f1.I2 == f2.I1)
                    return f1.I3 == f2.I3;
                else if (f1.I2 == f2.I3)
                    return f1.I3 == f2.I1;
                else
                    return false;
            }
            else if (f1.I1 == f2.I3)
            {
                if (f1.I2 == f2.I1)
                    return f1.I3 == f2.I2;
                else if (f1.I2 == f2.I2)
                    return f1.I3 == f2.I1;
                else
                    return false;
            }
            else
                return false;
        }
        /// <summary>
        /// Returns false for null and for objects that are not a Facet.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as Facet;
            return other != null && Equals(this, other);
        }

        public override int GetHashCode()
        {
            return GetHashCode(this);
        }

        /// <summary>
        /// Equal meshes give equal mesh hashes, and XOR of the indices is the same in any order.
        /// </summary>
        public int GetHashCode(Facet f)
        {
            return f.Mesh.GetHashCode()^
                f.I1 ^ f.I2 ^ f.I3;
        }
    }
}
