/*
 * Base for fill descriptions. The sealed object Equals sends every comparison to the typed Equals
 * that each subclass must implement.
 */
using System;
using GemBox.Caching;
namespace GemBox.DrawingML;
internal abstract class FillFormatData : Freezable, IEquatable<FillFormatData>
{
    public abstract FillFormatDataType FillDataType { get; }
    public sealed override bool Equals(object other)
    {
        return Equals(other as FillFormatData);
    }
    public abstract bool Equals(FillFormatData other);
}
