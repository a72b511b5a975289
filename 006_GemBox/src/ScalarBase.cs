/// <summary>
/// Abstract contract for a two-part numeric value with real and imaginary parts and a magnitude and
/// phase, each readable and settable. Among its arithmetic, Add and Scale return a ScalarBase,
/// while Subtract and Shift return nothing.
/// </summary>
internal abstract class ScalarBase
{
    internal abstract double GetReal();

    internal abstract void SetReal(double value);

    internal abstract double GetImaginary();

    internal abstract void SetImaginary(double value);

    internal abstract LayoutRect Divide(double x, double y);

    internal abstract bool Contains(double x, double y);

    internal abstract double GetMagnitude();

    internal abstract void SetMagnitude(double value);

    internal abstract double GetPhase();

    internal abstract void SetPhase(double value);

    internal abstract ScalarBase Add(ScalarBase other);

    internal abstract void Subtract(ScalarBase other);

    internal abstract ScalarBase Scale(double factor);

    internal abstract void Shift(double offset);
}
