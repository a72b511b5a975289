/// <summary>
/// Record with identifier 147 holding fourteen flags, a style record, two unsigned positions and a
/// caption. The reading constructor and ProcessRecord walk the same layout: 24 bits of flags with
/// reserved gaps, then the style, left, top and caption. The parameterless constructor starts with
/// all flags false, left and top at uint.MaxValue, the default style and a null caption.
/// </summary>
internal sealed class RecordWithFlags : RecordBase4
{
	bool visible, enabled, printing, selected, readOnly, hidden, linked, locked, template, isDefault, isProtected, shared, compressed, dirty;
	SheetSettingsRecord2 style; uint left, top; string caption;

	/// <summary>
	/// The read order must match ProcessRecord exactly; each discarded read or skip stands for zero
	/// bits that ProcessRecord writes.
	/// </summary>
	public RecordWithFlags(BinaryRecordReader reader)
	{
		SetVisible(reader.bmzs());
		reader.bmzt(2);
		SetEnabled(reader.bmzs());
		SetPrinting(reader.bmzs());
		SetSelected(reader.bmzs());
		SetReadOnly(reader.bmzs());
		SetHidden(reader.bmzs());
		SetLinked(reader.bmzs());
		// Discarded; it pairs with the single zero bit written between the linked and locked
		// flags.
		reader.bmzs();
		SetLocked(reader.bmzs());
		// Discarded; it pairs with the single zero bit written between the locked and template
		// flags.
		reader.bmzs();
		SetTemplate(reader.bmzs());
		SetDefault(reader.bmzs());
		SetProtected(reader.bmzs());
		SetShared(reader.bmzs());
		SetCompressed(reader.bmzs());
		SetDirty(reader.bmzs());
		// Skipping these 6 completes the flag block: 1 + 2 + 6 + 1 + 1 + 1 + 6 + 6 = 24 bits.
		reader.bmzt(6);
		// The style record is read straight after the flag block, before the two positions.
		SetStyle(new SheetSettingsRecord2(reader));
		SetLeft(reader.bmzj());
		SetTop(reader.bmzj());
		SetCaption(reader.bmzo());
	}

	public RecordWithFlags()
	{
		// uint.MaxValue, 0xFFFFFFFF, is the starting value for both positions.
		SetLeft(uint.MaxValue);
		SetTop(uint.MaxValue);
		SetStyle(SheetSettingsRecord2.Default);
	}

	public override int GetRecordId()
	{
		return 147;
	}

	public bool IsVisible()
	{
		return visible;
	}

	public void SetVisible(bool value)
	{
		visible = value;
	}

	public bool IsEnabled()
	{
		return enabled;
	}

	public void SetEnabled(bool value)
	{
		enabled = value;
	}

	public bool IsPrinting()
	{
		return printing;
	}

	public void SetPrinting(bool value)
	{
		printing = value;
	}

	public bool IsSelected()
	{
		return selected;
	}

	public void SetSelected(bool value)
	{
		selected = value;
	}

	public bool IsReadOnly()
	{
		return readOnly;
	}

	public void SetReadOnly(bool value)
	{
		readOnly = value;
	}

	public bool IsHidden()
	{
		return hidden;
	}

	public void SetHidden(bool value)
	{
		hidden = value;
	}

	public bool IsLinked()
	{
		return linked;
	}

	public void SetLinked(bool value)
	{
		linked = value;
	}

	public bool IsLocked()
	{
		return locked;
	}

	public void SetLocked(bool value)
	{
		locked = value;
	}

	public bool IsTemplate()
	{
		return template;
	}

	public void SetTemplate(bool value)
	{
		template = value;
	}

	public bool IsDefault()
	{
		return isDefault;
	}

	public void SetDefault(bool value)
	{
		isDefault = value;
	}

	public bool IsProtected()
	{
		return isProtected;
	}

	public void SetProtected(bool value)
	{
		isProtected = value;
	}

	public bool IsShared()
	{
		return shared;
	}

	public void SetShared(bool value)
	{
		shared = value;
	}

	public bool IsCompressed()
	{
		return compressed;
	}

	public void SetCompressed(bool value)
	{
		compressed = value;
	}

	public bool IsDirty()
	{
		return dirty;
	}

	public void SetDirty(bool value)
	{
		dirty = value;
	}

	public SheetSettingsRecord2 GetStyle()
	{
		return style;
	}

	public void SetStyle(SheetSettingsRecord2 value)
	{
		style = value;
	}

	public uint GetLeft()
	{
		return left;
	}

	public void SetLeft(uint value)
	{
		left = value;
	}

	public uint GetTop()
	{
		return top;
	}

	public void SetTop(uint value)
	{
		top = value;
	}

	public string GetCaption()
	{
		return caption;
	}

	public void SetCaption(string value)
	{
		caption = value;
	}

	/// <summary>
	/// Writes 24 flag bits, reserved gaps included, and then the style, left, top and caption,
	/// matching the reading constructor field for field.
	/// </summary>
	protected override void ProcessRecord(BinaryBitWriter writer)
	{
		writer.WriteBit(IsVisible());
		writer.WriteZeroBits(2);
		writer.WriteBit(IsEnabled());
		writer.WriteBit(IsPrinting());
		writer.WriteBit(IsSelected());
		writer.WriteBit(IsReadOnly());
		writer.WriteBit(IsHidden());
		writer.WriteBit(IsLinked());
		writer.WriteZeroBits(1);
		writer.WriteBit(IsLocked());
		writer.WriteZeroBits(1);
		writer.WriteBit(IsTemplate());
		writer.WriteBit(IsDefault());
		writer.WriteBit(IsProtected());
		writer.WriteBit(IsShared());
		writer.WriteBit(IsCompressed());
		writer.WriteBit(IsDirty());
		writer.WriteZeroBits(6);
		// The style writes itself into the same writer, so it lands between the flag bits and the
		// positions.
		GetStyle().bmyu(writer, false);
		writer.Write(GetLeft());
		writer.Write(GetTop());
		writer.WriteString(GetCaption());
	}
}
