using System;
using System.Diagnostics;

internal interface IGlyphShaper : IPixelSource, IIntegerMath {
    int GetAdvanceWidth(int glyph);
    int GetLeftSideBearing(int glyph);
    ImageHeaderBase ApplySubstitution(int start, int length, int script, TreeNode node, ImageHeaderBase header);
    ImageHeaderBase ApplyPositioning(int start, int length, int script, TreeNode node, ImageHeaderBase header);
}
