using System;

namespace Diamond.Library
{
    /// <summary>
    /// Represents a <see cref="Node" /> class that includes the node's Cartezian coordinates.
    /// </summary>
    public class Node : Entity3D
    {
        /// <summary>
        /// Initializes a new instance of <see cref="Node" /> class.
        /// </summary>
        public Node() : base() { }

        /// <summary>
        /// Initializes a new instance of <see cref="Node" /> class. The Cartezian coordinates are given.
        /// </summary>
        /// <param name="x">The x unit</param>
        /// <param name="y">The y unit</param>
        /// <param name="z">The z unit</param>
        public Node(double x, double y, double z):base(x,y,z)
        {
           
        }

        /// <summary>
        /// Checks if this node is collinear with to the given nodes.
        /// </summary>
        /// <param name="p1">The first node to check collinearity.</param>
        /// <param name="p2">The second node to check collinearity.</param>
        /// <returns></returns>
        public bool IsNodeCollinearWith(Node p1, Node p2)
        {
           double d = 0.0; double r = 0.0; double t = 0.0;
           // d is the distance p1-p2, r is this-p1, and t is this-p2.
           d = Math.Sqrt((p2.x-p1.x)*(p2.x-p1.x)+(p2.y-p1.y)*(p2.y-p1.y)+(p2.z-p1.z)*(p2.z-p1.z));
           r = Math.Sqrt((this.x-p1.x)*(this.x-p1.x)+(this.y-p1.y)*(this.y-p1.y)+(this.z-p1.z)*(this.z-p1.z));
           t = Math.Sqrt((p2.x-this.x)*(p2.x-this.x)+(p2.y-this.y)*(p2.y-this.y)+(p2.z-this.z)*(p2.z-this.z));

           // The three points are collinear when one distance equals the sum of the other two,
           // within an absolute 1e-6. For example, p1 (0,0,0), p2 (2,0,0) and this (1,0,0) give
           // d=2, r=1 and t=1. If p1 equals p2, the result is true.
           if (Math.Abs(d-(r+t))<0.000001 | Math.Abs(r-(d+t))<0.000001 | Math.Abs(t-(r+d))<0.000001)
           { return true; }
           else return false;
        }

        /// <summary>
        /// Creates a deep copy of this node.
        /// </summary>
        /// <returns>The copied node.</returns>
        public Node Clone()
        {
            // A shallow copy is enough here, because the only state shown is three double
            // coordinates.
            return (Node)this.MemberwiseClone();
        }
    }
}
