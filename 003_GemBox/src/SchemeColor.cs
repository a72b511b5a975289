/*
 * A scheme color choice bound to a BindingKey and a list of ColorTransform tokens. Evaluate asks
 * the shape source for the primitive of that key, using a separate source call for
 * BindingKey.ThemeStyle, and resolves it against the same source. Equivalence needs the Scheme
 * category, an equal key and equal tokens. CreateWithTokens keeps the key and swaps the token
 * list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class SchemeColor : ColorChoice
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly BindingKey m_kind;

    public SchemeColor(BindingKey kind, IList<ColorTransform> values)
        : base(values)
    {
        m_kind = kind;
    }

    public BindingKey GetThemeStyle()
    {
        return m_kind;
    }


    public override ColorCategory GetResultType() => ColorCategory.Scheme;

    public override BindingKey GetKind() => GetThemeStyle();

    protected override Primitive Evaluate(IShapeSource source)
    {
        return (GetThemeStyle() == BindingKey.ThemeStyle
            ? source.__n793792b2ff5e471cef92b84b()
            : source.__n37e6f73dce99c4de47911a37(GetThemeStyle())).Resolve(source);
    }

    protected override ColorChoice CreateWithTokens(IList<ColorTransform> values)
    {
        return new SchemeColor(GetThemeStyle(), values);
    }

    protected override bool IsEquivalentTo(ColorChoice values)
    {
        if (values.GetResultType() != ColorCategory.Scheme)
            return false;

        return GetKind() == values.GetKind() && TokensEqual(values);
    }

    public override string ToString()
    {
        return String.Format(null, StringTable.GetLabel(-535377236), GetResultType(), GetThemeStyle());
    }
}
