// Stand-in for SharpAvi, which no NuGet registry here serves: the video stream of an AviWriter
// (the animation of the time steps); it takes uncompressed frames of a fixed size.

using System;
using SharpAvi.Codecs;

namespace SharpAvi.Output
{
    public class AviVideoStream
    {
        private readonly AviWriter writer;

        internal AviVideoStream(AviWriter writer, int width, int height, BitsPerPixel bitsPerPixel)
        {
            this.writer = writer;
            Width = width;
            Height = height;
            BitsPerPixel = bitsPerPixel;
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public BitsPerPixel BitsPerPixel { get; private set; }

        /// <summary>Bytes of one frame.</summary>
        internal int FrameSize
        {
            get { return Width * Height * ((int)BitsPerPixel / 8); }
        }

        /// <summary>Writes one frame: length bytes of data from startIndex, exactly one picture.</summary>
        public void WriteFrame(bool isKeyFrame, byte[] frameData, int startIndex, int length)
        {
            if (frameData == null)
            {
                throw new ArgumentNullException("frameData");
            }
            if (startIndex < 0 || length < 0 || startIndex > frameData.Length - length)
            {
                throw new ArgumentOutOfRangeException("length", "The frame lies outside the data.");
            }
            if (length != FrameSize)
            {
                throw new ArgumentException("An uncompressed frame of " + Width + "x" + Height + " takes "
                    + FrameSize + " bytes, not " + length + ".", "length");
            }
            writer.WriteFrame(isKeyFrame, frameData, startIndex, length);
        }
    }
}
