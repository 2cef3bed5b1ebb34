using System;

namespace Milanor.Building.App.Droid.Helpers
{
    internal class ExifHelper
    {
        // Values of Android.Media.ExifInterface orientation tags.
        private const int ORIENTATION_NORMAL = 1;
        private const int ORIENTATION_ROTATE_180 = 3;
        private const int ORIENTATION_ROTATE_90 = 6;
        private const int ORIENTATION_ROTATE_270 = 8;

        /// <summary>
        /// Walks JPEG markers up to the Exif APP1 segment, then scans the first IFD for tag 0x0112.
        /// Returns rotation in degrees (0, 90, 180 or 270), or 0 for null data, malformed data or a
        /// missing tag.
        /// </summary>
        public static int GetOrientation(byte[] data)
        {
            if (data == null)
            {
                return 0;
            }

            int offset = 0, length = 0;

            // ISO/IEC 10918-1:1993(E)
            while (offset + 3 < data.Length && (data[offset++] & 0xFF) == 0xFF)
            {
                int marker = data[offset] & 0xFF;

                // Check if the marker is a padding.
                if (marker == 0xFF)
                {
                    continue;
                }
                // Step past the marker byte; offset now points at the segment length, which counts
                // itself.
                offset++;

                // Check if the marker is SOI or TEM.
                if (marker == 0xD8 || marker == 0x01)
                {
                    continue;
                }
                // Check if the marker is EOI or SOS.
                if (marker == 0xD9 || marker == 0xDA)
                {
                    break;
                }

                // Get the length and check if it is reasonable.
                length = Pack(data, offset, 2, false);
                // Length below 2 cannot cover its own field; beyond the buffer means truncated
                // data.
                if (length < 2 || offset + length > data.Length)
                {
                    return 0;
                }

                // Break if the marker is EXIF in APP1.
                if (marker == 0xE1 && length >= 8 &&
                        Pack(data, offset + 2, 4, false) == 0x45786966 &&
                        Pack(data, offset + 6, 2, false) == 0)
                {
                    // Skips the two length bytes and the six-byte Exif header, so offset lands on
                    // the TIFF header.
                    offset += 8;
                    length -= 8;
                    break;
                }

                // Skip other markers.
                offset += length;
                length = 0;
            }

            // JEITA CP-3451 Exif Version 2.2
            if (length > 8)
            {
                // Identify the byte order.
                int tag = Pack(data, offset, 4, false);
                if (tag != 0x49492A00 && tag != 0x4D4D002A)
                {
                    return 0;
                }
                bool littleEndian = (tag == 0x49492A00);

                // Get the offset and check if it is reasonable.
                int count = Pack(data, offset + 4, 4, littleEndian) + 2;
                if (count < 10 || count > length)
                {
                    return 0;
                }
                offset += count;
                length -= count;

                // Get the count and go through all the elements.
                count = Pack(data, offset - 2, 2, littleEndian);
                // Each IFD entry is 12 bytes; the short value sits at entry offset 8.
                while (count-- > 0 && length >= 12)
                {
                    // Get the tag and check if it is orientation.
                    tag = Pack(data, offset, 2, littleEndian);
                    if (tag == 0x0112)
                    {
                        int orientation = Pack(data, offset + 8, 2, littleEndian);
                        switch (orientation)
                        {
                            case ORIENTATION_NORMAL: return 0;
                            case ORIENTATION_ROTATE_180: return 180;
                            case ORIENTATION_ROTATE_90: return 90;
                            case ORIENTATION_ROTATE_270: return 270;
                        }
                        return 0;
                    }
                    offset += 12;
                    length -= 12;
                }
            }

            return 0;
        }

        /// <summary>
        /// Reads length bytes as a big-endian integer; for little-endian it reads from the last
        /// byte backwards. Callers must keep offset + length inside the array.
        /// </summary>
        private static int Pack(byte[] bytes, int offset, int length, bool littleEndian)
        {
            int step = 1;
            if (littleEndian)
            {
                offset += length - 1;
                step = -1;
            }

            int value = 0;
            while (length-- > 0)
            {
                value = (value << 8) | (bytes[offset] & 0xFF);
                offset += step;
            }
            return value;
        }
    }
}
