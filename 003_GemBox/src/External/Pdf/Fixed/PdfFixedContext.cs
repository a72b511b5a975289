/*
 * Holds the shared state of one read pass. A single bag maps converted dictionaries to the pages,
 * fonts and images built from them, so each is built once. Lookups rely on PdfConvert sharing one
 * instance per indirect object. DrawingState values are frozen and interned, marked drawings are
 * indexed per page by MCID, and role mappings are recorded. AddPage must run before a page's
 * content is read, because AddMarkedDrawing always targets the most recently added page.
 */
using System.Collections.Generic;
using External.Fixed;
using External.Fixed.Content;
using External.Pdf.Advanced;
using External.Pdf.Fixed.Content;

namespace External.Pdf.Fixed
{
    /// <summary>
    /// Represents a context during a PDF drawing read operation.
    /// </summary>
    internal sealed class PdfFixedContext
    {
        readonly GlyphTypefaceReader glyphTypefaceReader;
        FixedPage currentPage;
        /// <summary>
        /// The value's type depends on which method added the key; GetPage, GetFont and GetImage
        /// cast to their own type.
        /// </summary>
        readonly IDictionary<object, object> bag = new Dictionary<object, object>();
        readonly IDictionary<DrawingState, DrawingState> states = new Dictionary<DrawingState, DrawingState>();
        readonly IDictionary<FixedPage, IDictionary<int, MarkedDrawing>> elements = new Dictionary<FixedPage, IDictionary<int, MarkedDrawing>>();
        readonly IDictionary<string, string> roles = new Dictionary<string, string>();

        public PdfFixedContext(GlyphTypefaceReader glyphTypefaceReader)
        {
            this.glyphTypefaceReader = glyphTypefaceReader;
        }

        public void AddPage(Dictionary dictionary, FixedPage page)
        {
            // Each page dictionary can be added once; Dictionary.Add throws ArgumentException on a
            // repeat.
            this.bag.Add(dictionary, page);
            this.elements.Add(page, new Dictionary<int, MarkedDrawing>());
            this.currentPage = page;
        }

        public FixedPage GetPage(Dictionary dictionary)
        {
            if (dictionary == null) return null;
            // The indexer throws KeyNotFoundException for a dictionary that AddPage never
            // registered.
            return (FixedPage)this.bag[dictionary];
        }

        public DrawingState CacheState(DrawingState drawingState)
        {
            // Equal unfrozen states collapse to the first one stored, which is frozen here so
            // later changes cannot alter a shared instance; equality comes from DrawingState
            // itself.
            if (drawingState.IsFrozen) return drawingState;

            DrawingState cachedState;
            if (!this.states.TryGetValue(drawingState, out cachedState))
            {
                cachedState = drawingState;
                cachedState.Freeze();
                this.states.Add(cachedState, cachedState);
            }
            return cachedState;
        }

        public Font GetFont(Dictionary dictionary)
        {
            object value;
            if (this.bag.TryGetValue(dictionary, out value))
                return (Font)value;

            var font = FontConverter.Convert(dictionary, this.glyphTypefaceReader);
            this.bag.Add(dictionary, font);
            return font;
        }

        public Image GetImage(Dictionary dictionary)
        {
            object value;
            if (this.bag.TryGetValue(dictionary, out value))
                return (Image)value;

            var image = GetImageInternal(dictionary);
            // A null result is cached as well, so a non-image dictionary is not converted again.
            this.bag.Add(dictionary, image);
            return image;
        }

        static Image GetImageInternal(Dictionary dictionary)
        {
            const string ImageSubtype = "Image";
            // Any Subtype other than "Image" yields no image.
            if (dictionary.GetString("Subtype") != ImageSubtype) return null;

            var source = BitmapConverter.Convert(dictionary);
            if (source == null) return null;

            return new BitmapImage(source);
        }

        public void AddMarkedDrawing(int mcid, MarkedDrawing drawing)
        {
            // Needs AddPage to have run first, and a repeated MCID on one page throws
            // ArgumentException.
            var pageElements = this.elements[this.currentPage];
            pageElements.Add(mcid, drawing);
        }

        public MarkedDrawing GetMarkedDrawing(FixedPage page, int mcid)
        {
            // An unknown page or MCID returns null rather than throwing.
            if (page == null) return null;

            IDictionary<int, MarkedDrawing> pageElements;
            MarkedDrawing drawing;
            if (this.elements.TryGetValue(page, out pageElements)
                && pageElements.TryGetValue(mcid, out drawing))
                return drawing;

            return null;
        }

        public void AddRole(string role, string standardRole)
        {
            // Each role can be mapped once; a repeated role throws ArgumentException.
            this.roles.Add(role, standardRole);
        }
    }
}
