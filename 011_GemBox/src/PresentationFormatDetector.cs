/// <summary>
/// Identifies a presentation stream by its first eight bytes: a ZipSignature prefix selects Pptx, a
/// CompoundFileSignature prefix selects Pptx when PptxLoadOptions reports it encrypted and Ppt
/// otherwise, and anything else gives null.
/// </summary>
internal sealed class PresentationFormatDetector {
   static readonly byte[] ZipSignature = [80, 75, 3, 4];
   static readonly byte[] CompoundFileSignature = [208, 207, 17, 224, 161, 177, 26, 225];
   static bool HasSignature(byte[] buffer, byte[] signature) {
      for (var i = 0; i < signature.Length; i++)
         if (buffer[i] != signature[i])
            return false;
      return true;
   }

   public static bool IsZipPackage(System.IO.Stream stream) {
      var buffer = new byte[8];
      stream.Read(buffer, 0, 8);
      // Rewinding after the peek lets the caller, and IsEncrypted, read from the start; the stream
      // must therefore be seekable.
      stream.Position = 0;
      return HasSignature(buffer, ZipSignature);
   }

   public static GemBox.Presentation.LoadOptions? DetectLoadOptions(System.IO.Stream stream) {
      var buffer = new byte[8];
      stream.Read(buffer, 0, 8);
      stream.Position = 0;
      if (HasSignature(buffer, ZipSignature))
         return GemBox.Presentation.LoadOptions.Pptx;
      if (HasSignature(buffer, CompoundFileSignature)) {
         if (GemBox.Presentation.PptxLoadOptions.IsEncrypted(stream))
            return GemBox.Presentation.LoadOptions.Pptx;
         return GemBox.Presentation.LoadOptions.Ppt;
      }
      return null;
   }
}
