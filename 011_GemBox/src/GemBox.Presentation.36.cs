/*
 * Decodes raw sample bytes into pixel rows for several formats, writes presentation table styles
 * as markup into a package part, and wraps a dictionary-valued field and a caret annotation. The
 * decoders share one pattern: starting at row top, for height rows they take a span of width
 * pixels beginning at column left, read a fixed number of bytes per pixel from a running offset
 * that is never reset between rows, and store each converted value through T0. TableStyleWriter
 * walks from the style collection to each style, then to its part styles, text and cell formatting
 * and borders, writing each element only when a flag reports content. DictionaryWrapper fetches
 * its dictionary lazily from the owner, creates it on the first write and removes it from the
 * owner once it becomes empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

#region InvertedFloatDecoder

internal sealed partial class InvertedFloatDecoder<T0> : DecoderBase<T0> where T0 : unmanaged, IConstraint<T0>
{
	/// <summary>
	/// The flag is kept in zhw and chooses, once per row, which byte order DecodeRows reads each
	/// sample in.
	/// </summary>
	public InvertedFloatDecoder(Boolean bigEndian) {
		zhw = bigEndian;
	}
	/// <summary>
	/// Reads one 4-byte float per pixel and stores one minus that value as an opaque gray, so 0.0
	/// becomes 1.0 and 1.0 becomes 0.0. Rows are packed back to back with no padding: width 3 and
	/// height 2 consume 24 bytes.
	/// </summary>
	public override void DecodeRows(ReadOnlySpan<Byte> data, PixelMatrix<T0> pixels, Int32 left, Int32 top, Int32 width, Int32 height) {
		Int32 offset;
		Byte[] buffer;
		Int32 row;
		Int32 column;
		Int32 index;
		Single gray;
		Single level;
		T0 pixel;
		pixel = default(T0);
		// The pixel is set once from ayu.vxl() before any row is read; each loop iteration then
		// overwrites it with the decoded color.
		pixel.__n280dd1139ead0a42482f5c51(ayu.vxl());
		// A single 4-byte scratch array is reused for every sample, so each read copies the bytes
		// into it before converting them.
		buffer = new Byte[4];
		offset = 0;
		for (row = top; row < top + height; row++)
		{
			ReadOnlySpan<Byte> bytes;
			// Only the columns from left to left + width of this row are written; any pixels
			// outside that range keep their previous values.
			Span<T0> rowPixels = pixels.bnpg(row).Slice(left, width);
			if (zhw)
			{
				for (column = 0; column < rowPixels.Length; column++)
				{
					bytes = data.Slice(offset, 4);
					bytes.CopyTo((Span<Byte>)buffer);
					// Reversing the copied bytes turns a big-endian sample into the order
					// BitConverter reads on a little-endian machine; the other branch converts the
					// bytes in host order unchanged.
					Array.Reverse(buffer);
					gray = 1 - BitConverter.ToSingle(buffer, 0);
					offset += 4;
					// Alpha is fixed at 1, so every decoded pixel is fully opaque.
					Vector4 color = new Vector4(gray, gray, gray, 1);
					pixel.__n280dd1139ead0a42482f5c51(color);
					rowPixels[column] = pixel;
				}
			}
			else
			{
				for (index = 0; index < rowPixels.Length; index++)
				{
					bytes = data.Slice(offset, 4);
					bytes.CopyTo((Span<Byte>)buffer);
					level = 1 - BitConverter.ToSingle(buffer, 0);
					offset += 4;
					Vector4 shade = new Vector4(level, level, level, 1);
					pixel.__n280dd1139ead0a42482f5c51(shade);
					rowPixels[index] = pixel;
				}
			}
		}
	}
}

#endregion
#region TableStyleWriter

internal sealed partial class TableStyleWriter : PackageWriterBase
{
	/// <summary>
	/// The part is created before the constructor body runs, and the style collection is captured
	/// once in zld, so styles added to the context later are still seen because the collection
	/// itself is kept.
	/// </summary>
	public TableStyleWriter(ApplicationContext context) : base(context, CreatePart(context.xyg())) {
		zld = context.qli().TableStyles;
	}
	[SpecialName]
	public override Object GetStyleCollection() {
		return zld;
	}
	protected override void WriteBody(ContentWriter writer) {
		WriteTableStyles(writer);
	}
	private void WriteTableStyles(ContentWriter writer) {
		// Registers the part with the package's content-type bookkeeping before any markup is
		// produced.
		ajpg().qlk().arzc().amje(ContentTypes.abak.uwe(), mab());
		using (var scope = writer.thj(ContentTypes.abak.uwk(), StringTable.aowo(1961413536), StringTable.aowo(1961629142)))
		{
			// The default style's identifier is written as a root attribute, formatted with a
			// format string and upper-cased; each style's own identifier is written the same way,
			// so the two can match as text.
			writer.thm(StringTable.aowo(1961413558), zld.Default.bwdb().ToString(StringTable.aowo(1961747726)).ToUpperInvariant());
			foreach (GemBox.Presentation.Tables.TableStyle style in zld)
			{
				WriteTableStyle(writer, style, this, StringTable.aowo(1961413564), default(String));
			}
		}
	}
	/// <summary>
	/// Public and static so other writers can emit one table style under their own element name; a
	/// null namespace falls back to the same namespace the collection root uses.
	/// </summary>
	public static void WriteTableStyle(ContentWriter writer, GemBox.Presentation.Tables.TableStyle style, PackageWriterBase packageWriter, String elementName, String elementNamespace) {
		using (var scope = writer.thj(elementName, elementNamespace ?? StringTable.aowo(1961629142)))
		{
			writer.thm(StringTable.aowo(1961413519), style.bwdb().ToString(StringTable.aowo(1961747726)).ToUpperInvariant());
			writer.thm(StringTable.aowo(1961413529), style.Name);
			// The background element is written only when style.bwdf() reports one;
			// WriteBackground also checks for content itself.
			if (style.bwdf())
			{
				WriteBackground(writer, style.Background, packageWriter);
			}
			// Part styles are tested in a fixed sequence and each one passing bwbi() is written,
			// so the order of these blocks fixes the order of the child elements in the output;
			// reordering them changes the written markup.
			GemBox.Presentation.Tables.TablePartStyle partStyle = default(GemBox.Presentation.Tables.TablePartStyle);
			if ((partStyle = style[GemBox.Presentation.Tables.TablePartStyleType.WholeTable]).bwbi())
			{
				WritePartStyle(writer, partStyle, packageWriter, StringTable.aowo(1961413481), default(String));
			}
			if ((partStyle = style[GemBox.Presentation.Tables.TablePartStyleType.OddBandedRows]).bwbi())
			{
				WritePartStyle(writer, partStyle, packageWriter, StringTable.aowo(1961413496), default(String));
			}
			if ((partStyle = style[GemBox.Presentation.Tables.TablePartStyleType.EvenBandedRows]).bwbi())
			{
				WritePartStyle(writer, partStyle, packageWriter, StringTable.aowo(1961413445), default(String));
			}
			if ((partStyle = style[GemBox.Presentation.Tables.TablePartStyleType.OddBandedColumns]).bwbi())
			{
				WritePartStyle(writer, partStyle, packageWriter, StringTable.aowo(1961413462), default(String));
			}
			if ((partStyle = style[GemBox.Presentation.Tables.TablePartStyleType.EvenBandedColumns]).bwbi())
			{
				WritePartStyle(writer, partStyle, packageWriter, StringTable.aowo(1961413411), default(String));
			}
			if ((partStyle = style[GemBox.Presentation.Tables.TablePartStyleType.LastColumn]).bwbi())
			{
				WritePartStyle(writer, partStyle, packageWriter, StringTable.aowo(1961412610), default(String));
			}
			if ((partStyle = style[GemBox.Presentation.Tables.TablePartStyleType.FirstColumn]).bwbi())
			{
				WritePartStyle(writer, partStyle, packageWriter, StringTable.aowo(1961412641), default(String));
			}
			if ((partStyle = style[GemBox.Presentation.Tables.TablePartStyleType.LastRow]).bwbi())
			{
				WritePartStyle(writer, partStyle, packageWriter, StringTable.aowo(1961412656), default(String));
			}
			if ((partStyle = style[GemBox.Presentation.Tables.TablePartStyleType.BottomLeftCell]).bwbi())
			{
				WritePartStyle(writer, partStyle, packageWriter, StringTable.aowo(1961413386), default(String));
			}
			if ((partStyle = style[GemBox.Presentation.Tables.TablePartStyleType.BottomRightCell]).bwbi())
			{
				WritePartStyle(writer, partStyle, packageWriter, StringTable.aowo(1961413399), default(String));
			}
			if ((partStyle = style[GemBox.Presentation.Tables.TablePartStyleType.FirstRow]).bwbi())
			{
				WritePartStyle(writer, partStyle, packageWriter, StringTable.aowo(1961412694), default(String));
			}
			if ((partStyle = style[GemBox.Presentation.Tables.TablePartStyleType.TopLeftCell]).bwbi())
			{
				WritePartStyle(writer, partStyle, packageWriter, StringTable.aowo(1961413420), default(String));
			}
			if ((partStyle = style[GemBox.Presentation.Tables.TablePartStyleType.TopRightCell]).bwbi())
			{
				WritePartStyle(writer, partStyle, packageWriter, StringTable.aowo(1961413433), default(String));
			}
		}
	}
	/// <summary>
	/// Writes either a fill or a reference for the background, never both, because the fill check
	/// comes first and the reference is inside an else.
	/// </summary>
	private static void WriteBackground(ContentWriter writer, GemBox.Presentation.Tables.TableBackground background, PackageWriterBase packageWriter) {
		if (!background.bvwg())
		{
			return;
		}
		if (background.bvvy() != default(qv))
		{
			WriteFill(writer, background.bvvy(), packageWriter);
		}
		else if (background.bvwc() != default(gax))
		{
			ValueFormatter.lkt(writer, background.bvwc(), StringTable.aowo(1961413620), StringTable.aowo(1961629142));
		}
		// When bvwa() yields a PasswordHash, the package writer handles it and the method returns,
		// so the value from bvwe() is not written in that case.
		if (background.bvwa() is PasswordHash hash)
		{
			packageWriter.adhh(writer, hash);
			return;
		}
		if (background.bvwe() != default(hoy))
		{
			ValueFormatter.lkt(writer, background.bvwe(), StringTable.aowo(1961413574), StringTable.aowo(1961629142));
		}
	}
	/// <summary>
	/// Wraps the fill in its own element and lets ValueFormatter.lka write the content, passing the
	/// package writer through for anything that needs it.
	/// </summary>
	private static void WriteFill(ContentWriter writer, qv fill, PackageWriterBase packageWriter) {
		using (var scope = writer.thj(StringTable.aowo(1961876646), StringTable.aowo(1961629142)))
		{
			ValueFormatter.lka(writer, fill, packageWriter);
		}
	}
	/// <summary>
	/// Text formatting is written before cell formatting inside the part style element, and cell
	/// formatting is attempted even when there is no text formatting.
	/// </summary>
	private static void WritePartStyle(ContentWriter writer, GemBox.Presentation.Tables.TablePartStyle partStyle, PackageWriterBase packageWriter, String elementName, String elementNamespace) {
		using (var scope = writer.thj(elementName, elementNamespace ?? StringTable.aowo(1961629142)))
		{
			if (partStyle.bwbg())
			{
				WriteTextStyle(writer, partStyle.Text);
			}
			WriteCellStyle(writer, partStyle, packageWriter);
		}
	}
	/// <summary>
	/// Returns without writing anything when bwcn() is false, so no empty text element appears.
	/// </summary>
	private static void WriteTextStyle(ContentWriter writer, GemBox.Presentation.Tables.TablePartTextStyle textStyle) {
		if (!textStyle.bwcn())
		{
			return;
		}
		using (var scope = writer.thj(StringTable.aowo(1961413374), StringTable.aowo(1961629142)))
		{
			// Each nullable flag is written as an attribute only when it has a value; true and
			// false map to two different strings and null leaves the attribute out.
			if (textStyle.bwby() != default(Boolean?))
			{
				writer.thm(StringTable.aowo(1961743776), textStyle.bwby().Value ? StringTable.aowo(1961713537) : StringTable.aowo(1961711509));
			}
			if (textStyle.bwca() != default(Boolean?))
			{
				writer.thm(StringTable.aowo(1961743768), textStyle.bwca().Value ? StringTable.aowo(1961713537) : StringTable.aowo(1961711509));
			}
			// Explicit fonts take precedence: if any of the three font values is set, the bwck()
			// reference is not written even when present.
			if (textStyle.bwcg() != default(chj?) || (textStyle.bwce() != default(chj?) || textStyle.bwcc() != default(chj?)))
			{
				WriteFonts(writer, textStyle);
			}
			else if (textStyle.bwck() != default(avg))
			{
				ValueFormatter.lku(writer, textStyle.bwck());
			}
			// Called on every path through this element, whether or not fonts or a reference were
			// written.
			ValueFormatter.lkx(writer, textStyle.bwci());
		}
	}
	/// <summary>
	/// Writes up to three font children in the order bwcc, bwce, bwcg; each is skipped when its
	/// value is null, so one to three children appear depending on which are set.
	/// </summary>
	private static void WriteFonts(ContentWriter writer, GemBox.Presentation.Tables.TablePartTextStyle textStyle) {
		using (var scope = writer.thj(StringTable.aowo(1961847276), StringTable.aowo(1961629142)))
		{
			chj? font;
			if ((font = textStyle.bwcc()) != default(chj?))
			{
				// The value is read again from the getter rather than from the local variable
				// assigned in the condition; both hold the same value here.
				using (var first = writer.thj(StringTable.aowo(1961870383), StringTable.aowo(1961629142))) ValueFormatter.lko(writer, textStyle.bwcc().Value);
			}
			if ((font = textStyle.bwce()) != default(chj?))
			{
				using (var second = writer.thj(StringTable.aowo(1961871127), StringTable.aowo(1961629142))) ValueFormatter.lko(writer, textStyle.bwce().Value);
			}
			if ((font = textStyle.bwcg()) != default(chj?))
			{
				using (var third = writer.thj(StringTable.aowo(1961871132), StringTable.aowo(1961629142))) ValueFormatter.lko(writer, textStyle.bwcg().Value);
			}
		}
	}
	/// <summary>
	/// Writes nothing when bwbj() is false; otherwise borders come first, then a fill or a
	/// reference (the fill wins if both exist), then sections when bwbe() yields a SectionList.
	/// </summary>
	private static void WriteCellStyle(ContentWriter writer, GemBox.Presentation.Tables.TablePartStyle partStyle, PackageWriterBase packageWriter) {
		if (!partStyle.bwbj())
		{
			return;
		}
		using (var scope = writer.thj(StringTable.aowo(1961413356), StringTable.aowo(1961629142)))
		{
			if (partStyle.bwbh())
			{
				WriteBorders(writer, partStyle.Borders);
			}
			if (partStyle.bwba() != default(qv))
			{
				WriteFill(writer, partStyle.bwba(), packageWriter);
			}
			else if (partStyle.bwbc() != default(gax))
			{
				ValueFormatter.lkt(writer, partStyle.bwbc(), StringTable.aowo(1961413620), StringTable.aowo(1961629142));
			}
			if (partStyle.bwbe() is SectionList sections)
			{
				packageWriter.adhh(writer, sections, StringTable.aowo(1961411649));
			}
		}
	}
	/// <summary>
	/// The eight border kinds are written in a fixed order, and WriteBorder skips any with neither
	/// a line nor a reference, so the element can end up with no children.
	/// </summary>
	private static void WriteBorders(ContentWriter writer, GemBox.Presentation.Tables.TablePartBorderStyle borders) {
		if (!borders.bwab())
		{
			return;
		}
		using (var scope = writer.thj(StringTable.aowo(1961413326), StringTable.aowo(1961629142)))
		{
			WriteBorder(writer, borders, GemBox.Presentation.Tables.TableCellBorderType.Left, StringTable.aowo(1961397939), default(String));
			WriteBorder(writer, borders, GemBox.Presentation.Tables.TableCellBorderType.Right, StringTable.aowo(1961397435), default(String));
			WriteBorder(writer, borders, GemBox.Presentation.Tables.TableCellBorderType.Top, StringTable.aowo(1961397950), default(String));
			WriteBorder(writer, borders, GemBox.Presentation.Tables.TableCellBorderType.Bottom, StringTable.aowo(1961397892), default(String));
			WriteBorder(writer, borders, GemBox.Presentation.Tables.TableCellBorderType.InsideHorizontal, StringTable.aowo(1961413338), default(String));
			WriteBorder(writer, borders, GemBox.Presentation.Tables.TableCellBorderType.InsideVertical, StringTable.aowo(1961413284), default(String));
			WriteBorder(writer, borders, GemBox.Presentation.Tables.TableCellBorderType.DiagonalDown, StringTable.aowo(1961413302), default(String));
			WriteBorder(writer, borders, GemBox.Presentation.Tables.TableCellBorderType.DiagonalUp, StringTable.aowo(1961413250), default(String));
		}
	}
	/// <summary>
	/// A border with both a line and a reference writes only the line, because the method returns
	/// right after it. The reference array is indexed by the numeric value of the border type enum.
	/// </summary>
	private static void WriteBorder(ContentWriter writer, GemBox.Presentation.Tables.TablePartBorderStyle borders, GemBox.Presentation.Tables.TableCellBorderType borderType, String elementName, String elementNamespace) {
		GemBox.DrawingML.LineFormatData line = borders.bwad(borderType);
		bqe reference = borders.bwaa()[(Int32)borderType];
		if (line == null && reference == null)
		{
			return;
		}
		using (var scope = writer.thj(elementName, elementNamespace ?? StringTable.aowo(1961629142)))
		{
			if (line != null)
			{
				ValueFormatter.lkf(writer, StringTable.aowo(1961833342), line);
				return;
			}
			if (reference != null)
			{
				ValueFormatter.lkt(writer, reference, StringTable.aowo(1961413608), StringTable.aowo(1961629142));
			}
		}
	}
	private static PackagePart CreatePart(dje_zHESZ2GE9DM547Q4VTZZSZ_ejd package) {
		// The three trailing flags are passed to the package's part factory as they stand.
		return package.caez().axct(ContentTypes.abak.uwm(), ContentTypes.abak.uwg(), true, true, false);
	}
}

#endregion
#region ThemeBase

internal abstract partial class ThemeBase : fep<ThemeBase>
{
	/// <summary>
	/// Both this override and GetTheme return the same zmc field, so replacing it with SetTheme
	/// changes what every accessor reports.
	/// </summary>
	[SpecialName]
	private protected sealed override bmu GetThemeBase() {
		return zmc;
	}
	public iqm GetTheme() {
		return zmc;
	}
	internal void SetTheme(iqm theme) {
		zmc = theme;
	}
	/// <summary>
	/// The constructor is private protected, so only derived types in the same assembly can create
	/// instances.
	/// </summary>
	private protected ThemeBase() {
	}
	/// <summary>
	/// Sealed overrides keep derived classes from redirecting the reference away from the stored
	/// theme.
	/// </summary>
	private protected sealed override axm<ThemeBase> Reference
	{
		get
		{
			return zmc;
		}
	}
}

#endregion
#region DictionaryWrapper

internal sealed partial class DictionaryWrapper : ijb<KeyValuePair<hoy, gax>>
{
	/// <summary>
	/// The owner holds the real dictionary under field zmt; this wrapper stores no entries of its
	/// own and passes null to the base.
	/// </summary>
	internal DictionaryWrapper(ActionContext owner) : base(null) {
		zmu = owner;
	}
	static DictionaryWrapper() {
		// One field definition is shared by every instance and names the owner entry that holds
		// the dictionary.
		zmt = new FieldDefinition(StringTable.aowo(1961810062), LengthLimit.Dictionary, 111, PdfVersion.PDF_1_7, Requirement.Optional, default(Requirement?));
	}
	/// <summary>
	/// The owner lookup runs only while zmv.qta() reports nothing cached; the result, including a
	/// null one, is cached in zmv and returned through qtb(). On that first lookup the reserved key
	/// is removed from the loaded dictionary inside a byoy() scope.
	/// </summary>
	private ActionContext GetDictionary() {
		if (!zmv.qta())
		{
			ActionContext dictionary = (ActionContext)zmu.akwr(zmt);
			if (dictionary != default(ActionContext) && dictionary.ContainsKey(ActionContext.akvh.brdr()))
			{
				using (var unlock = dictionary.byoy())
				{
					dictionary.Remove(ActionContext.akvh.brdr());
				}
			}
			zmv = (afp<ActionContext>)dictionary;
		}
		return zmv.qtb();
	}
	/// <summary>
	/// Creates a dictionary with akvt(1) only when none exists, caches it and stores it in the
	/// owner before returning it, so later reads find the same instance.
	/// </summary>
	private ActionContext GetOrCreateDictionary() {
		ActionContext dictionary = GetDictionary();
		if (dictionary == default(ActionContext))
		{
			dictionary = ActionContext.akvt(1);
			zmv = (afp<ActionContext>)dictionary;
			zmu.akws(zmt, eto.aujc((epx)dictionary));
		}
		return dictionary;
	}
	/// <summary>
	/// Clears the cache and removes the field from the owner, so the next read looks up again and
	/// finds nothing; this keeps empty dictionaries out of the owner.
	/// </summary>
	private void ClearDictionary() {
		zmv = default(afp<ActionContext>);
		zmu.Remove(zmt.brdr());
	}
	[SpecialName]
	internal override ActionContext GetSourceDictionary() {
		return GetDictionary();
	}
	internal override Registry Source
	{
		get
		{
			return GetDictionary();
		}
	}
	/// <summary>
	/// These members of the base contract are not supported by this wrapper and throw on every
	/// call.
	/// </summary>
	[SpecialName]
	internal override eu __nf5efeef288b690d331bdf639() {
		throw new NotSupportedException();
	}
	[SpecialName]
	internal override ehc __n2c2938aa86a190f399b2e313() {
		throw new NotSupportedException();
	}
	[SpecialName]
	internal override dq __n6b4650116cca6fd587f5f05c() {
		throw new NotSupportedException();
	}
	/// <summary>
	/// A missing dictionary counts as writable and, below, as unsynchronized with a count of zero
	/// and a null sync root.
	/// </summary>
	[SpecialName]
	internal override Boolean GetIsReadOnly() {
		return GetDictionary()?.IsReadOnly ?? false;
	}
	[SpecialName]
	private protected override Boolean __n4becafbd2adcf2351d640485() {
		return GetDictionary()?.IsReadOnly ?? false;
	}
	[SpecialName]
	private protected override Boolean GetIsSynchronized() {
		return ((ICollection)GetDictionary())?.IsSynchronized ?? false;
	}
	[SpecialName]
	private protected override Object GetSyncRoot() {
		return ((ICollection)GetDictionary())?.SyncRoot;
	}
	[SpecialName]
	private protected override Int32 GetFlagCount() {
		return GetDictionary()?.byop() ?? 0;
	}
	[SpecialName]
	private protected override Int32 GetCount() {
		return GetEntryCount();
	}
	private Int32 GetEntryCount() {
		return GetDictionary()?.Count ?? 0;
	}
	/// <summary>
	/// The reserved key is rejected, matching the key removed in GetDictionary; Add on the
	/// dictionary decides what happens with a key that is already there.
	/// </summary>
	public void AddEntry(hoy key, gax value) {
		if (ActionContext.akvh.brdr().Equals(key))
		{
			throw new ArgumentException(StringTable.aowo(1961567012));
		}
		GetOrCreateDictionary().Add(key, value.bbio());
	}
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public gax this[hoy key]
	{
		// Returns the default value when either the dictionary or the key is missing, so a lookup
		// does not throw for an absent key.
		get
		{
			ActionContext dictionary = GetDictionary();
			epx stored;
			if (dictionary == default(ActionContext) || !dictionary.TryGetValue(key, out stored))
			{
				return default(gax);
			}
			return gax.bbin(stored);
		}
		set
		{
			if (ActionContext.akvh.brdr().Equals(key))
			{
				throw new ArgumentException(StringTable.aowo(1961567012));
			}
			// The setter creates the dictionary on demand and overwrites any existing value for
			// the key, unlike AddEntry which calls Add.
			GetOrCreateDictionary()[key] = value.bbio();
		}
	}
	public Boolean TryGetEntry(hoy key, out gax value) {
		ActionContext dictionary = GetDictionary();
		epx stored;
		if (dictionary != default(ActionContext) && dictionary.TryGetValue(key, out stored))
		{
			value = gax.bbin(stored);
			return true;
		}
		value = default(gax);
		return false;
	}
	public Boolean ContainsKey2(hoy key) {
		return GetDictionary()?.ContainsKey(key) ?? false;
	}
	/// <summary>
	/// After a successful removal an empty dictionary is cleared from the owner; removing from an
	/// absent dictionary returns false.
	/// </summary>
	public Boolean RemoveEntry(hoy key) {
		ActionContext dictionary = GetDictionary();
		if (dictionary != default(ActionContext) && dictionary.Remove(key))
		{
			if (dictionary.Count == 0)
			{
				ClearDictionary();
			}
			return true;
		}
		return false;
	}
	private protected override KeyValuePair<hoy, gax> ConvertFromEntry(epx entry) {
		throw new NotSupportedException();
	}
	private protected override epx ConvertToEntry(KeyValuePair<hoy, gax> pair) {
		throw new NotSupportedException();
	}
	/// <summary>
	/// Positions come from the dictionary's enumeration order, so reaching an index walks the
	/// entries one by one: index 2 reads three entries before returning. Indexes outside 0 to count
	/// - 1 throw with that range in the message.
	/// </summary>
	private protected override KeyValuePair<hoy, gax> GetEntryAt(Int32 index) {
		if (index < 0 || index >= GetEntryCount())
		{
			throw new ArgumentOutOfRangeException(StringTable.aowo(1961566923), (Object)index, ars.tll((Object)0, (Object)(GetEntryCount() - 1)));
		}
		Int32 position = 0;
		var enumerator = GetDictionary().akwp();
		while (enumerator.MoveNext())
		{
			if (position == index)
			{
				gsq entry = enumerator.Current;
				return new KeyValuePair<hoy, gax>(entry.bfmj(), gax.bbin(entry.bfmk()));
			}
			position++;
		}
		return default(KeyValuePair<hoy, gax>);
	}
	/// <summary>
	/// Replacing by position is unsupported because entries are addressed by key.
	/// </summary>
	private protected override void SetEntryAt(Int32 index, KeyValuePair<hoy, gax> pair) {
		throw new NotSupportedException(StringTable.aowo(1961596677));
	}
	private protected override void AddEntryCore(KeyValuePair<hoy, gax> pair) {
		GetOrCreateDictionary().Add(pair.Key, pair.Value.bbio());
	}
	/// <summary>
	/// Insertion is allowed only at the end (index equal to the count), where it behaves as an add;
	/// any other index throws.
	/// </summary>
	private protected override void InsertEntry(Int32 index, KeyValuePair<hoy, gax> pair) {
		if (index != GetEntryCount())
		{
			throw new NotSupportedException(StringTable.aowo(1961596677));
		}
		AddEntryCore(pair);
	}
	/// <summary>
	/// Looks up the key at the index first, so an out-of-range index throws before anything is
	/// removed.
	/// </summary>
	private protected override void RemoveEntryAt(Int32 index) {
		KeyValuePair<hoy, gax> pair = GetEntryAt(index);
		ActionContext dictionary = GetDictionary();
		dictionary.Remove(pair.Key);
		if (dictionary.Count == 0)
		{
			ClearDictionary();
		}
	}
	/// <summary>
	/// Removes only when the stored value, after conversion with gax.bbin, equals the given value;
	/// a matching key with a different value is left in place.
	/// </summary>
	private protected override Boolean RemoveEntryPair(KeyValuePair<hoy, gax> pair) {
		ActionContext dictionary = GetDictionary();
		epx stored;
		if (dictionary != default(ActionContext) && dictionary.TryGetValue(pair.Key, out stored) && gax.bbin(stored) == pair.Value)
		{
			dictionary.Remove(pair.Key);
			if (dictionary.Count == 0)
			{
				ClearDictionary();
			}
			return true;
		}
		return false;
	}
	private protected override void ClearEntries() {
		ClearDictionary();
	}
	/// <summary>
	/// Returns the enumeration position of the first entry whose key and converted value both
	/// match, or -1 when none does or the dictionary is empty.
	/// </summary>
	private protected override Int32 __ncde4db19b73ac4e0483d514e(KeyValuePair<hoy, gax> pair) {
		if (GetEntryCount() == 0)
		{
			return -1;
		}
		Int32 position = 0;
		var enumerator = GetDictionary().akwp();
		while (enumerator.MoveNext())
		{
			gsq entry = enumerator.Current;
			if (entry.bfmj().Equals(pair.Key) && gax.bbin(entry.bfmk()) == pair.Value)
			{
				return position;
			}
			position++;
		}
		return -1;
	}
	private protected override Boolean __ne93b82f539feed6d8fbfe6c6(KeyValuePair<hoy, gax> pair) {
		return __ncde4db19b73ac4e0483d514e(pair) >= 0;
	}
	/// <summary>
	/// epe.asyv receives the array, start index and entry count before any element is copied;
	/// entries are then written in enumeration order starting at arrayIndex.
	/// </summary>
	private protected override void __n2b4eeffbe6316aea2f15a02e(KeyValuePair<hoy, gax>[] array, Int32 arrayIndex) {
		epe.asyv(array, arrayIndex, GetEntryCount());
		using (var enumerator = GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<hoy, gax> pair = enumerator.Current;
				array[arrayIndex++] = pair;
			}
		}
	}
	public DictionaryWrapper.EntryEnumerator GetEnumerator() {
		return new DictionaryWrapper.EntryEnumerator(GetDictionary());
	}
	private protected override IEnumerator<KeyValuePair<hoy, gax>> __n268a94cecaabecd52e8c120a() {
		return (IEnumerator<KeyValuePair<hoy, gax>>)GetEnumerator();
	}
	public partial struct EntryEnumerator : IEnumerator<KeyValuePair<hoy, gax>>
	{
		/// <summary>
		/// A null dictionary is replaced by ActionContext.akvg so the enumerator never holds null.
		/// </summary>
		internal EntryEnumerator(ActionContext dictionary) {
			znh = (dictionary ?? ActionContext.akvg).akwp();
		}
		/// <summary>
		/// Each read converts the stored value with gax.bbin, so Current builds a new pair on every
		/// access.
		/// </summary>
		public KeyValuePair<hoy, gax> Current
		{
			get
			{
				gsq entry = znh.Current;
				return new KeyValuePair<hoy, gax>(entry.bfmj(), gax.bbin(entry.bfmk()));
			}
		}
		public Boolean MoveNext() {
			return znh.MoveNext();
		}
		public void Dispose() {
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		Object System.Collections.IEnumerator.Current
		{
			get
			{
				return (Object)Current;
			}
		}
		void System.Collections.IEnumerator.Reset() {
			((IEnumerator)znh).Reset();
		}
	}
}

#endregion
#region Float4Decoder

internal sealed partial class Float4Decoder<T0> : DecoderBase<T0> where T0 : unmanaged, IConstraint<T0>
{
	/// <summary>
	/// The flag is kept in zsd and chooses whether each 4-byte component is byte-reversed before
	/// conversion.
	/// </summary>
	public Float4Decoder(Boolean bigEndian) {
		zsd = bigEndian;
	}
	/// <summary>
	/// Reads four consecutive floats per pixel, 16 bytes, and passes them unchanged as x, y, z and
	/// w of the color. A row of width 2 consumes 32 bytes, and the offset carries over into the
	/// next row.
	/// </summary>
	public override void DecodeRows(ReadOnlySpan<Byte> data, PixelMatrix<T0> pixels, Int32 left, Int32 top, Int32 width, Int32 height) {
		Int32 offset;
		Byte[] buffer;
		Int32 row;
		Int32 column;
		Int32 index;
		T0 pixel;
		pixel = default(T0);
		pixel.__n280dd1139ead0a42482f5c51(ayu.vxl());
		offset = 0;
		buffer = new Byte[4];
		for (row = top; row < top + height; row++)
		{
			ReadOnlySpan<Byte> bytes;
			Single x1;
			Single y1;
			Single z1;
			Single w1;
			Single x2;
			Single y2;
			Single z2;
			Single w2;
			Span<T0> rowPixels = pixels.bnpg(row).Slice(left, width);
			if (zsd)
			{
				for (column = 0; column < rowPixels.Length; column++)
				{
					bytes = data.Slice(offset, 4);
					bytes.CopyTo((Span<Byte>)buffer);
					// Each of the four components is reversed separately, so a big-endian sample
					// is converted component by component rather than as one 16-byte block.
					Array.Reverse(buffer);
					x1 = BitConverter.ToSingle(buffer, 0);
					offset += 4;
					bytes = data.Slice(offset, 4);
					bytes.CopyTo((Span<Byte>)buffer);
					Array.Reverse(buffer);
					y1 = BitConverter.ToSingle(buffer, 0);
					offset += 4;
					bytes = data.Slice(offset, 4);
					bytes.CopyTo((Span<Byte>)buffer);
					Array.Reverse(buffer);
					z1 = BitConverter.ToSingle(buffer, 0);
					offset += 4;
					bytes = data.Slice(offset, 4);
					bytes.CopyTo((Span<Byte>)buffer);
					Array.Reverse(buffer);
					w1 = BitConverter.ToSingle(buffer, 0);
					offset += 4;
					Vector4 color = new Vector4(x1, y1, z1, w1);
					pixel.__n280dd1139ead0a42482f5c51(color);
					rowPixels[column] = pixel;
				}
			}
			else
			{
				for (index = 0; index < rowPixels.Length; index++)
				{
					bytes = data.Slice(offset, 4);
					bytes.CopyTo((Span<Byte>)buffer);
					x2 = BitConverter.ToSingle(buffer, 0);
					offset += 4;
					bytes = data.Slice(offset, 4);
					bytes.CopyTo((Span<Byte>)buffer);
					y2 = BitConverter.ToSingle(buffer, 0);
					offset += 4;
					bytes = data.Slice(offset, 4);
					bytes.CopyTo((Span<Byte>)buffer);
					z2 = BitConverter.ToSingle(buffer, 0);
					offset += 4;
					bytes = data.Slice(offset, 4);
					bytes.CopyTo((Span<Byte>)buffer);
					w2 = BitConverter.ToSingle(buffer, 0);
					offset += 4;
					Vector4 value = new Vector4(x2, y2, z2, w2);
					pixel.__n280dd1139ead0a42482f5c51(value);
					rowPixels[index] = pixel;
				}
			}
		}
	}
}

#endregion
#region TileDecoder

internal sealed partial class TileDecoder<T0> : DecoderBase<T0> where T0 : unmanaged, IConstraint<T0>
{
	/// <summary>
	/// Keeps the read options, a blx built from the two tables, and the subsampling array, which
	/// may be null.
	/// </summary>
	public TileDecoder(ReadOptions options, edq[] firstTable, edq[] secondTable, UInt16[] subsampling) {
		zse = options;
		zsf = new blx(firstTable, secondTable);
		zsg = subsampling;
	}
	/// <summary>
	/// Each pixel takes three bytes passed in order to zsf.yzs and stored through T0. When
	/// subsampling is set, ayu.vyc(width, zsg[0]) extra pixels of three bytes each are skipped
	/// after every row; with null subsampling rows are packed tightly.
	/// </summary>
	private void ConvertRows(PixelMatrix<T0> pixels, Int32 left, Int32 top, Int32 width, Int32 height, ReadOnlySpan<Byte> data) {
		Int32 offset;
		Int32 row;
		Int32 column;
		Int32 padding;
		ail color;
		T0 pixel;
		pixel = default(T0);
		offset = 0;
		padding = 0;
		if (zsg != null)
		{
			padding = ayu.vyc(width, zsg[0]);
		}
		for (row = top; row < top + height; row++)
		{
			Span<T0> rowPixels = pixels.bnpg(row).Slice(left, width);
			for (column = 0; column < rowPixels.Length; column++)
			{
				color = zsf.yzs(data[offset], data[offset + 1], data[offset + 2]);
				pixel.__n985a762e170c5ae29cded152(color);
				rowPixels[column] = pixel;
				offset += 3;
			}
			offset += padding * 3;
		}
	}
	/// <summary>
	/// Each source block holds tileWidth × tileHeight sample bytes followed by two shared bytes,
	/// and every pixel of the tile is written as three bytes: its own sample, then the first shared
	/// byte, then the second.
	/// </summary>
	private static void ExpandTiles(Int32 width, Int32 height, Int32 tileWidth, Int32 tileHeight, ReadOnlySpan<Byte> source, Span<Byte> destination) {
		// Width and height are widened by what ayu.vyc returns against the tile size; the widened
		// width is the destination row stride and both widened sizes set the tile counts.
		width += ayu.vyc(width, tileWidth);
		height += ayu.vyc(height, tileHeight);
		Int32 tileRow;
		Int32 tileColumn;
		Int32 y;
		Int32 x;
		Int32 tileSize;
		Int32 target;
		Int32 tilesAcross = width / tileWidth;
		Int32 tilesDown = height / tileHeight;
		tileSize = tileWidth * tileHeight;
		// Example: 2×2 tiles give tileSize 4 and blockSize 6, so tile 1 starts at source byte 6
		// with shared bytes at 10 and 11.
		Int32 blockSize = tileSize + 2;
		for (tileRow = tilesDown - 1; tileRow >= 0; tileRow--)
		{
			for (tileColumn = tilesAcross - 1; tileColumn >= 0; tileColumn--)
			{
				Int32 tileIndex = tileRow * tilesAcross + tileColumn;
				Byte secondChroma;
				Byte firstChroma;
				ReadOnlySpan<Byte> block = source.Slice(tileIndex * blockSize, blockSize);
				secondChroma = block[tileSize + 1];
				firstChroma = block[tileSize];
				for (y = tileHeight - 1; y >= 0; y--)
				{
					for (x = tileWidth - 1; x >= 0; x--)
					{
						// Example with widened width 4 and 2×2 tiles: tileRow 0, tileColumn 1, y
						// 0, x 1 gives 3 × (0 + 2 + 1) = 9.
						target = 3 * ((tileRow * tileHeight + y) * width + tileColumn * tileWidth + x);
						destination[target + 2] = secondChroma;
						destination[target + 1] = firstChroma;
						destination[target] = block[y * tileWidth + x];
					}
				}
			}
		}
	}
}

#endregion
#region Nibble4Decoder

/// <summary>
/// Unpacks two 4-bit inverted gray samples per byte, high nibble first, and scales each to 8 bits
/// by multiplying by 17.
/// </summary>
internal sealed class Nibble4Decoder<T0> : DecoderBase<T0> where T0 : unmanaged, IConstraint<T0>
{
	public Nibble4Decoder() {
	}
	public override void DecodeRows(ReadOnlySpan<Byte> data, PixelMatrix<T0> pixels, Int32 left, Int32 top, Int32 width, Int32 height) {
		Int32 row;
		Int32 column;
		Int32 offset;
		T0 pixel;
		pixel = default(T0);
		offset = 0;
		ColorBuffer color;
		Byte packed;
		// With odd width the last pixel of each row gets its own byte, of which only the high
		// nibble is used, so rows of odd width 5 use three bytes.
		Boolean hasOddWidth = (width & 1) == 1;
		color = default(ColorBuffer);
		for (row = top; row < top + height; row++)
		{
			column = left;
			// The loop writes two pixels per pass while at least two columns remain; for width 5
			// it writes columns left to left + 3 and stops at left + 4.
			while (column < left + width - 1)
			{
				packed = data[offset++];
				// The nibble is inverted before scaling, so 0 becomes 255 and 15 becomes 0; 15 ×
				// 17 = 255 covers the full byte range.
				Byte high = (Byte)((15 - ((packed & 240) >> 4)) * 17);
				color.__n7894066e34a91df7fe362984(high);
				pixel.__n381b31fb667981b50a902576(color);
				pixels[column++, row] = pixel;
				Byte low = (Byte)((15 - (packed & 15)) * 17);
				color.__n7894066e34a91df7fe362984(low);
				pixel.__n381b31fb667981b50a902576(color);
				pixels[column++, row] = pixel;
			}
			if (hasOddWidth)
			{
				Byte last = data[offset++];
				Byte lastValue = (Byte)((15 - ((last & 240) >> 4)) * 17);
				color.__n7894066e34a91df7fe362984(lastValue);
				pixel.__n381b31fb667981b50a902576(color);
				pixels[left + width - 1, row] = pixel;
			}
		}
	}
}

#endregion
#region FieldValueSource

internal sealed partial class FieldValueSource : TextProviderBase
{
	/// <summary>
	/// The source name is set only here; the number and name start at their defaults until set.
	/// </summary>
	internal FieldValueSource(String sourceName) {
		zvv = sourceName;
	}
	public Int32 GetNumber() {
		return zvt;
	}
	public void SetNumber(Int32 number) {
		zvt = number;
	}
	public String GetName() {
		return zvu;
	}
	public void SetName(String name) {
		zvu = name;
	}
	public String GetSourceName() {
		return zvv;
	}
	/// <summary>
	/// Supplies the stored number through the ref parameter and returns the stored name; the other
	/// arguments are not used.
	/// </summary>
	protected override String __n447c43d6147dffedec185263(Boolean option, djo document, cgu target, ref mz formatting, ref String first, ref String second, ref Int32 number) {
		number = GetNumber();
		return GetName();
	}
}

#endregion
#region CaretAnnotation

internal sealed partial class CaretAnnotation : gtu
{
	/// <summary>
	/// Defines the two fields this annotation reads and writes, and registers a factory so
	/// instances can be built from existing dictionaries.
	/// </summary>
	static CaretAnnotation() {
		zwu = new FieldDefinition(StringTable.aowo(1961382461), LengthLimit.Array, 412, PdfVersion.PDF_1_5, Requirement.Optional, default(Requirement?));
		zwv = new FieldDefinition(StringTable.aowo(1961382410), LengthLimit.Name, 412, PdfVersion.PDF_1_0, Requirement.Optional, default(Requirement?));
		Registry.ahnl(TypeFactory.bmxe<CaretAnnotation>(dictionary => new CaretAnnotation(dictionary)));
	}
	/// <summary>
	/// Every instance starts with the Caret icon, including ones built by the registered factory.
	/// </summary>
	private CaretAnnotation(ActionContext dictionary) : base(dictionary) {
		zwx = tf.Caret;
	}
	/// <summary>
	/// Builds a new dictionary and then copies settings from the source, so the result shares no
	/// dictionary with it.
	/// </summary>
	internal static CaretAnnotation CreateFrom(gg source) {
		CaretAnnotation annotation = new CaretAnnotation(ActionContext.akvt());
		annotation.InitializeFrom(source);
		return annotation;
	}
	private protected override void InitializeFrom(gg source) {
		adlq(tf.Caret);
		adlv(source);
	}
	[SpecialName]
	public override tf GetIcon() {
		return zwx;
	}
	/// <summary>
	/// The popup is created on first request and cached, so later calls return the same object.
	/// </summary>
	public frs GetPopup() {
		return zww ?? (zww = new frs(this));
	}
	[SpecialName]
	private protected override buc __n1d851cafcd8be9ef9c69618c() {
		return GetPopup();
	}
	public String GetText() {
		return __nf754e58666b08589704bce75();
	}
	public void SetText(String text) {
		__n4528f1090f7c58543df3e828(text);
	}
	public gby GetReplaceMode() {
		return bfud();
	}
	/// <summary>
	/// Sets the mode first, then gives the popup one of two fixed colors: one for CaretReplace and
	/// the other for every other mode.
	/// </summary>
	public void SetReplaceMode(gby mode) {
		bfue(mode);
		GetPopup().ayzi(mode == gby.CaretReplace ? ent.aspb(0.972549, 0.392151, 0.392151) : ent.aspb(0.752945, 0.215683, 0.768631));
	}
	/// <summary>
	/// Accepts modes from Check through CaretReplace inclusive, by the numeric order of the enum.
	/// </summary>
	private protected override Boolean IsReplaceModeValid(gby mode) {
		return mode >= gby.Check && !(mode > gby.CaretReplace);
	}
	public void SetTextChunks(bku chunks) {
		bfuf(zwu, chunks, false);
	}
	internal override ccv CloneFrom(gg source) {
		return CreateFrom(source);
	}
	/// <summary>
	/// Base state is copied first, then text and text chunks; the cast throws if the other object
	/// is not a CaretAnnotation.
	/// </summary>
	internal override void __ncaf6871856fb0d02e2b1ec52(ccv other) {
		base.__ncaf6871856fb0d02e2b1ec52(other);
		CopyCaretFrom((CaretAnnotation)other);
	}
	private void CopyCaretFrom(CaretAnnotation other) {
		SetText(other.GetText());
		SetTextChunks(other.zxe());
	}
}

#endregion
