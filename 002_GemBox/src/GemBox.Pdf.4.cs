/*
 * Holds several internal helpers. A grid of tile sizes is parsed from an argument string and keeps
 * running maximums. A manifest writer emits XML whose signature value is computed over a separate
 * serialization of the same signed-info block. A text drawer feeds glyph runs into a path builder.
 * A CMap falls back to its parent, and a font-name wrapper reads and builds six-letter subset
 * prefixes. An abstract glyph entry turns font metrics into underline, strikeout and overline
 * geometry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using GemBox.Pdf;
using GemBox.Pdf.Objects;

/// <summary>
/// Stores an int[2] size, {width, height}, at four levels: a default (the tag), per row, per column
/// and per cell. It tracks the largest width and height ever stored through any of the overridden
/// setters.
/// </summary>
internal sealed class TileSizeTable : RotatableGrid
{
	/// <summary>
	/// Running maximum across every stored size. It starts at 0 and only grows, because no code
	/// path lowers it.
	/// </summary>
	private int maxWidth;

	private int maxHeight;

	/// <summary>
	/// Builds an empty table. Both maximums stay 0 until a setter stores a size.
	/// </summary>
	public TileSizeTable(int rowCount, int columnCount, byte kind)
		: base(rowCount, columnCount, kind)
	{
	}

	/// <summary>
	/// Reads tokens from one argument value. A token starting with 'c' selects columns and one
	/// starting with 't' selects rows, both through ParseRanges. A token starting with a digit
	/// begins a width/height pair, which is applied to whatever the current selection is. Any other
	/// leading character throws ArgumentException with the token appended.
	/// </summary>
	public TileSizeTable(int rowCount, int columnCount, byte kind, Arguments arguments)
		: base(rowCount, columnCount, kind)
	{
		bool isFirst = true;
		Parsing.TokenReader reader = new Parsing.TokenReader(arguments.FindValue(ResourceStrings.ResolveString(1898355202)));
		// Selection state uses the same codes that GetTileWidth and GetTileHeight switch on: 0
		// means default, 1 means columns only, 2 means rows only and 3 means rows and columns.
		// Selections persist across later pairs until another 'c' or 't' token replaces them.
		byte scope = 0;
		bool[] rowFlags = null;
		bool[] columnFlags = null;
		string text = null;
		while (reader.zlq())
		{
			text = reader.zlo();
			char first = text[0];
			if (first == 'c')
			{
				// A 'c' token after a row selection gives 3. In every other state it gives 1, even
				// from 3, where the old row flags are kept but ignored.
				columnFlags = RotatableGrid.ParseRanges(text, bjie);
				if (scope == 2)
				{
					scope = 3;
				}
				else
				{
					scope = 1;
				}
				continue;
			}
			if (first == 't')
			{
				// Mirrors the column case: 't' after a column selection gives 3, otherwise 2.
				rowFlags = RotatableGrid.ParseRanges(text, bjid);
				if (scope == 1)
				{
					scope = 3;
				}
				else
				{
					scope = 2;
				}
				continue;
			}
			if (!char.IsDigit(text[0]))
			{
				throw new ArgumentException(ResourceStrings.ResolveString(1898368694) + text);
			}
			// Each value must be within Limit1024, at least Mode4, and a power of two. For
			// example, 48 has FloorLog2 5, and 1<<5 is 32, not 48, so 48 is rejected, while 64
			// passes.
			int[] size = new int[2];
			try
			{
				size[0] = int.Parse(text);
				if (size[0] > FlagSet.Limit1024)
				{
					throw new ArgumentException(ResourceStrings.ResolveString(1898355248) + FlagSet.Limit1024.ToString());
				}
				if (size[0] < FlagSet.Mode4)
				{
					throw new ArgumentException(ResourceStrings.ResolveString(1898355304) + FlagSet.Mode4.ToString());
				}
				if (size[0] != 1 << IntegerMath.FloorLog2(size[0]))
				{
					throw new ArgumentException(ResourceStrings.ResolveString(1898355365));
				}
			}
			catch (FormatException)
			{
				throw new ArgumentException(ResourceStrings.ResolveString(1898355426));
			}
			// The height is the token right after the width. An ArgumentOutOfRangeException from
			// the reader here is converted to ArgumentException.
			try
			{
				text = reader.zlo();
			}
			catch (ArgumentOutOfRangeException)
			{
				throw new ArgumentException(ResourceStrings.ResolveString(1898355551));
			}
			try
			{
				size[1] = int.Parse(text);
				if (size[1] > FlagSet.Limit1024)
				{
					throw new ArgumentException(ResourceStrings.ResolveString(1898355608) + FlagSet.Limit1024.ToString());
				}
				if (size[1] < FlagSet.Mode4)
				{
					throw new ArgumentException(ResourceStrings.ResolveString(1898355665) + FlagSet.Mode4.ToString());
				}
				if (size[1] != 1 << IntegerMath.FloorLog2(size[1]))
				{
					throw new ArgumentException(ResourceStrings.ResolveString(1898354703));
				}
				// The area check is made only after both sides pass their own checks.
				if (size[0] * size[1] > FlagSet.Limit4096)
				{
					throw new ArgumentException(ResourceStrings.ResolveString(1898354757) + FlagSet.Limit4096.ToString());
				}
			}
			catch (FormatException)
			{
				throw new ArgumentException(ResourceStrings.ResolveString(1898354856));
			}
			// The constructor updates the maximums directly, and the setters called below also run
			// UpdateMax, so both paths agree.
			if (size[0] > maxWidth)
			{
				maxWidth = size[0];
			}
			if (size[1] > maxHeight)
			{
				maxHeight = size[1];
			}
			// The first pair parsed always becomes the default as well, whatever the selection, so
			// any table built from at least one pair has a tag to fall back on.
			if (isFirst)
			{
				SetTag(size);
				isFirst = false;
			}
			// A single size array is shared by every row, column or cell it is assigned to in this
			// pass.
			switch (scope)
			{
			case 0:
				SetTag(size);
				break;
			case 2:
			{
				// Only rows whose flag is set receive the size. Indices run from last to first.
				for (int row = rowFlags.Length - 1; row >= 0; row--)
				{
					if (rowFlags[row])
					{
						SetRowValue(row, size);
					}
				}
				break;
			}
			case 1:
			{
				for (int column = columnFlags.Length - 1; column >= 0; column--)
				{
					if (columnFlags[column])
					{
						__n012a263483a87eec3dd8ebea(column, size);
					}
				}
				break;
			}
			// Also reached for scope 3: only cells whose row flag and column flag are both set are
			// written.
			default:
			{
				for (int row = rowFlags.Length - 1; row >= 0; row--)
				{
					for (int column = columnFlags.Length - 1; column >= 0; column--)
					{
						if (rowFlags[row] && columnFlags[column])
						{
							__ndaf10b7ab78cff2bb5b21691(row, column, size);
						}
					}
				}
				break;
			}
			}
		}
	}

	public int GetMaxWidth()
	{
		return maxWidth;
	}

	public int GetMaxHeight()
	{
		return maxHeight;
	}

	/// <summary>
	/// Looks up the size at the level given by scope (0 to 3, as in the constructor) and returns
	/// element 0. Any other scope leaves the array null, so indexing it throws
	/// NullReferenceException.
	/// </summary>
	public int GetTileWidth(byte scope, int row, int column)
	{
		int[] size = null;
		switch (scope)
		{
		case 0:
			size = (int[])GetTag();
			break;
		case 1:
			size = (int[])GetColumnValue(column);
			break;
		case 2:
			size = (int[])__n60cbcc26f66bcab07bd2852e(row);
			break;
		case 3:
			size = (int[])GetCellValue(row, column);
			break;
		}
		return size[0];
	}

	/// <summary>
	/// Same lookup as GetTileWidth, but it returns element 1, the height.
	/// </summary>
	public int GetTileHeight(byte scope, int row, int column)
	{
		int[] size = null;
		switch (scope)
		{
		case 0:
			size = (int[])GetTag();
			break;
		case 1:
			size = (int[])GetColumnValue(column);
			break;
		case 2:
			size = (int[])__n60cbcc26f66bcab07bd2852e(row);
			break;
		case 3:
			size = (int[])GetCellValue(row, column);
			break;
		}
		return size[1];
	}

	/// <summary>
	/// Each store override calls the base and then UpdateMax, so sizes set from outside the
	/// constructor still raise the maximums. The value must be an int[] with at least two elements,
	/// or the cast or the indexing throws.
	/// </summary>
	public override void SetTag(object value)
	{
		base.SetTag(value);
		UpdateMax((int[])value);
	}

	public override void SetRowValue(int row, object value)
	{
		base.SetRowValue(row, value);
		UpdateMax((int[])value);
	}

	public override void __n012a263483a87eec3dd8ebea(int column, object value)
	{
		base.__n012a263483a87eec3dd8ebea(column, value);
		UpdateMax((int[])value);
	}

	public override void __ndaf10b7ab78cff2bb5b21691(int row, int column, object value)
	{
		base.__ndaf10b7ab78cff2bb5b21691(row, column, value);
		UpdateMax((int[])value);
	}

	private void UpdateMax(int[] size)
	{
		if (size[0] > maxWidth)
		{
			maxWidth = size[0];
		}
		if (size[1] > maxHeight)
		{
			maxHeight = size[1];
		}
	}
}
/// <summary>
/// Writes an XML document in a fixed element order: a root element with one attribute, a
/// signed-info block, a signature value, key info, and then each item's own output. All element and
/// attribute names come from ResourceStrings.
/// </summary>
internal sealed class XmlManifestWriter
{
	private readonly ItemListHolder items;

	private readonly ICryptoProvider cryptoContext;

	private readonly CryptoProvider cryptoProvider;

	private readonly string hashAlgorithm;

	private readonly object payload;

	/// <summary>
	/// Reads the crypto context, provider, hash algorithm name and payload from the record once.
	/// Every later call uses these same values.
	/// </summary>
	public XmlManifestWriter(ItemListHolder items, ResourceRecord record)
	{
		this.items = items;
		cryptoContext = record.GetTag();
		cryptoProvider = record.GetKind();
		hashAlgorithm = record.GetName();
		payload = record.GetPayload();
	}

	/// <summary>
	/// Disposes the writer even if writing throws partway through.
	/// </summary>
	public void WriteTo(Stream stream)
	{
		XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
		try
		{
			WriteManifest(writer);
		}
		finally
		{
			((IDisposable)writer).Dispose();
		}
	}

	/// <summary>
	/// The signed-info block is written here without the extra namespace attribute. A second copy,
	/// with that attribute, is built separately in ComputeSignature and is the one that gets
	/// signed.
	/// </summary>
	private void WriteManifest(XmlWriter writer)
	{
		writer.WriteStartElement(ResourceStrings.ResolveString(1898305586), ResourceStrings.ResolveString(1898324373));
		writer.WriteAttributeString(ResourceStrings.ResolveString(1898324398), ResourceStrings.ResolveString(1898305570));
		WriteSignedInfo(writer, false);
		WriteSignatureValue(writer);
		WriteKeyInfo(writer);
		// Items are enumerated twice, once for references inside signed-info and once here.
		// GetItems must therefore yield the same items in the same order both times.
		foreach (ManifestBase item in items.GetItems())
		{
			item.Write(writer);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// When includeNamespace is true, an attribute is added to the opening element so the block
	/// stands alone once serialized by itself. Only ComputeSignature passes true.
	/// </summary>
	private void WriteSignedInfo(XmlWriter writer, bool includeNamespace)
	{
		writer.WriteStartElement(ResourceStrings.ResolveString(1898305612));
		if (includeNamespace)
		{
			writer.WriteAttributeString(ResourceStrings.ResolveString(1898322649), ResourceStrings.ResolveString(1898324373));
		}
		writer.WriteStartElement(ResourceStrings.ResolveString(1898305661));
		writer.WriteAttributeString(ResourceStrings.ResolveString(1898325529), ResourceStrings.ResolveString(1898305634));
		writer.WriteEndElement();
		writer.WriteStartElement(ResourceStrings.ResolveString(1898305704));
		// This attribute value comes from the provider, based on the context and the hash
		// algorithm name.
		writer.WriteAttributeString(ResourceStrings.ResolveString(1898325529), cryptoProvider.__na1259acf040345b020c3142d(cryptoContext, hashAlgorithm));
		writer.WriteEndElement();
		foreach (ManifestBase item in items.GetItems())
		{
			WriteReference(writer, item);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Emits one reference per item: two attributes from the item's name and title, then a named
	/// child holding the Base64 of the item's data for the hash algorithm.
	/// </summary>
	private void WriteReference(XmlWriter writer, ManifestBase item)
	{
		writer.WriteStartElement(ResourceStrings.ResolveString(1898324438));
		writer.WriteAttributeString(ResourceStrings.ResolveString(1898305750), item.GetName());
		writer.WriteAttributeString(ResourceStrings.ResolveString(1898324422), item.GetTitle());
		// ToOidNameFromString throws NotSupportedException for an algorithm it does not map, which
		// stops the write with the document half written.
		XmlWriterExtensions.WriteNamedValue(writer, OidNames.ToOidNameFromString(hashAlgorithm), Convert.ToBase64String(item.GetData(hashAlgorithm)));
		writer.WriteEndElement();
	}

	private void WriteSignatureValue(XmlWriter writer)
	{
		writer.WriteStartElement(ResourceStrings.ResolveString(1898305737));
		writer.WriteString(ComputeSignature());
		writer.WriteEndElement();
	}

	private void WriteKeyInfo(XmlWriter writer)
	{
		writer.WriteStartElement(ResourceStrings.ResolveString(1898305782));
		writer.WriteStartElement(ResourceStrings.ResolveString(1898305764));
		writer.WriteStartElement(ResourceStrings.ResolveString(1898305819));
		// The key info content is the Base64 of aoit() on the object the provider returns for the
		// context.
		writer.WriteString(Convert.ToBase64String(cryptoProvider.__n1b04be1146bb116dd5dd68cd(cryptoContext).aoit()));
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Serializes signed-info alone into memory. UTF8Encoding(false) writes no byte-order mark, so
	/// only the XML text reaches the signing step.
	/// </summary>
	private string ComputeSignature()
	{
		MemoryStream memoryStream = new MemoryStream();
		try
		{
			XmlTextWriter writer = new XmlTextWriter((Stream)memoryStream, (Encoding)new UTF8Encoding(false));
			try
			{
				WriteSignedInfo(writer, true);
				// Flush is needed before ToArray; otherwise text still buffered in the writer
				// would be left out of the bytes that get signed.
				writer.Flush();
				// The UTF-8 text goes through TextCleaner.CleanText and is re-encoded. The
				// provider then signs those bytes with the context, algorithm and payload, and the
				// result is returned as Base64.
				string text = TextCleaner.CleanText(Encoding.UTF8.GetString(memoryStream.ToArray()));
				byte[] bytes = Encoding.UTF8.GetBytes(text);
				return Convert.ToBase64String(cryptoProvider.__n78cbac8cacbf7bb5b612ccf0(bytes, cryptoContext, hashAlgorithm, payload));
			}
			finally
			{
				((IDisposable)writer).Dispose();
			}
		}
		finally
		{
			((IDisposable)memoryStream).Dispose();
		}
	}
}
/// <summary>
/// Pairs a record with its manifest items. Both are stored as given, so a lazy sequence is
/// enumerated again each time a caller walks GetItems.
/// </summary>
internal sealed class ResourceBundle2
{
	private readonly ResourceRecord source;

	private readonly IEnumerable<ManifestBase> items;

	public ResourceBundle2(ResourceRecord source, IEnumerable<ManifestBase> items)
	{
		this.source = source;
		this.items = items;
	}

	public ResourceRecord GetSource()
	{
		return source;
	}

	public IEnumerable<ManifestBase> GetItems()
	{
		return items;
	}
}
/// <summary>
/// Lays text out into glyph runs and sends them to a path builder. The overall layout bounds are
/// added first, then each run's font draws into the builder, and Reset is called after the last
/// run.
/// </summary>
internal sealed class TextRunDrawer
{
	private readonly IPathBuilder builder;

	public TextRunDrawer(IPathBuilder builder)
	{
		this.builder = builder;
	}

	/// <summary>
	/// A convenience entry point that creates a drawer for a single call.
	/// </summary>
	public static void Draw(IPathBuilder builder, ReadOnlySpan<char> text, LayoutRequest2 request)
	{
		new TextRunDrawer(builder).DrawText(text, request);
	}

	public static void Draw(IPathBuilder builder, string text, LayoutRequest2 request)
	{
		new TextRunDrawer(builder).DrawText(text, request);
	}

	public void DrawText(string text, LayoutRequest2 request)
	{
		DrawText(text.AsSpan(), request);
	}

	public void DrawText(ReadOnlySpan<char> text, LayoutRequest2 request)
	{
		IReadOnlyList<GlyphRunInfo> glyphs = GlyphSource.bfef(text, request);
		// The bounds cover every glyph run together and are computed from request.jzx().
		Rect2 bounds = GlyphLayout2.GetLayoutBounds(glyphs, request.jzx());
		builder.AddSegment(in bounds);
		foreach (GlyphRunInfo item in glyphs)
		{
			// Each run passes its advance, glyph offset and orientation, together with the
			// original request, to its font's hzg.
			item.GetFont().hzg(builder, item.GetAdvance(), item.GetGlyphOffset(), item.GetOrientation(), request);
		}
		builder.Reset();
	}
}
/// <summary>
/// Maps an OID's value to a name by comparing it against four fixed strings. Any other value throws
/// NotSupportedException with the OID value inside the message.
/// </summary>
internal static class OidNames
{
	public static string ToOidName(Oid oid)
	{
		string value = oid.Value;
		if (value == ResourceStrings.ResolveString(1898328285))
		{
			return ResourceStrings.ResolveString(1898325576);
		}
		if (value == ResourceStrings.ResolveString(1898328265))
		{
			return ResourceStrings.ResolveString(1898325661);
		}
		if (value == ResourceStrings.ResolveString(1898328302))
		{
			return ResourceStrings.ResolveString(1898325683);
		}
		if (value == ResourceStrings.ResolveString(1898328339))
		{
			return ResourceStrings.ResolveString(1898325759);
		}
		throw new NotSupportedException(ResourceStrings.ResolveString(1898325773) + oid.Value + ResourceStrings.ResolveString(1898402237));
	}

	/// <summary>
	/// Converts the name to an Oid through aufk, then maps it back with ToOidName.
	/// </summary>
	public static string ToOidNameFromString(string name)
	{
		return ToOidName(BinaryText.ContentTypes.aufk(name));
	}
}
/// <summary>
/// The private protected constructor lets only derived types in the same assembly create instances.
/// Each of them must implement WriteBody.
/// </summary>
internal abstract class PdfBasicNode : PdfObject
{
	private protected PdfBasicNode()
	{
	}

	internal abstract void WriteBody();
}
/// <summary>
/// Holds two byte-code lookups, the inherited akty table and charMap. Each falls back through a
/// chain of parent CMaps.
/// </summary>
internal class CMap : LookupScope<int>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly IDictionary<ByteSegment, int> charMap;

	private readonly PdfNameKey name;

	private readonly CidSystemInfo systemInfo;

	private readonly bool isIdentity;

	private readonly CMap parent;

	public CMap(PdfNameKey name, CidSystemInfo systemInfo, bool isIdentity, CMap parent, ByteBounds[] ranges, IDictionary<ByteSegment, int> codes, IDictionary<ByteSegment, int> charMap)
		: base(ranges, codes)
	{
		this.name = name;
		this.systemInfo = systemInfo;
		this.isIdentity = isIdentity;
		this.parent = parent;
		this.charMap = charMap;
	}

	public PdfNameKey GetFontFile()
	{
		return name;
	}

	public CidSystemInfo GetFontRef()
	{
		return systemInfo;
	}

	public bool IsIdentity()
	{
		return isIdentity;
	}

	public CMap GetParent3()
	{
		return parent;
	}

	/// <summary>
	/// Hands the parent to the base class, so lookups done through LookupScope&lt;int&gt; follow
	/// the same chain.
	/// </summary>
	[SpecialName]
	protected override LookupScope<int> __ndba29c0dad8565be4428c281()
	{
		return GetParent3();
	}

	/// <summary>
	/// Checks this map's own table first, then asks the parent, which recurses up the chain. When
	/// no map matches, value is -1 and the result is false.
	/// </summary>
	public override bool TryGetGlyph(ByteSegment code, out int value)
	{
		if (akty.TryGetValue(code, out value))
		{
			return true;
		}
		LookupScope<int> scope = __ndba29c0dad8565be4428c281();
		if (scope != null)
		{
			return scope.TryGetGlyph(code, out value);
		}
		value = -1;
		return false;
	}

	/// <summary>
	/// Same fallback order as TryGetGlyph, but over charMap. A miss at every level also gives -1
	/// and false.
	/// </summary>
	public override bool __n9a2929f7add4b89373e5bc8f(ByteSegment code, out int value)
	{
		if (charMap.TryGetValue(code, out value))
		{
			return true;
		}
		CMap map = GetParent3();
		if (map != null)
		{
			return map.__n9a2929f7add4b89373e5bc8f(code, out value);
		}
		value = -1;
		return false;
	}
}
/// <summary>
/// Wraps a PdfName and handles a seven-byte subset prefix: six bytes from 'A' to 'Z' followed by
/// '+'.
/// </summary>
internal struct FontNameMapper : IEquatable<FontNameMapper>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfName name;

	/// <summary>
	/// A null name is treated as PdfName.Empty. Equality and hashing go through this method, so a
	/// default instance equals one built from an empty name.
	/// </summary>
	internal PdfName GetPdfName()
	{
		return name ?? PdfName.Empty;
	}

	/// <summary>
	/// Returns null when the name is null or has zero bytes.
	/// </summary>
	internal PdfName GetNonEmptyName()
	{
		if (name != null && name.__n004fb3ac266f947c471777a5().jgb() != 0)
		{
			return name;
		}
		return null;
	}

	/// <summary>
	/// Requires more than seven bytes, so at least one byte follows the prefix. Bytes 0 to 5 must
	/// be 65 to 90 (ASCII 'A' to 'Z') and byte 6 must be 43 ('+'). For example, "ABCDEF+F1"
	/// matches, while "ABCDEF+" alone is too short.
	/// </summary>
	internal bool IsSubsetName()
	{
		if (name != null)
		{
			ByteSegment bytes = name.__n004fb3ac266f947c471777a5();
			if (bytes.jgb() > 7)
			{
				for (int i = 0; i < 6; i++)
				{
					if (bytes[i] < 65 || bytes[i] > 90)
					{
						return false;
					}
				}
				if (bytes[6] != 43)
				{
					return false;
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// When there is no prefix, the full name is returned. When there is one, the name is passed to
	/// bosw along with the prefix length 7.
	/// </summary>
	internal PdfName GetBaseName()
	{
		if (!IsSubsetName())
		{
			return GetPdfName();
		}
		return name.bosw(7);
	}

	/// <summary>
	/// Returns PdfName.Empty when there is no prefix. Otherwise it calls bosw with 0 and 6, the
	/// span of the six letters.
	/// </summary>
	internal PdfName GetSubsetPrefix()
	{
		if (!IsSubsetName())
		{
			return PdfName.Empty;
		}
		return name.bosw(0, 6);
	}

	internal FontNameMapper WithoutSubset()
	{
		if (!IsSubsetName())
		{
			return this;
		}
		return new FontNameMapper(GetBaseName());
	}

	/// <summary>
	/// Drops any existing prefix, puts '+' at index 6 after the name bytes copied from offset 7,
	/// and fills indices 0 to 5 with the base-26 digits of the seed as letters. The modulus
	/// 308915776 is 26^6. For example, seed 27 gives 27%26=1, which is 'B' at index 5, then 1, 'B'
	/// at index 4, then 'A' for the rest: "AAAABB+name".
	/// </summary>
	internal FontNameMapper CreateSubset(int seed)
	{
		ByteSegment bytes = GetPdfName().__n004fb3ac266f947c471777a5();
		if (IsSubsetName())
		{
			bytes = bytes.jgd(7);
		}
		byte[] buffer = new byte[7 + bytes.jgb()];
		bytes.jgi(buffer, 7);
		buffer[6] = 43;
		seed = Math.Abs(seed) % 308915776;
		for (int i = 5; i >= 0; i--)
		{
			buffer[i] = (byte)(seed % 26 + 65);
			seed /= 26;
		}
		return new FontNameMapper(PdfName.bosu(buffer));
	}

	public override string ToString()
	{
		return GetPdfName().ToString();
	}

	/// <summary>
	/// Compares through GetPdfName, so a null name and an empty name are equal.
	/// </summary>
	public bool Equals(FontNameMapper other)
	{
		return GetPdfName().Equals(other.GetPdfName());
	}

	public override bool Equals(object obj)
	{
		if (obj is FontNameMapper)
		{
			return Equals((FontNameMapper)obj);
		}
		return false;
	}

	public override int GetHashCode()
	{
		return GetPdfName().GetHashCode();
	}

	public static bool operator ==(FontNameMapper left, FontNameMapper right)
	{
		return left.Equals(right);
	}

	public static bool operator !=(FontNameMapper left, FontNameMapper right)
	{
		return !(left == right);
	}

	internal FontNameMapper(PdfName name)
	{
		this.name = name;
	}

	public FontNameMapper(StandardFont font)
		: this(EnumHelper.ayvo<StandardFont>(font))
	{
	}

	public FontNameMapper(string name)
		: this(PdfName.Create(name))
	{
	}

	/// <summary>
	/// Builds the name by passing both names' byte segments and byte 45 (ASCII '-') to jgk.
	/// </summary>
	public FontNameMapper(FontNameMapper baseName, PdfName suffix)
		: this(PdfName.bosu(ByteSegment.jgk(baseName.GetPdfName().__n004fb3ac266f947c471777a5(), suffix.__n004fb3ac266f947c471777a5(), (byte)45)))
	{
	}
}
/// <summary>
/// Holds one glyph's metrics: bounds, advance width and height, offsets, scale and origin. It also
/// turns font metrics into decoration lines in output coordinates.
/// </summary>
internal abstract class AnnotationEntry
{
	private readonly aet font;

	private readonly CodePoint character;

	/// <summary>
	/// Width and height can still change after construction through Offset, SetWidthValue and
	/// SetHeightValue. Most other dimensions are fixed once the constructor finishes.
	/// </summary>
	private ushort width;

	private ushort height;

	private readonly short leftOffset;

	/// <summary>
	/// Equals width minus leftOffset minus the bounds width, truncated to short. It is computed
	/// once in the constructor, so later width changes do not update it.
	/// </summary>
	private readonly short adjustedWidth;

	private readonly short topOffset;

	private readonly short adjustedHeight;

	private readonly BoundingBox bounds;

	private readonly float boundsWidth;

	private readonly float boundsHeight;

	private readonly FontStretch alignment;

	private readonly ColorSource? color;

	private readonly ushort fontSize;

	private readonly ushort pixelsPerEm;

	private readonly Vector2 scale;

	private Vector2 origin;

	private readonly FontHandle source;

	private readonly FontVariant3 flags;

	private readonly DecorationKind3 decorations;

	/// <summary>
	/// Multiplying by this negates Y. Decoration geometry uses it to flip the vertical axis.
	/// </summary>
	private static readonly Vector2 FlipY = new Vector2(1f, -1f);

	internal abstract AnnotationEntry CloneWithSource(FontHandle source);

	internal abstract void DrawGlyph(IPathBuilder builder, Vector2 position, Vector2 advance, BaselineKind direction, LayoutRequest2 request);

	/// <summary>
	/// Scale starts at fontSize*72 on both axes. For subscript, each axis is divided by its
	/// metric/fontSize; for example, size 12 with metric 6 turns 864 into 1728. Subscript is tested
	/// first, so it wins when both flags are set. Its Y shift is never positive, while the
	/// superscript Y shift is never negative.
	/// </summary>
	internal AnnotationEntry(aet font, ushort pixelsPerEm, CodePoint character, BoundingBox bounds, ushort width, ushort height, short leftOffset, short topOffset, ushort fontSize, FontVariant3 variant, DecorationKind3 decorations, FontStretch alignment = FontStretch.Standard, ColorSource? color = default(ColorSource?))
	{
		this.font = font;
		this.pixelsPerEm = pixelsPerEm;
		this.character = character;
		this.bounds = bounds;
		boundsWidth = bounds.GetMax().X - bounds.GetMin().X;
		boundsHeight = bounds.GetMax().Y - bounds.GetMin().Y;
		this.fontSize = fontSize;
		SetWidth(width);
		SetHeight(height);
		this.leftOffset = leftOffset;
		// leftOffset and topOffset are assigned just before these two derived values are computed.
		// Computing them earlier would subtract 0 instead.
		adjustedWidth = (short)(GetWidth() - GetLeftOffset() - GetBoundsWidth());
		this.topOffset = topOffset;
		adjustedHeight = (short)(GetHeight() - GetTopOffset() - GetBoundsHeight());
		flags = variant;
		this.decorations = decorations;
		this.alignment = alignment;
		this.color = color;
		Vector2 shift = Vector2.Zero;
		Vector2 factor = new Vector2(fontSize) * 72f;
		if ((variant & FontVariant3.Subscript) == FontVariant3.Subscript)
		{
			float size = GetFontSize();
			factor /= new Vector2(font.__na4d23dd881d304131579000d() / size, font.__n0aaf114c0fadfa42b4d25c34() / size);
			shift = new Vector2(font.__na9b28095f485a21c98a5da51(), (float)((font.__n5eb9efab67af5d673f54b081() < 0) ? font.__n5eb9efab67af5d673f54b081() : (-font.__n5eb9efab67af5d673f54b081())));
		}
		else if ((variant & FontVariant3.Superscript) == FontVariant3.Superscript)
		{
			float size = GetFontSize();
			factor /= new Vector2(font.__n6bf8152c8b151afde6824f5a() / size, font.__n85b7035af8b900e51163de6f() / size);
			shift = new Vector2(font.__n43c46cb02290a7414470a7d6(), (float)((font.__n08fcbcc67f0c1064fe0798b3() < 0) ? (-font.__n08fcbcc67f0c1064fe0798b3()) : font.__n08fcbcc67f0c1064fe0798b3()));
		}
		scale = factor;
		SetOrigin(shift);
	}

	/// <summary>
	/// Copies a given origin and scale instead of deriving them, and takes flags and decorations
	/// from the source handle. Only this constructor stores source. The other leaves it at its
	/// default.
	/// </summary>
	internal AnnotationEntry(aet font, ushort pixelsPerEm, CodePoint character, BoundingBox bounds, ushort width, ushort height, short leftOffset, short topOffset, ushort fontSize, Vector2 origin, Vector2 scale, FontHandle source, FontStretch alignment = FontStretch.Standard, ColorSource? color = default(ColorSource?))
	{
		this.font = font;
		this.pixelsPerEm = pixelsPerEm;
		this.character = character;
		this.bounds = new BoundingBox(bounds.GetMin(), bounds.GetMax());
		boundsWidth = bounds.GetMax().X - bounds.GetMin().X;
		boundsHeight = bounds.GetMax().Y - bounds.GetMin().Y;
		this.fontSize = fontSize;
		SetWidth(width);
		SetHeight(height);
		this.leftOffset = leftOffset;
		adjustedWidth = (short)(GetWidth() - GetLeftOffset() - GetBoundsWidth());
		this.topOffset = topOffset;
		adjustedHeight = (short)(GetHeight() - GetTopOffset() - GetBoundsHeight());
		flags = source.ajfn();
		decorations = source.ajfp();
		this.alignment = alignment;
		this.color = color;
		this.scale = new Vector2(scale.X, scale.Y);
		SetOrigin(new Vector2(origin.X, origin.Y));
		this.source = source;
	}

	internal aet GetFont()
	{
		return font;
	}

	public CodePoint GetCharacter()
	{
		return character;
	}

	public ushort GetWidth()
	{
		return width;
	}

	private void SetWidth(ushort value)
	{
		width = value;
	}

	public ushort GetHeight()
	{
		return height;
	}

	private void SetHeight(ushort value)
	{
		height = value;
	}

	public short GetLeftOffset()
	{
		return leftOffset;
	}

	public short GetAdjustedWidth()
	{
		return adjustedWidth;
	}

	public short GetTopOffset()
	{
		return topOffset;
	}

	public short GetAdjustedHeight()
	{
		return adjustedHeight;
	}

	internal BoundingBox GetBounds()
	{
		return bounds;
	}

	public float GetBoundsWidth()
	{
		return boundsWidth;
	}

	public float GetBoundsHeight()
	{
		return boundsHeight;
	}

	public FontStretch GetAlignment()
	{
		return alignment;
	}

	public ColorSource? GetColor()
	{
		return color;
	}

	public ushort GetFontSize()
	{
		return fontSize;
	}

	public ushort GetPixelsPerEm()
	{
		return pixelsPerEm;
	}

	public Vector2 GetScale()
	{
		return scale;
	}

	internal Vector2 GetOrigin()
	{
		return origin;
	}

	internal void SetOrigin(Vector2 value)
	{
		origin = value;
	}

	internal FontHandle GetSource()
	{
		return source;
	}

	public FontVariant3 GetFlags()
	{
		return flags;
	}

	public DecorationKind3 GetDecorations()
	{
		return decorations;
	}

	/// <summary>
	/// Moves the origin by (x, y) by way of a translation matrix.
	/// </summary>
	internal void Translate(short x, short y)
	{
		SetOrigin(Vector2.Transform(GetOrigin(), Matrix3x2.CreateTranslation((float)x, (float)y)));
	}

	/// <summary>
	/// Width grows by x and height shrinks by y. The ushort casts wrap in an unchecked context; for
	/// example, height 5 with y 10 becomes 65531.
	/// </summary>
	internal void Offset(short x, short y)
	{
		SetWidth((ushort)(GetWidth() + x));
		SetHeight((ushort)(GetHeight() - y));
	}

	internal void SetWidthValue(ushort value)
	{
		SetWidth(value);
	}

	internal void SetHeightValue(ushort value)
	{
		SetHeight(value);
	}

	/// <summary>
	/// Scales bounds by size/scale. Empty bounds become a zero-thickness box the length of the
	/// advance. The vertical-rotated case is rotated by -π/2. After the Y flip, the extent height
	/// is subtracted so the rectangle starts at its top edge, and then offset is added.
	/// </summary>
	internal Rect2 GetDecorationBounds(BaselineKind direction, Vector2 offset, float size)
	{
		Vector2 factor = new Vector2(size) / GetScale();
		BoundingBox box = GetBounds();
		if (box.Equals(BoundingBox.akok))
		{
			box = ((direction != BaselineKind.Vertical) ? new BoundingBox(0f, 0f, (float)GetWidth(), 0f) : new BoundingBox(0f, 0f, 0f, (float)GetHeight()));
		}
		if (direction == BaselineKind.VerticalRotated)
		{
			box = BoundingBox.Transform(in box, Matrix3x2.CreateRotation(-1.5707964f));
		}
		Vector2 extent = box.GetSize() * factor;
		Vector2 location = (new Vector2(box.GetMin().X, box.GetMin().Y) + GetOrigin()) * factor * FlipY;
		location -= new Vector2(0f, extent.Y);
		location += offset;
		return new Rect2(location.X, location.Y, extent.X, extent.Y);
	}

	/// <summary>
	/// Decorations are drawn in the order underline, strikeout, overline, each only when its bit is
	/// set in target.ToGeometry(). Upright vertical text uses the absolute underline position and
	/// half of another font metric for strikeout.
	/// </summary>
	internal void DrawDecorations(IPathBuilder target, Vector2 offset, BaselineKind direction, Matrix3x2 transform, float size)
	{
		DecorationContext context = default(DecorationContext);
		context.direction = direction;
		context.run = this;
		context.size = size;
		context.offset = offset;
		context.transform = transform;
		context.target = target;
		context.isVertical = context.direction == BaselineKind.Vertical || context.direction == BaselineKind.VerticalRotated;
		DecorationKind3 kinds = context.target.ToGeometry();
		bool isUpright = context.direction == BaselineKind.Vertical;
		if ((kinds & DecorationKind3.Underline) == DecorationKind3.Underline)
		{
			DrawDecoration(DecorationKind3.Underline, GetFont().__n2e74357ea4bc33d5359d75d1(), isUpright ? Math.Abs(GetFont().__n0f9a86654395040340baab17()) : GetFont().__n0f9a86654395040340baab17(), ref context);
		}
		if ((kinds & DecorationKind3.Strikeout) == DecorationKind3.Strikeout)
		{
			DrawDecoration(DecorationKind3.Strikeout, GetFont().__n590c9d9f9dfa9e2d3de12c79(), isUpright ? (GetFont().__n4e2cd5a7948a4a5754b4e8fa() * 0.5f) : GetFont().__n034935ea75862c4005d52301(), ref context);
		}
		if ((kinds & DecorationKind3.Overline) == DecorationKind3.Overline)
		{
			DrawDecoration(DecorationKind3.Overline, GetFont().__n2e74357ea4bc33d5359d75d1(), GetFontSize() - GetFont().__n0f9a86654395040340baab17(), ref context);
		}
	}

	/// <summary>
	/// True only for default-ignorable code points that IsVerticalForm rejects. Every other code
	/// point gives false.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	protected internal static bool CanRotate(CodePoint codePoint)
	{
		bool result = default(bool);
		if (UnicodeUtility.IsDefaultIgnorable((uint)codePoint.agka()))
		{
			result = !IsVerticalForm(codePoint);
		}
		return result;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static bool IsVerticalForm(CodePoint codePoint)
	{
		uint value = (uint)codePoint.agka();
		// Because value is unsigned, value - 4447 <= 1 matches exactly 4447 and 4448; smaller
		// values wrap to huge numbers.
		bool isFiller = CodePoint.agkf(codePoint) || (value - 4447 <= 1 || value == 12644 || value == 65440);
		bool result = isFiller;
		if (!isFiller)
		{
			result = UnicodeUtility.IsInRange(value, 113824, 113827);
		}
		return result;
	}

	/// <summary>
	/// Scales the value, then rounds only when the font's head flags set ForcePPEMToInt.
	/// MathF.Round sends midpoints to even, so 2.5 becomes 2.
	/// </summary>
	internal float RoundToPixels(float value, float factor)
	{
		float result = factor * value;
		if ((GetFont().qky() & FontAttributes.HeadFlags.ForcePPEMToInt) != 0)
		{
			result = MathF.Round(result);
		}
		return result;
	}

	internal static Matrix3x2 GetRotationMatrix(BaselineKind direction)
	{
		if (direction == BaselineKind.VerticalRotated)
		{
			return Matrix3x2.CreateRotation(-1.5707964f);
		}
		return Matrix3x2.Identity;
	}

	/// <summary>
	/// Returns an all-zero line when the relevant advance is 0. In vertical text the position moves
	/// along X and the line runs down by the height, or by the width when rotated. There, the line
	/// is nudged sideways by the thickness times 0.5 for strikeout, 3 for overline and 1 otherwise.
	/// The vertical branch does not use the transform or the Y flip.
	/// </summary>
	private (Vector2 startPoint, Vector2 endPoint, float lineThickness) GetDecorationLine(DecorationKind3 kind, float thickness, float position, ref DecorationContext context)
	{
		if (context.isVertical)
		{
			float length = ((context.direction == BaselineKind.VerticalRotated) ? GetWidth() : GetHeight());
			if (length == 0f)
			{
				return (startPoint: Vector2.Zero, endPoint: Vector2.Zero, lineThickness: 0f);
			}
			Vector2 factor = new Vector2(context.size) / GetScale();
			Vector2 basePoint = (GetOrigin() + new Vector2(position, 0f)) * factor;
			length *= factor.Y;
			thickness *= factor.X;
			Vector2 start = new Vector2(basePoint.X, basePoint.Y);
			Vector2 right = new Vector2(basePoint.X + thickness, basePoint.Y);
			Vector2 end = new Vector2(basePoint.X, basePoint.Y + length);
			thickness = right.X - start.X;
			float shift = kind switch
			{
				DecorationKind3.Strikeout => 0.5f, 
				DecorationKind3.Overline => 3f, 
				_ => 1f, 
			};
			basePoint = new Vector2(thickness * shift, 0f) + context.offset;
			start += basePoint;
			end += basePoint;
			return (startPoint: start, endPoint: end, lineThickness: thickness);
		}
		float horizontalLength = GetWidth();
		if (horizontalLength == 0f)
		{
			return (startPoint: Vector2.Zero, endPoint: Vector2.Zero, lineThickness: 0f);
		}
		Vector2 horizontalFactor = new Vector2(context.size) / GetScale();
		// In horizontal text the position moves along Y. Both endpoints go through the context
		// transform and the Y flip before the offset is added.
		Vector2 horizontalBase = (GetOrigin() + new Vector2(0f, position)) * horizontalFactor;
		horizontalLength *= horizontalFactor.X;
		thickness *= horizontalFactor.Y;
		Vector2 horizontalStart = new Vector2(horizontalBase.X, horizontalBase.Y);
		Vector2 horizontalEnd = new Vector2(horizontalBase.X + horizontalLength, horizontalBase.Y);
		thickness = new Vector2(horizontalBase.X, horizontalBase.Y + thickness).Y - horizontalStart.Y;
		horizontalStart = Vector2.Transform(horizontalStart, context.transform) * FlipY + context.offset;
		horizontalEnd = Vector2.Transform(horizontalEnd, context.transform) * FlipY + context.offset;
		return (startPoint: horizontalStart, endPoint: horizontalEnd, lineThickness: thickness);
	}

	private void DrawDecoration(DecorationKind3 kind, float thickness, float position, ref DecorationContext context)
	{
		(Vector2, Vector2, float) line = GetDecorationLine(kind, thickness, position, ref context);
		Vector2 start = line.Item1;
		Vector2 end = line.Item2;
		float lineThickness = line.Item3;
		// Zero thickness covers the zero-length case from GetDecorationLine, so no empty
		// decoration is appended.
		if (lineThickness != 0f)
		{
			context.target.AppendArc(kind, start, end, lineThickness);
		}
	}

	/// <summary>
	/// Passed by ref between the decoration methods, so the struct is not copied on each call.
	/// </summary>
	[StructLayout(LayoutKind.Auto)]
	private struct DecorationContext
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool isVertical;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public BaselineKind direction;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public AnnotationEntry run;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public float size;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public Vector2 offset;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public Matrix3x2 transform;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public IPathBuilder target;
	}
}
internal readonly struct GlyphSizePair
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ushort major;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ushort minor;

	public ushort GetMajor()
	{
		return major;
	}

	public ushort GetMinor()
	{
		return minor;
	}

	/// <summary>
	/// major is read before minor, two successive las() calls on the reader's current state, so
	/// swapping these lines swaps the values.
	/// </summary>
	public GlyphSizePair(ByteReader reader, long offset)
	{
		major = reader.las();
		minor = reader.las();
	}
}
