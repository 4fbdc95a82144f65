// Stand-in for SharpAvi, which no NuGet registry here serves: the pixel formats of uncompressed frames.
// It sits in SharpAvi.Codecs, a namespace the app's files import beside SharpAvi and SharpAvi.Output.

namespace SharpAvi.Codecs
{
    public enum BitsPerPixel
    {
        /// <summary>Four bytes a pixel, blue, green, red, unused; rows from the bottom of the picture up.</summary>
        Bpp32 = 32
    }
}
