/*
 * Holds character formatting, mostly as nullable values where null means unset, together with
 * metadata strings such as title and author. The formatting setters call bwes() before storing,
 * while the metadata string setters store directly; thirteen on/off options are packed as nullable
 * flags in the bhnb int through BitFlagSet. HasSameFormatting compares nearly every value,
 * HasSameCharacterStyle and Equals add the character style, BorderStyle and the cgdz() document,
 * and GetHashCode mixes the same set. Clone and FromCharacterFormat build new instances, and
 * MergeFrom fills this style's unset values from another style.
 */
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using GemBox.Document;
using GemBox.Document.StyleImplementation;

internal sealed partial class TextStyle : SelfBound<TextStyle> {
	public TextStyle()
	{
	}

	public CharacterStyle GetCharacterStyle()
	{
		return bhnc;
	}

	public void SetCharacterStyle(CharacterStyle value)
	{
		// bwes() runs before the new value is stored, as in each formatting setter and in SetFlag;
		// the metadata string setters further down do not call it.
		bwes();
		bhnc = value;
	}

	[SpecialName]
	protected override Style GetBaseStyle()
	{
		return GetCharacterStyle();
	}

	[SpecialName]
	protected override void SetBaseStyle(Style style)
	{
		// The double cast means a Style that is not a CharacterStyle throws InvalidCastException
		// here, while null passes through and clears the character style.
		SetCharacterStyle((CharacterStyle)(object)style);
	}

	public double? GetFontSize()
	{
		return bhnd;
	}

	/// <summary>
	/// Passing null clears the size back to unset, and MergeFrom then treats it as open to filling
	/// from another style.
	/// </summary>
	public void SetFontSize(double? value)
	{
		bwes();
		bhnd = value;
	}

	public double? GetExpansion()
	{
		return bhne;
	}

	public void SetExpansion(double? value)
	{
		bwes();
		bhne = value;
	}

	public FontsData? GetFontSet()
	{
		return bhnf;
	}

	public void SetFontSet(FontsData? value)
	{
		bwes();
		bhnf = value;
	}

	public UnderlineType? GetUnderline()
	{
		return bhng;
	}

	public void SetUnderline(UnderlineType? value)
	{
		bwes();
		bhng = value;
	}

	public Color? GetFontColor()
	{
		return bhnh;
	}

	public void SetFontColor(Color? value)
	{
		bwes();
		bhnh = value;
	}

	public Color? GetHighlightColor()
	{
		return bhni;
	}

	public void SetHighlightColor(Color? value)
	{
		bwes();
		bhni = value;
	}

	public Color? GetUnderlineColor()
	{
		return bhnj;
	}

	public void SetUnderlineColor(Color? value)
	{
		bwes();
		bhnj = value;
	}

	public double? GetKerning()
	{
		return bhnk;
	}

	public void SetKerning(double? value)
	{
		bwes();
		bhnk = value;
	}

	public double? GetSpacing()
	{
		return bhnl;
	}

	public void SetSpacing(double? value)
	{
		bwes();
		bhnl = value;
	}

	public double? GetPosition()
	{
		return bhnm;
	}

	public void SetPosition(double? value)
	{
		bwes();
		bhnm = value;
	}

	public int? GetScaling()
	{
		return bhnn;
	}

	public void SetScaling(int? value)
	{
		bwes();
		bhnn = value;
	}

	public bool? GetBold()
	{
		// Flag indices in bhnb: bold 0, italic 1, strikethrough 2, double strikethrough 3, small
		// caps 4, all caps 5, hidden 6, shadow 7, contour 8, emboss 9, imprint 10, no-proof 11,
		// snap-to-grid 12; reusing an index would make two options share a state.
		return GetFlag(0);
	}

	public void SetBold(bool? value)
	{
		SetFlag(value, 0);
	}

	public bool? GetItalic()
	{
		return GetFlag(1);
	}

	public void SetItalic(bool? value)
	{
		SetFlag(value, 1);
	}

	public bool? GetStrikethrough()
	{
		return GetFlag(2);
	}

	public void SetStrikethrough(bool? value)
	{
		SetFlag(value, 2);
	}

	public bool? GetDoubleStrikethrough()
	{
		return GetFlag(3);
	}

	public void SetDoubleStrikethrough(bool? value)
	{
		SetFlag(value, 3);
	}

	public bool? GetSmallCaps()
	{
		return GetFlag(4);
	}

