using System;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;

namespace Diamond.Library
{
    /// <summary>
    /// Provides methods for text manipulation.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// Shortens the path to the given width.
        /// </summary>
        /// <param name="path">A path to be shortened to fit in the given width.</param>
        /// <param name="width">The width to fit the path to.</param>
        /// <param name="font">The font the path is written to.</param>
        /// <returns>The shortened path.</returns>
        public static string ShortenPath(string path, double width, Font font)
        {
            string shortenedPath;
            // The 1x1 bitmap only supplies a Graphics object for measuring the text.
            using (Graphics g = Graphics.FromImage(new Bitmap(1, 1)))
            {
                // Assumes every character is equally wide. A 100-character path that measures 200
                // wide, fitted to width 150, gives 100 - 75 + 1 = 26 characters to drop.
                int toRemove = path.Length - (int)((path.Length * width) / g.MeasureString(path, font).Width) + 1;
                if (toRemove > 0)
                {
                    int[] indexes = Regex.Matches(path, Regex.Escape("\\")).Cast<Match>().Select(m => m.Index).ToArray();

                    // The cut ends just before the last backslash, so the final component
                    // survives, and it starts no earlier than the first backslash. Removing
                    // toRemove + 1 characters and inserting "~" shortens the path by toRemove.
                    if (indexes.Length > 1 && indexes[indexes.Length - 1] - indexes[0] > toRemove)
                    {
                        shortenedPath = path.Remove(indexes[indexes.Length - 1] - toRemove - 1, toRemove + 1).Insert(indexes[indexes.Length - 1] - toRemove - 1, "~");
                    }
                    else
                    {
                        // Otherwise the cut starts after the first backslash, or at index 0 when
                        // there is none, and is clamped to the end of the path.
                        int start = indexes.Length > 0 ? indexes[0] + 1 : 0;
                        shortenedPath = path.Remove(start, Math.Min(toRemove + 1, path.Length - start)).Insert(start, "~");
                    }
                }
                else
                {
                    shortenedPath = path;
                }
            }
            return shortenedPath;
        }

        /// <summary>
        /// Generates a string with spaces and return its corresponding number.
        /// </summary>
        /// <param name="val">Value to be converted to number with spaces.</param>
        /// <param name="numbOfDigitsToShow">The number of digits of the resulting string. One additional
        /// digit is dedicated to the value's sign.</param>
        /// <returns></returns>
        public static string ToStringKeepingSpaces(int val, int numbOfDigitsToShow)
        {
            char sign = '+';
            if (val < 0) sign = '-';
            // int.MinValue makes Math.Abs throw an OverflowException.
            val = Math.Abs(val);

            string str = val.ToString();
            int length = str.Length;

            char c;
            int restSpaces = numbOfDigitsToShow - length;
            if (restSpaces < 0) restSpaces = 0;

            string ret = "";
            int j = 0;

            // For -42 with 5 digits the result is "  -42". When the digits fill the width, no sign
            // is shown, and a longer number keeps only its leading digits.
            for (int i = 0; i < numbOfDigitsToShow; ++i)
            {
                if (i == restSpaces - 1) c = sign;
                else if (i >= restSpaces) { c = str[j]; ++j; }
                else c = ' ';
                ret += c;
            }

            return ret;
        }

        /// <summary>
        /// Splits the given string according to the whitespace character.
        /// </summary>
        /// <param name="txt">Text to be splitted.</param>
        /// <returns>The splitted string.</returns>
        public static string[] SplitArg(string txt)
        {
            txt = txt.Replace("\t", " ");
            txt = txt.Replace('\n', ' ');
            txt = txt.Replace('\r', ' ');
            txt = txt.Trim();
            string[]  arg = null;
            int i = 0;
            // Input that is empty after trimming returns a one-element array holding null.
            arg = new string[1];
            foreach (string str in txt.Split(new char[] { ' ' }))
            {
                // Runs of spaces make Split return empty parts, and those parts are skipped here.
                if (str.Trim() == str && !string.IsNullOrEmpty(str))
                {
                    if (i > 0) Array.Resize<string>(ref arg, i + 1);
                    arg[i] = str; i++;
                }
            }
            return arg;
        }
    }
}
