/*
 * Gives each distinct resource a 1-based id, one dictionary per resource kind, then CloneResource
 * writes all tables to a ContentWriter. An id is the table's count plus one at first insertion, so
 * the first key gets 1 and repeat calls return the stored id. Overloads for composite resources
 * register their parts through the matching overloads before taking their own id, so every part
 * has an entry when the tables are written. Palette entries and pens can be skipped: then the
 * overload returns false with -1 and records nothing.
 */
using System.Diagnostics.CodeAnalysis;
using System.Numerics;

internal sealed class ReferenceIndexer : ResolverBase2 {
    private readonly Dictionary<FontSpec, int> fontIds = [];
    private readonly Dictionary<IResourceCache.LayoutKey, int> layoutKeyIds = [];
    private readonly Dictionary<PaletteEntry, int> paletteIds = [];
    private readonly Dictionary<Pen2, int> penIds = [];
    private readonly Dictionary<IResourceCache.ItemsKey, int> itemsIds = [];
    private readonly Dictionary<ArrayHelper<byte>, int> byteArrayIds = [];
    private readonly Dictionary<PatternBase, int> patternIds = [];
    /// <summary>
    /// Layouts are keyed by a caller-supplied object; TryCreateLayout gives each one a version
    /// equal to the table size after adding it.
    /// </summary>
    private readonly Dictionary<object, LayoutBuilder> layouts = [];

    public override bool __nffad7a2071f0c5ae2ad121d9(FontSpec a, out int b) {
        if (!fontIds.TryGetValue(a, out b)) {
            b = fontIds.Count + 1;
            fontIds.Add(a, b);
        }

        return true;
    }

    /// <summary>
    /// Font and Text are registered first through their own overloads; their ids are discarded, as
    /// the call is only to record them.
    /// </summary>
    public override bool __nffad7a2071f0c5ae2ad121d9(IResourceCache.LayoutKey a, out int b) {
        if (!layoutKeyIds.TryGetValue(a, out b)) {
            __nffad7a2071f0c5ae2ad121d9(a.Font, out var x);
            __nffad7a2071f0c5ae2ad121d9(a.Text, out var y);

            b = layoutKeyIds.Count + 1;
            layoutKeyIds.Add(a, b);
        }

        return true;
    }

    /// <summary>
    /// A new ItemsKey is built from the array on each call; on first sight each cell's mpb() result
    /// is registered before the array gets its id.
    /// </summary>
    public override bool __nffad7a2071f0c5ae2ad121d9(GlyphCell[] a, out int b) {
        var key = new IResourceCache.ItemsKey(a);

        if (!itemsIds.TryGetValue(key, out b)) {
            foreach (var x in a) {
                __nffad7a2071f0c5ae2ad121d9(x.mpb(), out var y);
            }

            b = itemsIds.Count + 1;
            itemsIds.Add(key, b);
        }

        return true;
    }

    public override bool __nffad7a2071f0c5ae2ad121d9(PatternBase a, out int b) {
        if (!patternIds.TryGetValue(a, out b)) {
            b = patternIds.Count + 1;
            patternIds.Add(a, b);
        }

        return true;
    }

    public override bool __nffad7a2071f0c5ae2ad121d9(PaletteEntry a, out int b) {
        // If sko() or the check on skp() is true, the entry gets no id and -1 is returned with
        // false.
        if (a.sko() || a.skp().__ne05bca2232fe018a8419eb4a()) {
            b = -1;

            return false;
        } else if (!paletteIds.TryGetValue(a, out b)) {
            var bounds = a.skp();

            // Only FontFile4 and FontCollection2 bounds carry a nested resource to register; other
            // types go straight to getting an id.
            if (bounds is FontFile4 x) {
                __nffad7a2071f0c5ae2ad121d9(x.akrp(), out var y);
            } else if (bounds is FontCollection2 z) {
                __nffad7a2071f0c5ae2ad121d9(z.ahbo(), out var y);
            }

            b = paletteIds.Count + 1;
            paletteIds.Add(a, b);
        }

        return true;
    }

    public override bool __nffad7a2071f0c5ae2ad121d9(Pen2 a, out int b) {
        // A pen for which hyi() is true gets no id; otherwise hyg() is registered before the pen.
        if (a.hyi()) {
            b = -1;

            return false;
        } else if (!penIds.TryGetValue(a, out b)) {
            __nffad7a2071f0c5ae2ad121d9(a.hyg(), out var x);

            b = penIds.Count + 1;
            penIds.Add(a, b);
        }

        return true;
    }

