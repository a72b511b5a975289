using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.IO;


internal interface IPropertyBag
{
    AlignmentMode? GetAlignment();

    BorderSpec? GetBorder();

    FilterType2? GetFont();

    BrushSpec GetBrush();

    int GetIndent();

    float? GetScale();

    ContextType GetPaint();

    byte GetLevel();

    ShadowSpec? GetShadow();

    bool IsEnabled();

    ChunkSkipFlags? GetPattern();

    ThemeSpec GetTheme();
}
