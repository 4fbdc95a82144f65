/*
 * Evaluates a comparison given as an operator string between two doubles, and tests whether a
 * string parses as a float.
 */
using System;

namespace Diamond.Library
{
    public static class Validator
    {
        public static bool CheckCondition(string cond, double left, double right)
        {
            switch (cond)
            {
                case ">":
                    return left > right;
                case ">=":
                    return left >= right;
                case "=":
                    // Equality allows only a double.Epsilon difference. Unrecognized operators,
                    // null included, return false.
                    return Math.Abs(left - right) < double.Epsilon;
                case "<":
                    return left < right;
                case "<=":
                    return left <= right;
                default:
                    return false;
            }
        }

        public static bool IsNumeric(string s)
        {
            float output;
            // Parsing uses the current culture's number format.
            return float.TryParse(s, out output);
        }
    }
}
