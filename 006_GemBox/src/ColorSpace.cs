/*
 * Defines color spaces as values with equality, hashing and formatting, and provides three shared
 * fixed instances (gray, RGB and CMYK) that convert a color from any of those three models into
 * their own components. Equality runs through the == operator, which handles nulls and then calls
 * the abstract Equals; the fixed spaces compare by reference and hash by their model. A conversion
 * writes a value taken from the source color into slot 0 of the output array and the space's
 * components after it, so the array needs one slot more than GetComponentCount. Tint, shade,
 * blending and bounds are off in the base class.
 */
using System;
using System.Diagnostics;
using System.Numerics;

internal abstract class ColorSpace : IEquatable<ColorSpace>, IFormattable
{
    /// <summary>
    /// The fixed spaces compare by reference, so within this code these three instances are the
    /// only ones equal to Gray, Rgb and Cmyk.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly ColorSpaceContract Gray = new GraySpace();
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly ColorSpaceContract Rgb = new RgbSpace();
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly ColorSpaceContract Cmyk = new CmykSpace();
    /// <summary>
    /// A subclass reports no tint or shade support unless it overrides these checks.
    /// </summary>
    public virtual bool SupportsTint()
    {
        return false;
    }
    public virtual bool SupportsShade()
    {
        return false;
    }
    /// <summary>
    /// Blending throws NotSupportedException unless a subclass overrides it.
    /// </summary>
    public virtual ColorValue2 Blend(hjx? a, double b)
    {
        throw new NotSupportedException();
    }
    public abstract bool __n9441fb98b926bcec159add5f();
    /// <summary>
    /// True for the gray and RGB singletons whatever the predicate says, and for any other space
    /// whose predicate returns false, so CMYK depends on its predicate.
    /// </summary>
    internal bool IsUnmapped()
    {
        return this == Gray || this == Rgb || !__n9441fb98b926bcec159add5f();
    }
    /// <summary>
    /// The default reports no bounds and leaves both ref arguments untouched.
    /// </summary>
    internal virtual bool TryGetBounds<TBoundsProvider>(ref TBoundsProvider a, BrushUnits b, ref ColorSpace c) where TBoundsProvider : IBounded
    {
        return false;
    }
    /// <summary>
    /// The default ignores the matrix and returns the same instance.
    /// </summary>
    internal virtual ColorSpace __ne1b75adecabc967fcfb3e6bd(in Matrix3x2 a)
    {
        return this;
    }
    public abstract ColorModel GetModel();
    public abstract int GetComponentCount();
    /// <summary>
    /// Empty by default, so a subclass that adds nothing hashes as an empty combiner.
    /// </summary>
    internal virtual void HashInto(ref HashCombiner a)
    {
    }
    public override int GetHashCode()
    {
        HashCombiner a = default(HashCombiner);
        this.HashInto(ref a);
        return a.ToHashCode();
    }
    /// <summary>
    /// Null and non-ColorSpace arguments give false before the typed Equals is reached.
    /// </summary>
    public sealed override bool Equals(object a)
    {
        ColorSpace b = a as ColorSpace;
        return (object)b != null && this.Equals(b);
    }
    public sealed override string ToString()
    {
        return this.ToString(null, null);
    }
    /// <summary>
    /// Checks the left side for null by reference first, so two nulls are equal and a null left
    /// side never calls Equals; otherwise the left operand's Equals decides, and it may receive a
    /// null right side.
    /// </summary>
    public static bool operator ==(ColorSpace a, ColorSpace b)
    {
        if ((object)a == null)
        {
            return (object)b == null;
        }
        return a.Equals(b);
    }
    public static bool operator !=(ColorSpace a, ColorSpace b)
    {
        return !(a == b);
    }
    /// <summary>
    /// The fixed spaces return their shared static array, so callers must not modify it.
    /// </summary>
    public abstract double[] GetDefaultComponents();
    public abstract ColorValue2 WithTint(ColorValue2 a, double b);
    /// <summary>
    /// Limits a to the range [b, c]; for example, Clamp(1.3, 0, 1) gives 1 and Clamp(-0.2, 0, 1)
    /// gives 0.
    /// </summary>
    protected static double Clamp(double a, double b, double c)
    {
        return Math.Min(c, Math.Max(b, a));
    }
    public abstract bool Equals(ColorSpace a);
    public abstract string ToString(string a, IFormatProvider b);

    /// <summary>
    /// Common base of the three fixed spaces: each is fixed, equals only itself, hashes by its
    /// model and prints the model name, ignoring the format arguments.
    /// </summary>
    private abstract class ColorSpaceBase : ColorSpaceContract
    {
        protected ColorSpaceBase()
        {
        }
        public sealed override bool IsFixed()
        {
            return true;
        }
        public sealed override int GetHashCode()
        {
            return GetModel().GetHashCode();
        }
        public sealed override bool Equals(ColorSpace a)
        {
            return (object)this == (object)a;
        }
        public sealed override string ToString(string a, IFormatProvider b)
        {
            return GetModel().ToString();
        }
    }

