/*
 * Extension helpers that move text between chars and bytes through a CodecKind encoder. ToBytes
 * and WriteEncoded encode, the first into an exactly sized new array and the second into a
 * ByteBuffer whose counter it advances; GetString and GetStringFromSegment decode, the latter
 * reading a dtw encoder's segment through its own offset fields.
 */
using System;
using System.Buffers;

static class EncodingExtensions
{
    public static byte[] ToBytes(this CodecKind encoder, System.ReadOnlySpan<char> block)
    {
        Guard2.NotNull(encoder, StringTable.bvwc(-1060753942));

        // The array length comes from the encoder's count for the same block, so encoding at
        // offset 0 fills it.
        var textData = new byte[encoder.__n54017503de9693e9d7030c9e(block)];
        encoder.__n46fd6d63aff98eb184820d1c(block, textData, 0);

        return textData;
    }

    public static string GetString(this CodecKind encoder, byte[] buffer)
    {
        Guard2.NotNull(encoder, StringTable.bvwc(-1060753942));
        Guard2.NotNull(buffer, StringTable.bvwc(-1061137990));
        return encoder.__n7c493dd9465f3a92cd5337ee(buffer, 0, buffer.Length);
    }

    internal static TextSlice WriteEncoded(this dtw encoder, ByteBuffer newBlueprint, ReadOnlySpan<char> block)
    {
        newBlueprint.tyz(encoder.__n1778ad8d20cbf973e0a1a6e0(block.Length));
        // The returned count is added to tyr so the buffer moves past the new bytes before tyv
        // builds the slice.
        newBlueprint.tyr += encoder.__n46fd6d63aff98eb184820d1c(
            block, newBlueprint.tys.akgy, newBlueprint.tyq);
        return newBlueprint.tyv();
    }

    internal static string GetStringFromSegment(this CodecKind encoder, ByteSegment textData)
    {
        // Other encoders decode from bekd() starting at 0.
        if (encoder is not dtw textEncoder)
            return encoder.__n7c493dd9465f3a92cd5337ee(textData.bekd(), 0, textData.bejy());

        return textEncoder.__n7c493dd9465f3a92cd5337ee(
            textData.bejw, textData.beju, textData.bejy());
    }

    internal static void ReserveChars(CodecKind encoder, char c, char c2, int v) { } // Do nothing!

    internal static void ReserveBytes(CodecKind encoder, byte[] bytes, int v) { } // Do nothing!
}
