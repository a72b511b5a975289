/*
 * Saves a collection's version counter and writes it back on Dispose. Enumerators whose saved
 * version matches therefore keep working after changes made before disposal.
 */
using System;

namespace GemBox.Pdf.Content
{
    internal sealed partial class PdfContentElementCollection
    {
        internal readonly struct VersionResetter : IDisposable
        {
            private readonly PdfContentElementCollection collection;
            private readonly int version;

            internal VersionResetter(PdfContentElementCollection collection)
            {
                this.collection = collection;
                this.version = collection.version;
            }

            public void Dispose()
            {
                collection.version = this.version;
            }
        }
    }    
}
