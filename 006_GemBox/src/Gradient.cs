/*
 * A TransformedShape subclass whose constructors wrap a plain colour in a FloatBufferProcessor
 * fill (width 1 when no width is given) or pass a fill or stroke style through. Its effect step
 * hands the values, width, kind and flags to EffectRenderer.Apply.
 */
using System;
using System.Numerics;

internal sealed class Gradient : TransformedShape
{
    public Gradient(Color2 color, float[] values)
        : base(new FloatBufferProcessor(color), 1f, values)
    {
    }

    public Gradient(Color2 color, float width, float[] values)
        : base(new FloatBufferProcessor(color), width, values)
    {
    }

    public Gradient(Fill fill, float width, float[] values)
        : base(fill, width, values)
    {
    }

    public Gradient(StrokeStyle style)
        : base(style)
    {
    }

    public override bool Equals(TransformedShape other)
    {
        // Another TransformedShape subclass with equal base data still does not match.
        return other is Gradient && base.Equals(other);
    }

    public override Brush3 ApplyEffect(Brush3 brush, float factor, Matrix3x2 transform)
    {
        return EffectRenderer.Apply(brush, factor, transform, Values, GetWidth(), GetKind(), GetFlags());
    }
}
