/*
 * Abstract base for PDF color spaces, kept as content resources and identified by either a bare
 * name or an array. Name-based spaces are shared singletons reached through the static properties,
 * while array-based ones are built by PdfColorSpaces.FromArray or Create and keep their own array.
 * Subclasses supply the family, colorant count, initial value and RGB conversion. The base derives
 * default ranges, validates color values, formats them for display, clones array-based spaces for
 * another document, and writes the fill or stroke color space and value into a content context.
 * Equality is by reference, so duplicates are resolved by instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Drawing;

namespace GemBox.Pdf.Content.Colors
{
	using Objects;

	internal abstract class PdfColorSpace : PdfContentResource
	{
		/// <summary>
		/// Default unit intervals indexed by colorant count: counts 1, 3 and 4 map to that many [0,
		/// 1] intervals, and counts 0 and 2 map to null.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly DoubleInterval[][] defaulRanges = new[]
		{
			null,
			new[] { DoubleInterval.Unit },
			null,
			new[] { DoubleInterval.Unit, DoubleInterval.Unit, DoubleInterval.Unit },
			new[] { DoubleInterval.Unit, DoubleInterval.Unit, DoubleInterval.Unit, DoubleInterval.Unit },
		};

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfArrayItemInfo NameItemInfo = new PdfArrayItemInfo(PdfValueTypes.Name, 152 /* 4.5 Colour Spaces */, PdfValueOptions.Required);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected static readonly PdfArrayItemInfo DictionaryItemInfo = new PdfArrayItemInfo(PdfValueTypes.Dictionary, 152 /* 4.5 Colour Spaces */, PdfValueOptions.Required);

		public abstract PdfColorSpaceFamily Family { get; }

		public abstract int ColorantCount { get; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal abstract PdfColorValue InitialValue { get; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal abstract PdfBasicObject NameOrArray { get; }

		internal abstract bool TryConvertToRgb(PdfColorValue value, out double red, out double green, out double blue);

		internal abstract String GetColorantName(int colorantIndex);

		public static PdfColorSpace DeviceGray
		{
			get { return PdfDeviceGrayColorSpace.Instance; }
		}

		public static PdfColorSpace DeviceRGB
		{
			get { return PdfDeviceRGBColorSpace.Instance; }
		}

		public static PdfColorSpace DeviceCMYK
		{
			get { return PdfDeviceCMYKColorSpace.Instance; }
		}

		public static PdfColorSpace Pattern
		{
			get { return PdfPatternColorSpace.Instance; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal virtual bool IsDeviceFamily
		{
			get { return false; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal virtual int MaxColorantCount
		{
			get { return ColorantCount; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal virtual DoubleInterval[] Range
		{
			get
			{
				int colorantCount = ColorantCount;

				// Example: a count of 3 returns the shared three-interval entry, while a count of
				// 6 falls through and gets a new array of six unit intervals.
				if (colorantCount < defaulRanges.Length)
				{
					return defaulRanges[colorantCount];
				}

				var defaultRange = new DoubleInterval[colorantCount];

				for (int i = 0; i < defaultRange.Length; i++)
					defaultRange[i] = DoubleInterval.Unit;

				return defaultRange;
			}
		}

		internal override bool IsSingleton
		{
			// Name-based spaces are singletons; array-based ones are tied to their own array.
			get { return NameOrArray.ObjectType == PdfBasicObjectType.Name; }
		}

		internal override PdfResourceKey ResourceKey
		{
			get
			{
				return base.ResourceKey;
			}
			set
			{
				base.ResourceKey = value;
			}
		}

		private protected static IList<double> GetParameter(PdfDictionary parameters, PdfDictionaryEntryInfo entryInfo)
		{
			// Returns null when the entry is absent; otherwise reuses a number collection already
			// attached to the array, or wraps the array in a new one.
			var array = (PdfArray)parameters[entryInfo];
			if (array == null)
				return null;
			return array.AttachedObject as PdfNumberCollection ?? new PdfNumberCollection(array);
		}

		/// <summary>
		/// Creates a new PDF color space from the given PDF array object.
		/// </summary>
		/// <param name="array">The array object.</param>
		/// <returns>The color space created from the given array object.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="array"/> is <c>null</c>.</exception>
		public static PdfColorSpace FromArray(PdfArray array)
		{
			if (array == null)
				throw new ArgumentNullException(nameof(array));

			return PdfColorSpaces.FromArray(array);
		}

		/// <summary>
		/// Without a color profile, Gray and Rgb map to the device singletons, while Cmyk still
		/// gets an ICC-based space from CreateCmyk. With a profile, the profile is embedded with 1,
		/// 3 or 4 components. Unknown types return null.
		/// </summary>
		internal static PdfColorSpace Create(ColorSpaceType colorSpaceType, Color[] palette, byte[] colorProfile, bool isColorProfileZlibCompressed)
		{
			switch (colorSpaceType)
			{
				case ColorSpaceType.Gray:
					if (colorProfile != null)
						return PdfICCBasedColorSpace.Create(1, colorProfile, isColorProfileZlibCompressed);

					return PdfColorSpace.DeviceGray;

				case ColorSpaceType.Rgb:
					if (colorProfile != null)
						return PdfICCBasedColorSpace.Create(3, colorProfile, isColorProfileZlibCompressed);

					return PdfColorSpace.DeviceRGB;

				case ColorSpaceType.Cmyk:
					if (colorProfile != null)
						return PdfICCBasedColorSpace.Create(4, colorProfile, isColorProfileZlibCompressed);

					return PdfICCBasedColorSpace.CreateCmyk();

				case ColorSpaceType.Indexed:
					return PdfIndexedColorSpace.Create(palette, colorProfile, isColorProfileZlibCompressed);

				default:
					return null;
			}
		}

		private protected PdfColorSpace()
		{
		}

		internal virtual bool TryConvertToDeviceRgb(PdfColorValue value, out byte red, out byte green, out byte blue)
		{
			// Each double component becomes a byte through Color.ToByte; on failure all three
			// outputs are zero and false is returned.
			if (TryConvertToRgb(value, out double doubleRed, out double doubleGreen, out double doubleBlue))
			{
				red = Color.ToByte(doubleRed);
				green = Color.ToByte(doubleGreen);
				blue = Color.ToByte(doubleBlue);

				return true;
			}

			red = 0;
			green = 0;
			blue = 0;

			return false;
		}

		private protected static double AdjustColorant(double value, DoubleInterval range)
		{
			// Clamps into the interval: with [0, 100], 120 becomes 100 and -5 becomes 0.
			return Math.Max(Math.Min(value, range.Max), range.Min);
		}

		internal virtual bool CheckValue(PdfColorValue value)
		{
			// A plain color value matches when its colorant count equals this space's and it
			// carries no pattern; pattern spaces override this check.
			return value.ColorantCount == this.ColorantCount && value.Pattern == null;
		}

		public override string ToString()
		{
			return Family.ToString();
		}

		// Sealed to prevent overriding which can
		// cause issues with resolving duplicated color space objects.
		public sealed override bool Equals(object obj)
		{
			return ReferenceEquals(this, obj);
		}

		// Sealed to prevent overriding which can
		// cause issues with resolving duplicated color space objects.
		public sealed override int GetHashCode()
		{
			// Consistent with reference equality: name-based spaces hash by Family, array-based
			// ones by identity.
			if (NameOrArray.ObjectType != PdfBasicObjectType.Name)
				return base.GetHashCode();

			return Family.GetHashCode();
		}

		internal string ToStringValue(PdfColorValue obj)
		{
			if (obj == null)
				return String.Empty;

			// Builds text such as "L* = 50; a* = 0; b* = 0" for a three-colorant Lab value.
			var builder = StringBuilderCache.Acquire();

			for (int i = 0; i < ColorantCount; i++)
			{
				builder.AppendFormat("{0} = {1}; ", GetColorantName(i), obj[i]);
			}

			// With a pattern, the trailing separator stays before the pattern text; otherwise the
			// last two characters, the final "; ", are removed.
			if (obj.Pattern != null)
				builder.AppendFormat("Pattern = {0}", obj.Pattern.ToString());
			else
				builder.Length -= 2;

			return StringBuilderCache.ReleaseAndToString(builder);
		}

		private protected sealed override PdfContentResource CloneIfNeededCore(PdfDocument document)
		{
			return CloneIfNeeded(document);
		}

		internal PdfColorSpace CloneIfNeeded(PdfDocument document)
		{
			// Singletons are shared across documents and need no copy.
			if (this.IsSingleton)
				return this;

			var array = (PdfArray)this.NameOrArray;

			// When the array has to be cloned for this document, a new color space is built over
			// the cloned array; otherwise this instance is kept.
			if (PdfContentResource.VerifyOrSetOrClone(array, document, true, out var newObject))
			{
				return PdfColorSpaces.FromArray((PdfArray)newObject);
			}

			return this;
		}

		internal PdfColorSpace Clone(PdfCloneContext context)
		{
			var nameOrArray = this.NameOrArray;

			if (nameOrArray.ObjectType == PdfBasicObjectType.Name)
			{
				return this;
			}

			var array = (PdfArray)nameOrArray;
			// The context supplies the array's clone, and a new color space is built over it.
			return PdfColorSpaces.FromArray((PdfArray)context.GetOrClone(array));
		}

		internal virtual void SetFillColor(IPdfContentContext context, bool setSpace, bool setValue, PdfColorValue value)
		{
			// In PDF, selecting a color space resets the current color to that space's initial
			// value, so the space is written before any value.
			if (setSpace)
			{
				context.SetFillColorSpace(this);

				if (setValue)
				{
					// This color value was created with the same color space
					// so there is no need to check it for validity.
					SetFillColorValue(context, value);
				}
			}
			else
			{
				// Without setSpace, only the value is written, against whatever space is already
				// current in the context.
				if (setValue)
				{
					// This color value was created with the same color space
					// so there is no need to check it for validity.
					SetFillColorValue(context, value);
				}
			}
		}

		internal virtual void SetLineColor(IPdfContentContext context, bool setSpace, bool setValue, PdfColorValue value)
		{
			// Same order as SetFillColor, applied to the stroking color.
			if (setSpace)
			{
				context.SetLineColorSpace(this);

				if (setValue)
				{
					// This color value was created with the same color space
					// so there is no need to check it for validity.
					SetLineColorValue(context, value);
				}
			}
			else
			{
				if (setValue)
				{
					// This color value was created with the same color space
					// so there is no need to check it for validity.
					SetLineColorValue(context, value);
				}
			}
		}

		/// <summary>
		/// Default writing of colorant values; the pattern, separation and uncolored tiling pattern
		/// spaces override these to pass a pattern argument.
		/// </summary>
		private protected virtual void SetFillColorValue(IPdfContentContext context, PdfColorValue value)
		{
			context.SetFillColor(value);
		}

		private protected virtual void SetLineColorValue(IPdfContentContext context, PdfColorValue value)
		{
			context.SetLineColor(value);
		}
	}
}
