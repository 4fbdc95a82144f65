/*
 * Holds a found node's identifier, coordinates text and displaced flag, and serves as its own
 * equality comparer. Two instances are equal only when all three fields match. The hash is the XOR
 * of the three field hashes, so equal instances hash alike.
 */
using System;
using System.Collections.Generic;

namespace Diamond.Common
{
    public class NodeFound : IEqualityComparer<NodeFound>
    {
        public string Node { get; set; }

        public bool Displaced { get; set; }

        public string Coordinates { get; set; }

        public override bool Equals(object obj)
        {
            return Equals(this, obj as NodeFound);
        }

        public bool Equals(NodeFound x, NodeFound y)
        {
            // Either argument being null makes the result unequal, including when both are null.
            if (x == null || y == null)
                return false;
            return x.Node.Equals(y.Node) &&
                    x.Displaced.Equals(y.Displaced) &&
                    x.Coordinates.Equals(y.Coordinates);
        }

        public override int GetHashCode()
        {
            return this.GetHashCode(this);
        }

        public int GetHashCode(NodeFound obj)
        {
            // A null instance hashes to -1.
            if (obj == null)
                return -1;
            return obj.Node.GetHashCode() ^
                   obj.Displaced.GetHashCode() ^
                   obj.Coordinates.GetHashCode();
        }
    }
}
