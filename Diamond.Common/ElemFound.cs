/*
 * Holds the text fields and a displaced flag for a found element, and serves as its own equality
 * comparer, so instances can be matched by value in hash-based collections. The object overrides
 * of Equals and GetHashCode pass this as the first argument to the two-argument comparer methods,
 * so both paths give the same results.
 */
using System;
using System.Collections.Generic;

namespace Diamond.Common
{
    public class ElemFound : IEqualityComparer<ElemFound>
    {
        public bool Displaced { get; set; }

        public string Element { get; set; }

        public string HitPoint { get; set; }

        public string MadeOfNodes { get; set; }

        public string Properties { get; set; }

        public override bool Equals(object obj)
        {
            return Equals(this, obj as ElemFound);
        }

        public bool Equals(ElemFound x, ElemFound y)
        {
            // Either argument being null makes the result unequal, even when both are null.
            if (x == null || y == null)
                return false;

            // Properties may be null. If both are null, the other three fields decide. If only one
            // is null, the instances are unequal.
            if (x.Properties == null)
            {
                if (y.Properties == null)
                    return x.Element.Equals(y.Element) &&
                           x.Displaced.Equals(y.Displaced) &&
                           x.MadeOfNodes.Equals(y.MadeOfNodes);
                else
                    return false;
            }
            else if (y.Properties == null)
            {
                return false;
            }
            return x.Element.Equals(y.Element) &&
                   x.Displaced.Equals(y.Displaced) &&
                   x.MadeOfNodes.Equals(y.MadeOfNodes) &&
                   x.Properties.Equals(y.Properties);
        }

        public override int GetHashCode()
        {
            return this.GetHashCode(this);
        }

        public int GetHashCode(ElemFound obj)
        {
            if (obj == null)
                return -1;
            // XOR of the field hashes. A null Properties contributes 0, which keeps the hash
            // consistent with the case where both Properties are null and the instances are equal.
            return obj.Element.GetHashCode() ^
                   obj.Displaced.GetHashCode() ^
                   obj.MadeOfNodes.GetHashCode() ^
                   (obj.Properties?.GetHashCode() ?? 0);
        }
    }
}
