/*
 * Reads a one-byte flag at offset: value 1 makes ImageFactory build the content from the same
 * reader and offset, and any other value yields a NullBlendPass.
 */
using System.IO;

internal static class ContentLoader
{
    public static EffectBase LoadContent(BinaryStreamReader reader, long offset, LoadOptions2 options)
    {
        reader.Seek(offset, SeekOrigin.Begin);

        EffectBase content;

        if (reader.ReadByte() is 1)
        {
            content = ImageFactory.Create(reader, offset, options);
        }
        else
        {
            content = new NullBlendPass();
        }

        return content;
    }
}
