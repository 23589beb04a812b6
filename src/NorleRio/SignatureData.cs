using System;
using System.Collections;
using System.Drawing;
using System.IO;

namespace NorleRio
{
    /// <summary>
    /// The stored form of a signature: the strokes (Point[] each) of a SignatureControl.
    /// Layout, little-endian: u16 width, u16 height, u16 stroke count; per stroke u16 point count,
    /// i16 x, i16 y of the first point, then one (sbyte dx, sbyte dy) per further point. A move
    /// that does not fit in -127..127 is written as the marker -128 followed by i16 x, i16 y.
    /// </summary>
    public class SignatureData
    {
        const sbyte Absolute = -128;
        private ArrayList lines = new ArrayList();

        /// <summary>
        /// Callers read blobs into fixed-size buffers: trailing zeros are ignored, and a blob cut
        /// short keeps the strokes that are complete.
        /// </summary>
        public SignatureData(byte[] bits)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(bits));
            try
            {
                r.ReadUInt16();     // width
                r.ReadUInt16();     // height
                int strokes = r.ReadUInt16();
                for (int s = 0; s < strokes; s++)
                {
                    Point[] points = new Point[r.ReadUInt16()];
                    for (int i = 0; i < points.Length; i++)
                    {
                        sbyte dx = (i == 0) ? Absolute : r.ReadSByte();
                        if (dx == Absolute)
                            points[i] = new Point(r.ReadInt16(), r.ReadInt16());
                        else
                            points[i] = new Point(points[i - 1].X + dx, points[i - 1].Y + r.ReadSByte());
                    }
                    lines.Add(points);
                }
            }
            catch (EndOfStreamException)
            {
            }
        }

        public ArrayList Lines
        {
            get { return lines; }
        }

        public static byte[] GetBytes(int width, int height, ArrayList lines)
        {
            MemoryStream m = new MemoryStream();
            BinaryWriter w = new BinaryWriter(m);
            w.Write((ushort)width);
            w.Write((ushort)height);
            w.Write((ushort)lines.Count);
            foreach (Point[] points in lines)
            {
                w.Write((ushort)points.Length);
                for (int i = 0; i < points.Length; i++)
                {
                    int dx = (i == 0) ? int.MaxValue : points[i].X - points[i - 1].X;
                    int dy = (i == 0) ? int.MaxValue : points[i].Y - points[i - 1].Y;
                    if (dx < -127 || dx > 127 || dy < -127 || dy > 127)
                    {
                        if (i > 0)
                            w.Write(Absolute);
                        w.Write((short)points[i].X);
                        w.Write((short)points[i].Y);
                    }
                    else
                    {
                        w.Write((sbyte)dx);
                        w.Write((sbyte)dy);
                    }
                }
            }
            w.Flush();
            return m.ToArray();
        }
    }
}
