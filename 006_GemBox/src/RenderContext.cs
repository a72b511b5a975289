/*
 * Holds per-render state for a PdfDocument2: mode, target, font choices, and caches for fonts,
 * glyphs, images, sub-documents, text layout and colour palettes, each created only on first use.
 * The constructor registers the context on the document through ctra. Dispose disposes cached
 * fonts, sub-documents, the layout resolver and cached glyphs, then clears that link, so it
 * belongs after the last draw.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class RenderContext : IDisposable {

    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    private readonly PdfDocument2 document;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    private readonly SaveOptionsFactory optionsFactory;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    private readonly FontFamily? fontFamily;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    private readonly Boolean fontFallback;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    private readonly RenderMode mode;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    private readonly OutputTarget2 target;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    private readonly Boolean debugMode;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    private Dictionary<PictureElement.jxl, PictureElement.jxm> fontCache;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    private Dictionary<(ExtGStateResource, DoubleRect, Boolean, Int32, Int32), PictureElement.jxm> glyphCache;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    private Dictionary<DrawKey, TileRenderer> images;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    private Dictionary<Operand, PdfDocument2> subContexts;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    private TextFontResolver layoutCache;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    private DeferredWorkLists deferredWork;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    private Dictionary<ColorTransform, Int32> paletteIndices;
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    private ArrayBuffer<Byte> paletteBuffer;
    public RenderContext (PdfDocument2 document, SaveOptionsFactory optionsFactory, RenderMode mode, FontFamily? fontFamily = default(Nullable<FontFamily>), OutputTarget2 target = OutputTarget2.Screen, Boolean fontFallback = true, Boolean debugMode = false) {
        this.document = document;
        this.optionsFactory = optionsFactory;
        this.mode = mode;
        this.fontFamily = fontFamily;
        this.target = target;
        this.fontFallback = fontFallback;
        this.debugMode = debugMode;
        this.document.ctra = this;
    }
    public RenderMode GetOptions () {
        return this.mode;
    }
    public OutputTarget2 GetTarget () {
        return this.target;
    }
    public Boolean GetDebugMode () {
        return this.debugMode;
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] public djc Document { 
            get { 
                return this.document.ctqt;
            }
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] public Dictionary<PictureElement.jxl, PictureElement.jxm> FontCache { 
            get { 
                return this.fontCache ?? (this.fontCache = new Dictionary<PictureElement.jxl, PictureElement.jxm> ());
            }
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] public Dictionary<(ExtGStateResource, DoubleRect, Boolean, Int32, Int32), PictureElement.jxm> GlyphCache { 
            get { 
                return this.glyphCache ?? (this.glyphCache = new Dictionary<(ExtGStateResource, DoubleRect, Boolean, Int32, Int32), PictureElement.jxm> ());
            }
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] public Dictionary<Operand, PdfDocument2> SubContexts { 
            get { 
                return this.subContexts ?? (this.subContexts = new Dictionary<Operand, PdfDocument2> ());
            }
    }
    public TextFontResolver GetLayoutCache () {
        // Built once on the first call from the document, options factory, font family and
        // fallback flag; later calls return the same resolver, which Dispose disposes.
        return this.layoutCache ?? (this.layoutCache = new TextFontResolver (this.document, this.optionsFactory, this.fontFamily, this.fontFallback, false));
    }
    public void Dispose () {
        // Values that are null are skipped; images, deferred work and the palette buffer are left
        // untouched.
        if (this.fontCache != null) {
            foreach (var value in this.fontCache.Values) {
                value?.Dispose ();
            }
        }
        if (this.subContexts != null) {
            foreach (var value in this.subContexts.Values) {
                value?.Dispose ();
            }
        }
        if (this.layoutCache != null) {
            this.layoutCache.Dispose ();
        }
        if (this.glyphCache != null) {
            foreach (var value in this.glyphCache.Values) {
                value?.Dispose ();
            }
        }
        this.document.ctra = null;
    }
    public void DrawItem(Int32 a, DrawingContextBase b, DrawingSurface c) {
        // Takes entry a from the document's ctrp list and passes it to ContentRenderer2.RenderPage
        // with this context.
        ContentRenderer2.RenderPage (this.document.ctrp ()[a], b, this, c);
    }
    public TileRenderer FindImage (DrawKey a) {
        // Returns null both when no image was ever added and when the key is missing.
        if (this.images == null) {
            return null;
        }

        TileRenderer renderer;
        if (this.images.TryGetValue (a, out renderer)) {
            return renderer;
        }

        return null;
    }
    public TileRenderer.hzk AddImage (DrawKey a, out TileRenderer renderer) {
        // All TileRenderers share the one DeferredWorkLists created with the first image, and
        // Dictionary.Add throws on a repeated key, so FindImage is the check to make first.
        renderer = new TileRenderer (a, this.deferredWork ?? (this.deferredWork = new DeferredWorkLists ()));

        (this.images ?? (this.images = new Dictionary<DrawKey, TileRenderer> ())).Add (a, renderer);

        return renderer.btwb ();
    }
    public ListSlice<Byte> GetPaletteIndex (ColorTransform transform) {
        // Every palette lives in one shared byte buffer, and each ColorTransform maps to the
        // offset of its 256-entry table.
        var buffer = this.paletteBuffer ?? (this.paletteBuffer = new ArrayBuffer<Byte> ());

        var resultArrayLength = buffer.Count;

        // A null transform yields an empty slice at the current end of the buffer and builds
        // nothing.
        if (transform == null) {
            return new ListSlice<Byte> (buffer, resultArrayLength, 0);
        }

        if (!(this.paletteIndices ?? (this.paletteIndices = new Dictionary<ColorTransform, Int32> ())).TryGetValue (transform, out resultArrayLength)) {
            // TryGetValue has set the offset to 0 on a miss, so Count is read again as the new
            // table's start. Example: the first transform gets offset 0 and grows the buffer to
            // 256, a second gets 256 and grows it to 512, and repeating the first returns 0 with
            // no growth.
            resultArrayLength = buffer.Count;
            this.BuildPalette (transform);
            this.paletteIndices.Add (transform, resultArrayLength);
        }

        return new ListSlice<Byte> (buffer, resultArrayLength, 256);
    }
    /// <summary>
    /// Expects paletteBuffer to exist, which GetPaletteIndex ensures, and appends one byte for each
    /// input from 0 to 255.
    /// </summary>
    private void BuildPalette (ColorTransform a) {
        Int32 j;
        ArrayBuffer<Byte> memory = this.paletteBuffer;
        memory.llt (256);

        Span<Double> characterInputs, characterOutputs;
        // Two stack-allocated doubles serve as a one-element input span and a one-element output
        // span, so the loop makes no heap allocation.
        Span<Double> characterInputsAndOutputs = stackalloc Double[2];

        characterInputs = characterInputsAndOutputs.Slice (0, 1);
        characterOutputs = characterInputsAndOutputs.Slice (1);

        for (j = 0; j < 256; j++) {
            characterInputs[0] = ColorValue2.aykx ((Byte)j);

            Exception error;
            // The transformed value is appended when the call returns false; otherwise the input
            // value is kept, so the table always holds 256 entries.
            if (!a.__n21ef6cd03a01e725ded4a15c (characterInputs, characterOutputs, out error)) {
                memory.llu (ColorValue2.ayky (characterOutputs[0]));
            } else {
                memory.llu ((Byte)j);
            }
        }
    }
}
