using System;
using System.Diagnostics;

namespace GemBox.Drawing.Imaging {

	/// <summary>
	/// Represents a collection of image effects.
	/// </summary>
	[DebuggerDisplay("{ToString()}")]
	internal sealed class BitmapEffects : CopyableBase, IEquatable<BitmapEffects> {

		/// <summary>
		/// The public fields can be written directly, bypassing the property setters and the
		/// ReferenceExtensions.Assign call each setter makes. A null field means the effect is
		/// unset. HasPixelEffects treats null as that effect's neutral value: 1 for AlphaMod,
		/// AlphaModFix and AlphaRepl, 128 for BiLevelThreshold, false for the flags, and 0 for
		/// everything else.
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
		/// Represents a collection of image effects with empty values.
		/// </summary>
		public static readonly BitmapEffects None = new();

		/// <summary>
		/// Each property has a static getter and setter pair, so callers can treat effects
		/// generically. The setters go through the properties rather than the fields, so Assign
		/// runs for every value written this way, just as it does for a direct property assignment.
		/// </summary>
		public static readonly Func<BitmapEffects, byte?> AlphaBiLevelThresholdGet = e => e.AlphaBiLevelThreshold;
		public static readonly Action<BitmapEffects, byte?> AlphaBiLevelThresholdSet = (e, v) => e.AlphaBiLevelThreshold = v;
		public static readonly Func<BitmapEffects, bool?> AlphaCeilingGet = e => e.AlphaCeiling;
		public static readonly Action<BitmapEffects, bool?> AlphaCeilingSet = (e, v) => e.AlphaCeiling = v;
		public static readonly Func<BitmapEffects, bool?> AlphaFloorGet = e => e.AlphaFloor;
		public static readonly Action<BitmapEffects, bool?> AlphaFloorSet = (e, v) => e.AlphaFloor = v;
		public static readonly Func<BitmapEffects, bool?> AlphaInvGet = e => e.AlphaInv;
		public static readonly Action<BitmapEffects, bool?> AlphaInvSet = (e, v) => e.AlphaInv = v;
		public static readonly Func<BitmapEffects, double?> AlphaModGet = e => e.AlphaMod;
		public static readonly Action<BitmapEffects, double?> AlphaModSet = (e, v) => e.AlphaMod = v;
		public static readonly Func<BitmapEffects, double?> AlphaModFixGet = e => e.AlphaModFix;
		public static readonly Action<BitmapEffects, double?> AlphaModFixSet = (e, v) => e.AlphaModFix = v;
		public static readonly Func<BitmapEffects, double?> AlphaReplGet = e => e.AlphaRepl;
		public static readonly Action<BitmapEffects, double?> AlphaReplSet = (e, v) => e.AlphaRepl = v;
		public static readonly Func<BitmapEffects, byte?> BiLevelThresholdGet = e => e.BiLevelThreshold;
		public static readonly Action<BitmapEffects, byte?> BiLevelThresholdSet = (e, v) => e.BiLevelThreshold = v;
		public static readonly Func<BitmapEffects, int?> BlurRadiusGet = e => e.BlurRadius;
		public static readonly Action<BitmapEffects, int?> BlurRadiusSet = (e, v) => e.BlurRadius = v;
		public static readonly Func<BitmapEffects, int?> ClrChangeBrightnessGet = e => e.ClrChangeBrightness;
		public static readonly Action<BitmapEffects, int?> ClrChangeBrightnessSet = (e, v) => e.ClrChangeBrightness = v;
		public static readonly Func<BitmapEffects, int?> ClrChangeContrastGet = e => e.ClrChangeContrast;
		public static readonly Action<BitmapEffects, int?> ClrChangeContrastSet = (e, v) => e.ClrChangeContrast = v;
		public static readonly Func<BitmapEffects, int?> ClrReplColor1Get = e => e.ClrReplColor1;
		public static readonly Action<BitmapEffects, int?> ClrReplColor1Set = (e, v) => e.ClrReplColor1 = v;
		public static readonly Func<BitmapEffects, int?> ClrReplColor2Get = e => e.ClrReplColor2;
		public static readonly Action<BitmapEffects, int?> ClrReplColor2Set = (e, v) => e.ClrReplColor2 = v;
		public static readonly Func<BitmapEffects, int?> DuotoneColor1Get = e => e.DuotoneColor1;
		public static readonly Action<BitmapEffects, int?> DuotoneColor1Set = (e, v) => e.DuotoneColor1 = v;
		public static readonly Func<BitmapEffects, int?> DuotoneColor2Get = e => e.DuotoneColor2;
		public static readonly Action<BitmapEffects, int?> DuotoneColor2Set = (e, v) => e.DuotoneColor2 = v;
		public static readonly Func<BitmapEffects, int?> FillOverlayColorGet = e => e.FillOverlayColor;
		public static readonly Action<BitmapEffects, int?> FillOverlayColorSet = (e, v) => e.FillOverlayColor = v;
		public static readonly Func<BitmapEffects, bool?> GraysclGet = e => e.Grayscl;
		public static readonly Action<BitmapEffects, bool?> GraysclSet = (e, v) => e.Grayscl = v;
		public static readonly Func<BitmapEffects, int?> HslHueGet = e => e.HslHue;
		public static readonly Action<BitmapEffects, int?> HslHueSet = (e, v) => e.HslHue = v;
		public static readonly Func<BitmapEffects, int?> HslSaturationGet = e => e.HslSaturation;
		public static readonly Action<BitmapEffects, int?> HslSaturationSet = (e, v) => e.HslSaturation = v;
		public static readonly Func<BitmapEffects, int?> HslLuminanceGet = e => e.HslLuminance;
		public static readonly Action<BitmapEffects, int?> HslLuminanceSet = (e, v) => e.HslLuminance = v;
		public static readonly Func<BitmapEffects, double?> LumBrightnessGet = e => e.LumBrightness;
		public static readonly Action<BitmapEffects, double?> LumBrightnessSet = (e, v) => e.LumBrightness = v;
		public static readonly Func<BitmapEffects, double?> LumContrastGet = e => e.LumContrast;
		public static readonly Action<BitmapEffects, double?> LumContrastSet = (e, v) => e.LumContrast = v;
		public static readonly Func<BitmapEffects, double?> TintHueGet = e => e.TintHue;
		public static readonly Action<BitmapEffects, double?> TintHueSet = (e, v) => e.TintHue = v;
		public static readonly Func<BitmapEffects, double?> TintSaturationGet = e => e.TintSaturation;
		public static readonly Action<BitmapEffects, double?> TintSaturationSet = (e, v) => e.TintSaturation = v;

