/// <summary>
/// Component-wise arithmetic on Handle widths and heights. Multiply and Divide combine two sizes,
/// and DivideCeiling rounds its quotients up.
/// </summary>
internal static class SizeExtensions2 {
    public static Handle Multiply(this Handle size, Handle other) {
        return new Handle(size.GetWidth() * other.GetWidth(), size.GetHeight() * other.GetHeight());
    }

    public static Handle Divide(this Handle size, Handle other) {
        return new Handle(size.GetWidth() / other.GetWidth(), size.GetHeight() / other.GetHeight());
    }

    public static Handle DivideCeiling(this Handle size, int divisorX, int divisorY) {
        // Divides in float and takes the ceiling of each component. A 10 × 7 size divided by 4
        // gives 2.5 × 1.75, which rounds up to 3 × 2.
        System.Numerics.Vector2 vector = (System.Numerics.Vector2)(ScaleVector)size;
        vector /= new System.Numerics.Vector2(divisorX, divisorY);
        vector.X = System.MathF.Ceiling(vector.X);
        vector.Y = System.MathF.Ceiling(vector.Y);
        return new Handle((int)vector.X, (int)vector.Y);
    }

    public static Handle DivideCeiling(this Handle size, int divisor) {
        return DivideCeiling(size, divisor, divisor);
    }

    public static Handle DivideCeiling(this Handle size, Handle divisor) {
        return DivideCeiling(size, divisor.GetWidth(), divisor.GetHeight());
    }
}
