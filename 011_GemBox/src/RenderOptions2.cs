/// <summary>
/// Caches a processed image per ImageItem, keyed by ImageRequestComparer so items with equal tag,
/// crop, effects, z-order and both string members share one entry. BuildImage gets the raw stream
/// from imageSource or the item itself, rasterizes vector content to PNG through the exporter, and
/// applies crop, effects and z-order only when any of them is set.
/// </summary>
internal sealed class RenderOptions2 {
   readonly ImageSource imageSource;
   readonly ExporterRegistry exporter;
   System.Collections.Generic.Dictionary<ImageItem, CachedImage>? cache;

   public RenderOptions2(ImageSource? getStream, ExporterRegistry getRasterizer) {
      imageSource = getStream;
      exporter = getRasterizer;
   }

   [System.Runtime.CompilerServices.IndexerName("Image")]
   public CachedImage? this[ImageItem drawing] {
      get {
         bool found;
         CachedImage result;

         // The first lookup only creates the dictionary and falls through to build; later lookups
         // return any cached entry, including a null one, so failed builds are not retried.
         if (cache is null)
            cache = new System.Collections.Generic.Dictionary<ImageItem, CachedImage>(ImageRequestComparer.Instance);
         else if (found = cache.TryGetValue(drawing, out result))
            return result;

         result = BuildImage(drawing, imageSource, exporter);
         cache.Add(drawing, result);
         return result;
      }
   }

   public static CachedImage? BuildImage(ImageItem drawing, ImageSource getStream, ExporterRegistry getRasterizer) {
      var stream = getStream is not null ? getStream[drawing] : drawing.__n2744cdb6b4102635b551f4e5();

      // Vector content is rasterized to PNG first; if that throws, no image is produced.
      if (AlphaDetector.xco(stream, out _) == bga.Vector) {
         try {
            stream = getRasterizer.butx(stream, ImageFormat2.Png);
         } catch {
            return null;
         }
      }

      // With no crop, no bitmap effects and no z-order the stream is used as is.
      if (drawing.Crop == default(Padding)
           && !drawing.GetBitmapEffects().HasEffects
           && drawing.GetZOrder() == null)
         return new CachedImage(stream, drawing.cfpl, drawing.cfpm);

      // Out-of-memory, external and argument failures are swallowed, leaving the previous stream
      // in use; other exceptions propagate.
      try {
         stream = getRasterizer.butw(stream, drawing.Crop, drawing.GetBitmapEffects(), drawing.GetZOrder());
      } catch (System.Exception e) when (e is System.OutOfMemoryException
                                         or System.Runtime.InteropServices.ExternalException
                                         or System.ArgumentException) {
      }

      if (stream is null)
         return null;
      return new CachedImage(stream, drawing.cfpl, drawing.cfpm);
   }

   internal sealed class ImageRequestComparer : System.Collections.Generic.IEqualityComparer<ImageItem> {
      private ImageRequestComparer() {
      }

      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public static readonly RenderOptions2.ImageRequestComparer Instance = new ImageRequestComparer();
      public bool Equals(ImageItem x, ImageItem y) {
         if (ReferenceEquals(x, y))
            return true;
         if (x is null || y is null)
            return false;

         // Null and empty strings count as equal for cfpl and cfpm; GetHashCode hashes both as 0,
         // keeping the two methods consistent for those members.
         if (x.GetZOrder() == y.GetZOrder()
             && x.Crop == y.Crop
             && System.Object.Equals(x.GetBitmapEffects(), y.GetBitmapEffects())
             && (string.IsNullOrEmpty(x.cfpl) ? string.IsNullOrEmpty(y.cfpl) : x.cfpl == y.cfpl)
             && (string.IsNullOrEmpty(x.cfpm) ? string.IsNullOrEmpty(y.cfpm) : x.cfpm == y.cfpm)
             && System.Object.Equals(x.GetTag(), y.GetTag()))
            return true;

         return false;
      }

      public int GetHashCode(ImageItem drawing) {
         var hash = new System.HashCode();

         hash.Add(HashExtensions.GetReferenceHashOrZero(drawing.GetTag()));
         hash.Add(drawing.Crop);
         hash.Add(drawing.GetBitmapEffects().GetHashCode());
         hash.Add(!string.IsNullOrEmpty(drawing.cfpl) ? drawing.cfpl.GetHashCode() : 0);
         hash.Add(!string.IsNullOrEmpty(drawing.cfpm) ? drawing.cfpm.GetHashCode() : 0);
         // A null z-order hashes as 0.
         hash.Add(drawing.GetZOrder() ?? 0);

         return hash.ToHashCode();
      }
   }
}
