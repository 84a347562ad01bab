/*
 * Turns a stream whose first byte holds flags into a byte array, optionally DES-decrypting and
 * then inflating the payload. DecodeCore reads and inverts the flag byte and skips two header
 * bytes. For each set flag, it writes into one of two shared static MemoryStreams. The last buffer
 * written is returned as an array; when no stage produced output, the rest of the stream is
 * returned as read. Because the buffers are shared, Decode wraps DecodeCore in a lock, and the
 * overload with a seed calls DecodeCore without the lock if a HostProtectionException is thrown.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;

namespace QuaraRen
{
    internal class VectorInvoker
    {
        private static readonly object SyncRoot;
        private static readonly MemoryStream DecryptBuffer;
        private static readonly MemoryStream InflateBuffer;

        static VectorInvoker()
        {
            DecryptBuffer = new MemoryStream(0);
            InflateBuffer = new MemoryStream(0);
            SyncRoot = new object();
        }

        /// <summary>
        /// Parses the 16 hex digits after the token label in the assembly's full name into 8 bytes
        /// in text order. For example, 0011223344556677 becomes 00 11 … 77 once the little-endian
        /// BitConverter output is reversed. Returns null when the token is absent, reads null, or
        /// fails to parse.
        /// </summary>
        private static byte[] GetPublicKeyToken(Assembly assembly)
        {
            try
            {
                string fullName = assembly.FullName;
                int index = fullName.IndexOf("PublicKeyToken=");
                if (index < 0)
                {
                    index = fullName.IndexOf("publickeytoken=");
                }
                if (index < 0)
                {
                    return null;
                }
                // 15 is the length of the label text searched for.
                index += 15;
                if (fullName[index] == 'n' || fullName[index] == 'N')
                {
                    return null;
                }
                string token = fullName.Substring(index, 16);
                long value = long.Parse(token, NumberStyles.HexNumber);
                byte[] bytes = BitConverter.GetBytes(value);
                Array.Reverse(bytes);
                return bytes;
            }
            catch
            {
            }
            return null;
        }

        internal static byte[] Decode(System.IO.Stream input)
        {
            lock (SyncRoot)
            {
                return DecodeCore(97L, input);
            }
        }

        internal static byte[] Decode(long seed, System.IO.Stream input)
        {
            try
            {
                return Decode(input);
            }
            catch (HostProtectionException)
            {
                return DecodeCore(97L, input);
            }
        }

        internal static byte[] DecodeCore(long seed, System.IO.Stream input)
        {
            System.IO.Stream source = input;
            MemoryStream result = null;
            // Flags are stored bitwise-inverted, so the byte is complemented before testing. The
            // bit with value 2 selects decryption, and the bit with value 8 selects inflation.
            ushort flags = (ushort)input.ReadByte();
            flags = (ushort)~flags;
            // Two more header bytes are read and discarded.
            for (int i = 1; i < 3; i++)
            {
                input.ReadByte();
            }

            if ((flags & 2) != 0)
            {
                var des = new DESCryptoServiceProvider();
                byte[] iv = new byte[8];
                // An 8-byte IV and then an 8-byte key follow the header.
                input.Read(iv, 0, 8);
                des.IV = iv;
                byte[] key = new byte[8];
                input.Read(key, 0, 8);
                bool keyIsEmpty = true;
                foreach (byte part in key)
                {
                    if (part != 0)
                    {
                        keyIsEmpty = false;
                        break;
                    }
                }
                // When every key byte is zero, the key comes from the executing assembly's public
                // key token instead.
                if (keyIsEmpty)
                {
                    key = GetPublicKeyToken(Assembly.GetExecutingAssembly());
                }
                des.Key = key;

                // The shared buffer is rewound before reuse, which is why callers hold SyncRoot.
                DecryptBuffer.Position = 0L;
                ICryptoTransform decryptor = des.CreateDecryptor();
                int inputBlockSize = decryptor.InputBlockSize;
                byte[] outputBlock = new byte[decryptor.OutputBlockSize];
                byte[] inputBlock = new byte[decryptor.InputBlockSize];
                int position = (int)input.Position;
                // Full blocks are transformed while more than one block's worth remains. The last
                // block, possibly partial, goes to TransformFinalBlock, which also strips padding.
                while (position + inputBlockSize < input.Length)
                {
                    input.Read(inputBlock, 0, inputBlockSize);
                    int written = decryptor.TransformBlock(inputBlock, 0, inputBlockSize, outputBlock, 0);
                    DecryptBuffer.Write(outputBlock, 0, written);
                    position += inputBlockSize;
                }
                input.Read(inputBlock, 0, (int)(input.Length - position));
                byte[] finalBlock = decryptor.TransformFinalBlock(inputBlock, 0, (int)(input.Length - position));
                DecryptBuffer.Write(finalBlock, 0, finalBlock.Length);
                // The decrypted bytes become the source for inflation and the result if inflation
                // does not run.
                source = DecryptBuffer;
                source.Position = 0L;
                result = DecryptBuffer;
            }

            // Inflation reads from the decrypted buffer when decryption ran, otherwise straight
            // from the input stream.
            if ((flags & 8) != 0)
            {
                // Any failure during inflation is swallowed, leaving result as the decrypted
                // buffer or null.
                try
                {
                    InflateBuffer.Position = 0L;
                    var inflater = new DeflateStream(source, CompressionMode.Decompress);
                    // Reads in 1000-byte chunks and stops after the first read shorter than a full
                    // chunk.
                    int chunkSize = 1000;
                    byte[] chunk = new byte[chunkSize];
                    int read;
                    do
                    {
                        read = inflater.Read(chunk, 0, chunkSize);
                        if (read > 0)
                        {
                            InflateBuffer.Write(chunk, 0, read);
                        }
                    } while (read >= chunkSize);
                    result = InflateBuffer;
                }
                catch (Exception)
                {
                }
            }

            // Returns the buffer of the last stage that completed.
            if (result != null)
            {
                return result.ToArray();
            }

            // With neither stage applied, the bytes remaining after the header are returned
            // unchanged.
            byte[] raw = new byte[input.Length - input.Position];
            input.Read(raw, 0, raw.Length);
            return raw;
        }
    }
}
