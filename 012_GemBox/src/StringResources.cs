/*
 * Returns strings by integer id, decoding them from an embedded manifest resource on first request
 * and keeping them in a concurrent dictionary. The first Load under the lock opens the resource,
 * reads the key header and derives keyMask. Each lookup then seeks to a position derived from the
 * id and mask and reads a key, a flagged length and the payload. It undoes a byte-wise XOR stream,
 * an optional XOR with the assembly's public key token and optional decompression, then builds the
 * string from one- or two-byte characters. At a fixed cache size the reader and key material are
 * released.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

internal static class StringResources {
    /// <summary>
    /// Changed during setup; Load compares its value with a fixed expected value when choosing the
    /// character width and whether to keep the decoded text.
    /// </summary>
    static int flags;
    static ResourceReader reader;
    /// <summary>
    /// Also serves as the lock object for the reader and key fields.
    /// </summary>
    static ConcurrentDictionary<int, string> cache;
    static short fixedKeyLength;
    /// <summary>
    /// Used once to derive keyMask, then set to zero.
    /// </summary>
    static int seed;
    /// <summary>
    /// When the header gives a non-zero length, one key serves every entry; otherwise each entry
    /// supplies its own key.
    /// </summary>
    static byte[] sharedKey;
    static byte[] publicKeyToken;
    static int keyMask;

    [MethodImpl(MethodImplOptions.NoInlining)]
    static StringResources() {
        cache = new ConcurrentDictionary<int, string>();
        seed = -1106787462;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static string GetString(int id) {
        string value;
        // Fast path that reads the dictionary without taking the lock.
        if (cache.TryGetValue(id, out value))
            return value;

        return Load(id, true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static string Load(int id, bool cacheResult) {
        // The first pass skips the cache check because GetString just made it; later passes follow
        // a redirect and check the cache for the new id.
        bool firstPass = true;

        while (true) {
            string result;
            if (!firstPass && cache.TryGetValue(id, out result))
                return result;

            firstPass = false;

            int mask, length, entryFlags, currentFlags, expectedFlags;
            byte[] keyBytes, data, token;

            lock (cache) {
                // Null on first use, and again after the reader is released at the cache limit.
                if (reader == null) {
                    Assembly assembly = Assembly.GetExecutingAssembly();
                    flags |= 1610370;

                    // The resource name is assembled one character at a time from bytes packed
                    // into integers.
                    var name = new StringBuilder();
                    int chunk = 1249268591;
                    name.Append((char)(byte)chunk).Append((char)(byte)(chunk >> 8)).Append((char)(byte)(chunk >> 16)).Append((char)(byte)(chunk >> 24));
                    chunk = 810447970;
                    name.Append((char)(byte)(chunk >> 8)).Append((char)(byte)(chunk >> 24)).Append((char)(byte)(chunk >> 16)).Append((char)(byte)chunk);
                    chunk = 1668967526;
                    name.Append((char)(byte)(chunk >> 8)).Append((char)(byte)chunk).Append((char)(byte)(chunk >> 16)).Append((char)(byte)(chunk >> 24));
                    chunk = 116;
                    name.Append((char)(byte)chunk);

                    reader = new ResourceReader(assembly.GetManifestResourceStream(name.ToString()));

                    short sharedKeyLength = (short)(reader.ReadInt16() ^ 19124);
                    // A zero shared length means a fixed per-entry key length follows; a value of
                    // -1 means each entry stores its own length.
                    if (sharedKeyLength == 0)
                        fixedKeyLength = (short)(reader.ReadInt16() ^ 8103);
                    else
                        sharedKey = reader.ReadBytes(sharedKeyLength);

                    // An empty token becomes null, which the token XOR step tests.
                    publicKeyToken = GetPublicKeyToken(GetAssemblyName(assembly));

                    mask = seed;
                    seed = 0;
                    mask ^= 655931214;

                    // Runs the sequence enumerator and folds each value into mixed, which is added
                    // into the mask stored as keyMask for later calls.
                    int mixed = 5293 * (mask ^ -602825975) % 27741677;
                    int step = 117;
                    Enumerator2<int> sequence = ((Sequence<int>)new SequenceGenerators.CombinedSequenceEnumerator(-2) { Start = mixed }).GetEnumerator();
                    try {
                        while (sequence.__n37dcae9bd8bf2ef8a8870a69()) {
                            int current = sequence.__n15a6ca7eb55cd024f218f2ea();
                            mixed ^= current - step;
                            step -= 3 + mixed >> 8;
                        }
                    } finally {
                        if (sequence != null)
                            sequence.__n89f0d25f9ad037f9e4cb4d43();
                    }

                    mask ^= 715364;
                    mask ^= 926623094;
                    mask += mixed;
                    keyMask = mask;

                    flags = (flags & 268435314) ^ 6788;
                } else {
                    mask = keyMask;
                }

                // The entry's position comes from the id and the mask.
                int position = id ^ -78589893 ^ mask;
                position ^= 1501206557;
                reader.GetStream().Position = (long)position;

                if (sharedKey != null) {
                    keyBytes = sharedKey;
                } else {
                    short keyLength;
                    if (fixedKeyLength == -1)
                        keyLength = (short)(reader.ReadInt16() ^ 20428 ^ position);
                    else
                        keyLength = fixedKeyLength;

                    if (keyLength == 0) {
                        keyBytes = null;
                    } else {
                        keyBytes = reader.ReadBytes(keyLength);
                        // Each per-entry key byte is XORed with one byte of keyMask, cycling low
                        // to high: key bytes 0 and 4 use the lowest byte, bytes 3 and 7 the
                        // highest.
                        for (int i = 0; i != keyBytes.Length; i++)
                            keyBytes[i] ^= (byte)(keyMask >> ((i & 3) << 3));
                    }
                }

                length = reader.ReadInt32() ^ position ^ -2068568101 ^ mask;
                // After unmasking, a length of -2 marks a redirect, not real data.
                if (length == -2) {
                    byte[] redirect = reader.ReadBytes(4);
                    int redirectMask = -2068568101 ^ mask;
                    // Four bytes in a shuffled byte order form a new id, and the loop starts again
                    // with it.
                    id = (redirect[2] | redirect[3] << 16 | redirect[0] << 8 | redirect[1] << 24) ^ -redirectMask;
                    continue;
                }

                currentFlags = flags;
                expectedFlags = 1607814;
                entryFlags = length;
                // The top bits are flags (bit 31 single-byte characters, bit 30 skip caching, bit
                // 29 compressed); the low 28 bits are the payload length.
                length &= 0x0FFFFFFF;
                data = reader.ReadBytes(length);
                token = publicKeyToken;
            }

            bool singleByteChars = (entryFlags & int.MinValue) != 0;
            bool compressed = (entryFlags & 0x20000000) != 0;
            bool skipCache = (entryFlags & 0x40000000) != 0;
            int checkValue = currentFlags - 12;

            // Reads key bytes 0 to 2, so the key must have at least three bytes.
            byte seedByte = keyBytes[1];
            int count = data.Length;
            byte previous = (byte)(count + 11 ^ seedByte + 7);
            uint state = (keyBytes[0] | (uint)keyBytes[2] << 8) + ((uint)previous << 3);
            ushort noise = 0;
            // A linear congruential generator with the common constants 214013 and 2531011
            // advances every second byte, and its high 16 bits give two noise bytes, low byte
            // first. Each output byte also mixes in the previous encrypted byte.
            for (int i = 0; i < count; i++) {
                if ((1 & i) == 0) {
                    state = state * 214013u + 2531011u;
                    noise = (ushort)(state >> 16);
                }

                byte noiseByte = (byte)noise;
                noise >>= 8;
                byte encrypted = data[i];
                data[i] = (byte)(seedByte ^ encrypted ^ 3 + previous ^ noiseByte);
                previous = encrypted;
            }

            // When the flags match, this pass runs only if the assembly has a public key token.
            // Each token byte, cycling every 8, is rotated left by 3 before the XOR.
            if (token != null != !(expectedFlags == currentFlags)) {
                for (int i = 0; i < length; i++) {
                    byte tokenByte = token[i & 7];
                    tokenByte = (byte)(tokenByte << 3 | tokenByte >> 5);
                    data[i] = (byte)(data[i] ^ tokenByte);
                }
            }

            int outputLength;
            byte[] output;
            if (!compressed) {
                outputLength = length;
                output = data;
            } else {
                // A compressed payload starts with a 4-byte output length in a shuffled byte
                // order, so decompression begins at index 4.
                outputLength = data[2] | data[0] << 16 | data[3] << 8 | data[1] << 24;
                output = new byte[outputLength];
                Decompress(data, 4, output);
            }

            // Single-byte characters are used only when the entry flag is set and the flags match;
            // otherwise bytes pair as little-endian UTF-16, so 0x41, 0x00 gives 'A'.
            if (singleByteChars && checkValue == expectedFlags - 12) {
                char[] chars = new char[outputLength];
                for (int i = 0; i < outputLength; i++)
                    chars[i] = (char)output[i];

                result = new string(chars);
            } else {
                char[] chars = new char[outputLength / 2];
                int charIndex = 0;
                for (int i = 0; i < outputLength; i += 2)
                    chars[charIndex++] = (char)(output[i] | output[1 + i] << 8);

                result = new string(chars);
            }

            checkValue += (127 + (3 & checkValue)) << 5;
            // When the check fails, the result becomes a number formatted from length, id and the
            // check value instead of the decoded text.
            if (checkValue != expectedFlags - 12 + ((127 + (expectedFlags - 12 & 3)) << 5)) {
                int tamperValue = length + id ^ 936568 ^ checkValue & 1293;
                result = tamperValue.ToString(new string((char)88, 1));
            }

            // The text is interned and cached unless the entry's skip flag is set or the caller
            // passed false.
            if (!skipCache & cacheResult) {
                result = string.Intern(result);
                cache[id] = result;
                // When exactly 6284 entries are cached, the reader is closed and the key fields
                // are cleared; a later uncached id reopens the resource.
                if (cache.Count == 6284) {
                    lock (cache) {
                        if (reader != null) {
                            reader.Close();
                            reader = null;
                            sharedKey = null;
                            publicKeyToken = null;
                        }
                    }
                }
            }

            return result;
        }
    }

    static AssemblyName GetAssemblyName(Assembly assembly) {
        try {
            return assembly.GetName();
        } catch {
            // Falls back to parsing FullName when GetName throws.
            return new AssemblyName(assembly.FullName);
        }
    }

    static byte[] GetPublicKeyToken(AssemblyName name) {
        byte[] token = name.GetPublicKeyToken();
        if (token != null && token.Length == 0)
            token = null;
        return token;
    }

    /// <summary>
    /// Each control byte supplies eight flags, low bit first. A set bit reads a 2-byte
    /// back-reference: length is the first byte's top six bits plus 3, and distance is the low 10
    /// bits of both bytes. For example, 0x0C, 0x05 copies 6 bytes from 5 back. A clear bit copies
    /// one literal byte. Copying byte by byte allows overlapping runs, and a distance reaching
    /// before the output's start ends decoding with the rest left zero.
    /// </summary>
    static void Decompress(byte[] input, int inputIndex, byte[] output) {
        int outputIndex = 0;
        int bit = 128;
        int control = 0;
        int outputLength = output.Length;
        while (outputIndex < outputLength) {
            // bit starts at 128, so the first shift reaches 256 and forces a control byte to be
            // read before any data.
            if ((bit <<= 1) == 256) {
                bit = 1;
                control = input[inputIndex++];
            }

            if ((control & bit) != 0) {
                int runLength = (input[inputIndex] >> 2) + 3;
                int distance = (input[inputIndex] << 8 | input[inputIndex + 1]) & 1023;
                inputIndex += 2;
                int source = outputIndex - distance;
                if (source < 0)
                    return;

                while (--runLength >= 0 && outputIndex < outputLength)
                    output[outputIndex++] = output[source++];
            } else {
                output[outputIndex++] = input[inputIndex++];
            }
        }
    }

    private sealed class ResourceReader {
        private Stream stream;
        private byte[] buffer;

        public ResourceReader(Stream stream) {
            this.stream = stream;
            buffer = new byte[4];
        }

        public Stream GetStream() {
            return stream;
        }

        public short ReadInt16() {
            Fill(2);
            // Little-endian: buffer[0] is the low byte.
            return (short)(buffer[0] | buffer[1] << 8);
        }

        public int ReadInt32() {
            Fill(4);
            return buffer[0] | buffer[1] << 8 | buffer[2] << 16 | buffer[3] << 24;
        }

        private static void ThrowEndOfStream() {
            throw new EndOfStreamException();
        }

        /// <summary>
        /// Loops until count bytes have arrived and throws EndOfStreamException if the stream ends
        /// first; a single byte goes through ReadByte.
        /// </summary>
        private void Fill(int count) {
            int offset = 0;
            int read;
            if (count == 1) {
                read = stream.ReadByte();
                if (read == -1)
                    ThrowEndOfStream();
                buffer[0] = (byte)read;
                return;
            }

            do {
                read = stream.Read(buffer, offset, count - offset);
                if (read == 0)
                    ThrowEndOfStream();
                offset += read;
            } while (offset < count);
        }

        public void Close() {
            Stream current = stream;
            // Clears the stream and buffer, so later reads on this reader fail.
            stream = null;
            if (current != null)
                current.Close();
            buffer = null;
        }

        /// <summary>
        /// Unlike Fill, a short read does not throw; it returns an array trimmed to the bytes
        /// actually read.
        /// </summary>
        public byte[] ReadBytes(int count) {
            if (count < 0)
                throw new ArgumentOutOfRangeException();

            byte[] bytes = new byte[count];
            int offset = 0;
            do {
                int read = stream.Read(bytes, offset, count);
                if (read == 0)
                    break;
                offset += read;
                count -= read;
            } while (count > 0);

            if (offset != bytes.Length) {
                byte[] trimmed = new byte[offset];
                Buffer.BlockCopy(bytes, 0, trimmed, 0, offset);
                bytes = trimmed;
            }

            return bytes;
        }
    }
}
