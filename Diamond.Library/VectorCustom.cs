using System;

namespace Diamond.Library
{
    /// <summary>
    /// Represents a <see cref="VectorCustom" /> class that includes the Cartezian direction of the vector.
    /// </summary>
    public class VectorCustom : Entity3D
    {
        /// <summary>
        /// Initializes a new instance of <see cref="VectorCustom" /> class.
        /// </summary>
        public VectorCustom(): base()
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="VectorCustom" /> class.
        /// </summary>
        /// <param name="x">The x unit</param>
        /// <param name="y">The y unit</param>
        /// <param name="z">The z unit</param>
        public VectorCustom(double x,double y, double z) : base(x,y,z)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="VectorCustom" /> class. Computes the direction
        /// of the vector in each Cartezian unit.
        /// </summary>
        /// <param name="node1">The first node defining the vector.</param>
        /// <param name="node2">The second node defining the vector.</param>
        public VectorCustom(Node node1, Node node2)
        {
            // The vector points from node1 to node2. For example, node1 (1,2,3) and node2 (4,6,3)
            // give (3,4,0).
            x = (node2.x - node1.x);
            y = (node2.y - node1.y);
            z = (node2.z - node1.z);
        }

        /// <summary>
        /// Checks if the given vector has the same direction as this one and if either
        /// of them has the same orientation.
        /// </summary>
        /// <param name="v">The vector to be checked.</param>
        /// <param name="sameOrientation">The bool parameter is passed by reference to check the orientation.</param>
        /// <returns><c>true</c>if the vectors have the same orientation; otherwise, <c>false</c>.</returns>
        public bool HasTheSameDirectionAs(VectorCustom v, ref bool sameOrientation)
        {
            // This is cleared first, so the flag is always false when the method returns false.
            sameOrientation = false;
            // Check if the dot product differs from zero and the cross product is zero; a positive dot product marks the same orientation
            if (Math.Abs(this.x * v.x + this.y * v.y + this.z * v.z) > 0.000099
                && Math.Abs(this.y * v.z - this.z * v.y) <= 0.000099
                && Math.Abs(this.z * v.x - this.x * v.z) <= 0.000099
                && Math.Abs(this.x * v.y - this.y * v.x) <= 0.000099)
            {
                // The outer test already requires the absolute dot product to exceed 0.000099, so
                // this passes only when the dot product is positive. All tolerances are absolute
                // and are not scaled by the vector lengths.
                if ((this.x * v.x + this.y * v.y + this.z * v.z) > -0.000099)
                {
                    sameOrientation = true;
                }
                return true;
            }
            
            // A zero-length vector always ends here, because its dot product with any vector is 0.
            return false;
        }

        /// <summary>
        /// Gets the magnitude of this <see cref="VectorCustom" />.
        /// </summary>
        /// <returns>The magnitude of this <see cref="VectorCustom" />.</returns>
        public double GetLengthOfVector()
        {  
            // For example, (3,4,0) gives 5, and the zero vector gives 0.
            return Math.Sqrt(Math.Pow(this.x,2.0) + Math.Pow(this.y,2.0) + Math.Pow(this.z,2.0));
        }

        /// <summary>
        /// Creates a deep copy of this <see cref="VectorCustom" />.
        /// </summary>
        /// <returns>The copied <see cref="VectorCustom" />.</returns>
        public VectorCustom Clone()
        {
            // MemberwiseClone copies each field value and runs no constructor.
            return (VectorCustom)this.MemberwiseClone();
        }
    }
}
