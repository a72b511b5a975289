/*
 * Holds a table's formatting in fields that are mostly nullable, where null means not set; the row
 * and column band sizes start at 1. Every setter calls bwes() before it stores the value.
 * MatchesShallow compares the direct values. Equals also requires equal style options and the same
 * table style and cgdz() objects, while MatchesDeep accepts table styles that have the same
 * formatting. Clone and CloneWithFormat build new instances through the setters, MergeMissingFrom
 * fills unset fields from another instance, and the parent style is read from the shading object.
 */
using System;
using GemBox.Document;
using GemBox.Document.Tables;

internal sealed class TableProperties : SelfBound<TableProperties>
{
	private TableStyle tableStyle;
	private TableStyleOptions styleOptions;
	private int rowBandSize;
	private int columnBandSize;
	private TableWidth? preferredWidth;
	private HorizontalAlignment? alignment;
	private double? indentFromLeft;
	private PatternBrush2? cellVerticalAlignment;
	private BorderSet2 borders;
	private FloatingPositionProperties? layoutMode;
	private Padding? defaultCellPadding;
	private double? defaultCellSpacing;
	private bool? autoResize;
	private bool? rightToLeft;
	private NestedTable shading;

	/// <summary>
	/// A band size of 1 is the value MergeMissingFrom treats as not set; the other fields keep
	/// their type defaults.
	/// </summary>
	public TableProperties()
	{
		rowBandSize = 1;
		columnBandSize = 1;
	}

	public TableStyle GetTableStyle() => tableStyle;

	public void SetTableStyle(TableStyle value)
	{
		bwes();
		tableStyle = value;
	}

	protected override Style __nc2fd6d5f4b10ce2d61f0c8dd()
	{
		return GetTableStyle();
	}

	protected override void __n2616442f16627c7d8e388937(Style value)
	{
		// The cast throws if the base passes a Style that is not a TableStyle.
		SetTableStyle((TableStyle)value);
	}

	public TableStyleOptions GetStyleOptions() => styleOptions;

	public void SetStyleOptions(TableStyleOptions value)
	{
		bwes();
		styleOptions = value;
	}

	public int GetRowBandSize() => rowBandSize;

	public void SetRowBandSize(int value)
	{
		bwes();
		rowBandSize = value;
	}

	public int GetColumnBandSize() => columnBandSize;

	public void SetColumnBandSize(int value)
	{
		bwes();
		columnBandSize = value;
	}

	public TableWidth? GetPreferredWidth() => preferredWidth;

	public void SetPreferredWidth(TableWidth? value)
	{
		bwes();
		preferredWidth = value;
	}

	public HorizontalAlignment? GetAlignment() => alignment;

	public void SetAlignment(HorizontalAlignment? value)
	{
		bwes();
		alignment = value;
	}

	public double? GetIndentFromLeft() => indentFromLeft;

	public void SetIndentFromLeft(double? value)
	{
		bwes();
		indentFromLeft = value;
	}

	public PatternBrush2? GetCellVerticalAlignment() => cellVerticalAlignment;

	public void SetCellVerticalAlignment(PatternBrush2? value)
	{
		bwes();
		cellVerticalAlignment = value;
	}

	public BorderSet2 GetBorders() => borders;

	public void SetBorders(BorderSet2 value)
	{
		bwes();
		borders = value;
	}

	public FloatingPositionProperties? GetLayoutMode() => layoutMode;

	public void SetLayoutMode(FloatingPositionProperties? value)
	{
		bwes();
		layoutMode = value;
	}

	public Padding? GetDefaultCellPadding() => defaultCellPadding;

	public void SetDefaultCellPadding(Padding? value)
	{
		bwes();
		// A padding for which clxf() is true is stored as null, so it reads back as not set and
		// every GetPadding* side returns null.
		defaultCellPadding = value.HasValue && !value.Value.clxf() ? value : null;
	}

	/// <summary>
	/// Returns the left side only when a padding is stored and clxb() holds for it, otherwise null;
	/// the top, right and bottom getters follow the same pattern with clxc, clxd and clxe.
	/// </summary>
	public double? GetPaddingLeft()
	{
		if (defaultCellPadding.HasValue)
		{
			Padding a = defaultCellPadding.Value;
			if (a.clxb())
			{
				return a.Left;
			}
		}

		return default(double?);
	}

	public double? GetPaddingTop()
	{
		if (defaultCellPadding.HasValue)
		{
			Padding a = defaultCellPadding.Value;
			if (a.clxc())
			{
				return a.Top;
			}
		}

		return default(double?);
	}

	public double? GetPaddingRight()
	{
		if (defaultCellPadding.HasValue)
		{
			Padding a = defaultCellPadding.Value;
			if (a.clxd())
			{
				return a.Right;
			}
		}

		return default(double?);
	}

	public double? GetPaddingBottom()
	{
		if (defaultCellPadding.HasValue)
		{
			Padding a = defaultCellPadding.Value;
			if (a.clxe())
			{
				return a.Bottom;
			}
		}

		return default(double?);
	}

