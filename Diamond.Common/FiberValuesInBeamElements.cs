/*
 * Maps pairs of integers to lists of doubles, and is the per-fiber container used by the result
 * classes.
 */
using System;
using System.Collections.Generic;

namespace Diamond.Common
{
    public class FiberValuesInBeamElements
    {
        public Dictionary<Tuple<int, int>, List<double>> ValuesInFibers = new Dictionary<Tuple<int, int>, List<double>>();
    }
}