		/// <summary>
		/// Gets or sets the alphaBiLevelThreshold value.
		/// </summary>
		public byte? AlphaBiLevelThreshold {
			get => alphaBiLevelThreshold;
			// Every setter routes through the same Assign helper. A new effect should follow the
			// same pattern and be added to HasPixelEffects, Equals, GetHashCode and ToString, or
			// that effect will be silently ignored by those members.
			set => ReferenceExtensions.Assign(this, ref alphaBiLevelThreshold, value);
		}
		/// <summary>
		/// Gets or sets the alphaCeiling value.
		/// </summary>
		public bool? AlphaCeiling {
			get => alphaCeiling;
			set => ReferenceExtensions.Assign(this, ref alphaCeiling, value);
		}
		/// <summary>
		/// Gets or sets the alphaFloor value.
		/// </summary>
		public bool? AlphaFloor {
			get => alphaFloor;
			set => ReferenceExtensions.Assign(this, ref alphaFloor, value);
		}
		/// <summary>
		/// Gets or sets the alphaInv value.
		/// </summary>
		public bool? AlphaInv {
			get => alphaInv;
			set => ReferenceExtensions.Assign(this, ref alphaInv, value);
		}
		/// <summary>
		/// Gets or sets the alphaMod value.
		/// </summary>
		public double? AlphaMod {
			get => alphaMod;
			set => ReferenceExtensions.Assign(this, ref alphaMod, value);
		}
		/// <summary>
		/// Gets or sets the alphaModFix value.
		/// </summary>
		public double? AlphaModFix {
			get => alphaModFix;
			set => ReferenceExtensions.Assign(this, ref alphaModFix, value);
		}
		/// <summary>
		/// Gets or sets the alphaRepl value.
		/// </summary>
		public double? AlphaRepl {
			get => alphaRepl;
			set => ReferenceExtensions.Assign(this, ref alphaRepl, value);
		}
		/// <summary>
		/// Gets or sets the biLevelThreshold value.
		/// </summary>
		public byte? BiLevelThreshold {
			get => biLevelThreshold;
			set => ReferenceExtensions.Assign(this, ref biLevelThreshold, value);
		}
		/// <summary>
		/// Gets or sets the blurRadius value.
		/// </summary>
		public int? BlurRadius {
			get => blurRadius;
			set => ReferenceExtensions.Assign(this, ref blurRadius, value);
		}
		/// <summary>
		/// Gets or sets the clrChangeBrightness value.
		/// </summary>
		public int? ClrChangeBrightness {
			get => clrChangeBrightness;
			set => ReferenceExtensions.Assign(this, ref clrChangeBrightness, value);
		}
		/// <summary>
		/// Gets or sets the clrChangeContrast value.
		/// </summary>
		public int? ClrChangeContrast {
			get => clrChangeContrast;
			set => ReferenceExtensions.Assign(this, ref clrChangeContrast, value);
		}
		/// <summary>
		/// Gets or sets the clrReplColor1 value.
		/// </summary>
		public int? ClrReplColor1 {
			get => clrReplColor1;
			set => ReferenceExtensions.Assign(this, ref clrReplColor1, value);
		}
		/// <summary>
		/// Gets or sets the clrReplColor2 value.
		/// </summary>
		public int? ClrReplColor2 {
			get => clrReplColor2;
			set => ReferenceExtensions.Assign(this, ref clrReplColor2, value);
		}
		/// <summary>
		/// Gets or sets the duotoneColor1 value.
		/// </summary>
		public int? DuotoneColor1 {
			get => duotoneColor1;
			set => ReferenceExtensions.Assign(this, ref duotoneColor1, value);
		}
		/// <summary>
		/// Gets or sets the duotoneColor2 value.
		/// </summary>
		public int? DuotoneColor2 {
			get => duotoneColor2;
			set => ReferenceExtensions.Assign(this, ref duotoneColor2, value);
		}
		/// <summary>
		/// Gets or sets the fillOverlayColor value.
		/// </summary>
		public int? FillOverlayColor {
			get => fillOverlayColor;
			set => ReferenceExtensions.Assign(this, ref fillOverlayColor, value);
		}
		/// <summary>
		/// Gets or sets the grayscl value.
		/// </summary>
		public bool? Grayscl {
			get => grayscl;
			set => ReferenceExtensions.Assign(this, ref grayscl, value);
		}
		/// <summary>
		/// Gets or sets the hslHue value.
		/// </summary>
		public int? HslHue {
			get => hslHue;
			set => ReferenceExtensions.Assign(this, ref hslHue, value);
		}
		/// <summary>
		/// Gets or sets the hslSaturation value.
		/// </summary>
		public int? HslSaturation {
			get => hslSaturation;
			set => ReferenceExtensions.Assign(this, ref hslSaturation, value);
		}
		/// <summary>
		/// Gets or sets the hslLuminance value.
		/// </summary>
		public int? HslLuminance {
			get => hslLuminance;
			set => ReferenceExtensions.Assign(this, ref hslLuminance, value);
		}
		/// <summary>
		/// Gets or sets the lumBrightness value.
		/// </summary>
		public double? LumBrightness {
			get => lumBrightness;
			set => ReferenceExtensions.Assign(this, ref lumBrightness, value);
		}
		/// <summary>
		/// Gets or sets the lumContrast value.
		/// </summary>
		public double? LumContrast {
			get => lumContrast;
			set => ReferenceExtensions.Assign(this, ref lumContrast, value);
		}
		/// <summary>
		/// Gets or sets the tintHue value.
		/// </summary>
		public double? TintHue {
			get => tintHue;
			set => ReferenceExtensions.Assign(this, ref tintHue, value);
		}
		/// <summary>
		/// Gets or sets the tintSaturation value.
		/// </summary>
		public double? TintSaturation {
			get => tintSaturation;
			set => ReferenceExtensions.Assign(this, ref tintSaturation, value);
		}
		/// <summary>
		/// Gets or sets the object that contains an additional information
		/// associated with this <see cref="BitmapEffects" />.
		/// </summary>
		public object Tag { get; set; }

