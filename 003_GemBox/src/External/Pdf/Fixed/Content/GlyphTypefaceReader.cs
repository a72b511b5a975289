using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Resources;

namespace External.Pdf.Fixed.Content
{
    /// <summary>
    /// Loads embedded font bytes as GlyphTypefaces through an in-memory package registered in the
    /// process-wide PackageStore. Dispose removes it, and after that the URIs it handed out no
    /// longer resolve.
    /// </summary>
    internal sealed class GlyphTypefaceReader : IDisposable
    {
        private static int packageCounter;
        private int partCounter;
        /// <summary>
        /// The interlocked counter gives each instance its own package URI, so concurrent readers
        /// never collide in the shared store.
        /// </summary>
        private readonly Uri packageUri = new Uri(Class15.smethod_0(-1943260702) + Interlocked.Increment(ref GlyphTypefaceReader.packageCounter), UriKind.Absolute);
        private readonly Package package = Package.Open(new MemoryStream(), FileMode.Create);
        public GlyphTypefaceReader()
        {
            PackageStore.AddPackage(this.packageUri, this.package);
        }
        public GlyphTypeface Read(byte[] data)
        {
            GlyphTypeface result;
            using (MemoryStream memoryStream = new MemoryStream(data))
            {
                // The part is written before the GlyphTypeface opens its URI. The part stays in
                // the package even if the load fails.
                Uri uri = this.AddFontPart(memoryStream);
                try
                {
                    result = new GlyphTypeface(uri);
                }
                catch
                {
                    // Font data that fails to load yields null instead of throwing.
                    result = null;
                }
            }
            return result;
        }
        private Uri AddFontPart(Stream source)
        {
            return this.AddPart(source, Class15.smethod_0(-1943260796));
        }
        private Uri AddPart(Stream source, string contentType)
        {
            // The counter is pre-incremented, so part numbers start at 1 and are unique within
            // this package.
            Uri uri = new Uri(Class15.smethod_0(-1943260761) + ++this.partCounter, UriKind.Relative);
            Stream stream = this.package.CreatePart(uri, contentType).GetStream();
            GlyphTypefaceReader.CopyStream(source, stream);
            // The data is flushed so that it is in the package before the pack URI is opened.
            stream.Flush();
            return PackUriHelper.Create(this.packageUri, uri);
        }
        public void Dispose()
        {
            PackageStore.RemovePackage(this.packageUri);
            this.package.Close();
        }
        public static void CopyStream(Stream source, Stream destination)
        {
            // 81920 bytes is the Stream.CopyTo default and stays below the 85000-byte
            // large-object-heap threshold.
            byte[] array = new byte[81920];
            int count;
            while ((count = source.Read(array, 0, array.Length)) != 0)
            {
                destination.Write(array, 0, count);
            }
        }
    }
}
