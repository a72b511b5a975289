/*
 * Loads a document from a stream and caches it. GetDocument calls LoadDocument whenever
 * cachedDocument.bmfx() is false, then returns cachedDocument.bmfy().
 */
using External.Office.Doc;

internal sealed class StreamDocumentLoader : StreamSourceBase
{
    private CachedResult<FontEntry2> cachedDocument; // Cached value.

    internal StreamDocumentLoader(System.IO.Stream stream) : base(stream) { } 

    internal FontEntry2 GetDocument()
    {
        if (!cachedDocument.bmfx())
        {
            CachedResult<FontEntry2> local = (CachedResult<FontEntry2>)LoadDocument();
            cachedDocument = local;
        }
        return cachedDocument.bmfy();
    }

    private FontEntry2 LoadDocument()
    {
        try
        {
            // Rewinds so that each load reads the header from offset 0, whatever earlier reads
            // did.
            GetBaseStream().Position = 0L;
            using (BigEndianReader me = new BigEndianReader(GetBaseStream(), true))
            {
                byte fmtId0 = me.ReadByte();
                me.ReadByte();
                me.ReadByte();
                me.ReadByte();
                // Only the first header byte is checked: 1 builds the document via cicf, and any
                // other value yields null.
                return fmtId0 == 1 ? new DocumentBuilder2().cicf(me, 0L) : null;
            }
        }
        catch (System.Exception ex)
        {
            // Exceptions that aptm flags are rethrown; any other exception becomes a null result.
            if (ExceptionFilter.aptm(ex))
                throw;
            return null;
        }
    }
}