	public void SetSmallCaps(bool? value)
	{
		SetFlag(value, 4);
	}

	public bool? GetAllCaps()
	{
		return GetFlag(5);
	}

	public void SetAllCaps(bool? value)
	{
		SetFlag(value, 5);
	}

	public bool? GetHidden()
	{
		return GetFlag(6);
	}

	public void SetHidden(bool? value)
	{
		SetFlag(value, 6);
	}

	public bool? GetShadow()
	{
		return GetFlag(7);
	}

	public void SetShadow(bool? value)
	{
		SetFlag(value, 7);
	}

	public bool? GetContour()
	{
		return GetFlag(8);
	}

	public void SetContour(bool? value)
	{
		SetFlag(value, 8);
	}

	public bool? GetEmboss()
	{
		return GetFlag(9);
	}

	public void SetEmboss(bool? value)
	{
		SetFlag(value, 9);
	}

	public bool? GetImprint()
	{
		return GetFlag(10);
	}

	public void SetImprint(bool? value)
	{
		SetFlag(value, 10);
	}

	public SingleBorder? GetBorder()
	{
		return bhno;
	}

	public void SetBorder(SingleBorder? value)
	{
		bwes();
		bhno = value;
	}

	public CultureInfo GetLanguage()
	{
		return bhnp;
	}

	public void SetLanguage(CultureInfo value)
	{
		bwes();
		bhnp = value;
	}

	public PatternBrush2? GetTextDirection()
	{
		return bhnq;
	}

	public void SetTextDirection(PatternBrush2? value)
	{
		bwes();
		bhnq = value;
	}

	public Revision2 GetShading()
	{
		return bhnr;
	}

	public void SetShading(Revision2 value)
	{
		bwes();
		bhnr = value;
	}

	/// <summary>
	/// Stored in bhns; HasSameFormatting compares it with object.Equals, and HasSameCharacterStyle
	/// compares it again with ==.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public FormatChangeRevision BorderStyle
	{
		get
		{
			return bhns;
		}
		set
		{
			bwes();
			bhns = value;
		}
	}

	public NumberSpacing? GetNumberSpacing()
	{
		return bhnv;
	}

	public void SetNumberSpacing(NumberSpacing? value)
	{
		bwes();
		bhnv = value;
	}

	public bool? GetNoProof()
	{
		return GetFlag(11);
	}

	public void SetNoProof(bool? value)
	{
		SetFlag(value, 11);
	}

	/// <summary>
	/// Copied through ckkc() when another style is built or merged, and left out of
	/// HasSameFormatting and GetHashCode.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public GemBox.Document.Drawing.Pen OutlinePen
	{
		get
		{
			return bhnt;
		}
		set
		{
			bwes();
			bhnt = value;
		}
	}

	/// <summary>
	/// Copied through __nd877e7753c94ce28df2d920c() in Clone, FromCharacterFormat and MergeFrom;
	/// like OutlinePen it takes no part in equality or hashing.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public GemBox.Document.Drawing.Brush FillBrush
	{
		get
		{
			return bhnu;
		}
		set
		{
			bwes();
			bhnu = value;
		}
	}

	public string GetCaption()
	{
		return bhnw;
	}

	/// <summary>
	/// The metadata string setters assign without calling bwes(), unlike the formatting setters
	/// above.
	/// </summary>
	public void SetCaption(string value)
	{
		bhnw = value;
	}

	public string GetHyperlink()
	{
		return bhnx;
	}

	public void SetHyperlink(string value)
	{
		bhnx = value;
	}

	public string GetKeywords()
	{
		return bhny;
	}

	public void SetKeywords(string value)
	{
		bhny = value;
	}

	public string GetTitle()
	{
		return bhnz;
	}

	public void SetTitle(string value)
	{
		bhnz = value;
	}

	public string GetAuthor()
	{
		return bhoa;
	}

	public void SetAuthor(string value)
	{
		bhoa = value;
	}

	public string GetSubject()
	{
		return bhob;
	}

	public void SetSubject(string value)
	{
		bhob = value;
	}

	public string GetComments()
	{
		return bhoc;
	}

	public void SetComments(string value)
	{
		bhoc = value;
	}

	public string GetCategory()
	{
		return bhod;
	}

	public void SetCategory(string value)
	{
		bhod = value;
	}

	public bool? GetSnapToGrid()
	{
		return GetFlag(12);
	}

