/*
 * Holds a shape's text-box body formatting as nullable values, one field per setting, and gives
 * the class value equality so that instances with the same settings compare equal and hash alike.
 * Property setters write through FormatCacheHelper.SetValue, passing the instance and a reference
 * to the field. The static Get and Set delegates at the end read and assign the fields directly,
 * without that helper. GetHashCode and Equals walk the same 22 fields, so a new field must be
 * added to both, or equal instances could hash differently. Tag takes part in neither.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;

namespace GemBox.Presentation
{
	/// <summary>
	/// Every setting is nullable, so an instance can carry any subset of them. A null field hashes
	/// as 0 through Nullable.GetHashCode.
	/// </summary>
	internal sealed class TextBoxFormatData : FreezableBase, IEquatable<TextBoxFormatData>
	{
		#region Public methods

		/// <summary>
		/// Feeds the hash of every field that Equals compares into HashBuilder, in the same order.
		/// Tag is left out, matching Equals.
		/// </summary>
		public override int GetHashCode()
		{
			var hashCode = new HashBuilder();

			hashCode.Add(this.anchor.GetHashCode());
			hashCode.Add(this.anchorCenter.GetHashCode());

			hashCode.Add(this.verticalText.GetHashCode());
			hashCode.Add(this.autoFit.GetHashCode());

			hashCode.Add(this.normalAutoFitFontScale.GetHashCode());
			hashCode.Add(this.normalAutoFitLineSpaceReduction.GetHashCode());

			hashCode.Add(this.insetLeft.GetHashCode());
			hashCode.Add(this.insetTop.GetHashCode());
			hashCode.Add(this.insetRight.GetHashCode());
			hashCode.Add(this.insetBottom.GetHashCode());

			hashCode.Add(this.wrap.GetHashCode());

			hashCode.Add(this.columnNumber.GetHashCode());
			hashCode.Add(this.columnSpacing.GetHashCode());

			// Rotation and the fields after it have properties and take part in hashing and
			// equality, but they have no static accessor delegates at the end of the class.
			hashCode.Add(this.rotation.GetHashCode());

			// Additional.
			hashCode.Add(this.paragraphSpacing.GetHashCode());
			hashCode.Add(this.verticalOverflow.GetHashCode());
			hashCode.Add(this.horizontalOverflow.GetHashCode());
			hashCode.Add(this.columnRightToLeft.GetHashCode());
			hashCode.Add(this.fromWordArt.GetHashCode());
			hashCode.Add(this.forceAntiAlias.GetHashCode());
			hashCode.Add(this.upright.GetHashCode());
			hashCode.Add(this.compatibleLineSpacing.GetHashCode());

			// The explicit cast defined on HashBuilder turns the accumulated state into the final
			// int.
			return (int)hashCode;
		}

		/// <summary>
		/// A null argument or an object of another type fails the as-cast and yields false.
		/// Anything else goes to the typed overload below.
		/// </summary>
		public override bool Equals(object obj)
		{
			var obj2 = obj as TextBoxFormatData;
			return obj2 != null && Equals(obj2);
		}

		public bool Equals(TextBoxFormatData other)
		{
			// Because && binds tighter than ||, this reads as: same reference, or other is
			// non-null and every field matches. Most fields use the lifted ==, so Wrap null
			// against Wrap false is unequal while both null is equal. The two double? auto-fit
			// values go through NullableComparer.AreEqual instead.
			return ReferenceEquals(this, other) || other != null &&
				this.anchor == other.anchor && this.anchorCenter == other.anchorCenter &&
				this.verticalText == other.verticalText && this.autoFit == other.autoFit &&
				NullableComparer.AreEqual(this.normalAutoFitFontScale, other.normalAutoFitFontScale) && NullableComparer.AreEqual(this.normalAutoFitLineSpaceReduction, other.normalAutoFitLineSpaceReduction) &&
				this.insetLeft == other.insetLeft && this.insetTop == other.insetTop && this.insetRight == other.insetRight && this.insetBottom == other.insetBottom &&
				this.wrap == other.wrap && this.columnNumber == other.columnNumber && this.columnSpacing == other.columnSpacing && this.rotation == other.rotation &&
				// Additional.
				this.paragraphSpacing == other.paragraphSpacing &&
				this.verticalOverflow == other.verticalOverflow && this.horizontalOverflow == other.horizontalOverflow &&
				this.columnRightToLeft == other.columnRightToLeft &&
				this.fromWordArt == other.fromWordArt && this.forceAntiAlias == other.forceAntiAlias &&
				this.upright == other.upright &&
				this.compatibleLineSpacing == other.compatibleLineSpacing;
		}
		#endregion

		#region Public members

		/// <summary>
		/// Tag is a free slot for the caller. It is excluded from equality and hashing, so setting
		/// it never changes which instances compare equal.
		/// </summary>
		public object Tag { get; set; }

		public VerticalAlignment? Anchor
		{
			get => this.anchor;
			// Each property setter passes the instance and a reference to its field to
			// FormatCacheHelper.SetValue instead of assigning the field itself. Any check or
			// bookkeeping done there applies to property writes but not to the static Set
			// delegates.
			set => FormatCacheHelper.SetValue(this, ref this.anchor, value);
		}
		public bool? AnchorCenter
		{
			get => this.anchorCenter;
			set => FormatCacheHelper.SetValue(this, ref this.anchorCenter, value);
		}

		public TextDirection? VerticalText
		{
			get => this.verticalText;
			set => FormatCacheHelper.SetValue(this, ref this.verticalText, value);
		}
		public TextAutoFit? AutoFit
		{
			get => this.autoFit;
			set => FormatCacheHelper.SetValue(this, ref this.autoFit, value);
		}
		public double? NormalAutoFitFontScale
		{
			get => this.normalAutoFitFontScale;
			set => FormatCacheHelper.SetValue(this, ref this.normalAutoFitFontScale, value);
		}
		public double? NormalAutoFitLineSpaceReduction
		{
			get => this.normalAutoFitLineSpaceReduction;
			set => FormatCacheHelper.SetValue(this, ref this.normalAutoFitLineSpaceReduction, value);
		}

		public Length? InsetLeft
		{
			get => this.insetLeft;
			set => FormatCacheHelper.SetValue(this, ref this.insetLeft, value);
		}
		public Length? InsetTop
		{
			get => this.insetTop;
			set => FormatCacheHelper.SetValue(this, ref this.insetTop, value);
		}
		public Length? InsetRight
		{
			get => this.insetRight;
			set => FormatCacheHelper.SetValue(this, ref this.insetRight, value);
		}
		public Length? InsetBottom
		{
			get => this.insetBottom;
			set => FormatCacheHelper.SetValue(this, ref this.insetBottom, value);
		}

		public bool? Wrap
		{
			get => this.wrap;
			set => FormatCacheHelper.SetValue(this, ref this.wrap, value);
		}

		public int? ColumnNumber
		{
			get => this.columnNumber;
			set => FormatCacheHelper.SetValue(this, ref this.columnNumber, value);
		}
		public Length? ColumnSpacing
		{
			get => this.columnSpacing;
			set => FormatCacheHelper.SetValue(this, ref this.columnSpacing, value);
		}

		public int? Rotation
		{
			get => this.rotation;
			set => FormatCacheHelper.SetValue(this, ref this.rotation, value);
		}

		// Additional.
		public bool? ParagraphSpacing
		{
			get => this.paragraphSpacing;
			set => FormatCacheHelper.SetValue(this, ref this.paragraphSpacing, value);
		}
		public TextOverflowType? VerticalOverflow
		{
			get => this.verticalOverflow;
			set => FormatCacheHelper.SetValue(this, ref this.verticalOverflow, value);
		}
		public TextOverflowType? HorizontalOverflow
		{
			get => this.horizontalOverflow;
			set => FormatCacheHelper.SetValue(this, ref this.horizontalOverflow, value);
		}
		public bool? ColumnRightToLeft
		{
			get => this.columnRightToLeft;
			set => FormatCacheHelper.SetValue(this, ref this.columnRightToLeft, value);
		}
		public bool? FromWordArt
		{
			get => this.fromWordArt;
			set => FormatCacheHelper.SetValue(this, ref this.fromWordArt, value);
		}
		public bool? ForceAntiAlias
		{
			get => this.forceAntiAlias;
			set => FormatCacheHelper.SetValue(this, ref this.forceAntiAlias, value);
		}
		public bool? Upright
		{
			get => this.upright;
			set => FormatCacheHelper.SetValue(this, ref this.upright, value);
		}
		public bool? CompatibleLineSpacing
		{
			get => this.compatibleLineSpacing;
			set => FormatCacheHelper.SetValue(this, ref this.compatibleLineSpacing, value);
		}

		#endregion

		#region Private fields

		/// <summary>
		/// The backing fields are hidden from debugger variable views, so inspecting an instance
		/// lists each setting once, through its property.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private VerticalAlignment? anchor;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool? anchorCenter;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool? wrap;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool? paragraphSpacing;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool? columnRightToLeft;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool? fromWordArt;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool? forceAntiAlias;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool? upright;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool? compatibleLineSpacing;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private TextDirection? verticalText;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private TextAutoFit? autoFit;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double? normalAutoFitFontScale;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double? normalAutoFitLineSpaceReduction;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Length? insetLeft;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Length? insetTop;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Length? insetRight;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Length? insetBottom;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int? columnNumber;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Length? columnSpacing;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int? rotation;

		// Additional.
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private TextOverflowType? verticalOverflow;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private TextOverflowType? horizontalOverflow;
		#endregion

		#region Public static methods

		/// <summary>
		/// These static delegates let code read or assign a field given only an instance. They have
		/// the same shape as the TextCharacterFormatData Get and Set delegates that
		/// TextCharacterFormat passes to Select and Add. Pairs exist for anchor, anchorCenter,
		/// wrap, text direction, auto-fit and its two values, the four insets, column spacing and
		/// column number.
		/// </summary>
		public static readonly Func<TextBoxFormatData, VerticalAlignment?> AnchorGet = obj => obj.anchor;
		public static readonly Func<TextBoxFormatData, bool?> AnchorCenterGet = obj => obj.anchorCenter;
		/// <summary>
		/// Set delegates assign the field directly, without going through
		/// FormatCacheHelper.SetValue as the property setters do.
		/// </summary>
		public static readonly Action<TextBoxFormatData, VerticalAlignment?> AnchorSet = (obj, v) => obj.anchor = v;
		public static readonly Action<TextBoxFormatData, bool?> AnchorCenterSet = (obj, v) => obj.anchorCenter = v;

		public static readonly Func<TextBoxFormatData, bool?> WrapGet = obj => obj.wrap;
		public static readonly Action<TextBoxFormatData, bool?> WrapSet = (obj, v) => obj.wrap = v;

		public static readonly Func<TextBoxFormatData, TextDirection?> VerticalTextGet = obj => obj.verticalText;
		public static readonly Func<TextBoxFormatData, TextAutoFit?> AutoFitGet = obj => obj.autoFit;
		public static readonly Func<TextBoxFormatData, double?> NormalAutoFitFontScaleGet = obj => obj.normalAutoFitFontScale;
		public static readonly Func<TextBoxFormatData, double?> NormalAutoFitLineSpaceReductionGet = obj => obj.normalAutoFitLineSpaceReduction;
		public static readonly Action<TextBoxFormatData, TextDirection?> VerticalTextSet = (obj, v) => obj.verticalText = v;
		public static readonly Action<TextBoxFormatData, TextAutoFit?> AutoFitSet = (obj, v) => obj.autoFit = v;
		public static readonly Action<TextBoxFormatData, double?> NormalAutoFitFontScaleSet = (obj, v) => obj.normalAutoFitFontScale = v;
		public static readonly Action<TextBoxFormatData, double?> NormalAutoFitLineSpaceReductionSet = (obj, v) => obj.normalAutoFitLineSpaceReduction = v;

		public static readonly Func<TextBoxFormatData, Length?> InsetLeftGet = obj => obj.insetLeft;
		public static readonly Func<TextBoxFormatData, Length?> InsetTopGet = obj => obj.insetTop;
		public static readonly Func<TextBoxFormatData, Length?> InsetRightGet = obj => obj.insetRight;
		public static readonly Func<TextBoxFormatData, Length?> InsetBottomGet = obj => obj.insetBottom;
		public static readonly Func<TextBoxFormatData, Length?> ColumnSpacingGet = obj => obj.columnSpacing;
		public static readonly Action<TextBoxFormatData, Length?> InsetLeftSet = (obj, v) => obj.insetLeft = v;
		public static readonly Action<TextBoxFormatData, Length?> InsetTopSet = (obj, v) => obj.insetTop = v;
		public static readonly Action<TextBoxFormatData, Length?> InsetRightSet = (obj, v) => obj.insetRight = v;
		public static readonly Action<TextBoxFormatData, Length?> InsetBottomSet = (obj, v) => obj.insetBottom = v;
		public static readonly Action<TextBoxFormatData, Length?> ColumnSpacingSet = (obj, v) => obj.columnSpacing = v;

		/// <summary>
		/// Column number is stored as int?, so its pair is typed int?, while column spacing shares
		/// the Length? group with the insets above.
		/// </summary>
		public static readonly Func<TextBoxFormatData, int?> ColumnNumberGet = obj => obj.columnNumber;
		public static readonly Action<TextBoxFormatData, int?> ColumnNumberSet = (obj, v) => obj.columnNumber = v;
		#endregion
	}
}
