/*
 * Models the WMF META_EXTTEXTOUT record: position, text length, option flags, an optional
 * rectangle, the text and per-character spacing bytes. ReadFrom parses the body and WriteTo sets
 * the byte length before the base writes the header. In both, the rectangle is present only when
 * ETO_CLIPPED or ETO_OPAQUE is set. The drawing override shapes the text into a glyph run through
 * the DrawContext, applies the spacing bytes and alignment, and draws it.
 */
using System;
using System.IO;
using System.Numerics;
using System.Text;

[External.Wmf.WmfRecord(Type = MetafileRecordType.META_EXTTEXTOUT, SizeIsVariable = true)]
internal sealed class ExtTextOutRecord : WmfRecord2
{
	private short mX;
	private short mY;
	private short mStringLength;
	private dlp mOptions;
	private blr mClipping;
	private string mString;
	private byte[] mDxString;

	public ExtTextOutRecord() : base()
	{
	}

	public short GetX()
	{
		return mX;
	}

	public void SetX(short value)
	{
		mX = value;
	}

	public short GetY()
	{
		return mY;
	}

	public void SetY(short value)
	{
		mY = value;
	}

	public short GetTextLength()
	{
		return mStringLength;
	}

	public void SetTextLength(short value)
	{
		mStringLength = value;
	}

	public dlp GetOptions()
	{
		return mOptions;
	}

	public void SetOptions(dlp value)
	{
		mOptions = value;
	}

	public blr GetOptionalRect()
	{
		return mClipping;
	}

	public void SetOptionalRect(blr value)
	{
		mClipping = value;
	}

	public string GetText()
	{
		return mString;
	}

	public void SetText(string value)
	{
		mString = value;
	}

	public byte[] CharSpacing
	{
		get { return mDxString; }
		set { mDxString = value; }
	}

	protected Encoding GetTextEncoding()
	{
		return WmfRecordRegistry.GetAnsiEncoding();
	}

	public static ExtTextOutRecord Create(string str, Int16PairRecord position, dlp flags, byte[] buffer)
	{
		ExtTextOutRecord record = new ExtTextOutRecord();
		// The pair's first value becomes Y and its second becomes X. The stored length is the
		// string's character count, not its encoded byte count.
		record.SetY(position.GetFirst());
		record.SetX(position.GetSecond());
		record.SetTextLength((short)str.Length);
		record.SetText(str);
		record.SetOptions(flags);
		record.CharSpacing = buffer;
		return record;
	}

	public override void ReadFrom(BinaryReader reader)
	{
		// The start position is kept so that the bytes left for spacing can be worked out after
		// the variable-length parts.
		int startPos = (int)reader.BaseStream.Position;
		this.SetX(reader.ReadInt16());
		this.SetY(reader.ReadInt16());
		this.SetTextLength(reader.ReadInt16());
		this.SetOptions((dlp)reader.ReadUInt16());

		if ((this.GetOptions() & (dlp.ETO_CLIPPED | dlp.ETO_OPAQUE)) != 0)
		{
			this.SetOptionalRect(new blr());
			this.GetOptionalRect().ReadFrom(reader);
		}

		if (this.GetTextLength() > 0)
		{
			byte[] stringSource = reader.ReadBytes(this.GetTextLength());
			// The text is decoded with the registry's ANSI encoding from exactly the stored length
			// in bytes.
			this.SetText(this.GetTextEncoding().GetString(stringSource));
		}

		// The 6 is the difference between the 14-byte base length used in WriteTo and the 8 fixed
		// bytes read here. For example, a byte length of 22, no rectangle and 4 text bytes gives
		// 22 − 12 − 6 = 4. That matches the text length, so 4 spacing bytes are read; any other
		// remainder leaves CharSpacing unset.
		int bufferSize = (int)this.GetByteLength() - (int)reader.BaseStream.Position + startPos - 6;
		if (bufferSize == this.GetTextLength())
			this.CharSpacing = reader.ReadBytes(bufferSize);
	}

