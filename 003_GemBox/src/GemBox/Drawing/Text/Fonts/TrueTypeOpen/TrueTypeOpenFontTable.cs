namespace GemBox.Drawing.Text.Fonts.TrueTypeOpen;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using GemBox.Drawing.Text.Fonts.TrueTypeOpen.IO;
using GemBox.Drawing.Text.Fonts.TrueTypeOpen.Tables;

/// <summary>
/// Represents a base class for TrueType/OpenType font table, which stores glyph data or font metadata.
/// </summary>
internal abstract class TrueTypeOpenFontTable : IComparable<uint>
{
	#region Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ITrueTypeOpenFontTableParent? parent;

	#endregion

	#region Constructors

	protected TrueTypeOpenFontTable()
	{
	}

	#endregion

	#region Properties

	/// <summary>
	/// Gets the 4-char tag that identifies the table type.
	/// </summary>
	public abstract uint TableTag { get; }

	#endregion

	#region Methods

	internal abstract void Read(TrueTypeOpenReader reader, uint length);

	internal abstract uint Write(TrueTypeOpenWriter writer, out uint? checkSum);

	/// <summary>
	/// Subsets this table to containing only the given glyphs and stores result to <paramref name="table"/>.
	/// </summary>
	/// <param name="table">The font table where the result is saved.</param>
	internal abstract void Subset(TrueTypeOpenFontTable table, ICollection<ushort> glyphs);

	/// <summary>
	/// Tags missing from the factory map, including unknown ones, become NotSupportedTable so a
	/// font with unrecognised tables can still be loaded.
	/// </summary>
	internal static TrueTypeOpenFontTable Create(uint tableTag) => factory.TryGetValue((KnownTableTag)tableTag, out var factoryMethod)
		? factoryMethod()
		: new NotSupportedTable(tableTag);

	/// <summary>
	/// Gets the collection of table tags on which this table depends.
	/// </summary>
	public virtual IEnumerable<uint> Dependencies => null!;

	public virtual bool IsValid => true;

	protected virtual bool IsShareable => false;

	public TrueTypeOpenFont? Font => this.parent?.Font;

	public IEnumerable<TrueTypeOpenFont> Fonts => this.parent == null
		? Empty<TrueTypeOpenFont>.Array
		: this.parent.Fonts;

	internal virtual uint MaxReadLength => uint.MaxValue;

	/// <summary>
	/// By default a subset is a fresh, empty table of the same tag, which Subset then fills.
	/// </summary>
	internal virtual TrueTypeOpenFontTable CreateSubset(ICollection<ushort> glyphs) => Create(this.TableTag);

	/// <summary>
	/// The first owning font is stored directly as the parent; a second font turns it into a shared
	/// parent through Add, so a lone font acts as its own one-item parent.
	/// </summary>
	internal void OnAddingToFont(TrueTypeOpenFont font) =>
		this.parent = this.parent == null ? font : this.parent.Add(font);

	/// <summary>
	/// Throws if the table was never added to a font; a shared parent may collapse back to the
	/// single remaining font.
	/// </summary>
	internal void OnRemovedFromFont(TrueTypeOpenFont font) => this.parent = this.parent!.Remove(font);

	protected TrueTypeOpenFontTable MemberwiseClone()
	{
		var clone = (TrueTypeOpenFontTable)base.MemberwiseClone();
		// A clone starts with no owning fonts, so adding it to a font does not register that font
		// as a sharer of the source table.
		clone.parent = null;

		return clone;
	}

	#endregion

	#region Object Overrides

	/// <summary>
	/// Returns a <see cref="string"/> that represents a current <see cref="TrueTypeOpenFontTable"/> object.
	/// </summary>
	/// <returns>A <see cref="string"/> that represents a current <see cref="TrueTypeOpenFontTable"/> object.</returns>
	public sealed override string ToString() => $"'{TrueTypeOpenConvert.ToTagString(this.TableTag)}'";

	#endregion

	#region IComparable<uint> Interface

	/// <summary>
	/// Compares the current <see cref="TrueTypeOpenFontTable"/> object to a table tag.
	/// </summary>
	/// <param name="other">A table tag to compare with the current instance.</param>
	/// <returns>A signed number indicating the relative values of this instance and <paramref name="other"/>.</returns>
	public int CompareTo(uint other)
	{
		// Explicit comparisons rather than subtraction, because the difference of two uint tags
		// can overflow int.
		if (this.TableTag < other)
			return -1;
		if (this.TableTag > other)
			return +1;
		return 0;
	}

	#endregion

	#region Fields

	/// <summary>
	/// Keys are cast from raw tags in Create, so a tag read from a file only matches if its value
	/// equals a KnownTableTag member.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly IDictionary<KnownTableTag, Func<TrueTypeOpenFontTable>> factory =
		new Dictionary<KnownTableTag, Func<TrueTypeOpenFontTable>>()
		{
			{ KnownTableTag.cmap, cmapTable.Create },
			{ KnownTableTag.head, headTable.Create },
			{ KnownTableTag.hhea, hheaTable.Create },
			{ KnownTableTag.hmtx, hmtxTable.Create },
			{ KnownTableTag.maxp, maxpTable.Create },
			{ KnownTableTag.name, nameTable.Create },
			{ KnownTableTag.OS2, OS2Table.Create },
			{ KnownTableTag.post, postTable.Create },
			{ KnownTableTag.cvt, cvtTable.Create },
			{ KnownTableTag.fpgm, fpgmTable.Create },
			{ KnownTableTag.glyf, glyfTable.Create },
			{ KnownTableTag.loca, locaTable.Create },
			{ KnownTableTag.prep, prepTable.Create },
			{ KnownTableTag.CFF, CFFTable.Create },
			{ KnownTableTag.bhed, bhedTable.Create },
			{ KnownTableTag.vhea, vheaTable.Create },
			{ KnownTableTag.vmtx, vmtxTable.Create },
		};

	#endregion
}
