/*
 * Value type pairing a solid number with a surface number.
 */
namespace Diamond.Common
{
    public struct VoidLine
    {
        public int SolidNumber;
        public int SurfaceNumber;
    }
}
