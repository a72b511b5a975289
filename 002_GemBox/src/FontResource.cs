/// <summary>
/// Base type for a loaded font that exposes its origin through a StreamSource, its format, and a
/// way to write it out. Subclasses supply the source, the format and the stream-based Save, and the
/// path-based Save and ToString are built on those.
/// </summary>
internal abstract class FontResource
    {
        protected abstract StreamSource GetSource();

        public StreamSource Source() => GetSource();
        
        public virtual bool IsSubset() => false;
        
        public virtual bool IsSymbolic() => false;

        public abstract FontFormat GetFormat();

        public virtual System.Uri GetUri() => Source()?.GetUri();

        public abstract void Save(System.IO.Stream stream);

        public void Save(string path)
        {
            // The extension is replaced by the format's default one, or the path's own extension
            // is kept when the format has none. File.Create overwrites any existing file at the
            // resulting path.
            using (var stream = System.IO.File.Create(System.IO.Path.ChangeExtension(path, GetDefaultExtension(GetFormat()) ?? System.IO.Path.GetExtension(path))))
                Save(stream);
        }

        static string GetDefaultExtension(FontFormat format)
        {
            switch (format)
            {
                case FontFormat.CompositeFamily: return ResourceStrings.ResolveString(1898190178);
                case FontFormat.TrueTypeOpenCollection: return ResourceStrings.ResolveString(1898421201);
                case FontFormat.TrueType:
                case FontFormat.Bitmap:
                // These three formats share one extension.
                case FontFormat.BitmapApple: return ResourceStrings.ResolveString(1898421214);
                case FontFormat.OpenType: return ResourceStrings.ResolveString(1898421188);
                default: return null;
            }
        }

        public sealed override string ToString() => GetUri()?.ToString() ?? base.ToString();
    }
