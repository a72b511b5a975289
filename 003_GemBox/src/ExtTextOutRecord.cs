/*
 * Reads, writes, describes and renders a metafile text-output record: a reference point, an option
 * word, an optional rectangle, an ANSI-encoded string and an optional per-character spacing array.
 * Reading and writing mirror each other field by field, and the rectangle is present only when the
 * opaque or clipped option bit is set. WriteTo turns the text into a glyph run with the current
 * font, shifts it by the alignment flags held in the drawing context, and applies any stored
 * spacing before drawing.
 */
using System;
using System.IO;
using System.Numerics;
using System.Text;
using External.Wmf;

[WmfRecord(Type = WmfRecordType.META_EXTTEXTOUT, SizeIsVariable = true)]
internal sealed class ExtTextOutRecord : WmfRecord2
{
	public short GetY()
	{
		return this.y;
	}

	public void SetY(short value)
	{
		this.y = value;
	}

	public short GetX()
	{
		return this.x;
	}

	public void SetX(short value)
	{
		this.x = value;
	}

	public short GetLength()
	{
		return this.length;
	}

	public void SetLength(short value)
	{
		this.length = value;
	}

	public auq GetOptions()
	{
		return this.options;
	}

	public void SetOptions(auq value)
	{
		this.options = value;
	}

	public apb GetBounds()
	{
		return this.bounds;
	}

	public void SetBounds(apb value)
	{
		this.bounds = value;
	}

	public string GetText()
	{
		return this.text;
	}

	public void SetText(string value)
	{
		this.text = value;
	}

	public byte[] CharacterSpacing
	{
		get
		{
			return this.characterSpacing;
		}
		set
		{
			this.characterSpacing = value;
		}
	}

	/// <summary>
	/// The same registry encoding is used for reading and writing, so both directions share one
	/// code page.
	/// </summary>
	protected Encoding GetEncoding()
	{
		return WmfRecordRegistry.GetAnsiEncoding();
	}

	/// <summary>
	/// The length is the text's character count, which Write prefers over the encoded byte count
	/// whenever it is positive. Bounds are not set here, and Write needs them when options include
	/// the opaque or clipped bit.
	/// </summary>
	public static ExtTextOutRecord Create(string text, ShortPairRecord start, auq options, byte[] data)
	{
		ExtTextOutRecord record = new ExtTextOutRecord();
		record.SetX(start.GetFirst());
		record.SetY(start.GetSecond());
		record.SetLength((short)text.Length);
		record.SetText(text);
		record.SetOptions(options);
		record.CharacterSpacing = data;
		return record;
	}

	public override void __n0901b397232aadef4b66a7a3(BinaryReader br)
	{
		// The start position is kept so the bytes left after the text can be worked out below.
		int num = (int)br.BaseStream.Position;
		this.SetY(br.ReadInt16());
		this.SetX(br.ReadInt16());
		this.SetLength(br.ReadInt16());
		this.SetOptions((auq)br.ReadUInt16());
		if ((this.GetOptions() & (auq.ETO_OPAQUE | auq.ETO_CLIPPED)) != 0)
		{
			this.SetBounds(new apb());
			this.GetBounds().__n0901b397232aadef4b66a7a3(br);
		}
		if (this.GetLength() > 0)
		{
			byte[] bytes = br.ReadBytes((int)this.GetLength());
			this.SetText(this.GetEncoding().GetString(bytes));
		}
		// Bytes left in the record are the declared size minus those consumed since the start,
		// minus 6. The spacing array is read only when that remainder equals the string length;
		// any other remainder is not read here.
		int num2 = (int)this.GetByteSize() - (int)br.BaseStream.Position + num - 6;
		if (num2 == (int)this.GetLength())
		{
			this.CharacterSpacing = br.ReadBytes(num2);
		}
	}

