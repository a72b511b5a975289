/*
 * Parses a table group from a stream and hands back the stored result on later calls. GetOrLoad
 * checks the CachedValue wrapper with bkcx(), and when that reports false it calls Load, which
 * rewinds the stream, checks a version byte and runs TableParser from offset 0.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;

internal sealed class CachedStreamReader : BinaryTableBase
{
    private CachedValue<NamedItemGroup2> cachedValue;

    internal CachedStreamReader(Stream stream) : base(stream) { }

    internal NamedItemGroup2 GetOrLoad()
    {
        if (!cachedValue.bkcx())
        {
            CachedValue<NamedItemGroup2> value;
            // Load's result, null included, goes through the explicit conversion and is stored
            // before it is returned.
            cachedValue = value = (CachedValue<NamedItemGroup2>)Load();
            return value.bkcy();
        }

        return cachedValue.bkcy();
    }

    private NamedItemGroup2 Load()
    {
        try
        {
            acpn().Position = 0L;
            BinaryStreamReader reader = new BinaryStreamReader(acpn(), true);
            NamedItemGroup2 result;
            try
            {
                // Four header bytes are read, but only the first is checked; any value other than
                // 1 yields null.
                byte version = reader.bkps();
                reader.bkps();
                reader.bkps();
                reader.bkps();
                if (version != 1)
                {
                    result = null;
                }
                else
                {
                    result = new TableParser().ayom(reader, 0L);
                }
            }
            finally
            {
                ((IDisposable)reader).Dispose();
            }

            return result;
        }
        catch (Exception ex)
        {
            // Fatal exceptions are rethrown, and any other failure while reading becomes a null
            // result.
            if (ExceptionExtensions.IsFatal(ex))
                throw;
            
            return null;
        }
    }
}
