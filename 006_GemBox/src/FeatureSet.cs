/*
 * An immutable, value-equal set of OpenType feature settings, held in a sorted array. Because the
 * constructor sorts once, equality, hashing and binary-search lookup can all rely on element
 * order. It can be enumerated through a FeatureEnumerator over the backing array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Diagnostics;
using System.Diagnostics.Tracing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

internal readonly struct FeatureSet : IEquatable<FeatureSet>, IEnumerable<FeatureSetting>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly FeatureSetting[] features;

    /// <summary>
    /// Array.Sort reorders the caller's array in place, and the struct keeps that same array
    /// instead of a copy.
    /// </summary>
    public FeatureSet(params FeatureSetting[] features)
    {
        if (features != null && features.Length > 0)

        {
            Array.Sort(features);
        }

        this.features = features;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly FeatureSet Empty = new([]);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly FeatureSet Standard =
        new([
            new FeatureSetting(OpenTypeFeature.liga, 0), new(OpenTypeFeature.clig, 0), new(OpenTypeFeature.calt, 0),
            new(OpenTypeFeature.kern, 0)
        ]);

    public int GetCount() => this.features.Length;

    [IndexerName("Item")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FeatureSetting this[int index] => this.features[index];

    /// <summary>
    /// The binary search only works because the constructor sorted the array. A missing feature
    /// reports false with value 0.
    /// </summary>
    public bool TryGetFeatureValue(OpenTypeFeature feature, out uint value)
    {
        if (ArrayExtensions.BinarySearch(
                this.features, feature,
                out var index))

        {
            value = this.features[index].bkxm();
            return true;
        }

        value = 0;
        return false;
    }

    public override bool Equals(object obj)
    {
        if (obj is FeatureSet other)

        {
            return this.Equals(other);
        }

        return false;
    }

    /// <summary>
    /// Sets built from the same settings in any input order compare equal, because both arrays were
    /// sorted.
    /// </summary>
    public bool Equals(FeatureSet other)
    {
        if (this.features.Length != other.features.Length)

        {
            return false;
        }

        for (var i = 0; i < this.features.Length; i++)

        {
            if (this.features[i] != other.features[i])

            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// The element hashes are folded in array order through HashMath, so sets that are equal always
    /// give equal hashes. An empty set hashes to 0.
    /// </summary>
    public override int GetHashCode()
    {
        if (this.features.Length == 0)

        {
            return 0;
        }

        var hash = this.features[0].GetHashCode();
        for (var i = 1; i < this.features.Length; i++)

        {
            hash = HashMath.MultiplyBy101(hash) + this.features[i].GetHashCode();
        }

        return HashMath.HashMod(hash);
    }

    public override string ToString()
    {
        if (this.features.Length == 0)

        {
            return string.Empty;
        }

        var builder = StringBuilderPool.btwh(16);
        for (var i = 0; i < this.features.Length; i++)

        {
            builder.Append(this.features[i])
                .Append(ResourceStrings.GetString(-1865244128));
        }

        // Each feature is followed by a separator, and dropping the last two characters removes
        // the trailing one.
        if (builder.Length > 0)

        {
            builder.Length -= 2;
        }

        return StringBuilderPool.btwj(builder);
    }

    public static bool operator ==(FeatureSet left, FeatureSet right) => left.Equals(right);

    public static bool operator !=(FeatureSet left, FeatureSet right) => !(left == right);

    public FeatureEnumerator<FeatureSetting> GetFeatureEnumerator() => new(this.features, this.features.Length);

    IEnumerator<FeatureSetting>
        IEnumerable<FeatureSetting>.GetEnumerator() =>
        this.GetFeatureEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => this.GetFeatureEnumerator();
}
