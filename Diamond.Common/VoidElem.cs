/*
 * Groups VoidLine entries under one integer number.
 */
using System.Collections.Generic;

namespace Diamond.Common
{
    public class VoidElem
    {
        public VoidElem(int number)
        {
            Number = number;
            // Starts empty, so callers can add lines without creating the list first.
            VoidLines = new List<VoidLine>();
        }

        public int Number { get; set; }

        public List<VoidLine> VoidLines { get; set; }
    }
}