    private sealed class CmykSpace : ColorSpaceBase
    {
        /// <summary>
        /// The default CMYK color is black: zero cyan, magenta and yellow, and full key.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly double[] DefaultComponents = { 0, 0, 0, 1 };
        /// <summary>
        /// Identity functions, used when no settings object supplies undercolor removal or black
        /// generation.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly Func<double, double> DefaultUndercolorRemoval = x => x;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly Func<double, double> DefaultBlackGeneration = x => x;
        public CmykSpace()
        {
        }
        public override ColorModel GetModel()
        {
            return ColorModel.Cmyk;
        }
        public override int GetComponentCount()
        {
            return 4;
        }
        public override double[] GetDefaultComponents()
        {
            return DefaultComponents;
        }
        /// <summary>
        /// Slot 0 takes the source's aykf() value and slots 1 to 4 take C, M, Y and K, so b must
        /// hold at least five entries.
        /// </summary>
        public override bool ConvertToComponents(ColorValue2 a, double[] b, dge c = null)
        {
            b[0] = a.aykf();
            switch (a.ayke().GetModel())
            {
                // Gray maps to key only, K = 1 - gray, so gray 0.25 gives K 0.75.
                case ColorModel.Gray:
                {
                    b[1] = 0;
                    b[2] = 0;
                    b[3] = 0;
                    b[4] = 1 - a[0];
                    return true;
                }

                // Inverts RGB to CMY, takes the smallest as the shared part h, removes undercolor
                // from each channel and derives K from h. With the identity defaults, RGB (0.2,
                // 0.5, 0.8) gives CMY (0.8, 0.5, 0.2) and h = 0.2, which yields C 0.6, M 0.3, Y 0
                // and K 0.2.
                case ColorModel.Rgb:
                {
                    double d;
                    double e = 1 - a[0];
                    double f = 1 - a[1];
                    double g = 1 - a[2];
                    double h = Math.Min(e, Math.Min(f, g));
                    d = (c?.__nae896925560b295bb20ed673() ?? DefaultUndercolorRemoval)(h);
                    // Clamping keeps results in [0, 1] even when a custom removal function returns
                    // more than the channel value.
                    b[1] = ColorSpace.Clamp(e - d, 0, 1);
                    b[2] = ColorSpace.Clamp(f - d, 0, 1);
                    b[3] = ColorSpace.Clamp(g - d, 0, 1);
                    b[4] = ColorSpace.Clamp((c?.__nfb5bae2e7b7544b47565b16f() ?? DefaultBlackGeneration)(h), 0, 1);
                    return true;
                }

                case ColorModel.Cmyk:
                {
                    b[1] = a[0];
                    b[2] = a[1];
                    b[3] = a[2];
                    b[4] = a[3];
                    return true;
                }
            }

            // For an unrecognized source model, writes black and returns false so the caller can
            // tell nothing was converted.
            b[1] = 0;
            b[2] = 0;
            b[3] = 0;
            b[4] = 1;
            return false;
        }
    }

    private sealed class GraySpace : ColorSpaceBase
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly double[] DefaultComponents = new double[1];
        public GraySpace()
        {
        }
        public override ColorModel GetModel()
        {
            return ColorModel.Gray;
        }
        public override int GetComponentCount()
        {
            return 1;
        }
        public override double[] GetDefaultComponents()
        {
            return DefaultComponents;
        }
        public override bool ConvertToComponents(ColorValue2 a, double[] b, dge c = null)
        {
            b[0] = a.aykf();
            switch (a.ayke().GetModel())
            {
                case ColorModel.Gray:
                {
                    b[1] = a[0];
                    return true;
                }

                case ColorModel.Rgb:
                {
                    // Weighted sum 0.3 R + 0.59 G + 0.11 B, so pure red (1, 0, 0) gives 0.3 and
                    // white gives 1.
                    b[1] = 0.3 * a[0] + 0.59 * a[1] + 0.11 * a[2];
                    return true;
                }

                case ColorModel.Cmyk:
                {
                    double d;
                    double e;
                    double f;
                    // CMYK is first turned into RGB by CmykConverter.raf and then reduced with the
                    // same weights.
                    CmykConverter.raf(a[0], a[1], a[2], a[3], out d, out e, out f);
                    b[1] = 0.3 * d + 0.59 * e + 0.11 * f;
                    return true;
                }
            }

            b[1] = 0;
            return false;
        }
    }

    private sealed class RgbSpace : ColorSpaceBase
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly double[] DefaultComponents = new double[3];
        public RgbSpace()
        {
        }
        public override ColorModel GetModel()
        {
            return ColorModel.Rgb;
        }
        public override int GetComponentCount()
        {
            return 3;
        }
        public override double[] GetDefaultComponents()
        {
            return DefaultComponents;
        }
        public override bool ConvertToComponents(ColorValue2 a, double[] b, dge c = null)
        {
            b[0] = a.aykf();
            switch (a.ayke().GetModel())
            {
                // Gray is copied into all three channels, so 0.4 becomes (0.4, 0.4, 0.4).
                case ColorModel.Gray:
                {
                    double d;
                    d = a[0];
                    b[1] = d;
                    b[2] = d;
                    b[3] = d;
                    return true;
                }

                case ColorModel.Rgb:
                {
                    b[1] = a[0];
                    b[2] = a[1];
                    b[3] = a[2];
                    return true;
                }

                case ColorModel.Cmyk:
                {
                    double e;
                    double f;
                    double g;
                    CmykConverter.raf(a[0], a[1], a[2], a[3], out e, out f, out g);
                    b[1] = e;
                    b[2] = f;
                    b[3] = g;
                    return true;
                }
            }

            // For an unknown model, the result is all zeros and false.
            b[1] = 0;
            b[2] = 0;
            b[3] = 0;
            return false;
        }
    }
}
