/// <summary>
/// Maps hash algorithm names to fixed sizes and to entries in an OidMap, and computes digests with
/// the framework's HashAlgorithm. Both tables are built once in the static constructor from
/// resolved resource strings. Each ComputeHash overload creates and disposes its own algorithm
/// instance, so calls share no hashing state. ToHex chains one of those overloads with hex
/// encoding.
/// </summary>
internal static class BinaryText
    {
        /// <summary>
        /// Keyed by resolved name with the default comparer, so GetSize lookups are ordinal and
        /// case-sensitive.
        /// </summary>
        static readonly System.Collections.Generic.Dictionary<string, int> hashSizes;
        public static readonly OidMap ContentTypes;

        static BinaryText()
        {
            hashSizes = new System.Collections.Generic.Dictionary<string, int>
            {
                { ResourceStrings.ResolveString(1898328138), 16 },
                { ResourceStrings.ResolveString(1898328188), 20 },
                { ResourceStrings.ResolveString(1898328172), 20 },
                { ResourceStrings.ResolveString(1898331565), 32 },
                { ResourceStrings.ResolveString(1898328167), 48 },
                { ResourceStrings.ResolveString(1898328212), 64 }
            };

            var map = new OidMap();
            map.Add(ResourceStrings.ResolveString(1898328201), ResourceStrings.ResolveString(1898328138));
            map.Add(ResourceStrings.ResolveString(1898328242), ResourceStrings.ResolveString(1898328188));
            map.Add(ResourceStrings.ResolveString(1898328285), ResourceStrings.ResolveString(1898328172));
            map.Add(ResourceStrings.ResolveString(1898328265), ResourceStrings.ResolveString(1898331565));
            map.Add(ResourceStrings.ResolveString(1898328302), ResourceStrings.ResolveString(1898328167));
            map.Add(ResourceStrings.ResolveString(1898328339), ResourceStrings.ResolveString(1898328212));
            // Each AddChained links a new name to a key that one of the Add calls above has
            // already added. Build then produces the map, and ContentTypes is assigned only after
            // every entry is in place.
            ContentTypes = map.AddChained(ResourceStrings.ResolveString(1898328368), ResourceStrings.ResolveString(1898328242))
            .AddChained(ResourceStrings.ResolveString(1898328353), ResourceStrings.ResolveString(1898328285))
            .AddChained(ResourceStrings.ResolveString(1898328405), ResourceStrings.ResolveString(1898328265))
            .AddChained(ResourceStrings.ResolveString(1898328395), ResourceStrings.ResolveString(1898328302))
            .AddChained(ResourceStrings.ResolveString(1898328441), ResourceStrings.ResolveString(1898328339))
            .Build();
        }

        /// <summary>
        /// An unknown name, or one that differs only in case, yields -1 instead of throwing; a null
        /// name throws from the dictionary lookup.
        /// </summary>
        public static int GetSize(string algorithm) => hashSizes.TryGetValue(algorithm, out var size) ? size : -1;

        public static byte[] ComputeHash(string algorithm, System.IO.Stream stream)
        {
            // HashAlgorithm.Create returns null for a name it does not recognise, and in that case
            // the ComputeHash call below throws NullReferenceException.
            using (var hash = System.Security.Cryptography.HashAlgorithm.Create(algorithm))
                return hash.ComputeHash(stream);
        }

        public static byte[] ComputeHash(string algorithm, byte[] data, int offset, int count)
        {
            using (var hash = System.Security.Cryptography.HashAlgorithm.Create(algorithm))
                return hash.ComputeHash(data, offset, count);
        }

        public static byte[] ComputeHash(string algorithm, byte[] data)
        {
            using (var hash = System.Security.Cryptography.HashAlgorithm.Create(algorithm))
                return hash.ComputeHash(data);
        }

        /// <summary>
        /// Null input gives null. Otherwise the digest under one fixed algorithm name is rendered
        /// as uppercase hex, two characters per byte.
        /// </summary>
        public static string ToHex(byte[] data) => data == null ? null : System.Convert.ToHexString(ComputeHash(ResourceStrings.ResolveString(1898328172), data));
    }
