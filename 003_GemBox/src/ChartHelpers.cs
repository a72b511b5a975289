/*
 * Independent static helpers with no shared state. They map a tab leader to a string-table label,
 * copy a CellFormat while forcing some fixed values, add a sized isi block to an element list, and
 * pull the first matching layout node out of a page cache.
 */
using GemBox.Spreadsheet.Pdf;

internal static class ChartHelpers {

    /// <summary>
    /// Heavy and Lines return the same label. Any leader not listed returns an empty string rather
    /// than null.
    /// </summary>
    public static string GetLineStyleName(TabLeader leader) {
        switch (leader) {
            case TabLeader.Dashes:
                return StringTable.GetLabel(-535577421);
            case TabLeader.Dots:
                return StringTable.GetLabel(-535607933);
            case TabLeader.Heavy:
            case TabLeader.Lines:
                return StringTable.GetLabel(-535676619);
            case TabLeader.MiddleDot:
                return StringTable.GetLabel(-535805410);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// A null source returns null. Otherwise each getter on the source feeds the matching setter on
    /// a new CellFormat, and the last six setters then get constants no matter what the source
    /// holds.
    /// </summary>
    public static CellFormat CloneOptions(CellFormat source) {
        if (source != null) {
            CellFormat obj = new CellFormat();
            obj.aqtg(source.aqtf());
            obj.aqti(source.aqth());
            obj.aqtk(source.aqtj());
            obj.aqtm(source.aqtl());
            obj.aqto(source.aqtn());
            obj.aqtq(source.aqtp());
            obj.aqts(source.aqtr());
            obj.aqtw(source.aqtv());
            // The value is copied only when the source's paired check returns true, otherwise null
            // is stored, so an unset value stays unset in the copy.
            obj.aqty(source.aqtz() ? source.aqtx() : null);
            obj.aqub(source.aqua());
            obj.aquf(source.aque());
            obj.aquh(source.aqug());
            obj.aquo(source.aqun());
            obj.aquq(source.aqup());
            obj.aqus(source.aqur());
            obj.aquu(source.aqut());
            // This follows the same pattern as above, but Brush3.EmptyColor is used when the
            // source's check returns false.
            obj.aquw(source.aqux() ? source.aquv() : Brush3.EmptyColor);
            obj.aqvn(source.aqvm());
            obj.aqvs(source.aqvr());
            obj.aqwe(source.aqwd());
            // From here on nothing is read from source, so every clone gets these same constants
            // and OccurrenceRule.Exactly.
            obj.aqvh(6.0);
            obj.aqvj(false);
            obj.aqvd(3.0);
            obj.aqvf(false);
            obj.aquj(0.6);
            obj.aqul(OccurrenceRule.Exactly);
            return obj;
        }
        return null;
    }

    /// <summary>
    /// A width of zero or less falls back to 145.0, and only a positive width adds a line break
    /// after the block. For example, width 0 gives an ImageSize of 145 × 0.6 and no break, while
    /// width 200 gives 200 × 0.6 followed by a LineBreak BreakElement.
    /// </summary>
    public static void AddTextBlock(ElementList list, DocumentElement parent, IValueSource3 source, double width) {
        isi val = new isi();
        val.bakj(new ImageSize(width > 0.0 ? width : 145.0, 0.6));
        val.bwsm(BorderColor.bzkb);
        val.bdie(source);
        isi block = val;
        if (parent != null) {
            list.bmij(parent, block);
        } else {
            list.bmii(block);
        }
        if (width > 0.0) {
            list.bmih(block, new BreakElement(ControlCharKind.LineBreak, null));
        }
    }

    /// <summary>
    /// An empty cache returns the default pair, with both parts null. Otherwise keys are tried in
    /// enumeration order until TryTakeNode yields a node. The cache is cleared and
    /// SetMarginBottom(0.0) is called whether or not anything matched, so a non-empty cache can
    /// still return a null key and node.
    /// </summary>
    public static System.Collections.Generic.KeyValuePair<PageKey, LayoutNode2> TakeFirstMatch(DependencyCache cache) {
        if (cache.GetPageCache().Count == 0) {
            return default(System.Collections.Generic.KeyValuePair<PageKey, LayoutNode2>);
        }
        PageKey key = null;
        LayoutNode2 node = null;
        foreach (PageKey key2 in cache.GetPageCache().Keys) {
            if ((node = TryTakeNode(key2.__n15bfc476d5e70c7c838830cc())) != null) {
                key = key2;
                break;
            }
        }
        cache.GetPageCache().Clear();
        cache.SetMarginBottom(0.0);
        return new System.Collections.Generic.KeyValuePair<PageKey, LayoutNode2>(key, node);
    }

    /// <summary>
    /// A node qualifies only if scaler.ddyj is a LayoutNode2 holding exactly one element and that
    /// element is an isi. arwz is called on the scaler only on a match, before the node is
    /// returned.
    /// </summary>
    private static LayoutNode2 TryTakeNode(TextStyleScaler scaler) {
        LayoutNode2 val = scaler.ddyj as LayoutNode2;
        if (val != null && val.Elements.bmic() == 1 && val.Elements.defg is isi) {
            scaler.arwz();
            return val;
        }
        return null;
    }

}
