/*
 * Keeps an ordered list of glyph positions, each paired with an integer index, and edits that list
 * in place. Callers insert glyphs, then reorder, merge, split or replace them by list position
 * while each entry keeps its index. Entries that share an index and sit next to each other form a
 * run, which TryGetRun returns. Reset empties the list and sets the stored counter back to 1.
 */
using System.Runtime.CompilerServices;

internal sealed class ChunkIndex : EntryListBase2 {
    private readonly Context owner;
    /// <summary>
    /// List order is the glyph order, and every method addresses entries by position here; the
    /// index in each entry is what was passed at insertion, or copied from a neighbour by Split and
    /// SetGlyphs.
    /// </summary>
    private readonly List<GlyphEntry> entries = [];
    private int nextId = 1;

    public ChunkIndex(Context a) {
        owner = a;
    }

    public int Count() {
        return entries.Count;
    }

    public Context Owner() {
        return owner;
    }

    public int GetNextId() {
        return nextId;
    }

    public void SetNextId(int a) {
        nextId = a;
    }

    public GlyphPosition this[int a] {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get => entries[a].GetGlyph();
    }

    internal GlyphPosition GetGlyph(int a, out int b) {
        var x = entries[a];
        b = x.GetIndex();

        return x.GetGlyph();
    }

    public void __n78cdeb91e36edcafbe826f39(int a, FrameModifier b) {
        entries[a].GetGlyph().rvh().Add(b);
    }

    /// <summary>
    /// Only the first element of the glyph's rvh list whose amno equals b is changed; if none
    /// matches, nothing happens. The element is written back after amnn so the change is kept even
    /// if elements are value types.
    /// </summary>
    public void SetTagFlag(int a, MatchScope b) {
        var x = entries[a].GetGlyph().rvh();

        for (var i = 0; i < x.Count; ++i) {
            var y = x[i];

            if (y.amno() == b) {
                y.amnn(true);
                x[i] = y;

                break;
            }
        }
    }

    /// <summary>
    /// Same search as SetTagFlag, but it calls amnn with false.
    /// </summary>
    public void ClearTagFlag(int a, MatchScope b) {
        var x = entries[a].GetGlyph().rvh();

        for (var i = 0; i < x.Count; ++i) {
            var y = x[i];

            if (y.amno() == b) {
                y.amnn(false);
                x[i] = y;

                break;
            }
        }
    }

    /// <summary>
    /// Stores a new GlyphPosition constructed from a and false, not a itself, under index b.
    /// </summary>
    public void Insert(GlyphPosition a, int b) {
        entries.Add(new(b, new(a, false)));
    }

    /// <summary>
    /// o is used twice, passed to ruk and stored as the entry's index.
    /// </summary>
    public void InsertGlyph(ushort a, CodePointSource b, TextDirection c, Paint3 n, int o, bool s) {
        var x = new GlyphPosition(n);
        x.rui(b);
        x.ruk(o);
        x.rum(CodePointSource.jfe(b));
        x.ruo(s);
        x.ruu(c);
        x.rug(a);

        entries.Add(new(o, x));
    }

    /// <summary>
    /// Only glyph references move; each entry keeps its index. For a=3, b=1: slot 3 takes slot 2's
    /// glyph, slot 2 takes slot 1's, then slot 1 takes the old glyph of slot 3.
    /// </summary>
    public void MoveEntry(int a, int b) {
        if (a == b) {
            return;
        }

        var x = this[a];

        if (a > b) {
            for (var n = a; n > b; --n) {
                entries[n].SetGlyph(entries[n - 1].GetGlyph());
            }
        } else {
            for (var i = a; i < b; ++i) {
                entries[i].SetGlyph(entries[i + 1].GetGlyph());
            }
        }

        entries[b].SetGlyph(x);
    }

    /// <summary>
    /// Sorts positions a up to but not including b. The scan stops at the first predecessor that is
    /// not greater, so equal glyphs keep their order; with glyphs [5, 3] and a=0, b=2, n=1 walks i
    /// to 0 and MoveEntry(1, 0) gives [3, 5].
    /// </summary>
    public void InsertionSort(int a, int b, Comparison<GlyphPosition> c) {
        for (var n = a + 1; n < b; ++n) {
            var i = n;

            for (; i > a && c(this[i - 1], this[n]) > 0; --i) { }

            if (n != i) {
                MoveEntry(n, i);
            }
        }
    }

    public void Reset() {
        entries.Clear();
        SetNextId(1);
    }

