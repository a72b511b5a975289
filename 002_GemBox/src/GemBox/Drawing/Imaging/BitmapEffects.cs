/*
 * Holds 24 optional effect values of byte, bool, int and double type, each in a nullable field
 * where null means the value was never set. Every property writes through
 * PdfObjectExtensions2.Assign, and static Get/Set delegate pairs reach the same properties on a
 * given instance. HasPixelEffects and HasEffects ask whether any value differs from its neutral
 * default, and an unset value counts as that default. Equals and ToString, by contrast, keep an
 * unset value apart from an explicit default. Equals compares doubles approximately and every
 * other type exactly.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using GemBox.Drawing.Imaging;

namespace GemBox.Drawing.Imaging
{
	internal sealed class BitmapEffects : FreezableObject, IEquatable<BitmapEffects?>
	{
		/// <summary>
		/// Backing fields for the properties below. Writes through a property go through
		/// PdfObjectExtensions2.Assign, but writing one of these public fields directly does not.
		/// </summary>
		public byte? alphaBiLevelThreshold;
		public bool? alphaCeiling;
		public bool? alphaFloor;
		public bool? alphaInv;
		public double? alphaMod;
		public double? alphaModFix;
		public double? alphaRepl;
		public byte? biLevelThreshold;
		public int? blurRadius;
		public int? clrChangeBrightness;
		public int? clrChangeContrast;
		public int? clrReplColor1;
		public int? clrReplColor2;
		public int? duotoneColor1;
		public int? duotoneColor2;
		public int? fillOverlayColor;
		public bool? grayscl;
		public int? hslHue;
		public int? hslSaturation;
		public int? hslLuminance;
		public double? lumBrightness;
		public double? lumContrast;
		public double? tintHue;
		public double? tintSaturation;

		/// <summary>
		/// Shared instance with every value null, so HasEffects and HasPixelEffects are both false
		/// and ToString returns null.
		/// </summary>
		public static readonly BitmapEffects None = new();

		/// <summary>
		/// Getter and setter delegates, one pair per property. Each one calls the public property
		/// rather than the field, so a write made through a Set delegate still runs Assign.
		/// </summary>
		public static readonly Func<BitmapEffects, byte?> AlphaBiLevelThresholdGet = x => x.AlphaBiLevelThreshold;
		public static readonly Action<BitmapEffects, byte?> AlphaBiLevelThresholdSet = (x, v) => x.AlphaBiLevelThreshold = v;
		public static readonly Func<BitmapEffects, bool?> AlphaCeilingGet = x => x.AlphaCeiling;
		public static readonly Action<BitmapEffects, bool?> AlphaCeilingSet = (x, v) => x.AlphaCeiling = v;
		public static readonly Func<BitmapEffects, bool?> AlphaFloorGet = x => x.AlphaFloor;
		public static readonly Action<BitmapEffects, bool?> AlphaFloorSet = (x, v) => x.AlphaFloor = v;
		public static readonly Func<BitmapEffects, bool?> AlphaInvGet = x => x.AlphaInv;
		public static readonly Action<BitmapEffects, bool?> AlphaInvSet = (x, v) => x.AlphaInv = v;
		public static readonly Func<BitmapEffects, double?> AlphaModGet = x => x.AlphaMod;
		public static readonly Action<BitmapEffects, double?> AlphaModSet = (x, v) => x.AlphaMod = v;
		public static readonly Func<BitmapEffects, double?> AlphaModFixGet = x => x.AlphaModFix;
		public static readonly Action<BitmapEffects, double?> AlphaModFixSet = (x, v) => x.AlphaModFix = v;
		public static readonly Func<BitmapEffects, double?> AlphaReplGet = x => x.AlphaRepl;
		public static readonly Action<BitmapEffects, double?> AlphaReplSet = (x, v) => x.AlphaRepl = v;
		public static readonly Func<BitmapEffects, byte?> BiLevelThresholdGet = x => x.BiLevelThreshold;
		public static readonly Action<BitmapEffects, byte?> BiLevelThresholdSet = (x, v) => x.BiLevelThreshold = v;
		public static readonly Func<BitmapEffects, int?> BlurRadiusGet = x => x.BlurRadius;
		public static readonly Action<BitmapEffects, int?> BlurRadiusSet = (x, v) => x.BlurRadius = v;
		public static readonly Func<BitmapEffects, int?> ClrChangeBrightnessGet = x => x.ClrChangeBrightness;
		public static readonly Action<BitmapEffects, int?> ClrChangeBrightnessSet = (x, v) => x.ClrChangeBrightness = v;
		public static readonly Func<BitmapEffects, int?> ClrChangeContrastGet = x => x.ClrChangeContrast;
		public static readonly Action<BitmapEffects, int?> ClrChangeContrastSet = (x, v) => x.ClrChangeContrast = v;
		public static readonly Func<BitmapEffects, int?> ClrReplColor1Get = x => x.ClrReplColor1;
		public static readonly Action<BitmapEffects, int?> ClrReplColor1Set = (x, v) => x.ClrReplColor1 = v;
		public static readonly Func<BitmapEffects, int?> ClrReplColor2Get = x => x.ClrReplColor2;
		public static readonly Action<BitmapEffects, int?> ClrReplColor2Set = (x, v) => x.ClrReplColor2 = v;
		public static readonly Func<BitmapEffects, int?> DuotoneColor1Get = x => x.DuotoneColor1;
		public static readonly Action<BitmapEffects, int?> DuotoneColor1Set = (x, v) => x.DuotoneColor1 = v;
		public static readonly Func<BitmapEffects, int?> DuotoneColor2Get = x => x.DuotoneColor2;
		public static readonly Action<BitmapEffects, int?> DuotoneColor2Set = (x, v) => x.DuotoneColor2 = v;
		public static readonly Func<BitmapEffects, int?> FillOverlayColorGet = x => x.FillOverlayColor;
		public static readonly Action<BitmapEffects, int?> FillOverlayColorSet = (x, v) => x.FillOverlayColor = v;
		public static readonly Func<BitmapEffects, bool?> GraysclGet = x => x.Grayscl;
		public static readonly Action<BitmapEffects, bool?> GraysclSet = (x, v) => x.Grayscl = v;
		public static readonly Func<BitmapEffects, int?> HslHueGet = x => x.HslHue;
		public static readonly Action<BitmapEffects, int?> HslHueSet = (x, v) => x.HslHue = v;
		public static readonly Func<BitmapEffects, int?> HslSaturationGet = x => x.HslSaturation;
		public static readonly Action<BitmapEffects, int?> HslSaturationSet = (x, v) => x.HslSaturation = v;
		public static readonly Func<BitmapEffects, int?> HslLuminanceGet = x => x.HslLuminance;
		public static readonly Action<BitmapEffects, int?> HslLuminanceSet = (x, v) => x.HslLuminance = v;
		public static readonly Func<BitmapEffects, double?> LumBrightnessGet = x => x.LumBrightness;
		public static readonly Action<BitmapEffects, double?> LumBrightnessSet = (x, v) => x.LumBrightness = v;
		public static readonly Func<BitmapEffects, double?> LumContrastGet = x => x.LumContrast;
		public static readonly Action<BitmapEffects, double?> LumContrastSet = (x, v) => x.LumContrast = v;
		public static readonly Func<BitmapEffects, double?> TintHueGet = x => x.TintHue;
		public static readonly Action<BitmapEffects, double?> TintHueSet = (x, v) => x.TintHue = v;
		public static readonly Func<BitmapEffects, double?> TintSaturationGet = x => x.TintSaturation;
		public static readonly Action<BitmapEffects, double?> TintSaturationSet = (x, v) => x.TintSaturation = v;

		public byte? AlphaBiLevelThreshold
		{
			get => this.alphaBiLevelThreshold;
			set => PdfObjectExtensions2.Assign(this, ref this.alphaBiLevelThreshold, value);
		}

		public bool? AlphaCeiling
		{
			get => this.alphaCeiling;
			set => PdfObjectExtensions2.Assign(this, ref this.alphaCeiling, value);
		}

		public bool? AlphaFloor
		{
			get => this.alphaFloor;
			set => PdfObjectExtensions2.Assign(this, ref this.alphaFloor, value);
		}

		public bool? AlphaInv
		{
			get => this.alphaInv;
			set => PdfObjectExtensions2.Assign(this, ref this.alphaInv, value);
		}

		public double? AlphaMod
		{
			get => this.alphaMod;
			set => PdfObjectExtensions2.Assign(this, ref this.alphaMod, value);
		}

		public double? AlphaModFix
		{
			get => this.alphaModFix;
			set => PdfObjectExtensions2.Assign(this, ref this.alphaModFix, value);
		}

		public double? AlphaRepl
		{
			get => this.alphaRepl;
			set => PdfObjectExtensions2.Assign(this, ref this.alphaRepl, value);
		}

		/// <summary>
		/// Unlike most values here, the neutral value in HasPixelEffects is 128, not 0, so
		/// explicitly setting 128 still counts as no effect.
		/// </summary>
		public byte? BiLevelThreshold
		{
			get => this.biLevelThreshold;
			set => PdfObjectExtensions2.Assign(this, ref this.biLevelThreshold, value);
		}

		/// <summary>
		/// BlurRadius is the only value HasPixelEffects leaves out; HasEffects checks it on its
		/// own.
		/// </summary>
		public int? BlurRadius
		{
			get => this.blurRadius;
			set => PdfObjectExtensions2.Assign(this, ref this.blurRadius, value);
		}

		public int? ClrChangeBrightness
		{
			get => this.clrChangeBrightness;
			set => PdfObjectExtensions2.Assign(this, ref this.clrChangeBrightness, value);
		}

		public int? ClrChangeContrast
		{
			get => this.clrChangeContrast;
			set => PdfObjectExtensions2.Assign(this, ref this.clrChangeContrast, value);
		}

		public int? ClrReplColor1
		{
			get => this.clrReplColor1;
			set => PdfObjectExtensions2.Assign(this, ref this.clrReplColor1, value);
		}

		public int? ClrReplColor2
		{
			get => this.clrReplColor2;
			set => PdfObjectExtensions2.Assign(this, ref this.clrReplColor2, value);
		}

		public int? DuotoneColor1
		{
			get => this.duotoneColor1;
			set => PdfObjectExtensions2.Assign(this, ref this.duotoneColor1, value);
		}

		public int? DuotoneColor2
		{
			get => this.duotoneColor2;
			set => PdfObjectExtensions2.Assign(this, ref this.duotoneColor2, value);
		}

		public int? FillOverlayColor
		{
			get => this.fillOverlayColor;
			set => PdfObjectExtensions2.Assign(this, ref this.fillOverlayColor, value);
		}

		public bool? Grayscl
		{
			get => this.grayscl;
			set => PdfObjectExtensions2.Assign(this, ref this.grayscl, value);
		}

		public int? HslHue
		{
			get => this.hslHue;
			set => PdfObjectExtensions2.Assign(this, ref this.hslHue, value);
		}

		public int? HslSaturation
		{
			get => this.hslSaturation;
			set => PdfObjectExtensions2.Assign(this, ref this.hslSaturation, value);
		}

		public int? HslLuminance
		{
			get => this.hslLuminance;
			set => PdfObjectExtensions2.Assign(this, ref this.hslLuminance, value);
		}

		public double? LumBrightness
		{
			get => this.lumBrightness;
			set => PdfObjectExtensions2.Assign(this, ref this.lumBrightness, value);
		}

		public double? LumContrast
		{
			get => this.lumContrast;
			set => PdfObjectExtensions2.Assign(this, ref this.lumContrast, value);
		}

		public double? TintHue
		{
			get => this.tintHue;
			set => PdfObjectExtensions2.Assign(this, ref this.tintHue, value);
		}

		public double? TintSaturation
		{
			get => this.tintSaturation;
			set => PdfObjectExtensions2.Assign(this, ref this.tintSaturation, value);
		}

		/// <summary>
		/// Tag is not used by Equals, GetHashCode or ToString, so two instances that differ only in
		/// Tag compare equal.
		/// </summary>
		public object? Tag { get; set; }

		/// <summary>
		/// True if any pixel effect is present or BlurRadius is non-zero. An unset radius counts as
		/// 0.
		/// </summary>
		public bool HasEffects => HasPixelEffects || (BlurRadius ?? 0) != 0;

		/// <summary>
		/// Each unset value is replaced by its neutral default: 1 for AlphaMod, AlphaModFix and
		/// AlphaRepl, 128 for BiLevelThreshold, false for the bools and 0 for the rest. The result
		/// is true as soon as one value differs. For example, AlphaMod = 1 and Grayscl = false give
		/// false, while AlphaMod = 0.5 gives true. The doubles are tested with exact ==, so
		/// 0.9999999 already counts as an effect.
		/// </summary>
		public bool HasPixelEffects => !((LumBrightness ?? 0) == 0
			&& (LumContrast ?? 0) == 0
			&& (AlphaModFix ?? 1) == 1
			&& (AlphaBiLevelThreshold ?? 0) == 0
			&& !(AlphaCeiling ?? false)
			&& !(AlphaFloor ?? false)
			&& !(AlphaInv ?? false)
			&& (AlphaMod ?? 1) == 1
			&& (AlphaRepl ?? 1) == 1
			&& (BiLevelThreshold ?? 128) == 128
			&& (ClrChangeBrightness ?? 0) == 0
			&& (ClrChangeContrast ?? 0) == 0
			&& (ClrReplColor1 ?? 0) == 0
			&& (ClrReplColor2 ?? 0) == 0
			&& (DuotoneColor1 ?? 0) == 0
			&& (DuotoneColor2 ?? 0) == 0
			&& (FillOverlayColor ?? 0) == 0
			&& !(Grayscl ?? false)
			&& (HslHue ?? 0) == 0
			&& (HslSaturation ?? 0) == 0
			&& (HslLuminance ?? 0) == 0
			&& (TintHue ?? 0) == 0
			&& (TintSaturation ?? 0) == 0);

		/// <summary>
		/// Same reference short-circuits to true. Otherwise every one of the 24 values must match:
		/// byte, bool and int values exactly, doubles through EqualsApprox. An unset HslHue and an
		/// HslHue of 0 compare unequal here, even though both leave HasPixelEffects false.
		/// </summary>
		public bool Equals(BitmapEffects? other) => ReferenceEquals(this, other)
			|| other is not null
			&& AlphaBiLevelThreshold == other.AlphaBiLevelThreshold
			&& AlphaCeiling == other.AlphaCeiling
			&& AlphaFloor == other.AlphaFloor
			&& AlphaInv == other.AlphaInv
			&& EqualsApprox(AlphaMod, other.AlphaMod)
			&& EqualsApprox(AlphaModFix, other.AlphaModFix)
			&& EqualsApprox(AlphaRepl, other.AlphaRepl)
			&& BiLevelThreshold == other.BiLevelThreshold
			&& BlurRadius == other.BlurRadius
			&& ClrChangeBrightness == other.ClrChangeBrightness
			&& ClrChangeContrast == other.ClrChangeContrast
			&& ClrReplColor1 == other.ClrReplColor1
			&& ClrReplColor2 == other.ClrReplColor2
			&& DuotoneColor1 == other.DuotoneColor1
			&& DuotoneColor2 == other.DuotoneColor2
			&& FillOverlayColor == other.FillOverlayColor
			&& Grayscl == other.Grayscl
			&& HslHue == other.HslHue
			&& HslSaturation == other.HslSaturation
			&& HslLuminance == other.HslLuminance
			&& EqualsApprox(LumBrightness, other.LumBrightness)
			&& EqualsApprox(LumContrast, other.LumContrast)
			&& EqualsApprox(TintHue, other.TintHue)
			&& EqualsApprox(TintSaturation, other.TintSaturation);

		/// <summary>
		/// Any object that is not a BitmapEffects, including null, is unequal. Otherwise the typed
		/// Equals decides.
		/// </summary>
		public override bool Equals(object? obj) => obj is BitmapEffects other && Equals(other);

		/// <summary>
		/// Feeds all 24 values into HashCode in declaration order. Tag is excluded, as it is in
		/// Equals.
		/// </summary>
		public override int GetHashCode()
		{
			var hashCode = new HashCode();
			hashCode.Add(this.AlphaBiLevelThreshold);
			hashCode.Add(this.AlphaCeiling);
			hashCode.Add(this.AlphaFloor);
			hashCode.Add(this.AlphaInv);
			hashCode.Add(this.AlphaMod);
			hashCode.Add(this.AlphaModFix);
			hashCode.Add(this.AlphaRepl);
			hashCode.Add(this.BiLevelThreshold);
			hashCode.Add(this.BlurRadius);
			hashCode.Add(this.ClrChangeBrightness);
			hashCode.Add(this.ClrChangeContrast);
			hashCode.Add(this.ClrReplColor1);
			hashCode.Add(this.ClrReplColor2);
			hashCode.Add(this.DuotoneColor1);
			hashCode.Add(this.DuotoneColor2);
			hashCode.Add(this.FillOverlayColor);
			hashCode.Add(this.Grayscl);
			hashCode.Add(this.HslHue);
			hashCode.Add(this.HslSaturation);
			hashCode.Add(this.HslLuminance);
			hashCode.Add(this.LumBrightness);
			hashCode.Add(this.LumContrast);
			hashCode.Add(this.TintHue);
			hashCode.Add(this.TintSaturation);

			return hashCode.ToHashCode();
		}

		/// <summary>
		/// Lists only the values that are set, as Name:value pairs joined by '|'. For example,
		/// BlurRadius = 5 and Grayscl = true give "BlurRadius:5|Grayscl:True", and a double of 0.5
		/// prints as "0.5" in any culture.
		/// </summary>
		public override string? ToString()
		{
			StringBuilder? sb = new();

			Append(ref sb, nameof(this.AlphaBiLevelThreshold), AlphaBiLevelThreshold);
			Append(ref sb, nameof(this.AlphaCeiling), AlphaCeiling);
			Append(ref sb, nameof(this.AlphaFloor), AlphaFloor);
			Append(ref sb, nameof(this.AlphaInv), AlphaInv);
			Append(ref sb, nameof(this.AlphaMod), AlphaMod);
			Append(ref sb, nameof(this.AlphaModFix), AlphaModFix);
			Append(ref sb, nameof(this.AlphaRepl), AlphaRepl);
			Append(ref sb, nameof(this.BiLevelThreshold), BiLevelThreshold);
			Append(ref sb, nameof(this.BlurRadius), BlurRadius);
			Append(ref sb, nameof(this.ClrChangeBrightness), ClrChangeBrightness);
			Append(ref sb, nameof(this.ClrChangeContrast), ClrChangeContrast);
			Append(ref sb, nameof(this.ClrReplColor1), ClrReplColor1);
			Append(ref sb, nameof(this.ClrReplColor2), ClrReplColor2);
			Append(ref sb, nameof(this.DuotoneColor1), DuotoneColor1);
			Append(ref sb, nameof(this.DuotoneColor2), DuotoneColor2);
			Append(ref sb, nameof(this.FillOverlayColor), FillOverlayColor);
			Append(ref sb, nameof(this.Grayscl), Grayscl);
			Append(ref sb, nameof(this.HslHue), HslHue);
			Append(ref sb, nameof(this.HslSaturation), HslSaturation);
			Append(ref sb, nameof(this.HslLuminance), HslLuminance);
			Append(ref sb, nameof(this.LumBrightness), LumBrightness);
			Append(ref sb, nameof(this.LumContrast), LumContrast);
			Append(ref sb, nameof(this.TintHue), TintHue);
			Append(ref sb, nameof(this.TintSaturation), TintSaturation);

			// Returns null rather than an empty string when no value is set, as for None.
			return sb.Length > 0 ? sb.ToString() : null;
		}

		/// <summary>
		/// sb must be non-null on entry, because Length is read without a null check. ToString
		/// always passes a new builder. Unset values are skipped and add no separator.
		/// </summary>
		private static void Append<T>([NotNull] ref StringBuilder? sb, string name, T? value) where T : struct
		{
			if (!value.HasValue)
				return;

			// A separator is added only before the second and later pairs, so the output never
			// starts with '|'.
			if (sb.Length > 0)
				sb.Append('|');

			// The invariant culture keeps number formatting fixed, so a double always uses '.' as
			// the decimal separator whatever the current culture is.
			sb.Append(name).Append(':').Append(Convert.ToString(value.Value, CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// When both values are set, Comparisons.EqualsApprox decides. Otherwise the nullable ==
		/// applies, so two unset values are equal, and an unset value never equals a set one, even
		/// 0.
		/// </summary>
		private static bool EqualsApprox(double? a, double? b) => a.HasValue && b.HasValue
			? Comparisons.EqualsApprox(a.Value, b.Value)
			: a == b;
	}
}
