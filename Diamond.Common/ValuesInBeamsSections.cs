/*
 * Groups fiber-value containers under integer keys, one container per key.
 */
using System.Collections.Generic;

namespace Diamond.Common
{
    public class ValuesInBeamsSections
    {
        public Dictionary<int, FiberValuesInBeamElements> ValuesInBeamsPerSection = new Dictionary<int, FiberValuesInBeamElements>();
    }
}
