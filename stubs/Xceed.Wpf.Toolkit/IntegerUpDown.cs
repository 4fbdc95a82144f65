// Stand-in for the Xceed Extended WPF Toolkit (Xceed.Wpf.Toolkit), which no NuGet registry here serves:
// the numeric entry for whole numbers (number of colours of the results legends).

using System.Globalization;
using Xceed.Wpf.Toolkit.Primitives;

namespace Xceed.Wpf.Toolkit
{
    public class IntegerUpDown : UpDownBase<int>
    {
        public IntegerUpDown()
            : base(NumberStyles.Integer)
        {
        }
    }
}
