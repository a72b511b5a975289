/*
 * Holds an immutable set of chromaticity points, given directly or looked up from one of four
 * built-in primaries tables, together with a small name-plus-three-numbers version tag value type.
 * ChromaticitySet validates its points once in the private constructor that every public
 * constructor chains to. Its equality and hash both cover the ColorSpaceBase data, the primaries
 * value and every point value in order, so equal sets hash alike. VersionTag compares and hashes
 * its name and all three numbers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
internal sealed class ChromaticitySet : ColorSpaceBase, System.IEquatable<ChromaticitySet> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ColorPrimaries primaries;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly double[][] points;
    /// <summary>
    /// Derives the points from the primaries table, so an enum value without a table entry throws
    /// ArgumentException before any validation runs.
    /// </summary>
    public ChromaticitySet(ColorPrimaries primaries) : this(primaries, GetStandardPoints(primaries), ColorProfileKind.Unknown) { }
    /// <summary>
    /// Stores default(ColorPrimaries), so two point-only sets are equal only when their points
    /// match and the primaries field plays no distinguishing part.
    /// </summary>
    public ChromaticitySet(double[][] points) : this(default(ColorPrimaries), points, ColorProfileKind.Unknown) { }
    public ChromaticitySet(ColorPrimaries primaries, ColorProfileKind kind) : this(primaries, GetStandardPoints(primaries), kind) { }
    public ChromaticitySet(double[][] points, ColorProfileKind kind) : this(default(ColorPrimaries), points, kind) { }
    private ChromaticitySet(ColorPrimaries primaries, double[][] points, ColorProfileKind kind) : base(ArrayKind.Chromaticity, kind) {
        {
            // Validation order matters: the null check must pass before Length is read, and the
            // count check (1 to 15) must pass before points[0] is read below.
            Guard.NotNull<double[][]>(points, StringTable.GetLabel(-535578559));
            Guard.CheckRange(points.Length, 1, 15, StringTable.GetLabel(-535578559));
            // The caller's array is kept by reference, not copied, so changing its contents later
            // changes Equals and GetHashCode results for this set.
            this.primaries = primaries;
            this.points = points;
            // Every point must have the same number of coordinates as the first one.
            int length = points[0].Length;
            // The predicate is true when any point is null or has a different length; for { {0.64,
            // 0.33}, {0.3} } the second point has length 1 against 2, so it is true.
            Guard.rqh(System.Linq.Enumerable.Any<double[]>(((System.Collections.Generic.IEnumerable<double[]>)(points)), ((System.Func<double[], bool>)((double[] point) =>  {
                return point == null || !(point.Length == length);
            }))), StringTable.GetLabel(-535578559), StringTable.GetLabel(-535578507));
        }
    }
    /// <summary>
    /// Counts points, not coordinates: a standard table gives 3.
    /// </summary>
    public int PrimaryCount() { return ChromaticityPoints().Length; }
    public ColorPrimaries Primaries() { return primaries; }
    public double[][] ChromaticityPoints() { return points; }
    /// <summary>
    /// A ColorSpaceBase of another concrete type fails the cast and compares unequal, without
    /// reaching the base comparison.
    /// </summary>
    public override bool Equals(ColorSpaceBase other) { ChromaticitySet set = other as ChromaticitySet; return set != null && Equals(set); }
    public bool Equals(ChromaticitySet other) {
        if (other == null) return false;
        if ((object)this == (object)other) return true;
        // Cheap checks run first; the element-by-element point comparison only runs when the base
        // data and primaries already match.
        return base.Equals(((ColorSpaceBase)other)) && Primaries() == other.Primaries() && PointsEqual(other);
    }
    public override bool Equals(object obj) { ChromaticitySet set = obj as ChromaticitySet; return set != null && Equals(set); }
    /// <summary>
    /// Hashes the point values rather than the array object, so sets that compare equal hash
    /// equally.
    /// </summary>
    public override int GetHashCode() {
        return HashBuilder.Combine<ArrayKind, ColorPrimaries, int>(zym(), Primaries(), PointsHash());
    }
    /// <summary>
    /// The hash depends on point order, matching PointsEqual, which also compares row by row.
    /// </summary>
    private int PointsHash() {
        int hash = 17;
        unchecked {
            // Seed 17, then hash = hash * 31 + value hash for each coordinate in row order;
            // unchecked lets the product wrap instead of throwing on overflow.
            foreach (double[] point in ChromaticityPoints()) foreach (double value in point) hash = hash * 31 + value.GetHashCode();
        }
        return hash;
    }
    /// <summary>
    /// Returns a new array on each call, so sets built from the same primaries never share point
    /// arrays; each entry holds three x,y pairs.
    /// </summary>
    private static double[][] GetStandardPoints(ColorPrimaries primaries) {
        switch (primaries) {
            case ColorPrimaries.EbuTech3213E: return new double[][] {
                new double[] {
                    0.64,
                    0.33
                },
                new double[] {
                    0.29,
                    0.6
                },
                new double[] {
                    0.15,
                    0.06
                }
            };
            // Differs from the EbuTech3213E table only in the second pair's x value (0.3 against
            // 0.29).
            case ColorPrimaries.ItuRBt709: return new double[][] {
                new double[] {
                    0.64,
                    0.33
                },
                new double[] {
                    0.3,
                    0.6
                },
                new double[] {
                    0.15,
                    0.06
                }
            };
            case ColorPrimaries.P22: return new double[][] {
                new double[] {
                    0.625,
                    0.34
                },
                new double[] {
                    0.28,
                    0.605
                },
                new double[] {
                    0.155,
                    0.07
                }
            };
            case ColorPrimaries.SmpteRp145: return new double[][] {
                new double[] {
                    0.63,
                    0.34
                },
                new double[] {
                    0.31,
                    0.595
                },
                new double[] {
                    0.155,
                    0.07
                }
            };
        }
        // Any value outside the four cases throws ArgumentException; the point-only constructors
        // never call this method.
        throw new System.ArgumentException(StringTable.GetLabel(-535577683));
    }
    private bool PointsEqual(ChromaticitySet other) {
        if (ChromaticityPoints().Length != other.ChromaticityPoints().Length) return false;
        // Rows are compared as spans, so rows of different lengths or any differing coordinate
        // make the sets unequal.
        for (int index = 0; index < ChromaticityPoints().Length; index++) if (!System.MemoryExtensions.SequenceEqual<double>(System.MemoryExtensions.AsSpan<double>(ChromaticityPoints()[index]), ((System.ReadOnlySpan<double>)(other.ChromaticityPoints()[index])))) return false;
        return true;
    }
}
/// <summary>
/// Value type whose equality and hash cover the name and all three numbers.
/// </summary>
internal readonly struct VersionTag : System.IEquatable<VersionTag> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string name;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ushort major;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ushort minor;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ushort build;
    /// <summary>
    /// Numbers default to zero, so new VersionTag("x") equals new VersionTag("x", 0, 0, 0).
    /// </summary>
    public VersionTag(string name) : this(name, ((ushort)0), ((ushort)0), ((ushort)0)) { }
    public VersionTag(string name, ushort major, ushort minor, ushort build) {
        // A null name throws here, though default(VersionTag) skips the constructor and holds a
        // null name.
        this.name = name ?? throw new System.ArgumentNullException(StringTable.GetLabel(-535577945));
        this.major = major;
        this.minor = minor;
        this.build = build;
    }
    public string Name() { return name; }
    public ushort Major() { return major; }
    public ushort Minor() { return minor; }
    public ushort Build() { return build; }
    public static bool operator ==(VersionTag left, VersionTag right) { return left.Equals(right); }
    public static bool operator !=(VersionTag left, VersionTag right) { return !left.Equals(right); }
    public override bool Equals(object obj) { if (obj is VersionTag) { VersionTag tag = ((VersionTag)obj); return Equals(tag); } return false; }
    /// <summary>
    /// Names compare with string ==, which is ordinal and case-sensitive and treats two null names
    /// as equal.
    /// </summary>
    public bool Equals(VersionTag other) { return Name() == other.Name() && Major() == other.Major() && Minor() == other.Minor() && Build() == other.Build(); }
    public override int GetHashCode() { return HashBuilder.Combine<string, ushort, ushort, ushort>(Name(), Major(), Minor(), Build()); }
    public override string ToString() {
        // Writes the name, then major, minor and build separated by literals from the string
        // table; the constructor arguments give the literal length and the number of holes.
        System.Runtime.CompilerServices.DefaultInterpolatedStringHandler handler = new System.Runtime.CompilerServices.DefaultInterpolatedStringHandler(6, 4);
        handler.AppendFormatted(Name());
        handler.AppendLiteral(StringTable.GetLabel(-535577902));
        handler.AppendFormatted<ushort>(Major());
        handler.AppendLiteral(StringTable.GetLabel(-535577909));
        handler.AppendFormatted<ushort>(Minor());
        handler.AppendLiteral(StringTable.GetLabel(-535577909));
        handler.AppendFormatted<ushort>(Build());
        return handler.ToStringAndClear();
    }
}
