/*
 * Gives each distinct font, cache key, glyph list, image, color, pen and byte slice a small
 * integer id per kind. Identical values are detected through dictionary equality. Adding a
 * compound resource first registers the parts it depends on: the fonts of a cache key, the cache
 * keys of a glyph list, the content of some colors, the color of a pen. Drawing sources are
 * created on demand and numbered as frames. Normalize then writes every non-empty table to a
 * content writer, one id and value per line, with tracking turned off during the dump.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Numerics;

internal sealed class ResourceIndexer : ObjectResolverBase
{
    /// <summary>
    /// Ids are Count + 1 at insertion, so each kind starts at 1 and counts up without gaps; nothing
    /// is ever removed.
    /// </summary>
    readonly Dictionary<TextFont, int> fonts = new Dictionary<TextFont, int>();
    readonly Dictionary<IStringResolver.CacheKey, int> cacheKeys = new Dictionary<IStringResolver.CacheKey, int>();
    readonly Dictionary<ColorValue2, int> colors = new Dictionary<ColorValue2, int>();
    readonly Dictionary<Pen2, int> pens = new Dictionary<Pen2, int>();
    readonly Dictionary<IStringResolver.GlyphKeyList, int> glyphKeyLists = new Dictionary<IStringResolver.GlyphKeyList, int>();
    readonly Dictionary<ListSlice<byte>, int> byteSlices = new Dictionary<ListSlice<byte>, int>();
    readonly Dictionary<ImageSource2, int> images = new Dictionary<ImageSource2, int>();
    readonly Dictionary<object, TransformedDrawingSource> drawingSources = new Dictionary<object, TransformedDrawingSource>();

    public override bool TryAdd(TextFont font, out int id)
    {
        if (!fonts.TryGetValue(font, out id))
        {
            id = fonts.Count + 1;
            fonts.Add(font, id);
        }

        return true;
    }

    public override bool TryAdd(IStringResolver.CacheKey key, out int id)
    {
        if (!cacheKeys.TryGetValue(key, out id))
        {
            // A new key's two fonts are registered before the key takes its own id.
            TryAdd(key.primary, out _);
            TryAdd(key.secondary, out _);

            id = cacheKeys.Count + 1;
            cacheKeys.Add(key, id);
        }

        return true;
    }

    public override bool TryAdd(ChildDrawing[] drawings, out int id)
    {
        // The list is wrapped so that it can be found by GlyphKeyList equality.
        var key = new IStringResolver.GlyphKeyList(drawings);

        if (!glyphKeyLists.TryGetValue(key, out id))
        {
            foreach (ChildDrawing drawing in drawings)
                TryAdd(drawing.GetCacheKey(), out _);

            id = glyphKeyLists.Count + 1;
            glyphKeyLists.Add(key, id);
        }

        return true;
    }

    public override bool TryAdd(ImageSource2 image, out int id)
    {
        if (!images.TryGetValue(image, out id))
        {
            id = images.Count + 1;
            images.Add(image, id);
        }

        return true;
    }

    public override bool TryAdd(ColorValue2 color, out int id)
    {
        // An empty color, or one whose color space is none, is not stored; the result is false
        // with id -1.
        if (color.IsEmpty() || color.GetColorSpace().IsNone())
        {
            id = -1;
            return false;
        }

        if (!colors.TryGetValue(color, out id))
        {
            ColorSpace colorSpace = color.GetColorSpace();

            // Colors built on a group node or a composite fill also register that node's content
            // or the fill's shape through the matching overload.
            if (colorSpace is DrawingGroupNode groupNode)
                TryAdd(groupNode.GetContent(), out _);
            else if (colorSpace is CompositeFill compositeFill)
                TryAdd(compositeFill.GetShape(), out _);

            id = colors.Count + 1;
            colors.Add(color, id);
        }

        return true;
    }

    public override bool TryAdd(Pen2 pen, out int id)
    {
        // An empty pen gets -1 and false; otherwise its color is registered before the pen.
        if (pen.IsEmpty())
        {
            id = -1;
            return false;
        }

        if (!pens.TryGetValue(pen, out id))
        {
            TryAdd(pen.GetColor(), out _);

            id = pens.Count + 1;
            pens.Add(pen, id);
        }

        return true;
    }

    public override bool TryAdd(ListSlice<byte> data, out int id)
    {
        if (!byteSlices.TryGetValue(data, out id))
        {
            id = byteSlices.Count + 1;
            byteSlices.Add(data, id);
        }

        return true;
    }

    public override bool TryResolve(object key, out TransformedDrawingSource source)
    {
        // Only looks up; it never creates a source.
        return drawingSources.TryGetValue(key, out source);
    }

    public override bool TryResolveWith(object key, SizeD size, DrawOptions options, [NotNullWhen(true)] out TransformedDrawingSource source)
    {
        source = new TransformedDrawingSource(size, Matrix3x2.Identity, options, this);
        // Dictionary.Add throws on a duplicate key, so each key may be passed here only once,
        // which callers can check with TryResolve.
        drawingSources.Add(key, source);
        // The frame index is the count after adding, so the first source is frame 1.
        source.SetFrameIndex(drawingSources.Count);
        return true;
    }

    public override ContentWriter Normalize(ContentWriter writer)
    {
        // The caller's tracking state is saved and restored at the end.
        bool wasTracking = writer.IsTrackingEnabled();
        writer.SetTrackingEnabled(false);

        // Sections are written only when non-empty, in a fixed order: glyph lists, images, colors,
        // pens, byte slices, fonts, cache keys, then drawing sources.
        if (glyphKeyLists.Any())
        {
            writer.WriteLine(ResourceStrings.GetString(-1865029132));

            foreach (var pair in glyphKeyLists)
                writer.Write(pair.Value).Write(ResourceStrings.GetString(-1865154885)).WriteValue(pair.Key.elements, true).WriteNewLine();
        }

        if (images.Any())
        {
            writer.WriteLine(ResourceStrings.GetString(-1865029152));

            foreach (var pair in images)
                writer.Write(pair.Value).Write(ResourceStrings.GetString(-1865154885)).WriteValue(pair.Key, true).WriteNewLine();
        }

        if (colors.Any())
        {
            writer.WriteLine(ResourceStrings.GetString(-1865029157));

            foreach (var pair in colors)
                writer.Write(pair.Value).Write(ResourceStrings.GetString(-1865154885)).WriteValue(pair.Key, false).WriteNewLine();
        }

        if (pens.Any())
        {
            writer.WriteLine(ResourceStrings.GetString(-1865029170));

            foreach (var pair in pens)
                writer.Write(pair.Value).Write(ResourceStrings.GetString(-1865154885)).WriteValue(pair.Key, false).WriteNewLine();
        }

        if (byteSlices.Any())
        {
            writer.WriteLine(ResourceStrings.GetString(-1865029581));

            foreach (var pair in byteSlices)
                writer.Write(pair.Value).Write(ResourceStrings.GetString(-1865154885)).WriteValue(pair.Key, false).WriteNewLine();
        }

        if (fonts.Any())
        {
            writer.WriteLine(ResourceStrings.GetString(-1865029609));

            foreach (var pair in fonts)
                writer.Write(pair.Value).Write(ResourceStrings.GetString(-1865154885)).WriteValue(pair.Key, false).WriteNewLine();
        }

        if (cacheKeys.Any())
        {
            writer.WriteLine(ResourceStrings.GetString(-1865029629));

            foreach (var pair in cacheKeys)
                writer.Write(pair.Value).Write(ResourceStrings.GetString(-1865154885)).WriteValue(pair.Key, true).WriteNewLine();
        }

        if (drawingSources.Any())
        {
            // Every drawing-source entry writes its frame index, then the composed cache, then a
            // closing separator line.
            writer.WriteLine(ResourceStrings.GetString(-1865029510)).WriteLine(ResourceStrings.GetString(-1865029545));

            foreach (var pair in drawingSources)
            {
                var source = pair.Value;
                writer.Write(source.GetFrameIndex()).Write(ResourceStrings.GetString(-1865154885)).WriteNewLine().Compose(source.GetCache()).WriteLine(ResourceStrings.GetString(-1865029545));
            }
        }

        writer.SetTrackingEnabled(wasTracking);
        return writer;
    }
}
