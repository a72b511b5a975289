/*
 * Wraps a font descriptor, fixing at construction whether it counts as a special node, and finds
 * among its children the first that has a given glyph.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

internal sealed class ContextLink {

    private readonly FontDescriptor3 source;
    private readonly Boolean isSpecialNode;
    internal Dictionary<Int32, CacheResult> lookup;
    internal FontDescriptor3[] children;
    public ContextLink (FontDescriptor3 source) {
        this.source = source;

        var table = (Object)FaceUtilities.btkk (source) as CmapTable;
        this.isSpecialNode = (table != null && (Object)table.mjk ().ysm () is PackageUri);
    }
    public FontDescriptor3 GetSource () {
        return this.source;
    }
    public Boolean IsSpecialNode () {
        return this.isSpecialNode;
    }
    /// <summary>
    /// Children are searched in array order and the first whose HasGlyph accepts index wins;
    /// children must be assigned before this runs.
    /// </summary>
    internal Boolean TryGetChild (Int32 index, [NotNullWhen (true)] out FontDescriptor3 child) {
        for (var i = 0; i < this.children.Length; i++) {
            child = this.children[i];
            if (child.HasGlyph (index)) {
                return true;
            }
        }
        child = null;
        return false;
    }
}
