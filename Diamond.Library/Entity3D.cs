using System;
using System.Globalization;

namespace Diamond.Library
{
    /// <summary>
    /// Represents a 3D entity that composes by three units.
    /// </summary>
    public class Entity3D
    {
        /// <summary>
        /// The x coordinate
        /// </summary>
        public double x { get; set; }
        /// <summary>
        /// The y coordinate
        /// </summary>
        public double y { get; set; }
        /// <summary>
        /// The z coordinate
        /// </summary>
        public double z { get; set; }

        /// <summary>
        /// Initializes a new instance of <see cref="Entity3D" /> class.
        /// </summary>
        public Entity3D() { }

        /// <summary>
        /// Initializes a new instance of <see cref="Entity3D" /> class. 
        /// </summary>
        /// <param name="x">The x unit</param>
        /// <param name="y">The y unit</param>
        /// <param name="z">The z unit</param>
        public Entity3D(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>
        /// Creates a string representation of this <see cref="Entity3D" /> class.
        /// </summary>
        /// <returns>A string that represents this class.</returns>
        public override string ToString()
        {
            // Each coordinate uses exponent format with eight decimals and the invariant culture,
            // so the decimal separator is always '.', whatever the machine's locale. For example,
            // 1.5 gives "1.50000000E+000", and the three values are joined by single spaces.
            return x.ToString("E8", CultureInfo.InvariantCulture) + " " + y.ToString("E8", CultureInfo.InvariantCulture) + " " + z.ToString("E8", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Creates a string representation of this <see cref="Entity3D" /> class.
        /// </summary>
        /// <param name="is3D">Boolean to indicate if the model is 3D.</param>
        /// <returns>A string that represents this class.</returns>
        public string ToString(bool is3D)
        {
            // Both branches use two decimals, so 1.5 gives "1.50E+000".
            if (is3D)
            {
                return x.ToString("E2", CultureInfo.InvariantCulture) + " " + y.ToString("E2", CultureInfo.InvariantCulture) + " " + z.ToString("E2", CultureInfo.InvariantCulture);
            }

            // For a 2D model z is left out entirely, giving only "x y".
            return x.ToString("E2", CultureInfo.InvariantCulture) + " " + y.ToString("E2", CultureInfo.InvariantCulture);
        }
      
        /// <summary>
        /// Adds the vector to this <see cref="Entity3D" /> class.
        /// </summary>
        /// <param name="vector">A <see cref="VectorCustom" /> class whose axial values are added to this <see cref="Entity3D" /> class.</param>
        public void AddVector(VectorCustom vector)
        {
            // This moves this instance in place, so its hash code changes too. Do not move an
            // instance while it is a key in a hash-based collection.
            x += vector.x;
            y += vector.y;
            z += vector.z;
        }

        #region HashCode & Equals

        /// <summary>
        /// Determines whether the specified object is equal to this instance.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns> <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>. </returns>
        public override bool Equals(object obj)
        {
            // The runtime types must match exactly, so a Node and an Entity3D with the same
            // coordinates are never equal.
            if (obj == null || !obj.GetType().Equals(this.GetType()))
            {
                return false;
            }

            Entity3D e3 = obj as Entity3D;
            if (e3 == null)
            {
                return false;
            }

            // Coordinates are compared exactly, with no tolerance, so values that differ only by
            // rounding are not equal.
            if (e3.x == this.x && e3.y == this.y && e3.z == this.z)
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns> A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. </returns>
        public override int GetHashCode()
        {
            // This combines the three coordinate hashes with the primes 17 and 23. It agrees with
            // Equals, since equal coordinates give an equal hash.
            int hash = 17;
            hash = hash * 23 + x.GetHashCode();
            hash = hash * 23 + y.GetHashCode();
            hash = hash * 23 + z.GetHashCode();
            return hash;
        }
        #endregion
    }
}