	public double? GetDefaultCellSpacing() => defaultCellSpacing;

	public void SetDefaultCellSpacing(double? value)
	{
		bwes();
		defaultCellSpacing = value;
	}

	public bool? GetAutoResize() => autoResize;

	public void SetAutoResize(bool? value)
	{
		bwes();
		autoResize = value;
	}

	public bool? GetRightToLeft() => rightToLeft;

	public void SetRightToLeft(bool? value)
	{
		bwes();
		rightToLeft = value;
	}

	public NestedTable GetShading() => shading;

	public void SetShading(NestedTable value)
	{
		bwes();
		shading = value;
	}

	public override bool Equals(TableProperties obj)
	{
		// MatchesShallow returns false first when obj is null. The object casts make the table
		// style and cgdz() comparisons by reference.
		return MatchesShallow(obj) && GetStyleOptions() == obj.GetStyleOptions() && (object)GetTableStyle() == obj.GetTableStyle() && (object)cgdz() == obj.cgdz();
	}

	internal bool MatchesDeep(TableProperties obj)
	{
		// Table styles match when both are the same instance (including both null), or when this
		// one is non-null and HasSameFormatting on the other returns true; cgdz() is not compared
		// here.
		return MatchesShallow(obj) && GetStyleOptions() == obj.GetStyleOptions() && ((object)GetTableStyle() == obj.GetTableStyle() || (GetTableStyle() != null && GetTableStyle().HasSameFormatting(obj.GetTableStyle())));
	}

	internal bool MatchesShallow(TableProperties obj)
	{
		// Nullable values use the lifted ==, so two unset values are equal but an unset value
		// never equals a set one. Shading uses object.Equals, so two nulls match; otherwise the
		// shading's own Equals decides.
		if (obj != null && GetRowBandSize() == obj.GetRowBandSize() && GetColumnBandSize() == obj.GetColumnBandSize() && GetPreferredWidth() == obj.GetPreferredWidth() && GetAlignment() == obj.GetAlignment() && GetIndentFromLeft() == obj.GetIndentFromLeft() && GetCellVerticalAlignment() == obj.GetCellVerticalAlignment() && GetBorders() == obj.GetBorders() && GetLayoutMode() == obj.GetLayoutMode() && GetDefaultCellPadding() == obj.GetDefaultCellPadding() && GetDefaultCellSpacing() == obj.GetDefaultCellSpacing() && GetAutoResize() == obj.GetAutoResize() && GetRightToLeft() == obj.GetRightToLeft() && object.Equals(GetShading(), obj.GetShading()))
		{
			return true;
		}

		return false;
	}

	public override int GetHashCode()
	{
		HashBuilder num = default(HashBuilder);
		// cgdz() is dereferenced directly, so it has to be set before hashing; the table style and
		// shading use ?. and pass null instead of throwing.
		num.Add(cgdz().GetHashCode());
		num.Add(GetTableStyle()?.GetHashCode());
		num.Add((int)GetStyleOptions());
		num.Add(GetRowBandSize().GetHashCode());
		num.Add(GetColumnBandSize().GetHashCode());
		num.Add(GetPreferredWidth().GetHashCode());
		num.Add(GetAlignment().GetHashCode());
		num.Add(GetIndentFromLeft().GetHashCode());
		num.Add(GetCellVerticalAlignment().GetHashCode());
		num.Add(GetBorders().GetHashCode());
		num.Add(GetLayoutMode().GetHashCode());
		num.Add(GetDefaultCellPadding().GetHashCode());
		num.Add(GetDefaultCellSpacing().GetHashCode());
		num.Add(GetAutoResize().GetHashCode());
		num.Add(GetRightToLeft().GetHashCode());
		num.Add(GetShading()?.GetHashCode());
		return (int)num;
	}

	public override TableProperties Clone()
	{
		TableProperties emu = new TableProperties();
		// cgdz() is copied first, then each field goes through its setter, so bwes() runs on the
		// new instance for every field.
		emu.cgea(cgdz());
		emu.SetTableStyle(GetTableStyle());
		emu.SetStyleOptions(GetStyleOptions());
		emu.SetRowBandSize(GetRowBandSize());
		emu.SetColumnBandSize(GetColumnBandSize());
		emu.SetPreferredWidth(GetPreferredWidth());
		emu.SetAlignment(GetAlignment());
		emu.SetIndentFromLeft(GetIndentFromLeft());
		emu.SetCellVerticalAlignment(GetCellVerticalAlignment());
		emu.SetBorders(GetBorders());
		emu.SetLayoutMode(GetLayoutMode());
		emu.SetDefaultCellPadding(GetDefaultCellPadding());
		emu.SetDefaultCellSpacing(GetDefaultCellSpacing());
		emu.SetAutoResize(GetAutoResize());
		emu.SetRightToLeft(GetRightToLeft());
		// The as-cast gives null when the copy call does not return a NestedTable, and the clone
		// then has no shading.
		emu.SetShading(GetShading()?.__nd877e7753c94ce28df2d920c() as NestedTable);
		return emu;
	}

