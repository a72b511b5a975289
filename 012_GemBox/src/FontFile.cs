/*
 * Font object that defers reading its tables: the constructors only keep a RenderContext2 and the
 * file name, and the ElementContext that parses the font is built from the file name and offset
 * the first time a metric, lookup or glyph member is called. Almost every override simply forwards
 * to that lazily created ElementContext. OpenAll handles files holding several fonts by reading
 * the collection header and creating one FontFile per listed offset, each of which parses lazily
 * on its own.
 */
using System;
using System.IO;

/// <summary>Represents a TrueType font.</summary>
/// <remarks>See https://docs.microsoft.com/typography/opentype/spec/otff. </remarks>
internal sealed class FontFile : ElementProcessor
{
    /// <summary>
    /// Created on first access; with the default Lazy mode the factory runs once even under
    /// concurrent calls, and an exception it throws is cached and rethrown on every later access.
    /// </summary>
    private readonly System.Lazy<ElementContext> font;

    private readonly RenderContext2 context;

    private readonly string filePath;

    /// <summary>
    /// Offset 0 means the font starts at the beginning of the file.
    /// </summary>
    public FontFile(string path) : this(path, 0) { }

    /// <summary>
    /// The render context is opened from the path here, but the font tables are still parsed later
    /// from the same path.
    /// </summary>
    public FontFile(string path, long offset) : this(RenderContext2.ammo(path), path, offset)
    { }

    /// <summary>
    /// The stream argument only becomes the render context returned by GetContext; table parsing
    /// never reads from it and instead works from the file name and offset.
    /// </summary>
    internal FontFile(RenderContext2 stream, string fileName, long offset)
    {
        this.filePath = fileName;
        this.context = stream;
        this.font = new System.Lazy<ElementContext>(() => ElementContext.wfr(fileName, offset));
    }

    public override RenderContext2 GetContext() => this.context;

    public string GetFilePath() => this.filePath;

    /// <exclude/>
    public override ushort GetVersion() => this.font.Value.GetVersion();

    /// <exclude/>
    public override float GetScale() => this.font.Value.GetScale();

    /// <exclude/>
    public override LayoutInfo GetLayout() => this.font.Value.GetLayout();

    /// <exclude/>
    public override MetricsHeader GetPalette() => this.font.Value.GetPalette();

    /// <exclude/>
    public override short GetWidthUnits() => this.font.Value.GetWidthUnits();

    /// <exclude/>
    public override short GetHeightUnits() => this.font.Value.GetHeightUnits();

    /// <exclude/>
    public override short GetMarginLeft() => this.font.Value.GetMarginLeft();

    /// <exclude/>
    public override short GetMarginRight() => this.font.Value.GetMarginRight();

    /// <exclude/>
    public override short GetMarginTop() => this.font.Value.GetMarginTop();

    /// <exclude/>
    public override short GetMarginBottom() => this.font.Value.GetMarginBottom();

    /// <exclude/>
    public override short GetPaddingLeft() => this.font.Value.GetPaddingLeft();

    /// <exclude/>
    public override short GetPaddingRight() => this.font.Value.GetPaddingRight();

    /// <exclude/>
    public override short __nf6351814ccba3a35e9ee295d() => this.font.Value.__nf6351814ccba3a35e9ee295d();

    /// <exclude/>
    public override short GetPaddingBottom() => this.font.Value.GetPaddingBottom();

    /// <exclude/>
    public override short GetBorderWidth() => this.font.Value.GetBorderWidth();

    /// <exclude/>
    public override short GetBorderStyle() => this.font.Value.GetBorderStyle();

    /// <exclude/>
    public override float GetOpacity() => this.font.Value.GetOpacity();

    /// <exclude/>
    internal override bool TryResolveIndex(CodePointSource codepoint, out ushort glyphIndex) => this.font.Value.TryResolveIndex(codepoint, out glyphIndex);

    internal override bool TryResolveIndex(CodePointSource codepoint, CodePointSource? nextCodepoint, out ushort glyphIndex, out bool isVariantFromNext) =>
        this.font.Value.TryResolveIndex(codepoint, nextCodepoint, out glyphIndex, out isVariantFromNext);

    internal override bool TryGetEntry(ushort glyphIndex, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out EntryInfo? entry) => this.font.Value.TryGetEntry(glyphIndex, out entry);

    internal override bool TryGetFallbackEntry(ushort glyphIndex, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out EntryInfo? entry) => this.font.Value.TryGetFallbackEntry(glyphIndex, out entry);

    /// <exclude/>
    public override bool TryBuildItems(CodePointSource codepoint, ElementGeometry geometry, ElementSize size, FilterSettings filter, ResolveOptions options, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out System.Collections.Generic.IReadOnlyList<DrawableElement>? items) =>
        this.font.Value.TryBuildItems(codepoint, geometry, size, filter, options, out items);

    /// <exclude/>
    internal override System.Collections.Generic.IReadOnlyList<DrawableElement>? BuildItems(CodePointSource codepoint, ushort glyphIndex, ElementGeometry geometry, ElementSize size, FilterSettings filter, ResolveOptions options) => this.font.Value.BuildItems(codepoint, glyphIndex, geometry, size, filter, options);

    internal override System.Collections.Generic.IReadOnlyList<CodePointSource> ListKeys() => this.font.Value.ListKeys();

    internal override bool TryGetDefaultProfile([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out Input? gsub) => this.font.Value.TryGetDefaultProfile(out gsub);

    internal override void ApplyStyle(ChunkIndex chunks) => this.font.Value.ApplyStyle(chunks);

    internal override bool __nc7c9e782494ffeabdd59a380(ushort first, ushort second, out System.Numerics.Vector2 result) => this.font.Value.__nc7c9e782494ffeabdd59a380(first, second, out result);

    internal override void __nbee004320350b46890d4fea9(EntryListBase entries) => this.font.Value.__nbee004320350b46890d4fea9(entries);

    /// <summary>
    /// Returns one FontFile per font in a collection file, in the order of the offsets the header
    /// lists.
    /// </summary>
    public static FontFile[] OpenAll(string path)
    {
        using var ms = System.IO.File.OpenRead(path);
        // Start position of the collection header; each font offset from qba() is added to it
        // before seeking.
        var offset = ms.Position;
        var collection = ayn.qbe(new BigEndianReader(ms, true));
        var fonts = new FontFile[(int)collection.qaz()];
        for (var i = 0; i < collection.qaz(); i++)
        {
            // Seeks to the font first, so ammo creates its render context at that font's data.
            ms.Position = offset + collection.qba()[i];
            var fontContext = RenderContext2.ammo(ms);
            // Lazy parsing later goes back to the path at qba()[i]; the stream opened here is
            // disposed when OpenAll returns.
            fonts[i] = new FontFile(fontContext, path, collection.qba()[i]);
        }
        return fonts;
    }
}