	public void SetSnapToGrid(bool? value)
	{
		SetFlag(value, 12);
	}

	[SpecialName]
	protected override StyleDescriptor<TextStyle> GetMetadataRoot()
	{
		// Resolved through the document returned by cgdz(), so the root depends on which document
		// this style is attached to.
		return cgdz().cjzt().bxxd();
	}

	private bool? GetFlag(int index)
	{
		// Reads one index of the packed bhnb through BitFlagSet; the bool? result lets a flag be
		// unset as well as true or false.
		return new BitFlagSet(bhnb).bvnc(index);
	}

	private void SetFlag(bool? value, int index)
	{
		bwes();
		// bvnd is handed the index and the new state, and its result, cast back to int, replaces
		// bhnb.
		bhnb = (int)new BitFlagSet(bhnb).bvnd(index, value);
	}

	public override bool Equals(TextStyle other)
	{
		// A null other returns false because HasSameFormatting rejects it first; beyond
		// HasSameCharacterStyle, both styles must have the same cgdz() document, compared with ==.
		if (HasSameCharacterStyle(other))
		{
			return cgdz() == other.cgdz();
		}
		return false;
	}

	internal bool HasSameCharacterStyle(TextStyle other)
	{
		// Requires equal formatting plus the same CharacterStyle and the same BorderStyle, both by
		// ==; the document is not checked here.
		if (HasSameFormatting(other) && GetCharacterStyle() == other.GetCharacterStyle())
		{
			return BorderStyle == other.BorderStyle;
		}
		return false;
	}

	internal bool HasEquivalentCharacterStyle(TextStyle other)
	{
		// Works like HasSameCharacterStyle, but two different character style objects also pass
		// when bhnc.__n47b410b69e33f36e51f64010 accepts other.bhnc; a null bhnc matches only a
		// null.
		if (HasSameFormatting(other) && (bhnc == other.bhnc || (bhnc != null && bhnc.__n47b410b69e33f36e51f64010(other.bhnc))) && BorderStyle == other.BorderStyle)
		{
			return true;
		}
		return false;
	}