		/// <summary>
		/// Gets a value indicating whether any effect value differs from its neutral value.
		/// </summary>
		public bool HasEffects
			=> HasPixelEffects || BlurRadius.GetValueOrDefault() != 0;
		/// <summary>
		/// Gets a value indicating whether any pixel effect value differs from its neutral value.
		/// </summary>
		public bool HasPixelEffects =>
			LumBrightness.GetValueOrDefault() != 0d ||
			LumContrast.GetValueOrDefault() != 0d ||
			AlphaModFix.GetValueOrDefault(1d) != 1d ||
			AlphaBiLevelThreshold.GetValueOrDefault() != 0 ||
			AlphaCeiling.GetValueOrDefault() ||
			AlphaFloor.GetValueOrDefault() ||
			AlphaInv.GetValueOrDefault() ||
			AlphaMod.GetValueOrDefault(1d) != 1d ||
			AlphaRepl.GetValueOrDefault(1d) != 1d ||
			BiLevelThreshold.GetValueOrDefault(128) != 128 ||
			ClrChangeBrightness.GetValueOrDefault() != 0 ||
			ClrChangeContrast.GetValueOrDefault() != 0 ||
			ClrReplColor1.GetValueOrDefault() != 0 ||
			ClrReplColor2.GetValueOrDefault() != 0 ||
			DuotoneColor1.GetValueOrDefault() != 0 ||
			DuotoneColor2.GetValueOrDefault() != 0 ||
			FillOverlayColor.GetValueOrDefault() != 0 ||
			Grayscl.GetValueOrDefault() ||
			HslHue.GetValueOrDefault() != 0 ||
			HslSaturation.GetValueOrDefault() != 0 ||
			HslLuminance.GetValueOrDefault() != 0 ||
			TintHue.GetValueOrDefault() != 0d ||
			TintSaturation.GetValueOrDefault() != 0d;

