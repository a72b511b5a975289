/*
 * Holds a cell's formatting overrides: six optional component values, a lock flag, a base Style
 * and an untyped tag. A null component means "not set here", and the explicit IFilterState
 * implementations then read that value from the base style's own overrides. Public setters route
 * through the base SetField, while AssignStyle writes the style directly and resets the hash.
 * Equality and hashing cover every field and read the style through GetStyle, so a deleted style
 * is first replaced by its collection's Normal style.
 */
using System;
using System.Diagnostics;

namespace GemBox.Spreadsheet
{
	internal sealed partial class StyleOverrides : EquatableBase<StyleOverrides>, IFilterState<IntOrStringValue>, IFilterState<CellAlignment>, IFilterState<CharacterFormat>, IFilterState<CellBorders2>, IFilterState<ProtectionFormat>, IFilterState<NullableBoolPair>
	{
		public StyleOverrides()
		{
		}

		internal object GetTag()
		{
			return tag;
		}

		internal void SetTag(object value)
		{
			tag = value;
		}

		public IntOrStringValue GetFont()
		{
			return font;
		}

		public void SetFont(IntOrStringValue value)
		{
			base.SetField<IntOrStringValue>(ref font, value);
		}

		public CharacterFormat GetBorder()
		{
			return border;
		}

		public void SetBorder(CharacterFormat value)
		{
			base.SetField<CharacterFormat>(ref border, value);
		}

		public ProtectionFormat GetProtection()
		{
			return protection;
		}

		public void SetProtection(ProtectionFormat value)
		{
			base.SetField<ProtectionFormat>(ref protection, value);
		}

		public CellBorders2 GetAlignment()
		{
			return alignment;
		}

		public void SetAlignment(CellBorders2 value)
		{
			base.SetField<CellBorders2>(ref alignment, value);
		}

		public CellAlignment GetFill()
		{
			return fill;
		}

		public void SetFill(CellAlignment value)
		{
			base.SetField<CellAlignment>(ref fill, value);
		}

		public NullableBoolPair GetNumberFormat()
		{
			return numberFormat;
		}

		public void SetNumberFormat(NullableBoolPair value)
		{
			base.SetField<NullableBoolPair>(ref numberFormat, value);
		}

		public bool GetIsLocked()
		{
			return isLocked;
		}

		public void SetIsLocked(bool value)
		{
			base.SetField<bool>(ref isLocked, value);
		}

		/// <summary>
		/// Replaces a deleted style with its collection's Normal style and writes it back to the
		/// field, so later calls skip the swap; returns null when no style was ever set.
		/// </summary>
		public GemBox.Spreadsheet.Style GetStyle()
		{
			if (style != null && style.IsDeleted())
			{
				style = style.GetCollection().Normal;
			}
			return style;
		}

		public void SetStyle(GemBox.Spreadsheet.Style value)
		{
			base.SetField<GemBox.Spreadsheet.Style>(ref style, value);
		}

		/// <summary>
		/// With no local border, this matches only when there is no style or the style is default;
		/// with a local border, a style must exist and its own border must be equal, so a border
		/// with a null style gives false.
		/// </summary>
		internal bool MatchesBaseBorder()
		{
			GemBox.Spreadsheet.Style style = this.GetStyle();
			if (border == null)
			{
				return style == null || style.IsDefault;
			}
			return style != null && border.Equals(style.GetOverrides().GetBorder());
		}

		/// <summary>
		/// True only when all six components are null, the lock flag is false, and the resolved
		/// style is absent or default.
		/// </summary>
		public bool IsEmpty()
		{
			GemBox.Spreadsheet.Style style = this.GetStyle();
			return font == null && border == null && protection == null && alignment == null && fill == null && numberFormat == null && !isLocked && (style == null || style.IsDefault);
		}

		/// <summary>
		/// Skips SetField and sets the field directly; ResetHash follows because the style takes
		/// part in PopulateHashState.
		/// </summary>
		internal void AssignStyle(GemBox.Spreadsheet.Style value)
		{
			style = value;
			ResetHash();
		}

		/// <summary>
		/// Only the six component values are frozen; the lock flag, style and tag are left as they
		/// are.
		/// </summary>
		protected override void OnFreeze()
		{
			ValueObject.FreezeIfNeeded<IntOrStringValue>(font);
			ValueObject.FreezeIfNeeded<CharacterFormat>(border);
			ValueObject.FreezeIfNeeded<ProtectionFormat>(protection);
			ValueObject.FreezeIfNeeded<CellBorders2>(alignment);
			ValueObject.FreezeIfNeeded<CellAlignment>(fill);
			ValueObject.FreezeIfNeeded<NullableBoolPair>(numberFormat);
		}

		public override StyleOverrides Copy2()
		{
			return new StyleOverrides(this);
		}

		/// <summary>
		/// Components compare by value, and null equals only null. Style and tag compare by
		/// reference, so two overrides whose Style instances are distinct but identical in content
		/// are unequal.
		/// </summary>
		protected override bool EqualsCore(StyleOverrides other)
		{
			return EqualityHelpers.EqualsOrBothNull<IntOrStringValue>(font, other.font) && EqualityHelpers.EqualsOrBothNull<CharacterFormat>(border, other.border) && EqualityHelpers.EqualsOrBothNull<ProtectionFormat>(protection, other.protection) && EqualityHelpers.EqualsOrBothNull<CellBorders2>(alignment, other.alignment) && EqualityHelpers.EqualsOrBothNull<CellAlignment>(fill, other.fill) && EqualityHelpers.EqualsOrBothNull<NullableBoolPair>(numberFormat, other.numberFormat) && isLocked == other.isLocked && (object)this.GetStyle() == (object)other.GetStyle() && this.GetTag() == other.GetTag();
		}

