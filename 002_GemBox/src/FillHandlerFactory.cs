/*
 * Reads a type number at the given absolute offset and builds the matching processor, falling back
 * to a RejectingFilter for any other value.
 */
using System.IO;

internal static class FillHandlerFactory
{
    public static ProcessorBase ReadByType(ByteReader reader, long offset, ParseContext2 context)
    {
        reader.lag(offset, SeekOrigin.Begin);
        var type = reader.lar();

        switch (type)
        {
            case 1: return GlyphSubstitutor.Create(reader, offset, context);
            case 2: return GlyphMatcher.Create(reader, offset, context);
            case 3: return ddx.ajiv(reader, offset, context);
            default: return new RejectingFilter();
        }
    }
}