		/// <inheritdoc />
		public bool Equals(BitmapEffects other) {
			// Checking for the same instance first skips the 24 property comparisons when an
			// object is compared with itself, for example the shared None instance.
			if (ReferenceEquals(this, other))
				return true;

			// Without this check, the member reads below would dereference a null argument.
			if (other == null)
				return false;

			// Unset and neutral values are different states here. A null never equals a set value,
			// even when that value is neutral. For example, AlphaMod null against AlphaMod 1.0
			// compares unequal, although HasPixelEffects treats both as having no effect. The
			// double-valued effects go through EqualsApprox, where two nulls are equal, a null and
			// a value are not, and two values are compared with ValueComparer.IsApproximately. All
			// other types must match exactly.
			return
				AlphaBiLevelThreshold == other.AlphaBiLevelThreshold &&
				AlphaCeiling == other.AlphaCeiling &&
				AlphaFloor == other.AlphaFloor &&
				AlphaInv == other.AlphaInv &&
				EqualsApprox(AlphaMod, other.AlphaMod) &&
				EqualsApprox(AlphaModFix, other.AlphaModFix) &&
				EqualsApprox(AlphaRepl, other.AlphaRepl) &&
				BiLevelThreshold == other.BiLevelThreshold &&
				BlurRadius == other.BlurRadius &&
				ClrChangeBrightness == other.ClrChangeBrightness &&
				ClrChangeContrast == other.ClrChangeContrast &&
				ClrReplColor1 == other.ClrReplColor1 &&
				ClrReplColor2 == other.ClrReplColor2 &&
				DuotoneColor1 == other.DuotoneColor1 &&
				DuotoneColor2 == other.DuotoneColor2 &&
				FillOverlayColor == other.FillOverlayColor &&
				Grayscl == other.Grayscl &&
				HslHue == other.HslHue &&
				HslSaturation == other.HslSaturation &&
				HslLuminance == other.HslLuminance &&
				EqualsApprox(LumBrightness, other.LumBrightness) &&
				EqualsApprox(LumContrast, other.LumContrast) &&
				EqualsApprox(TintHue, other.TintHue) &&
				EqualsApprox(TintSaturation, other.TintSaturation);
			}

		/// <inheritdoc />
		public override bool Equals(object obj)
			=> obj is BitmapEffects other && Equals(other);

		/// <inheritdoc />
		public override int GetHashCode() {
			// GetHashCode adds the same 24 properties that Equals compares, in the same order,
			// with a null contributing as its own value distinct from 0.
			HashCode hashCode = default;
			hashCode.Add(AlphaBiLevelThreshold);
			hashCode.Add(AlphaCeiling);
			hashCode.Add(AlphaFloor);
			hashCode.Add(AlphaInv);
			hashCode.Add(AlphaMod);
			hashCode.Add(AlphaModFix);
			hashCode.Add(AlphaRepl);
			hashCode.Add(BiLevelThreshold);
			hashCode.Add(BlurRadius);
			hashCode.Add(ClrChangeBrightness);
			hashCode.Add(ClrChangeContrast);
			hashCode.Add(ClrReplColor1);
			hashCode.Add(ClrReplColor2);
			hashCode.Add(DuotoneColor1);
			hashCode.Add(DuotoneColor2);
			hashCode.Add(FillOverlayColor);
			hashCode.Add(Grayscl);
			hashCode.Add(HslHue);
			hashCode.Add(HslSaturation);
			hashCode.Add(HslLuminance);
			// These doubles are hashed by their exact value, whereas Equals compares them with a
			// tolerance.
			hashCode.Add(LumBrightness);
			hashCode.Add(LumContrast);
			hashCode.Add(TintHue);
			hashCode.Add(TintSaturation);
			return hashCode.ToHashCode();
		}