		/// <summary>
		/// Covers the same fields as EqualsCore, with SafeHashCode handling the nullable ones.
		/// </summary>
		protected override void PopulateHashState(ref HashBuilder hash)
		{
			hash.Add(HashCodeExtensions.SafeHashCode<IntOrStringValue>(font));
			hash.Add(HashCodeExtensions.SafeHashCode<CharacterFormat>(border));
			hash.Add(HashCodeExtensions.SafeHashCode<ProtectionFormat>(protection));
			hash.Add(HashCodeExtensions.SafeHashCode<CellBorders2>(alignment));
			hash.Add(HashCodeExtensions.SafeHashCode<CellAlignment>(fill));
			hash.Add(HashCodeExtensions.SafeHashCode<NullableBoolPair>(numberFormat));
			hash.Add(isLocked.GetHashCode());
			hash.Add(HashCodeExtensions.SafeHashCode<GemBox.Spreadsheet.Style>(this.GetStyle()));
			hash.Add(HashCodeExtensions.SafeHashCode<object>(this.GetTag()));
		}

		/// <summary>
		/// Reports only whether each component is present, not its value, along with IsEmpty and
		/// the resolved style.
		/// </summary>
		public override string ToString()
		{
			return EqualityHelpers.FormatPairs(new object[]
			{
				StringTable.GetLabel(-535163061),
				this.IsEmpty(),
				StringTable.GetLabel(-535036922),
				font != null,
				StringTable.GetLabel(-535593355),
				border != null,
				StringTable.GetLabel(-535363244),
				protection != null,
				StringTable.GetLabel(-535458154),
				alignment != null,
				StringTable.GetLabel(-535512561),
				fill != null,
				StringTable.GetLabel(-535163536),
				numberFormat != null,
				StringTable.GetLabel(-535163013),
				isLocked,
				StringTable.GetLabel(-535400622),
				this.GetStyle()
			});
		}

		/// <summary>
		/// Uses the local font or falls back to the base style's font. The style is dereferenced
		/// without a check, so a style must be present whenever the local value is null.
		/// </summary>
		IntOrStringValue IFilterState<IntOrStringValue>.GetValue()
		{
			return font ?? this.GetStyle().GetOverrides().font;
		}

		/// <summary>
		/// Goes through the same SetField path as the public setter.
		/// </summary>
		void IFilterState<IntOrStringValue>.SetValue(IntOrStringValue value)
		{
			this.SetFont(value);
		}

		/// <summary>
		/// Inherited means only that no local value exists; GetValue can still return a value from
		/// the style.
		/// </summary>
		bool IFilterState<IntOrStringValue>.IsInherited()
		{
			return font == null;
		}

		/// <summary>
		/// The remaining IFilterState groups follow the same pattern: local value first, then the
		/// style's override; setter through SetField; inherited when null.
		/// </summary>
		CellAlignment IFilterState<CellAlignment>.GetValue()
		{
			return fill ?? this.GetStyle().GetOverrides().fill;
		}

		void IFilterState<CellAlignment>.SetValue(CellAlignment value)
		{
			this.SetFill(value);
		}

		bool IFilterState<CellAlignment>.IsInherited()
		{
			return fill == null;
		}

		CharacterFormat IFilterState<CharacterFormat>.GetValue()
		{
			return border ?? this.GetStyle().GetOverrides().border;
		}

		void IFilterState<CharacterFormat>.SetValue(CharacterFormat value)
		{
			this.SetBorder(value);
		}

		bool IFilterState<CharacterFormat>.IsInherited()
		{
			return border == null;
		}

		CellBorders2 IFilterState<CellBorders2>.GetValue()
		{
			return alignment ?? this.GetStyle().GetOverrides().alignment;
		}

		void IFilterState<CellBorders2>.SetValue(CellBorders2 value)
		{
			this.SetAlignment(value);
		}

		bool IFilterState<CellBorders2>.IsInherited()
		{
			return alignment == null;
		}

		ProtectionFormat IFilterState<ProtectionFormat>.GetValue()
		{
			return protection ?? this.GetStyle().GetOverrides().protection;
		}

		void IFilterState<ProtectionFormat>.SetValue(ProtectionFormat value)
		{
			this.SetProtection(value);
		}

		bool IFilterState<ProtectionFormat>.IsInherited()
		{
			return protection == null;
		}

		NullableBoolPair IFilterState<NullableBoolPair>.GetValue()
		{
			return numberFormat ?? this.GetStyle().GetOverrides().numberFormat;
		}

		void IFilterState<NullableBoolPair>.SetValue(NullableBoolPair value)
		{
			this.SetNumberFormat(value);
		}

		bool IFilterState<NullableBoolPair>.IsInherited()
		{
			return numberFormat == null;
		}

		/// <summary>
		/// Kept outside freezing, but it joins equality and hashing by reference identity.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private object tag = null;

		/// <summary>
		/// For each component field, null means the value comes from the base style.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IntOrStringValue font;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private CharacterFormat border;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ProtectionFormat protection;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private CellBorders2 alignment;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private CellAlignment fill;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private NullableBoolPair numberFormat;

		/// <summary>
		/// A plain bool, so it has no inherited state: unset and false are the same.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool isLocked;

		/// <summary>
		/// May hold a deleted style until the next GetStyle call swaps it for Normal.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private GemBox.Spreadsheet.Style style;
	}
}
