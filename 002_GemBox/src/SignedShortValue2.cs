/*
 * A signed-short field value that also accepts an int argument when it fits in 16 bits, and
 * displays its value as an invariant-culture number.
 */
using System.Globalization;
using GemBox.Pdf;
using GemBox.Pdf.Objects;

#pragma warning disable
sealed class SignedShortValue2 : TypedValue<short>
{
    public SignedShortValue2(TagKind a) : base(a)
    {
    }

    SignedShortValue2(SignedShortValue2 a) : base(a)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override TiffFieldType2 Kind() => TiffFieldType2.SignedShort;

    [System.Runtime.CompilerServices.SpecialName]
    protected override string GetDisplayName() => ((short)GetValue()).ToString(CultureInfo.InvariantCulture);

    public override bool TrySetValue(object a)
    {
        // Whatever the base accepts is taken first; an int is tried only when the base refuses.
        if (base.TrySetValue(a))
            return true;

        if (a is int v)
        {
            // For example, 40000 is refused and returns false, while -32768 is stored as a short.
            if (v >= short.MinValue && v <= short.MaxValue)
            {
                this.SetValue((short)v);
                return true;
            }

            return false;
        }

        return false;
    }

    /// <summary>
    /// Copies through the private copy constructor.
    /// </summary>
    public override Cloneable __nb2332646ceda3a97f383f964() => new SignedShortValue2(this);
}