		/// <inheritdoc />
		public override string ToString() {
			// The text lists only the set effects, in declaration order, as Name:value pairs
			// joined by '|'. For example, BlurRadius = 5 and TintHue = 0.5 give
			// "BlurRadius:5|TintHue:0.5".
			var builder = new System.Text.StringBuilder();
			Append(ref builder, nameof(AlphaBiLevelThreshold), AlphaBiLevelThreshold);
			Append(ref builder, nameof(AlphaCeiling), AlphaCeiling);
			Append(ref builder, nameof(AlphaFloor), AlphaFloor);
			Append(ref builder, nameof(AlphaInv), AlphaInv);
			Append(ref builder, nameof(AlphaMod), AlphaMod);
			Append(ref builder, nameof(AlphaModFix), AlphaModFix);
			Append(ref builder, nameof(AlphaRepl), AlphaRepl);
			Append(ref builder, nameof(BiLevelThreshold), BiLevelThreshold);
			Append(ref builder, nameof(BlurRadius), BlurRadius);
			Append(ref builder, nameof(ClrChangeBrightness), ClrChangeBrightness);
			Append(ref builder, nameof(ClrChangeContrast), ClrChangeContrast);
			Append(ref builder, nameof(ClrReplColor1), ClrReplColor1);
			Append(ref builder, nameof(ClrReplColor2), ClrReplColor2);
			Append(ref builder, nameof(DuotoneColor1), DuotoneColor1);
			Append(ref builder, nameof(DuotoneColor2), DuotoneColor2);
			Append(ref builder, nameof(FillOverlayColor), FillOverlayColor);
			Append(ref builder, nameof(Grayscl), Grayscl);
			Append(ref builder, nameof(HslHue), HslHue);
			Append(ref builder, nameof(HslSaturation), HslSaturation);
			Append(ref builder, nameof(HslLuminance), HslLuminance);
			Append(ref builder, nameof(LumBrightness), LumBrightness);
			Append(ref builder, nameof(LumContrast), LumContrast);
			Append(ref builder, nameof(TintHue), TintHue);
			Append(ref builder, nameof(TintSaturation), TintSaturation);
			// When no effect is set, the result is "None" rather than an empty string. An instance
			// whose effects are all set to neutral values is still listed in full, because only
			// null entries are left out.
			return builder.Length > 0
				? builder.ToString()
				: nameof(None);

			/// <summary>
			/// Formats a value and appends it to the specified string builder.
			/// </summary>
			/// <param name="sb">String builder object.</param>
			/// <param name="name">Name of the property.</param>
			/// <param name="value">Nullable value.</param>
			static void Append<T>(ref System.Text.StringBuilder sb, string name, T? value) where T : struct {
				// Unset effects produce no output at all, so the string never distinguishes them
				// from effects that were never part of the set.
				if (!value.HasValue)
					return;

				// The separator is written only before the second and later entries, so the text
				// never starts or ends with '|'.
				if (sb.Length > 0)
					_ = sb.Append('|');

				// The invariant culture keeps the decimal separator a '.' whatever the current
				// culture is. For example, 0.5 stays "0.5" and does not become "0,5", so the text
				// is the same on every machine.
				_ = sb
					.Append(name)
					.Append(':')
					.Append(Convert.ToString(value.Value, System.Globalization.CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// Checks if two double-precision floating-point numbers are approximately equal.
		/// </summary>
		/// <param name="a">First double-precision floating-point number.</param>
		/// <param name="b">Second double-precision floating-point number.</param>
		/// <returns><c>true</c> if the values are approximately equal, otherwise <c>false</c>.
		/// <para>If both values are <c>null</c>, this method returns <c>true</c>.</para>
		/// </returns>
		private static bool EqualsApprox(double? a, double? b)
			=> a.HasValue && b.HasValue
				? ValueComparer.IsApproximately(a.Value, b.Value)
				: a == b;
	}
}