    public override bool __nffad7a2071f0c5ae2ad121d9(ArrayHelper<byte> a, out int b) {
        if (!byteArrayIds.TryGetValue(a, out b)) {
            b = byteArrayIds.Count + 1;
            byteArrayIds.Add(a, b);
        }

        return true;
    }

    public override bool TryGetLayout(object a, out LayoutBuilder b) {
        return layouts.TryGetValue(a, out b);
    }

    /// <summary>
    /// Dictionary.Add throws if a is already a key, so each key can create a layout only once.
    /// Versions run 1, 2, 3 in creation order.
    /// </summary>
    public override bool TryCreateLayout(object a, DoubleSize b, StyleSpec c, [NotNullWhen(true)] out LayoutBuilder n) {
        n = new(b, Matrix3x2.Identity, c, this);
        layouts.Add(a, n);
        n.SetVersion(layouts.Count);

        return true;
    }

    /// <summary>
    /// Reuse is turned off while writing and the caller's setting restored at the end. Each
    /// non-empty table is written as a header line, then one line per entry of id, separator and
    /// value, in a fixed table order; the same writer is returned for chaining.
    /// </summary>
    public override ContentWriter CloneResource(ContentWriter a) {
        var x = a.IsReuseEnabled();
        a.SetReuseEnabled(false);

        if (itemsIds.Any()) {
            a.WriteLine(StringResources.GetString(1104259455));

            foreach (var (o, y) in itemsIds) {
                a.__n242789830bd1b8572740b814(y).__n242789830bd1b8572740b814(StringResources.GetString(1104305685)).WriteValue(o.items, true).WriteNewLine();
            }
        }

        if (patternIds.Any()) {
            a.WriteLine(StringResources.GetString(1104259435));

            foreach (var (z, y) in patternIds) {
                a.__n242789830bd1b8572740b814(y).__n242789830bd1b8572740b814(StringResources.GetString(1104305685)).WriteValue(z, true).WriteNewLine();
            }
        }

        if (paletteIds.Any()) {
            a.WriteLine(StringResources.GetString(1104258694));

            foreach (var (z, y) in paletteIds) {
                a.__n242789830bd1b8572740b814(y).__n242789830bd1b8572740b814(StringResources.GetString(1104305685)).WriteValue(z, false).WriteNewLine();
            }
        }

        if (penIds.Any()) {
            a.WriteLine(StringResources.GetString(1104258741));

            foreach (var (z, y) in penIds) {
                a.__n242789830bd1b8572740b814(y).__n242789830bd1b8572740b814(StringResources.GetString(1104305685)).WriteValue(z, false).WriteNewLine();
            }
        }

        if (byteArrayIds.Any()) {
            a.WriteLine(StringResources.GetString(1104258750));

            foreach (var (z, y) in byteArrayIds) {
                a.__n242789830bd1b8572740b814(y).__n242789830bd1b8572740b814(StringResources.GetString(1104305685)).WriteValue(z, false).WriteNewLine();
            }
        }

        if (fontIds.Any()) {
            a.WriteLine(StringResources.GetString(1104258770));

            foreach (var (z, y) in fontIds) {
                a.__n242789830bd1b8572740b814(y).__n242789830bd1b8572740b814(StringResources.GetString(1104305685)).WriteValue(z, false).WriteNewLine();
            }
        }

        if (layoutKeyIds.Any()) {
            a.WriteLine(StringResources.GetString(1104258766));

            foreach (var (z, y) in layoutKeyIds) {
                a.__n242789830bd1b8572740b814(y).__n242789830bd1b8572740b814(StringResources.GetString(1104305685)).WriteValue(z, true).WriteNewLine();
            }
        }

        if (layouts.Any()) {
            a.WriteLine(StringResources.GetString(1104258785))
                .WriteLine(StringResources.GetString(1104258578));

            // Each layout is written as its version and separator, a line break, the embedded
            // resource, then a closing line.
            foreach (var (_, z) in layouts) {
                a.__n242789830bd1b8572740b814(z.GetVersion()).__n242789830bd1b8572740b814(StringResources.GetString(1104305685)).WriteNewLine().Embed(z.GetResource())
                    .WriteLine(StringResources.GetString(1104258578));
            }
        }

        a.SetReuseEnabled(x);

        return a;
    }
}
