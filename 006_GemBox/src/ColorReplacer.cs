/// <summary>
/// Replaces one exact 4-byte pixel value with another in a 32-bit buffer, and reports a Bgra32
/// pixel format and 32 bits per pixel so callers supply four-byte pixels. ReplaceColor walks width
/// times height pixels from offset and compares and writes all four bytes together.
/// </summary>
internal sealed class ColorReplacer : DecodeHints
{
   private readonly hjx sourceColor;
   private readonly hjx replacementColor;

   public ColorReplacer(hjx source, hjx replacement)
   {
      sourceColor = source;
      replacementColor = replacement;
   }

   [System.Runtime.CompilerServices.SpecialName]
   public override DecodeOptions GetPixelFormat()
   {
      return DecodeOptions.Bgra32;
   }

   [System.Runtime.CompilerServices.SpecialName]
   protected override int GetBitsPerPixel()
   {
      return 32;
   }

   public override void ReplaceColor(byte[] buffer, int offset, int width, int height)
   {
      int pixel = 0;
      int pixelCount = width * height;
      while (pixel < pixelCount)
      {
         // A pixel changes only when all four bytes equal the source colour. A match on three of
         // the four bytes leaves the pixel as it is.
         if (buffer[offset] == sourceColor.bppd && buffer[offset + 1] == sourceColor.bppc && buffer[offset + 2] == sourceColor.bppb && buffer[offset + 3] == sourceColor.bppe)
         {
            buffer[offset] = replacementColor.bppd;
            buffer[offset + 1] = replacementColor.bppc;
            buffer[offset + 2] = replacementColor.bppb;
            buffer[offset + 3] = replacementColor.bppe;
         }
         pixel++;
         // The step is a fixed four bytes with no row stride, so the buffer is read as width times
         // height pixels packed back to back.
         offset += 4;
      }
   }
}