    /// <summary>
    /// Collects only the first contiguous block of entries with index a and stops at the first
    /// mismatch after it; returns false with an empty list when none match.
    /// </summary>
    public bool TryGetRun(int a, out IReadOnlyList<GlyphPosition> b) {
        var x = new List<GlyphPosition>();

        for (var n = 0; n < entries.Count; ++n) {
            if (entries[n].GetIndex() == a) {
                x.Add(entries[n].GetGlyph());
            } else if (x.Count > 0) {
                break;
            }
        }

        b = x;

        return x.Count > 0;
    }

    public void SetGlyph(int a, ushort b) {
        var x = entries[a].GetGlyph();
        x.rug(b);
        x.ruy(0);
        x.rvc(-1);
        x.rve(-1);
        x.rvg(-1);
        x.rvm(true);
    }

    /// <summary>
    /// Removes from the last listed position backwards so earlier ones keep their positions while
    /// removing, which holds when b is ascending. a is read after the removals; for a=1, b=[2, 4],
    /// entries 4 then 2 go and entry 1 gains both rur values in rus.
    /// </summary>
    public void Collapse(int a, ReadOnlySpan<int> b, ushort c, int n) {
        var o = 0;

        for (var i = b.Length - 1; i >= 0; --i) {
            var x = b[i];
            o += entries[x].GetGlyph().rur();
            entries.RemoveAt(x);
        }

        var y = entries[a].GetGlyph();
        y.rus(y.rur() + o);
        y.rug(c);
        y.ruy(n);
        y.rva(true);
        y.rvc(-1);
        y.rve(-1);
        y.rvg(-1);
        y.rum(false);
        y.ruo(false);
        y.rvm(true);
    }

    /// <summary>
    /// Removes the b entries directly after a, from a+b down to a+1, and adds their rur values to
    /// a's rus; a=2, b=3 removes 5, 4, 3. With b=0 nothing is removed but a's fields are still
    /// reset.
    /// </summary>
    public void MergeRange(int a, int b, ushort c) {
        var n = 0;

        for (var i = b; i > 0; --i) {
            var x = a + i;
            n += entries[x].GetGlyph().rur();
            entries.RemoveAt(x);
        }

        var y = entries[a].GetGlyph();
        y.rus(y.rur() + n);
        y.rug(c);
        y.ruy(0);
        y.rvc(-1);
        y.rve(-1);
        y.rvg(-1);
        y.rum(false);
        y.ruo(false);
        y.rvm(true);
    }

    /// <summary>
    /// The existing glyph is updated first, so the second glyph, built from it with new(x, false),
    /// is created after those setters ran; it is inserted right after a with the same index.
    /// </summary>
    public void Split(int a, CodePointSource b, ushort c, CodePointSource n, ushort o) {
        var s = entries[a];
        var x = s.GetGlyph();
        x.rui(b);
        x.rug(c);
        x.rve(-1);
        x.rvg(-1);
        x.rum(false);
        x.ruo(false);
        x.rvm(true);
        x.rvo(true);

        var y = new GlyphPosition(x, false);
        y.rui(n);
        y.rug(o);

        entries.Insert(a + 1, new(s.GetIndex(), y));
    }

    /// <summary>
    /// For b=[7, 8, 9], entry a gets 7 with rvc 0, then 8 and 9 are inserted at a+1 and a+2 with
    /// rvc 1 and 2, all with a's index. An empty span removes entry a.
    /// </summary>
    public void SetGlyphs(int a, ReadOnlySpan<ushort> b) {
        if (b.Length > 0) {
            var x = entries[a];
            var n = x.GetGlyph();
            n.rug(b[0]);
            n.rvc(0);
            n.rve(-1);
            n.rvg(-1);
            n.rvm(true);
            n.rvo(true);

            if (b.Length > 1) {
                b = b[1..];

                for (var i = 0; i < b.Length; ++i) {
                    var y = new GlyphPosition(n, false);
                    y.rug(b[i]);
                    y.rvc(i + 1);

                    entries.Insert(++a, new(x.GetIndex(), y));
                }
            }
        } else {
            entries.RemoveAt(a);
        }
    }

    /// <summary>
    /// Mutable holder, so MoveEntry can swap glyphs between slots without touching the index.
    /// </summary>
    private sealed class GlyphEntry {
        private int index;
        private GlyphPosition glyph;

        public GlyphEntry(int a, GlyphPosition b) {
            SetIndex(a);
            SetGlyph(b);
        }

        public int GetIndex() {
            return index;
        }

        public void SetIndex(int a) {
            index = a;
        }

        public GlyphPosition GetGlyph() {
            return glyph;
        }

        public void SetGlyph(GlyphPosition a) {
            glyph = a;
        }
    }
}