	public override void Write(BinaryWriter bw)
	{
		int num = (this.CharacterSpacing == null) ? 0 : this.CharacterSpacing.Length;
		byte[] bytes = this.GetEncoding().GetBytes(this.GetText() ?? string.Empty);
		// 22 is the fixed part of the record (14 when no rectangle is written) added to the text and spacing byte counts.
		this.SetByteSize((uint)((((this.GetOptions() & (auq.ETO_OPAQUE | auq.ETO_CLIPPED)) != 0) ? 22 : 14) + bytes.Length + num));
		base.Write(bw);
		bw.Write(this.GetY());
		bw.Write(this.GetX());
		// A positive stored length is written in preference to the encoded byte count.
		bw.Write((this.GetLength() > 0) ? this.GetLength() : ((short)bytes.Length));
		bw.Write((ushort)this.GetOptions());
		if ((this.GetOptions() & (auq.ETO_OPAQUE | auq.ETO_CLIPPED)) != 0)
		{
			this.GetBounds().__ncfdf608a563e7b8aeab9fb55(bw);
		}
		bw.Write(bytes);
		if (this.CharacterSpacing != null && num > 0)
		{
			bw.Write(this.CharacterSpacing);
		}
	}

	protected override void Describe(StringBuilder sb)
	{
		base.Describe(sb);
		sb.AppendLine("Ref X: " + this.GetY().ToString());
		sb.AppendLine("Ref Y: " + this.GetX().ToString());
		sb.AppendLine("String length: " + this.GetLength().ToString());
		sb.AppendLine("Options: " + this.GetOptions().ToString());
		sb.AppendLine("Rect: ");
		this.GetBounds()?.__nd1e8b2e0892932044298e197(sb);
		sb.AppendLine("Text: " + this.GetText());
	}

	public override void WriteTo(dje_zBFEPU29ZTCEPRGSQ4HSRE7B3DUJQ_ejd e)
	{
		string text = this.GetText();
		// Null, empty or whitespace text draws nothing, as does having no font in the context or
		// its fallback.
		if (string.IsNullOrWhiteSpace(text))
		{
			return;
		}
		TextDirection4 direction = ((e.cxiu() & iba.TA_RTLREADING) != iba.TA_RTLREADING) ? TextDirection4.LeftToRight : TextDirection4.RightToLeft;
		FontHandle font = e.dess;
		if (font == null)
		{
			font = e.cxis();
		}
		if (font == null)
		{
			return;
		}
		GlyphRun3 glyphRun = e.cxid().ceby(text, font, e.cxim(), direction, Account.bsbb());
		double num = font.ceam();
		double ascent;
		double height = glyphRun.Owner.oxl().ceap(e.cxjg().deml, out ascent);
		double offset;
		// Vertical offset from the reference point: baseline alignment adds nothing, bottom
		// alignment adds ascent minus height, and any other setting moves the text down by the
		// ascent.
		if ((e.cxiu() & iba.TA_BASELINE) == iba.TA_BASELINE)
		{
			offset = 0.0;
		}
		else if ((e.cxiu() & iba.TA_BOTTOM) == iba.TA_BOTTOM)
		{
			offset = ascent - height;
		}
		else
		{
			offset = ascent;
		}
		// Each spacing byte is the wanted advance of one character; the run's own value at that
		// index times num is subtracted, so bxew gets only the difference, e.g. a byte of 12
		// against an own advance of 9 gives 3. The run must have at least as many entries as there
		// are spacing bytes.
		if (this.CharacterSpacing != null)
		{
			for (int i = 0; i < this.CharacterSpacing.Length; i++)
			{
				double num5 = glyphRun.GetOffsetIndices()[i] * num;
				byte b = this.CharacterSpacing[i];
				glyphRun.bxew(i, 1, (double)b - num5);
			}
		}
		Vector2 location = new Vector2((float)this.GetX(), this.GetY() + (float)offset);
		// Centred text starts half the run width left of X and right-aligned text a full width
		// left; a 40-unit run centred at X = 100 starts at 80.
		if ((e.cxiu() & iba.TA_CENTER) == iba.TA_CENTER)
		{
			location.X -= (float)glyphRun.GetWidth() / 2f;
		}
		else if ((e.cxiu() & iba.TA_RIGHT) == iba.TA_RIGHT)
		{
			location.X -= (float)glyphRun.GetWidth();
		}
		e.cxjg().DrawGlyphRun(glyphRun, location);
	}

	private short y;

	private short x;

	private short length;

	private auq options;

	private apb bounds;

	private string text;

	/// <summary>
	/// One advance byte per character, or null when the record has none.
	/// </summary>
	private byte[] characterSpacing;
}
