/*
 * Holds a byte table loaded once from an embedded manifest resource and returns strings from it by
 * offset. The static constructor gets the resource name from a Base64 literal, passes the resource
 * stream to VectorInvoker.Decode and keeps the result in Data. GetString then reads a length
 * prefix at the given offset and decodes that many following bytes as UTF-16.
 */
using System;
using System.Text;
using System.IO;
using System.Reflection;
namespace QuaraRen
{
    internal class DialogStack       
    {
        static DialogStack()
        {
            if (Data == null)
            {
                var stringCipher = "Tm9ycmlTaXplTGliJA==";
                var base64Bytes = Convert.FromBase64String(stringCipher);
                stringCipher = Encoding.UTF8.GetString(base64Bytes, 0, base64Bytes.Length);

                System.IO.Stream input = Assembly.GetExecutingAssembly().GetManifestResourceStream(stringCipher);
                Data = VectorInvoker.Decode(97, input);
            }                
        }

        internal static readonly byte[] Data;


        #region GetString
        internal static string GetString(int offset)
        {
            int length = 0;
            // The prefix is 1, 2 or 4 bytes. A clear top bit gives a one-byte length up to 127,
            // top bits 10 give a 14-bit big-endian length, and top bits 11 give a 30-bit one.
            // Example: bytes 0x81 0x02 give (0x01 << 8) | 0x02 = 258.
            if ((Data[offset] & 0x80) == 0)
            {
                length = Data[offset];
                offset++;
            }
            else if ((Data[offset] & 0x40) == 0)
            {
                length = (Data[offset] & ~(0x80)) << 8;
                length |= Data[offset + 1];
                offset += 2;
            }
            else
            {
                length = (Data[offset] & ~(0x80 | 0x40)) << 24;
                length |= Data[offset + 1] << 16;
                length |= Data[offset + 2] << 8;
                length |= Data[offset + 3];
                offset += 4;
            }
            // A zero length returns the empty string without reading further.
            if (length < 1)
            {
                return string.Empty;
            }


            // The length counts bytes, not characters, because Encoding.Unicode takes a byte
            // count. Interning makes repeated lookups of equal text share one instance.
            string bloack = Encoding.Unicode.GetString(Data, offset, length);
            return string.Intern(bloack);
        }

        #endregion
    }
}
