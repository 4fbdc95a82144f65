// Stand-in for the Xceed Extended WPF Toolkit (Xceed.Wpf.Toolkit), which no NuGet registry here serves:
// the numeric entry for real numbers (scales, view point, selection bounds, contour range).

using System.Globalization;
using Xceed.Wpf.Toolkit.Primitives;

namespace Xceed.Wpf.Toolkit
{
    public class DoubleUpDown : UpDownBase<double>
    {
        public DoubleUpDown()
            : base(NumberStyles.Float | NumberStyles.AllowThousands)
        {
        }
    }
}
