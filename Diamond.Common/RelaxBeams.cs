/*
 * Describes relaxation values for beam ends: a node holds seven Dof values, and a beam holds two
 * nodes plus a dimension. A Dof value of -1.0 means stiff; it is the default for every Dof, so a
 * node built with no arguments or with three arguments leaves the rest stiff. PrintDOFs formats
 * the values as text. Equals and GetHashCode compare the exact double values, so nodes and beams
 * can serve as dictionary keys or be grouped.
 */
using System;
using System.Windows.Controls.Primitives;
using Diamond.Library;

namespace Diamond.Common
{
    public class RelaxNode
    {
        public RelaxNode.Dof Dof1;
        public RelaxNode.Dof Dof2;
        public RelaxNode.Dof Dof3;
        public RelaxNode.Dof Dof4;
        public RelaxNode.Dof Dof5;
        public RelaxNode.Dof Dof6;
        public RelaxNode.Dof Dof7;

        public RelaxNode()
        {
            Dof1 = new RelaxNode.Dof();
            Dof2 = new RelaxNode.Dof();
            Dof3 = new RelaxNode.Dof();
            Dof4 = new RelaxNode.Dof();
            Dof5 = new RelaxNode.Dof();
            Dof6 = new RelaxNode.Dof();
            Dof7 = new RelaxNode.Dof();
        }

        /// <summary>
        /// Chaining to this() sets Dof4 to Dof7 to the stiff default before the first three are
        /// replaced.
        /// </summary>
        public RelaxNode(double dof1, double dof2, double dof3) : this()
        {
            Dof1 = new RelaxNode.Dof(dof1);
            Dof2 = new RelaxNode.Dof(dof2);
            Dof3 = new RelaxNode.Dof(dof3);
        }

        public RelaxNode(double dof1, double dof2, double dof3, double dof4, double dof5, double dof6, double dof7) : this()
        {
            Dof1 = new RelaxNode.Dof(dof1);
            Dof2 = new RelaxNode.Dof(dof2);
            Dof3 = new RelaxNode.Dof(dof3);
            Dof4 = new RelaxNode.Dof(dof4);
            Dof5 = new RelaxNode.Dof(dof5);
            Dof6 = new RelaxNode.Dof(dof6);
            Dof7 = new RelaxNode.Dof(dof7);
        }
        
        /// <summary>
        /// Returns "(No)" only when all seven values are stiff; this check looks at all seven even
        /// when Ndim is 2. If Ndim is 2 only Dof1 to Dof3 are printed; any other value prints all
        /// seven, separated by spaces.
        /// </summary>
        public String PrintDOFs(int Ndim)
        {
            if (!HasRelax()) 
                return "(No)";
            if(Ndim==2)
                return (Dof1.PrintDof() + " " + Dof2.PrintDof() + " " + Dof3.PrintDof());

            return (Dof1.PrintDof() + " " + Dof2.PrintDof() + " " + Dof3.PrintDof() + " " + Dof4.PrintDof() + " " + Dof5.PrintDof() + " " + Dof6.PrintDof() + " " + Dof7.PrintDof());
        }

        private bool HasRelax()
        {
            if (Dof1.IsStiff() && Dof2.IsStiff() && Dof3.IsStiff() && Dof4.IsStiff() && Dof5.IsStiff() && Dof6.IsStiff() && Dof7.IsStiff())
                return false;
            else
                return true;
        }

        /// <summary>
        /// Requires the exact same runtime type, so a subclass instance never equals a RelaxNode.
        /// The doubles are compared with ==, so 0.1 and a value that only rounds to 0.1 are
        /// different.
        /// </summary>
        public override bool Equals(object obj)
        {
            //Check for null and compare run-time types.
            if (obj == null || obj.GetType().Equals(this.GetType()) == false)
            {
                return false;
            }
            else
            {
                RelaxNode rn_obj = obj as RelaxNode;
                if ((obj as RelaxNode) == null)
                {
                    return false;
                }
                else
                {
                    if (rn_obj.Dof1.value == Dof1.value && rn_obj.Dof2.value == Dof2.value && rn_obj.Dof3.value == Dof3.value && rn_obj.Dof4.value == Dof4.value && rn_obj.Dof5.value == Dof5.value && rn_obj.Dof6.value == Dof6.value && rn_obj.Dof7.value == Dof7.value)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Mixes the seven values with the usual 17/23 scheme. It uses the same fields as Equals,
        /// so equal nodes hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 17;
            hash = hash * 23 + Dof1.value.GetHashCode();
            hash = hash * 23 + Dof2.value.GetHashCode();
            hash = hash * 23 + Dof3.value.GetHashCode();
            hash = hash * 23 + Dof4.value.GetHashCode();
            hash = hash * 23 + Dof5.value.GetHashCode();
            hash = hash * 23 + Dof6.value.GetHashCode();
            hash = hash * 23 + Dof7.value.GetHashCode();
            return hash;
        }

        /// <summary>
        /// One relaxation value; -1.0 is the stiff marker and is the default.
        /// </summary>
        public class Dof
        {
            public double value;

            public Dof()
            {
                this.value = -1.0;
            }

            public Dof(double value)
            {
                this.value = value;
            }

            public bool IsStiff()
            {
                if (value == -1.0)
                    return true;
                return false;
            }

            /// <summary>
            /// Three cases: -1 prints as "-1", 0 prints as "0", and any other value goes to
            /// MathLib.RoundToSignificantDigits with 3 before being turned into text.
            /// </summary>
            public String PrintDof()
            {
                if (value != 0.0 && !(value == -1.0))
                    return MathLib.RoundToSignificantDigits(value,3).ToString();
                else if (value == -1.0)
                    return "-1";
                return ((int)value).ToString();
            }
        }
    }

	/// <summary>
	/// A beam's relaxation: one node per end plus the problem dimension, which PrintDOFs-style
	/// output would use as Ndim.
	/// </summary>
	public class RelaxBeam
    {
        public RelaxNode rel1 { get; set; }
        public RelaxNode rel2 { get; set; }
        public int ndim { get; set; }

        public RelaxBeam(RelaxNode rel1, RelaxNode rel2, int ndim)
        {
            this.rel1 = rel1;
            this.rel2 = rel2;
            this.ndim = ndim; 
        }

        /// <summary>
        /// Both ends fully stiff and a two-dimensional default.
        /// </summary>
        public RelaxBeam()
        {
            this.rel1 = new RelaxNode();
            this.rel2 = new RelaxNode();
            this.ndim = 2;
        }

        /// <summary>
        /// Equal only when both end nodes match in order (rel1 with rel1, rel2 with rel2) and ndim
        /// matches; swapped ends are not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            //Check for null and compare run-time types.
            if (obj == null || obj.GetType().Equals(this.GetType()) == false)
            {
                return false;
            }
            else
            {
                RelaxBeam rb_let = obj as RelaxBeam;
                if ((obj as RelaxBeam) == null)
                {
                    return false;
                }
                else
                {
                    if (rb_let.rel1.Equals(rel1) && rb_let.rel2.Equals(rel2) && ((RelaxBeam)obj).ndim == this.ndim)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Combines the two node hashes and ndim in the same order that Equals checks them.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 17;
            hash = hash * 23 + rel1.GetHashCode();
            hash = hash * 23 + rel2.GetHashCode();
            hash = hash * 23 + ndim.GetHashCode();
            return hash;
        }
    }
}