	public override void WriteTo(BinaryWriter writer)
	{
		int dx = this.CharSpacing != null ? this.CharSpacing.Length : 0;
		byte[] strBuffer = this.GetTextEncoding().GetBytes(this.GetText() ?? String.Empty);
		// The length is set before base.WriteTo, which writes it. It is 22 (14 when no rectangle is
		// written) plus the encoded text plus the spacing bytes.
		this.SetByteLength((uint)(((this.GetOptions() & (dlp.ETO_CLIPPED | dlp.ETO_OPAQUE)) != 0 ? 22 : 14) + strBuffer.Length + dx));

		base.WriteTo(writer);
		writer.Write(this.GetX());
		writer.Write(this.GetY());
		// The stored length is written when it is positive; otherwise the encoded byte count is
		// written.
		writer.Write(this.GetTextLength() > 0 ? this.GetTextLength() : (short)strBuffer.Length);
		writer.Write((ushort)this.GetOptions());

		// When either flag is set, the rectangle must already have been set, because it is written
		// without a null check.
		if ((this.GetOptions() & (dlp.ETO_CLIPPED | dlp.ETO_OPAQUE)) != 0)
			this.GetOptionalRect().WriteTo(writer);

		writer.Write(strBuffer);

		if (this.CharSpacing != null && dx > 0)
			writer.Write(this.CharSpacing);
	}

	protected override void AppendDetails(StringBuilder builder)
	{
		base.AppendDetails(builder);
		builder.AppendLine(ResourceStrings.GetString(-1865301234) + this.GetX());
		builder.AppendLine(ResourceStrings.GetString(-1865301132) + this.GetY());
		builder.AppendLine(ResourceStrings.GetString(-1865301126) + this.GetTextLength());
		builder.AppendLine(ResourceStrings.GetString(-1865301163) + this.GetOptions());
		builder.AppendLine(ResourceStrings.GetString(-1865301178));
		// Rectangle details appear only when a rectangle was read or set.
		this.GetOptionalRect()?.AppendDetails(builder);
		builder.AppendLine(ResourceStrings.GetString(-1865301068) + this.GetText());
	}

	public override void __nff746b11ce04fafd0e72961b(DrawContext player)
	{
		string sourceStr = this.GetText();
		// Nothing is drawn for null, empty or whitespace text, or when neither font source yields
		// a font.
		if (String.IsNullOrWhiteSpace(sourceStr))
			return;

		var direction = (player.cwvm() & TextAlignFlags.TA_RTLREADING) == 0 ?
			BidiDirection.LeftToRight : BidiDirection.RightToLeft;

		var font = player.czhi ?? player.cwvk();
		if (font == null)
			return;

		var runs = player.cwuv().npn(sourceStr, font, player.cwve(), direction, CultureKey.cbzj());

		var scale = font.GetScale();
		double runDescent;
		var runAscent = runs.Font.cawy().MeasureExtent(player.cwvy().cyzj, out runDescent);
		double runYOffset;
		// Vertical offset: baseline alignment uses 0, bottom alignment uses descent minus ascent,
		// and any other alignment uses the descent.
		if ((player.cwvm() & TextAlignFlags.TA_BASELINE) == TextAlignFlags.TA_BASELINE)
			runYOffset = 0;
		else if ((player.cwvm() & TextAlignFlags.TA_BOTTOM) == TextAlignFlags.TA_BOTTOM)
			runYOffset = runDescent - runAscent;
		else
			runYOffset = runDescent;

		if (CharSpacing != null)
		{
			// Each spacing byte adjusts the advance at the same index; spacing bytes beyond the
			// advance count are ignored.
			for (int i = 0; i < Math.Min(CharSpacing.Length, runs.GetAdvances().Count); ++i)
			{
				// The new value is the spacing byte minus the scaled advance. For example, a byte
				// of 10, an advance of 0.5 and a scale of 12 pass 10 − 6 = 4 to SetAdvance.
				double cArvanceX = runs.GetAdvances()[i] * scale;
				byte val = CharSpacing[i];
				runs.SetAdvance(i, 1, val - cArvanceX);
			}
		}

		// GetY supplies the horizontal component and GetX plus the offset supplies the vertical
		// one, matching the swap made in Create.
		var position = new Vector2(this.GetY(), this.GetX() + (float)runYOffset);

		// Centre alignment moves left by half the run width (a width of 80 moves it by 40), right
		// alignment moves left by the full width, and left alignment keeps the position.
		if ((player.cwvm() & TextAlignFlags.TA_CENTER) == TextAlignFlags.TA_CENTER)
			position.X -= (float)runs.GetWidth() / 2f;
		else if ((player.cwvm() & TextAlignFlags.TA_RIGHT) == TextAlignFlags.TA_RIGHT)
			position.X -= (float)runs.GetWidth();

		player.cwvy().DrawGlyphRun(runs, position);
	}
}
