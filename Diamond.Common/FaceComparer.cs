/*
 * Orders faces by lowest ZMin and breaks ties by their node numbers, for use in sorting or sorted
 * collections. FaceNodesComparer builds a numeric key from each face's ascending, de-duplicated
 * node set. When the two keys are equal, it compares the sets element by element.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Diamond.Common
{
    public class FaceComparer : IComparer<Face>
    {
        public int Compare(Face f1, Face f2)
        {
            if (f1.ZMin < f2.ZMin)
                return -1;
            if (f1.ZMin > f2.ZMin)
                return 1;
            return new FaceNodesComparer().Compare(f1, f2); // Same ZMin, compare by node numbers
        }
    }

    public class FaceNodesComparer : IComparer<Face>
    {
        public int Compare(Face f1, Face f2)
        {
            double v1 = 0, v2 = 0;
            // Sorting makes the key independent of the order the nodes are listed in.
            var s = new SortedSet<int>(f1.Node);
            switch (f1.Node.Count)
            {
                case 1:
                    v1 = ((ulong)(s.ElementAt(0)) << 32);
                    break;
                case 2:
                    v1 = (double)((ulong)(s.ElementAt(0)) << 32) + (ulong)(s.ElementAt(1));
                    break;
                case 3:
                    // For example, nodes {1,2,3} give the key 4294967296 + 2 + 12884901888 =
                    // 17179869186. A node count outside 1 to 4 leaves the key at 0.
                    v1 = (double)((ulong)(s.ElementAt(0)) << 32) + (ulong)(s.ElementAt(1)) + ((ulong)(s.ElementAt(2)) << 32);
                    break;
                case 4:
                    v1 = (double)((ulong)(s.ElementAt(0)) << 32) + (ulong)(s.ElementAt(1)) + ((ulong)(s.ElementAt(2)) << 32) + s.ElementAt(3);
                    break;
            }

            s = new SortedSet<int>(f2.Node);
            switch (f2.Node.Count)
            {
                case 1:
                    v2 = ((ulong)(s.ElementAt(0)) << 32);
                    break;
                case 2:
                    v2 = (double)((ulong)(s.ElementAt(0)) << 32) + (ulong)(s.ElementAt(1));
                    break;
                case 3:
                    v2 = (double)((ulong)(s.ElementAt(0)) << 32) + (ulong)(s.ElementAt(1)) + ((ulong)(s.ElementAt(2)) << 32);
                    break;
                case 4:
                    v2 = (double)((ulong)(s.ElementAt(0)) << 32) + (ulong)(s.ElementAt(1)) + ((ulong)(s.ElementAt(2)) << 32) + s.ElementAt(3);
                    break;
            }

            // The keys are doubles. Only exactly equal keys fall through to the set comparison.
            if (v1 < v2) return -1;
            if (!v1.Equals(v2)) return 1;
            // Here s already holds f2's set, so only f1's set is rebuilt.
            return CompareNodes(new SortedSet<int>(f1.Node), s);
        }

        private static int CompareNodes(SortedSet<int> a, SortedSet<int> b)
        {
            using (var ea = a.GetEnumerator())
            using (var eb = b.GetEnumerator())
            {
                while (true)
                {
                    bool ha = ea.MoveNext(), hb = eb.MoveNext();
                    // When one set runs out, the shorter set sorts first because
                    // false.CompareTo(true) is -1. Sets of the same length with the same elements
                    // return 0.
                    if (!ha || !hb) return ha.CompareTo(hb);
                    int c = ea.Current.CompareTo(eb.Current);
                    if (c != 0) return c;
                }
            }
        }
    }
}