	private bool HasSameFormatting(TextStyle other)
	{
		// A null other gives false; otherwise the nested checks stop at the first mismatching
		// value, so their order only affects cost.
		if (other != null)
		{
			NumberSpacing? numberSpacing = GetNumberSpacing();
			NumberSpacing? otherNumberSpacing = other.GetNumberSpacing();
			// Nullable pairs match when both are unset or both are set and equal: null against 0
			// has equal GetValueOrDefault values but differs in HasValue, so it fails.
			if (numberSpacing.GetValueOrDefault() == otherNumberSpacing.GetValueOrDefault() && numberSpacing.HasValue == otherNumberSpacing.HasValue)
			{
				double? number = GetFontSize();
				double? otherNumber = other.GetFontSize();
				if (number.GetValueOrDefault() == otherNumber.GetValueOrDefault() && number.HasValue == otherNumber.HasValue)
				{
					number = GetExpansion();
					otherNumber = other.GetExpansion();
					if (number.GetValueOrDefault() == otherNumber.GetValueOrDefault() && number.HasValue == otherNumber.HasValue)
					{
						FontsData? fontsData = GetFontSet();
						FontsData? otherFontsData = other.GetFontSet();
						if (fontsData.HasValue == otherFontsData.HasValue && (!fontsData.HasValue || fontsData.GetValueOrDefault() == otherFontsData.GetValueOrDefault()))
						{
							UnderlineType? underlineType = GetUnderline();
							UnderlineType? otherUnderlineType = other.GetUnderline();
							if (underlineType.GetValueOrDefault() == otherUnderlineType.GetValueOrDefault() && underlineType.HasValue == otherUnderlineType.HasValue)
							{
								Color? color = GetFontColor();
								Color? otherColor = other.GetFontColor();
								if (color.HasValue == otherColor.HasValue && (!color.HasValue || color.GetValueOrDefault() == otherColor.GetValueOrDefault()))
								{
									color = GetHighlightColor();
									otherColor = other.GetHighlightColor();
									if (color.HasValue == otherColor.HasValue && (!color.HasValue || color.GetValueOrDefault() == otherColor.GetValueOrDefault()))
									{
										PatternBrush2? textDirection = GetTextDirection();
										PatternBrush2? otherTextDirection = other.GetTextDirection();
										if (textDirection.HasValue == otherTextDirection.HasValue && (!textDirection.HasValue || textDirection.GetValueOrDefault() == otherTextDirection.GetValueOrDefault()))
										{
											color = GetUnderlineColor();
											otherColor = other.GetUnderlineColor();
											if (color.HasValue == otherColor.HasValue && (!color.HasValue || color.GetValueOrDefault() == otherColor.GetValueOrDefault()))
											{
												number = GetKerning();
												otherNumber = other.GetKerning();
												if (number.GetValueOrDefault() == otherNumber.GetValueOrDefault() && number.HasValue == otherNumber.HasValue)
												{
													number = GetSpacing();
													otherNumber = other.GetSpacing();
													if (number.GetValueOrDefault() == otherNumber.GetValueOrDefault() && number.HasValue == otherNumber.HasValue)
													{
														number = GetPosition();
														otherNumber = other.GetPosition();
														if (number.GetValueOrDefault() == otherNumber.GetValueOrDefault() && number.HasValue == otherNumber.HasValue)
														{
															int? scaling = GetScaling();
															int? otherScaling = other.GetScaling();
															// All flags are compared as one packed int, so any
															// option set on one side and unset on the other
															// fails the match.
															if (scaling.GetValueOrDefault() == otherScaling.GetValueOrDefault() && scaling.HasValue == otherScaling.HasValue && bhnb == other.bhnb)
															{
																SingleBorder? singleBorder = GetBorder();
																SingleBorder? otherSingleBorder = other.GetBorder();
																// Shading and BorderStyle go through object.Equals,
																// so their Equals overrides decide, and strings
																// compare by content with ==. FillBrush and
																// OutlinePen are not compared.
																if ((singleBorder.HasValue == otherSingleBorder.HasValue && (!singleBorder.HasValue || singleBorder.GetValueOrDefault() == otherSingleBorder.GetValueOrDefault())) && GetLanguage() == other.GetLanguage() && object.Equals(bhnr, other.bhnr) && object.Equals(bhns, other.bhns) && GetCaption() == other.GetCaption() && GetHyperlink() == other.GetHyperlink() && GetKeywords() == other.GetKeywords() && GetTitle() == other.GetTitle() && GetAuthor() == other.GetAuthor() && GetSubject() == other.GetSubject() && GetCategory() == other.GetCategory())
																{
																	return GetComments() == other.GetComments();
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Reference values enter as int? with null when absent, and nullable values use
	/// Nullable.GetHashCode, which is 0 when unset; FillBrush and OutlinePen are left out, as in
	/// HasSameFormatting.
	/// </summary>
	public override int GetHashCode()
	{
		HashBuilder hashBuilder = default(HashBuilder);
		DocumentModel documentModel = cgdz();
		// The document's hash is mixed in first, in line with Equals requiring the same cgdz()
		// document.
		int? documentHash = ((documentModel != null) ? new int?(documentModel.GetHashCode()) : null);
		hashBuilder.bocq(documentHash);
		CharacterStyle characterStyle = GetCharacterStyle();
		int? characterStyleHash = ((characterStyle != null) ? new int?(characterStyle.GetHashCode()) : null);
		hashBuilder.bocq(characterStyleHash);
		double? number = GetFontSize();
		hashBuilder.bocq(number.GetHashCode());
		hashBuilder.bocq(GetFontSet().GetHashCode());
		hashBuilder.bocq(GetUnderline().GetHashCode());
		Color? color = GetFontColor();
		hashBuilder.bocq(color.GetHashCode());
		color = GetHighlightColor();
		hashBuilder.bocq(color.GetHashCode());
		hashBuilder.bocq(GetTextDirection().GetHashCode());
		color = GetUnderlineColor();
		hashBuilder.bocq(color.GetHashCode());
		number = GetKerning();
		hashBuilder.bocq(number.GetHashCode());
		number = GetSpacing();
		hashBuilder.bocq(number.GetHashCode());
		number = GetPosition();
		hashBuilder.bocq(number.GetHashCode());
		int? scaling = GetScaling();
		hashBuilder.bocq(scaling.GetHashCode());
		// The whole flag word is hashed at once, matching its single comparison in
		// HasSameFormatting.
		hashBuilder.bocq(bhnb.GetHashCode());
		hashBuilder.bocq(GetBorder().GetHashCode());
		CultureInfo cultureInfo = GetLanguage();
		int? languageHash = ((cultureInfo != null) ? new int?(cultureInfo.GetHashCode()) : null);
		hashBuilder.bocq(languageHash);
		Revision2 shading = bhnr;
		int? shadingHash = ((shading != null) ? new int?(shading.GetHashCode()) : null);
		hashBuilder.bocq(shadingHash);
		FormatChangeRevision borderStyle = bhns;
		int? borderStyleHash = ((borderStyle != null) ? new int?(borderStyle.GetHashCode()) : null);
		hashBuilder.bocq(borderStyleHash);
		hashBuilder.bocq(GetNumberSpacing().GetHashCode());
		string caption = GetCaption();
		int? captionHash = ((caption != null) ? new int?(caption.GetHashCode()) : null);
		hashBuilder.bocq(captionHash);
		string hyperlink = GetHyperlink();
		int? hyperlinkHash = ((hyperlink != null) ? new int?(hyperlink.GetHashCode()) : null);
		hashBuilder.bocq(hyperlinkHash);
		string keywords = GetKeywords();
		int? keywordsHash = ((keywords != null) ? new int?(keywords.GetHashCode()) : null);
		hashBuilder.bocq(keywordsHash);
		string title = GetTitle();
		int? titleHash = ((title != null) ? new int?(title.GetHashCode()) : null);
		hashBuilder.bocq(titleHash);
		string author = GetAuthor();
		int? authorHash = ((author != null) ? new int?(author.GetHashCode()) : null);
		hashBuilder.bocq(authorHash);
		string subject = GetSubject();
		int? subjectHash = ((subject != null) ? new int?(subject.GetHashCode()) : null);
		hashBuilder.bocq(subjectHash);
		string category = GetCategory();
		int? categoryHash = ((category != null) ? new int?(category.GetHashCode()) : null);
		hashBuilder.bocq(categoryHash);
		string comments = GetComments();
		int? commentsHash = ((comments != null) ? new int?(comments.GetHashCode()) : null);
		hashBuilder.bocq(commentsHash);
		number = GetExpansion();
		// Expansion goes in last as an int? rather than through Nullable.GetHashCode, so an unset
		// expansion contributes null instead of 0.
		int? expansionHash = (number.HasValue ? new int?(number.GetValueOrDefault().GetHashCode()) : null);
		hashBuilder.bocq(expansionHash);
		return (int)hashBuilder;
	}

	/// <summary>
	/// With applyFormat false, the result of __nd877e7753c94ce28df2d920c() on this style is
	/// returned instead. Otherwise a new style takes its visual values from format, and its
	/// character style, document, flags, text direction, metadata strings, brush and pen from this
	/// style.
	/// </summary>
	public TextStyle FromCharacterFormat(bool applyFormat, CharacterFormat format)
	{
		if (!applyFormat)
		{
			return __nd877e7753c94ce28df2d920c();
		}
		TextStyle textStyle = new TextStyle();
		textStyle.SetFontSize(format.Size);
		textStyle.SetExpansion(format.cjjz());
		textStyle.SetUnderline((UnderlineType?)format.UnderlineStyle);
		textStyle.SetFontColor((Color?)format.FontColor);
		// A Color.Empty highlight is stored as null, meaning unset, so merges can later fill it;
		// any other highlight is kept as set.
		Color? highlightColor = ((format.HighlightColor == Color.Empty) ? ((Color?)null) : new Color?(format.HighlightColor));
		textStyle.SetHighlightColor(highlightColor);
		textStyle.SetUnderlineColor((Color?)format.UnderlineColor);
		textStyle.SetKerning(format.Kerning);
		textStyle.SetSpacing(format.Spacing);
		textStyle.SetPosition(format.Position);
		textStyle.SetScaling(format.Scaling);
		textStyle.SetBorder(format.Border);
		textStyle.SetLanguage(format.Language);
		// BorderStyle and shading are taken as Clone() results rather than as the format's own
		// objects; a missing value stays null.
		textStyle.BorderStyle = format.czdh?.Clone() as FormatChangeRevision;
		textStyle.SetShading(format.cjkg()?.Clone());
		textStyle.SetNumberSpacing((NumberSpacing?)format.NumberSpacing);
		textStyle.SetCharacterStyle(GetCharacterStyle());
		textStyle.cgea(cgdz());
		textStyle.bhnb = bhnb;
		// The font set is rebuilt from the four font names with cjjl() in the first slot, the slot
		// MergeFrom handles as the hint.
		textStyle.SetFontSet(new FontsData(format.Fonts.cjjl(), format.Fonts.FontNameAscii, format.Fonts.FontNameHighAnsi, format.Fonts.FontNameEastAsian, format.Fonts.FontNameComplexScript));
		textStyle.SetTextDirection(GetTextDirection());
		// Shading read from format wins; only when it came back null is this style's shading
		// cloned in.
		textStyle.bhnr = textStyle.bhnr ?? bhnr?.Clone();
		textStyle.SetCaption(GetCaption());
		textStyle.SetHyperlink(GetHyperlink());
		textStyle.SetKeywords(GetKeywords());
		textStyle.SetTitle(GetTitle());
		textStyle.SetAuthor(GetAuthor());
		textStyle.SetSubject(GetSubject());
		textStyle.FillBrush = FillBrush?.__nd877e7753c94ce28df2d920c();
		textStyle.OutlinePen = OutlinePen?.ckkc();
		textStyle.SetCategory(GetCategory());
		textStyle.SetComments(GetComments());
		return textStyle;
	}

	/// <summary>
	/// Character style, document, language and string values are shared with this instance, while
	/// brush, pen, BorderStyle and shading go through their clone calls.
	/// </summary>
	public override TextStyle Clone()
	{
		TextStyle textStyle = new TextStyle();
		textStyle.SetCharacterStyle(GetCharacterStyle());
		textStyle.SetFontSize(GetFontSize());
		textStyle.SetExpansion(GetExpansion());
		textStyle.SetFontSet(GetFontSet());
		textStyle.SetUnderline(GetUnderline());
		textStyle.SetFontColor(GetFontColor());
		textStyle.SetHighlightColor(GetHighlightColor());
		textStyle.SetTextDirection(GetTextDirection());
		textStyle.SetUnderlineColor(GetUnderlineColor());
		textStyle.SetKerning(GetKerning());
		textStyle.SetSpacing(GetSpacing());
		textStyle.SetPosition(GetPosition());
		textStyle.SetScaling(GetScaling());
		textStyle.bhnb = bhnb;
		textStyle.SetBorder(GetBorder());
		textStyle.cgea(cgdz());
		textStyle.SetLanguage(GetLanguage());
		textStyle.bhnr = bhnr;
		textStyle.SetCaption(GetCaption());
		textStyle.SetHyperlink(GetHyperlink());
		textStyle.SetKeywords(GetKeywords());
		textStyle.SetTitle(GetTitle());
		textStyle.SetAuthor(GetAuthor());
		textStyle.SetSubject(GetSubject());
		textStyle.FillBrush = FillBrush?.__nd877e7753c94ce28df2d920c();
		textStyle.OutlinePen = OutlinePen?.ckkc();
		textStyle.SetCategory(GetCategory());
		textStyle.SetComments(GetComments());
		textStyle.BorderStyle = BorderStyle?.Clone() as FormatChangeRevision;
		// This overwrites the bhnr reference assigned above, so the new style ends up holding the
		// Clone() result instead of the shared reference.
		textStyle.SetShading(GetShading()?.Clone());
		textStyle.SetNumberSpacing(GetNumberSpacing());
		return textStyle;
	}

	internal void MergeFrom(TextStyle other)
	{
		// Once bwep() is true the style is left untouched, flags included.
		if (bwep())
		{
			return;
		}
		// Flags are merged first through BitFlagSet.bvne with other's packed word; every other
		// value below is copied only where this style's value is unset.
		bhnb = (int)BitFlagSet.bvne(bhnb, other.bhnb, 16);
		if (GetCharacterStyle() == null)
		{
			// The character style is inherited only when this one has none, and the same null or
			// HasValue test applies to each value that follows.
			SetCharacterStyle(other.GetCharacterStyle());
		}
		if (!GetFontSize().HasValue)
		{
			SetFontSize(other.GetFontSize());
		}
		if (!GetExpansion().HasValue)
		{
			SetExpansion(other.GetExpansion());
		}
		if (!GetFontSet().HasValue)
		{
			SetFontSet(other.GetFontSet());
		}
		if (!GetUnderline().HasValue)
		{
			SetUnderline(other.GetUnderline());
		}
		Color? color = GetFontColor();
		if (!color.HasValue)
		{
			SetFontColor(other.GetFontColor());
		}
		color = GetHighlightColor();
		if (!color.HasValue)
		{
			SetHighlightColor(other.GetHighlightColor());
		}
		if (!GetTextDirection().HasValue)
		{
			SetTextDirection(other.GetTextDirection());
		}
		color = GetUnderlineColor();
		if (!color.HasValue)
		{
			SetUnderlineColor(other.GetUnderlineColor());
		}
		if (!GetKerning().HasValue)
		{
			SetKerning(other.GetKerning());
		}
		if (!GetSpacing().HasValue)
		{
			SetSpacing(other.GetSpacing());
		}
		if (!GetPosition().HasValue)
		{
			SetPosition(other.GetPosition());
		}
		if (!GetScaling().HasValue)
		{
			SetScaling(other.GetScaling());
		}
		if (!GetBorder().HasValue)
		{
			SetBorder(other.GetBorder());
		}
		if (cgdz() == null)
		{
			cgea(other.cgdz());
		}
		if (GetLanguage() == null)
		{
			SetLanguage(other.GetLanguage());
		}
		// Shading is taken over as the same instance, not a clone, unlike BorderStyle and the
		// brush and pen.
		if (bhnr == null)
		{
			bhnr = other.bhnr;
		}
		if (GetCaption() == null)
		{
			SetCaption(other.GetCaption());
		}
		if (GetHyperlink() == null)
		{
			SetHyperlink(other.GetHyperlink());
		}
		if (GetKeywords() == null)
		{
			SetKeywords(other.GetKeywords());
		}
		if (GetTitle() == null)
		{
			SetTitle(other.GetTitle());
		}
		if (GetAuthor() == null)
		{
			SetAuthor(other.GetAuthor());
		}
		if (GetSubject() == null)
		{
			SetSubject(other.GetSubject());
		}
		if (FillBrush == null)
		{
			FillBrush = other.FillBrush?.__nd877e7753c94ce28df2d920c();
		}
		if (OutlinePen == null)
		{
			OutlinePen = other.OutlinePen?.ckkc();
		}
		if (GetCategory() == null)
		{
			SetCategory(other.GetCategory());
		}
		if (GetComments() == null)
		{
			SetComments(other.GetComments());
		}
		if (BorderStyle == null)
		{
			BorderStyle = other.BorderStyle?.Clone() as FormatChangeRevision;
		}
		if (GetShading() == null)
		{
			SetShading(other.GetShading()?.Clone());
		}
		if (!GetNumberSpacing().HasValue)
		{
			SetNumberSpacing(other.GetNumberSpacing());
		}
		// A second pass merges font sets name by name, so a set that was already present still
		// gets its null slots filled. Example: this style with ASCII "A" and the rest null, and
		// other with every slot "B", ends with ASCII "A" and the other slots "B".
		if (!other.GetFontSet().HasValue)
		{
			return;
		}
		// current is this style's set after the first pass, and inherited is other's, known to be
		// present from the check above.
		FontsData? current = GetFontSet();
		FontsData inherited = other.GetFontSet().Value;
		FontScript? currentHint = ((current != null) ? current.GetValueOrDefault().Hint : null);
		// Each slot keeps this style's value when it is non-null and falls back to other's
		// otherwise, starting with the hint.
		FontScript? hint = currentHint ?? inherited.Hint;
		string ascii = ((current != null) ? current.GetValueOrDefault().ASCII : null);
		ascii = ascii ?? inherited.ASCII;
		string highAnsi = ((current != null) ? current.GetValueOrDefault().HighANSI : null);
		highAnsi = highAnsi ?? inherited.HighANSI;
		string eastAsian = ((current != null) ? current.GetValueOrDefault().EastAsian : null);
		eastAsian = eastAsian ?? inherited.EastAsian;
		string complexScript = ((current != null) ? current.GetValueOrDefault().CS : null);
		complexScript = complexScript ?? inherited.CS;
		// Writes the merged set back through SetFontSet, which calls bwes() like the other
		// setters.
		SetFontSet(new FontsData(hint, ascii, highAnsi, eastAsian, complexScript));
	}

	[SpecialName]
	public override TextStyle CloneBorder()
	{
		// Returns null when no BorderStyle is set, otherwise whatever its GetFormatDetail()
		// yields.
		return BorderStyle?.GetFormatDetail();
	}

	[SpecialName]
	public override bool HasBorderOrShading()
	{
		// A set BorderStyle is enough; without one, only a set shading makes this true.
		if (BorderStyle == null)
		{
			return GetShading() != null;
		}
		return true;
	}
}
