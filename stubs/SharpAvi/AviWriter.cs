// Stand-in for SharpAvi, which no NuGet registry here serves: writes a playable uncompressed AVI file
// (RIFF 'AVI ' with hdrl: avih, strl: strh + strf BITMAPINFOHEADER; movi with '00db' frames; idx1),
// the sizes and counts being written in place on Close. One video stream, 32-bit BI_RGB frames.

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SharpAvi.Codecs;

namespace SharpAvi.Output
{
    /// <summary>
    /// Unlike SharpAvi's AviWriter, this stub does not implement IDisposable, so only Close
    /// finishes the file, and it writes plain AVI 1.0 with no OpenDML extensions.
    /// </summary>
    public class AviWriter
    {
        private const uint AvifHasIndex = 0x10;
        private const uint AviifKeyFrame = 0x10;

        private struct IndexEntry
        {
            public uint Flags;
            public uint Offset;
            public uint Length;
        }

        private readonly FileStream file;
        private readonly BinaryWriter output;
        private readonly List<IndexEntry> index = new List<IndexEntry>();
        private AviVideoStream videoStream;
        private bool headerWritten;
        private bool closed;
        private int frameCount;
        private long riffSizeAt, totalFramesAt, streamLengthAt, moviSizeAt, moviStart;

        /// <summary>Creates (or overwrites) the file.</summary>
        public AviWriter(string fileName)
        {
            file = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None);
            output = new BinaryWriter(file, Encoding.ASCII);
            FramesPerSecond = 1;
            // EmitIndex1 starts true here. In SharpAvi it starts false, and the file there carries
            // only the OpenDML index unless it is set.
            EmitIndex1 = true;
        }

        /// <summary>Frame rate of the video; set it before the first frame.</summary>
        public decimal FramesPerSecond { get; set; }

        /// <summary>Whether the file ends with an idx1 index of the frames (players seek with it).</summary>
        public bool EmitIndex1 { get; set; }

        /// <summary>Adds the video stream (only one) of frames of width x height pixels.</summary>
        public AviVideoStream AddVideoStream(int width, int height, BitsPerPixel bitsPerPixel)
        {
            // SharpAvi accepts several streams, video and audio, on one writer; this stub throws
            // on a second one.
            if (videoStream != null)
            {
                throw new InvalidOperationException("This writer takes one video stream only.");
            }
            if (width <= 0 || height <= 0)
            {
                throw new ArgumentOutOfRangeException("width", "A frame needs a positive width and height.");
            }
            videoStream = new AviVideoStream(this, width, height, bitsPerPixel);
            return videoStream;
        }

        #region Frames

        internal void WriteFrame(bool isKeyFrame, byte[] data, int startIndex, int length)
        {
            if (closed)
            {
                throw new ObjectDisposedException("AviWriter");
            }
            WriteHeader();
            long chunkOffset = file.Position - moviStart;
            // SharpAvi goes past 4 GB by adding OpenDML RIFF AVIX parts; this stub throws instead.
            // The limit counts this chunk's 8-byte header, its data, a possible pad byte, one
            // 16-byte idx1 entry for each frame including this one, and the 8-byte idx1 header.
            if (file.Position + 8 + length + 1 + 16L * (index.Count + 1) + 8 > uint.MaxValue)
            {
                throw new IOException("The AVI file would pass 4 GB: use fewer or smaller frames.");
            }
            WriteFourCC("00db");
            output.Write((uint)length);
            output.Write(data, startIndex, length);
            if (length % 2 == 1)
            {
                output.Write((byte)0);
            }
            index.Add(new IndexEntry
            {
                Flags = isKeyFrame ? AviifKeyFrame : 0,
                Offset = (uint)chunkOffset,
                Length = (uint)length
            });
            frameCount++;
        }

        /// <summary>Ends the movi list, writes the index, writes the sizes and counts, closes the file.</summary>
        public void Close()
        {
            if (closed)
            {
                return;
            }
            closed = true;
            try
            {
                WriteHeader();
                long end = file.Position;
                Patch(moviSizeAt, end - (moviSizeAt + 4));
                if (EmitIndex1)
                {
                    WriteFourCC("idx1");
                    output.Write((uint)(16 * index.Count));
                    foreach (IndexEntry entry in index)
                    {
                        WriteFourCC("00db");
                        output.Write(entry.Flags);
                        output.Write(entry.Offset);
                        output.Write(entry.Length);
                    }
                    end = file.Position;
                }
                Patch(riffSizeAt, end - (riffSizeAt + 4));
                Patch(totalFramesAt, frameCount);
                Patch(streamLengthAt, frameCount);
                output.Flush();
            }
            finally
            {
                output.Dispose();
            }
        }