	public TableProperties CloneWithFormat(bool direct, TableFormat fmt)
	{
		// When direct is false the format is ignored and a plain Clone is returned.
		if (!direct)
		{
			return Clone();
		}

		TableProperties emu = new TableProperties();
		// Fields that the format exposes come from fmt; cell vertical alignment, borders, cgdz()
		// and the table style come from this instance.
		emu.SetStyleOptions(fmt.StyleOptions);
		emu.SetRowBandSize(fmt.RowBandSize);
		emu.SetColumnBandSize(fmt.ColumnBandSize);
		emu.SetPreferredWidth(fmt.PreferredWidth);
		emu.SetAlignment(fmt.Alignment);
		emu.SetIndentFromLeft(fmt.IndentFromLeft);
		emu.SetDefaultCellPadding(fmt.DefaultCellPadding);
		emu.SetAutoResize(fmt.AutomaticallyResizeToFitContents);
		emu.SetRightToLeft(fmt.RightToLeft);
		emu.SetShading(fmt.cmxf()?.__nd877e7753c94ce28df2d920c() as NestedTable);
		emu.SetCellVerticalAlignment(GetCellVerticalAlignment());
		emu.SetBorders(GetBorders());
		emu.cgea(cgdz());
		emu.SetTableStyle(GetTableStyle());
		// Spacing is taken from fmt only when cmxe() holds, and layout mode is kept from this
		// instance only when cmwz() holds; otherwise both stay null in the copy.
		if (fmt.cmxe())
		{
			emu.SetDefaultCellSpacing(fmt.DefaultCellSpacing);
		}

		if (fmt.cmwz())
		{
			emu.SetLayoutMode(GetLayoutMode());
		}

		return emu;
	}

	internal void MergeMissingFrom(TableProperties obj)
	{
		// A null source leaves every field unchanged.
		if (obj == null)
		{
			return;
		}

		// A field counts as missing when it is None, 1, null or unset, and only missing fields
		// take obj's value, so values already set here win.
		if (GetStyleOptions() == TableStyleOptions.None && obj.GetStyleOptions() != TableStyleOptions.None)
		{
			SetStyleOptions(obj.GetStyleOptions());
		}

		// For example, a row band size of 1 here and 3 in obj gives 3; a row band size of 2 here
		// stays 2 whatever obj holds.
		if (GetRowBandSize() == 1 && obj.GetRowBandSize() != 1)
		{
			SetRowBandSize(obj.GetRowBandSize());
		}

		if (GetColumnBandSize() == 1 && obj.GetColumnBandSize() != 1)
		{
			SetColumnBandSize(obj.GetColumnBandSize());
		}

		if (cgdz() == null)
		{
			cgea(obj.cgdz());
		}

		if (GetTableStyle() == null)
		{
			SetTableStyle(obj.GetTableStyle());
		}

		if (!GetPreferredWidth().HasValue)
		{
			SetPreferredWidth(obj.GetPreferredWidth());
		}

		if (!GetAlignment().HasValue)
		{
			SetAlignment(obj.GetAlignment());
		}

		double? num = GetIndentFromLeft();
		if (!num.HasValue)
		{
			SetIndentFromLeft(obj.GetIndentFromLeft());
		}

		if (!GetCellVerticalAlignment().HasValue)
		{
			SetCellVerticalAlignment(obj.GetCellVerticalAlignment());
		}

		// Borders are not tested for being missing; they are always replaced with this instance's
		// borders merged with obj's.
		SetBorders(GetBorders().MergeWith(obj.GetBorders()));
		if (!GetLayoutMode().HasValue)
		{
			SetLayoutMode(obj.GetLayoutMode());
		}

		if (!GetDefaultCellPadding().HasValue)
		{
			SetDefaultCellPadding(obj.GetDefaultCellPadding());
		}

		num = GetDefaultCellSpacing();
		if (!num.HasValue)
		{
			SetDefaultCellSpacing(obj.GetDefaultCellSpacing());
		}

		bool? flag = GetAutoResize();
		if (!flag.HasValue)
		{
			SetAutoResize(obj.GetAutoResize());
		}

		flag = GetRightToLeft();
		if (!flag.HasValue)
		{
			SetRightToLeft(obj.GetRightToLeft());
		}

		if (GetShading() == null)
		{
			// Shading goes through the same copy call and as-cast that Clone uses.
			SetShading(obj.GetShading()?.__nd877e7753c94ce28df2d920c() as NestedTable);
		}
	}

	protected override StyleDescriptor<TableProperties> CreateTypeCollection()
	{
		// The descriptor comes from the format defaults of cgdz(), so cgdz() has to be set before
		// this is called.
		return cgdz().GetFormatDefaults().bxxj();
	}

	public override TableProperties GetParentStyle()
	{
		// Without shading there is no parent style.
		return GetShading()?.aqzu();
	}

	public override bool HasShading()
	{
		return GetShading() != null;
	}
}
