/*
 * Holds an ordered list of iow items together with move-start, move-end, closing and hidden flags,
 * and answers drawing queries from them. The other predicates combine the two move flags with the
 * item count. Items are added, replaced and removed only at the end of the list.
 * ResolveTargetFromList rewrites the last item whose bvgb is non-null, giving it a container found
 * by walking back along its container chain.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal sealed partial class Subpath : ItemStyle {
    public bool MoveStartFlag;
    public bool MoveEndFlag;
    public bool closesPath;
    public bool Hidden;
    public bool Dirty;
    private int depth;
    private BoxElement border;
    private double weight;
    private BoxElement tail;

    public Subpath() {
        // The list starts empty, so IsEmpty is true until AddItem or AppendItems runs.
        lrc = new List<iow>();
    }

    public ChartKey2 GetOwner() {
        return lri;
    }

    public void SetOwner(ChartKey2 value) {
        lri = value;
    }

    public int GetDepth() {
        return depth;
    }

    public void SetDepth(int value) {
        depth = value;
    }

    public BoxElement GetBorder() {
        return border;
    }

    public void SetBorder(BoxElement value) {
        border = value;
    }

    public double GetWeight() {
        return weight;
    }

    public void SetWeight(double value) {
        weight = value;
    }

    public IDictionary<BreakRule, Annotation4> Resources {
        get { return lrm; }
        set { lrm = value; }
    }

    public BoxElement GetTail() {
        return tail;
    }

    public void SetTail(BoxElement value) {
        tail = value;
    }

    [SpecialName]
    public override bool HasMoveStart() {
        return MoveStartFlag;
    }

    [SpecialName]
    public override bool __n7f743e0bafdd66a55ff81174() {
        return MoveEndFlag;
    }

    [SpecialName]
    public override bool IsMoveBoundary() {
        // True only when both move flags are set.
        return HasMoveStart() && __n7f743e0bafdd66a55ff81174();
    }

    [SpecialName]
    public override bool __n0bc48babd560ac3a9e3f7fab() {
        if (closesPath) {
            // A closing subpath needs both flags, or a move start with at least two items. An open
            // subpath needs only the move start.
            return IsMoveBoundary() || HasMoveStart() && lrc.Count >= 2;
        }
        return HasMoveStart();
    }

    [SpecialName]
    public override bool NeedsDrawing() {
        // The move-end flag is required in every case, and an open subpath needs nothing more.
        if (!__n7f743e0bafdd66a55ff81174()) {
            return false;
        }
        if (!closesPath) {
            return true;
        }
        if (IsMoveBoundary()) {
            return true;
        }
        if (lrc.Count >= 2) {
            return true;
        }
        // A closing subpath with only the move-end flag and a single item whose bvgb is a TextRun2
        // reaches the final false.
        if (lrc.Count == 1 && !(lrc[0].bvgb is TextRun2)) {
            return true;
        }
        return false;
    }

    [SpecialName]
    public override bool IsEmpty() {
        return lrc.Count == 0;
    }

    [SpecialName]
    public override bool IsHidden() {
        return Hidden;
    }

    public int ItemCount() {
        return lrc.Count;
    }

    public iow GetItem(int index) {
        return lrc[index];
    }

    public iow FindLastItem(bool requireTarget) {
        // Scans from the end. With requireTarget, only items with a non-null bvgb qualify. Returns
        // default(iow) when nothing matches, including when the list is empty.
        for (int index = ItemCount() - 1; index >= 0; index--) {
            iow item = lrc[index];
            if (!requireTarget || item.bvgb != null) {
                return item;
            }
        }
        return default(iow);
    }

    public iow GetFirstItem() {
        // Indexes directly, so it throws on an empty list.
        return lrc[0];
    }

    public void AddItem(iow item) {
        lrc.Add(item);
    }

    public void ReplaceLastItemPayload(Interval payload) {
        int index = lrc.Count - 1;
        iow last = lrc[index];
        // Rebuilds the last item with every field kept except the interval payload. It throws when
        // the list is empty.
        lrc[index] = new iow(last.bvgb, last.bvgc, last.bvgd, last.bvge, last.bvgf, payload, last.bvgh, last.bvgi, last.bvgk, last.bvgj);
    }

    public void RemoveLastItem() {
        lrc.RemoveAt(lrc.Count - 1);
    }

    public void AppendItems(ItemStyle other) {
        // other must be a Subpath or the cast throws. Its items are appended after this list's
        // items, in their existing order.
        Subpath subpath = (Subpath)other;
        lrc.AddRange(subpath.lrc);
    }

    public double GetMaxWeight() {
        // Starts at 0, so an empty list, or one whose bvge values are all 0 or negative, returns
        // 0.
        double max = 0d;
        for (int index = 0; index < lrc.Count; index++) {
            double value = lrc[index].bvge;
            if (value > max) {
                max = value;
            }
        }
        return max;
    }

    public void SetBounds(double lower, double upper) {
        avlq(lower);
        avls(upper);
    }

    public void ResolveTargetFromList(List<Annotation4> annotations) {
        // Only the last item with a non-null bvgb is rewritten, and the method then returns.
        for (int index = lrc.Count - 1; index >= 0; index--) {
            iow item = lrc[index];
            if (item.bvgb == null) {
                continue;
            }

            SceneContainer container = item.bvgc;
            // The walk stops at a container some annotation's qem() returns by reference, or at
            // the first container failing the check (that container is kept), or at null.
            for (; container != null && container.__n89f6162cadbb6463300c76ee(); container = container.FindPreviousContainer()) {
                bool found = false;
                for (int i = annotations.Count - 1; i >= 0; i--) {
                    if (ReferenceEquals(annotations[i].qem(), container)) {
                        found = true;
                        break;
                    }
                }
                if (found) {
                    break;
                }
            }
            // When the walk ends at null, bvgb is used as the container instead.
            lrc[index] = new iow(item.bvgb, container ?? item.bvgb, item.bvgd, item.bvge, item.bvgf, item.bvgg, item.bvgh, item.bvgi, item.bvgk, item.bvgj);
            return;
        }
    }
}
