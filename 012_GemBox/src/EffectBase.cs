/*
 * Base for effects that hold a brush, an opacity, a float value array, a style, a filter and a
 * transform, built either from explicit arguments or from an EffectSettings object. Subclasses
 * implement the three-argument Apply; the one-argument Apply passes in the stored opacity and
 * transform. Equality and hashing cover opacity, style, filter, brush and values but not the
 * transform, so effects that differ only in transform compare equal.
 */
using System;
using System.Diagnostics;
using System.Numerics;

abstract class EffectBase : IEquatable<EffectBase>
{
   #region Properties

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly float[] values;
   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly EquatableBase brush;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly float opacity;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly StyleKind style;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private readonly FilterKind filter;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   private Matrix3x2 transform = Matrix3x2.Identity;

   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   public ReadOnlySpan<float> Values => values;

   #endregion

   #region Methods

   protected EffectBase(EquatableBase brush)
       : this(brush, 1f)
   {
   }

   protected EffectBase(EquatableBase brush, float opacity)
       : this(brush, opacity, DashPatterns.Solid)
   {
   }

   /// <summary>
   /// Opacity is checked against a floor of zero. The shorter constructors default opacity to 1 and
   /// the values to DashPatterns.Solid; style and filter keep their default enum values on this
   /// path.
   /// </summary>
   protected EffectBase(EquatableBase brush, float opacity, float[] values)
   {
      Guard.AtLeast(opacity, 0f, StringResources.GetString(1104335484));

      this.brush = brush;
      this.opacity = opacity;
      this.values = values;
   }

   protected EffectBase(EffectSettings settings)
   {
      brush = settings.GetBrush();
      opacity = settings.GetOpacity();
      SetTransform(settings.GetTransform());
      values = settings.GetValues();
      style = settings.GetStyle();
      filter = settings.GetFilter();
   }

   public EquatableBase GetBrush() => brush;
   public float GetOpacity() => opacity;
   public Matrix3x2 GetTransform() => transform;
   public void SetTransform(Matrix3x2 value) => transform = value;

   public StyleKind GetStyle() => style;
   public FilterKind GetFilter() => filter;

   public IArgumentSet Apply(IArgumentSet arguments) => Apply(arguments, GetOpacity(), GetTransform());

   public abstract IArgumentSet Apply(IArgumentSet arguments, float opacity, Matrix3x2 transform);

   public virtual bool Equals(EffectBase other) =>
       GetOpacity() == other.GetOpacity()
       && GetStyle() == other.GetStyle()
       && GetFilter() == other.GetFilter()
       && GetBrush().Equals(other.GetBrush())
       && Values.SequenceEqual(other.Values);

   public override int GetHashCode()
   {
      HashCodeBuilder hashCode = default;
      hashCode.Add(GetOpacity().GetHashCode());
      hashCode.Add(GetStyle().GetHashCode());
      hashCode.Add(GetFilter().GetHashCode());
      hashCode.Add(GetBrush().GetHashCode());

      // A null values array adds nothing to the hash, just as Equals reads a null array as an
      // empty span, so null and empty arrays both compare and hash alike.
      if (values != null)
      {
         foreach (var i in values)
            hashCode.Add(i.GetHashCode());
      }

      return (int)hashCode;
   }
   #endregion
}