        #endregion

        #region Headers

        /// <summary>RIFF, hdrl and the start of movi, written once, before the first frame.</summary>
        private void WriteHeader()
        {
            if (headerWritten)
            {
                return;
            }
            if (videoStream == null)
            {
                throw new InvalidOperationException("Add the video stream before writing frames.");
            }
            if (FramesPerSecond <= 0)
            {
                throw new InvalidOperationException("FramesPerSecond must be positive.");
            }
            headerWritten = true;

            int width = videoStream.Width;
            int height = videoStream.Height;
            int frameSize = videoStream.FrameSize;
            uint rate, scale;
            Rational(FramesPerSecond, out rate, out scale);

            WriteFourCC("RIFF");
            riffSizeAt = file.Position;
            output.Write(0u);
            WriteFourCC("AVI ");

            WriteFourCC("LIST");
            output.Write(4u + (8 + 56) + (8 + 4 + (8 + 56) + (8 + 40)));
            WriteFourCC("hdrl");

            // MainAVIHeader
            WriteFourCC("avih");
            output.Write(56u);
            output.Write((uint)Math.Round(1000000m / FramesPerSecond));   // microseconds a frame
            output.Write((uint)Math.Min(uint.MaxValue, Math.Ceiling(frameSize * FramesPerSecond)));   // max bytes a second
            output.Write(0u);                                              // padding granularity
            output.Write(EmitIndex1 ? AvifHasIndex : 0u);                  // flags
            totalFramesAt = file.Position;
            output.Write(0u);                                              // total frames
            output.Write(0u);                                              // initial frames
            output.Write(1u);                                              // streams
            output.Write((uint)(frameSize + 8));                           // suggested buffer size
            output.Write((uint)width);
            output.Write((uint)height);
            output.Write(new byte[16]);                                    // reserved

            WriteFourCC("LIST");
            output.Write(4u + (8 + 56) + (8 + 40));
            WriteFourCC("strl");

            // AVIStreamHeader
            WriteFourCC("strh");
            output.Write(56u);
            WriteFourCC("vids");
            WriteFourCC("DIB ");                                           // handler: uncompressed
            output.Write(0u);                                              // flags
            output.Write((ushort)0);                                       // priority
            output.Write((ushort)0);                                       // language
            output.Write(0u);                                              // initial frames
            output.Write(scale);
            output.Write(rate);                                            // rate / scale = frames a second
            output.Write(0u);                                              // start
            streamLengthAt = file.Position;
            output.Write(0u);                                              // length in frames
            output.Write((uint)frameSize);                                 // suggested buffer size
            output.Write(uint.MaxValue);                                   // quality: default
            output.Write(0u);                                              // sample size: varies (video)
            output.Write((short)0);                                        // frame rectangle
            output.Write((short)0);
            output.Write((short)width);
            output.Write((short)height);

            // BITMAPINFOHEADER
            WriteFourCC("strf");
            output.Write(40u);
            output.Write(40u);
            output.Write(width);
            output.Write(height);                                          // positive: rows bottom up
            output.Write((ushort)1);                                       // planes
            output.Write((ushort)videoStream.BitsPerPixel);
            output.Write(0u);                                              // BI_RGB
            output.Write((uint)frameSize);
            output.Write(0);                                               // pixels a metre
            output.Write(0);
            output.Write(0u);                                              // colours used
            output.Write(0u);                                              // colours important

            WriteFourCC("LIST");
            moviSizeAt = file.Position;
            output.Write(0u);
            moviStart = file.Position;
            WriteFourCC("movi");
        }

        /// <summary>Frames a second as rate / scale, both whole numbers.</summary>
        private static void Rational(decimal framesPerSecond, out uint rate, out uint scale)
        {
            scale = 1;
            while (framesPerSecond * scale != decimal.Truncate(framesPerSecond * scale) && scale < 1000000)
            {
                scale *= 10;
            }
            rate = (uint)Math.Round(framesPerSecond * scale);
            uint a = rate, b = scale;
            while (b != 0)
            {
                uint t = a % b;
                a = b;
                b = t;
            }
            if (a > 1)
            {
                rate /= a;
                scale /= a;
            }
        }

        private void WriteFourCC(string fourCC)
        {
            output.Write(Encoding.ASCII.GetBytes(fourCC));
        }

        private void Patch(long position, long value)
        {
            long back = file.Position;
            file.Position = position;
            output.Write((uint)value);
            file.Position = back;
        }

        #endregion
    }
}
