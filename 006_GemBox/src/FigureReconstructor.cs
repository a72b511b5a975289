/*
 * Holds several independent helpers for a document library. PatternSequence matches a node only
 * when both of its selectors match it. ArrayValue stores typed arrays and ShapeTable reports fixed
 * dimensions for a single tile. NumberingImporter finds the numbering package part, reads it with
 * a fresh importer whose blocks list holds the part's related parts, and hands back the collected
 * ListNumbering. DocumentPropertiesImporter copies core and custom properties into the document
 * model. TiffHeaderReader decodes the version and first-directory offset of a classic or BigTIFF
 * header, using the byte order fixed at construction.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;
using GemBox.Document;

internal class PatternSequence : Selector
{
	private readonly Selector first;
	private readonly Selector second;

	public PatternSequence(Selector first, Selector second)
	{
		// Both selectors are required; each failed check throws ArgumentNullException with a
		// resource message.
		if (first == null)
			throw new System.ArgumentNullException(ResourceStrings.GetString(-1865043911));
		ArgumentValidator.ThrowIfNull(second, ResourceStrings.GetString(-1865406365));
		this.first = first;
		this.second = second;
	}

	public Selector FirstSource()
	{
		return first;
	}

	public Selector SecondSource()
	{
		return second;
	}

	[SpecialName]
	public PackedVersion Join()
	{
		// Combines the two PackedVersion results with PackedVersion's own + operator, first then
		// second.
		return FirstSource().Join() + SecondSource().Join();
	}

	public virtual bool TryMatch(ConfigNode node, out Selector result)
	{
		Selector ignored;
		// Because && short-circuits, the second selector is only tried after the first matches the
		// same node. A match yields this sequence as the result, not the inner selectors' outputs,
		// which are discarded.
		result = FirstSource().TryMatch(node, out ignored) && SecondSource().TryMatch(node, out ignored) ? this : null;
		return result != null;
	}

	public override string ToString()
	{
		return FirstSource().ToString() + SecondSource().ToString();
	}
}

internal abstract class ArrayValue<T0> : ValueObjectBase, ITupleInterface<T0[]>, ElementRef, CopyableValue<ElementRef>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private T0[] values;

	protected ArrayValue(CodeWrapper<T0[]> wrapper) : base(wrapper)
	{
	}

	protected ArrayValue(ByteSource source) : base(source)
	{
	}

	internal ArrayValue(ArrayValue<T0> other) : base(other)
	{
	}

	[SpecialName]
	public override bool IsArrayValue()
	{
		return true;
	}

	[SpecialName]
	public T0[] Values()
	{
		return values;
	}

	[SpecialName]
	public void SetValues(T0[] value)
	{
		values = value;
	}

	public override object GetRawValue()
	{
		return Values();
	}

	/// <summary>
	/// Despite its name, this stores the value rather than comparing it. Null clears the array and
	/// a T0[] is stored as given. A single T0 is wrapped, so 5 for int becomes new int[] { 5 }. Any
	/// other type returns false and leaves the stored array unchanged.
	/// </summary>
	public override bool ValueEquals(object value)
	{
		if (value == null)
		{
			SetValues(null);
			return true;
		}
		Type valueType = value.GetType();
		// This is an exact runtime type test, so an array typed as a subclass of T0[] takes the
		// false branch.
		if (value.GetType() == typeof(T0[]))
		{
			SetValues((T0[])value);
			return true;
		}
		if (valueType == typeof(T0))
		{
			SetValues(new T0[1]
			{
				(T0)value
			});
			return true;
		}
		return false;
	}
}

/// <summary>
/// Models exactly one tile. Every min, first and start query returns m_ClassTableWidth, every max,
/// last and end query returns m_ClassTableHeight, and offsets and paddings are zero.
/// </summary>
internal sealed class ShapeTable : IOperations, IEquatableStructure
{
  private readonly int m_ClassTableWidth;
  private readonly int m_ClassTableHeight;
  private readonly int m_ClassSize;
  private readonly int m_CharClassTableSize;
  private readonly bool[] m_ClassMap;
  private readonly int[][] m_ClassTable;

  public ShapeTable(int cwidth, int cheight, int csize, int charclassTableSize, bool[] classmap, int[][] classTable)
  {
    this.m_ClassTableWidth = cwidth;
    this.m_ClassTableHeight = cheight;
    this.m_ClassSize = csize;
    this.m_CharClassTableSize = charclassTableSize;
    this.m_ClassMap = classmap;
    this.m_ClassTable = classTable;
  }

  [SpecialName]
  public int GetMinLevel()
  {
    return this.m_ClassTableWidth;
  }

  [SpecialName]
  public int GetMaxLevel()
  {
    return this.m_ClassTableHeight;
  }

  [SpecialName]
  public int GetFirstLevel()
  {
    return this.m_ClassTableWidth;
  }

  [SpecialName]
  public int GetLastLevel()
  {
    return this.m_ClassTableHeight;
  }

  [SpecialName]
  public int GetStartLevel()
  {
    return this.m_ClassTableWidth;
  }

  [SpecialName]
  public int GetEndLevel()
  {
    return this.m_ClassTableHeight;
  }

  [SpecialName]
  public int GetLength()
  {
    return this.m_ClassSize;
  }

  [SpecialName]
  public int GetZeroOffset()
  {
    return 0;
  }

  [SpecialName]
  public int GetZeroPadding()
  {
    return 0;
  }

  [SpecialName]
  public int GetZeroSpacing()
  {
    return 0;
  }

  [SpecialName]
  public int GetZeroIndent()
  {
    return 0;
  }

  [SpecialName]
  public int GetZeroGap()
  {
    return 0;
  }

  public int GetUnitWidth(int component)
  {
    return 1;
  }

  public int GetUnitHeight(int component)
  {
    return 1;
  }

  /// <summary>
  /// Only tile 0 exists, so any other tile index throws before the width is returned.
  /// </summary>
  public int ResolveMin(int tile, int component)
  {
    if (tile != 0)
      throw new InvalidOperationException(ResourceStrings.GetString(-1865182306));
    return this.m_ClassTableWidth;
  }

  public int ResolveMax(int tile, int component)
  {
    if (tile != 0)
      throw new InvalidOperationException(ResourceStrings.GetString(-1865182306));
    return this.m_ClassTableHeight;
  }

  public int GetMinFor(int component)
  {
    return this.m_ClassTableWidth;
  }

  public int GetMaxFor(int component)
  {
    return this.m_ClassTableHeight;
  }

  public int GetExtentFor(int component)
  {
    return this.m_CharClassTableSize;
  }

  /// <summary>
  /// The only valid position is (0, 0); any other pair throws ArgumentException.
  /// </summary>
  public void ValidateIndices(int x, int y)
  {
    if (x != 0 || y != 0)
      throw new ArgumentException();
  }

  public void ThrowNotSupported()
  {
    throw new NotSupportedOperation();
  }

  /// <summary>
  /// Reuses the caller's point when one is given, so no allocation happens on that path. Null gets
  /// a new (0, 0) point.
  /// </summary>
  public IntPoint ResetPoint(IntPoint point)
  {
    if (point != null)
    {
      point.X = 0;
      point.Y = 0;
      return point;
    }
    return new IntPoint(0, 0);
  }

  public int GetZeroFor(int component)
  {
    return 0;
  }

  public int GetZeroAt(int component)
  {
    return 0;
  }

  public IntPoint SetUnitPoint(IntPoint point)
  {
    if (point != null)
    {
      point.X = 1;
      point.Y = 1;
      return point;
    }
    return new IntPoint(1, 1);
  }

  public int GetUnitIndex()
  {
    return 1;
  }

  public int GetZeroIndex(int component)
  {
    return 0;
  }

  /// <summary>
  /// Copies Stride runs of Height values from the component's table into a new array of Height *
  /// Stride entries. Runs are taken for columns dst.Width to dst.Width + Stride - 1, and each run
  /// starts at column * m_ClassTableWidth + dst.Depth. For example, with Width 2, Stride 3, Height
  /// 2, Depth 1 and table width 10, the source indices are 21, 22, 31, 32, 41, 42 in that order.
  /// </summary>
  public ImageHeaderBase FillRegion(ImageHeaderBase dst, int component)
  {
    if (component < 0 || component >= this.m_ClassSize)
      throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1865182661));
    int index1 = 0;
    int[] numArray = new int[dst.Height * dst.Stride];
    for (int index2 = dst.Width; index2 < dst.Width + dst.Stride; ++index2)
    {
      int index3 = dst.Depth;
      int index4 = index2 * this.m_ClassTableWidth + dst.Depth;
      while (index3 < dst.Depth + dst.Height)
      {
        numArray[index1] = this.m_ClassTable[component][index4];
        ++index3;
        ++index1;
        ++index4;
      }
    }
    // The array is written run after run with no gap, so Offset is reset to 0 and Padding is set
    // to the run length Height.
    dst.Offset = 0;
    dst.Padding = dst.Height;
    dst.IsPlanar = false;
    dst.SetRawData(numArray);
    return dst;
  }

  public ImageHeaderBase FillRegionCopy(ImageHeaderBase dst, int component)
  {
    // Fills a newly built IntegerMatrix sized from dst's Depth, Width, Height and Stride. The dst
    // passed in is never written.
    return this.FillRegion(new IntegerMatrix(dst.Depth, dst.Width, dst.Height, dst.Stride), component);
  }

  public void Reset()
  {
  }

  public bool IsFlagSet(int component)
  {
    // The bounds come from m_ClassSize, so m_ClassMap is indexed as though it holds at least that
    // many entries.
    if (component < 0 || component >= this.m_ClassSize)
      throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1865182688));
    return this.m_ClassMap[component];
  }
}

internal sealed partial class NumberingImporter : IDocumentPackage
{
	private readonly DocumentPartLoader loader;
	private readonly ListNumbering numbering;
	private readonly Dictionary<long, ListStyle> listStyles;
	private ListStyle currentListStyle;
	/// <summary>
	/// Collects the numbering part's related parts. Every IDocumentPackage call below passes this
	/// list to the loader so that ids can be resolved.
	/// </summary>
	private readonly IList<FontKey4> blocks;

	private NumberingImporter(DocumentPartLoader loader)
	{
		this.m_PictureFromF7Id = new Dictionary<int, Picture>();
		listStyles = new Dictionary<long, ListStyle>();
		this.loader = loader;
		this.numbering = new ListNumbering(this.loader.GetDocumentModel().Styles.StyleLookup);
		blocks = new List<FontKey4>();
	}

	[SpecialName]
	public IList<FontKey4> GetBlocks()
	{
		return blocks;
	}

	[SpecialName]
	public DocumentPartLoader GetStyleCatalog()
	{
		return loader;
	}

	Chart IDocumentPackage.LoadChart(string id)
	{
		return loader.LoadChart(id, GetBlocks());
	}

	public static ListNumbering Import(DocumentPartLoader loader)
	{
		// Uses the first of the two candidate part names found in the package, or the resource
		// default when neither is present.
		string id = loader.GetPackageParts().FindFirst(new string[] { ResourceStrings.GetString(-1865394633), PackagePartNames.Numbering.GetName() }) ?? ResourceStrings.GetString(-1865001374);
		ListNumbering result = null;
		// The callback runs only if the part can be read. It fills blocks before parsing, so
		// chart, content and stream lookups made during ReadNumbering can resolve related-part
		// ids.
		loader.TryReadPart(id, stream =>
		{
			NumberingImporter self = new NumberingImporter(loader);
			loader.AppendRelatedParts(id, self.GetBlocks());
			ElementReader2.ReadWith(stream, self.ReadNumbering);
			result = self.numbering;
		});
		// When the part was missing or never read, result is still null and an empty ListNumbering
		// is built on the same style lookup.
		return result ?? new ListNumbering(loader.GetDocumentModel().Styles.StyleLookup);
	}

	private void ReadNumbering(ElementReader2 node)
	{
		// The root element must have the expected name; otherwise it throws with both the expected
		// and the found name.
		if (node.GetName() != ResourceStrings.GetString(-1865394589))
		{
			throw new InvalidOperationException(MessageFormatter.FormatMessage11(ResourceStrings.GetString(-1865394589), node.GetName()));
		}
		SubtreeEnumerator reader = node.ReadNext().GetEnumerator();
		try
		{
			while (reader.MoveNext())
			{
				ElementReader2 elem = reader.Current;
				string text = elem.GetName();
				// Only three child element names are dispatched; any other child is skipped.
				if (text == ResourceStrings.GetString(-1865013717))
				{
					ReadAbstractNumbering(elem);
				}
				else if (text == ResourceStrings.GetString(-1865404095))
				{
					ReadNumberingInstance(elem);
				}
				else if (text == ResourceStrings.GetString(-1865404359))
				{
					ReadPictureBullet(elem);
				}
			}
		}
		finally
		{
			// Disposing in finally releases the enumerator even when one of the readers throws.
			reader.Dispose();
		}
	}

	private static ListLevelKind ParseMultiLevelType(string val)
	{
		// The value is upper-cased with the invariant culture, so the comparisons ignore case.
		// Unmatched text throws a not-supported exception, and a null val fails here.
		string text = val.ToUpperInvariant();
		if (text == ResourceStrings.GetString(-1865013600))
		{
			return ListLevelKind.SingleLevel;
		}
		if (text == ResourceStrings.GetString(-1865013602))
		{
			return ListLevelKind.MultiLevel;
		}
		if (text == ResourceStrings.GetString(-1865013619))
		{
			return ListLevelKind.HybridMultiLevel;
		}
		throw DocumentEnumMapper.CreateNotSupportedException<ListLevelKind>(val);
	}

	public static NumberStyle ParseNumberStyle(string val)
	{
		// Null and any unrecognised value both fall back to Decimal. Two distinct strings map to
		// JapaneseCounting.
		if (val == null)
			return NumberStyle.Decimal;
		if (val == ResourceStrings.GetString(-1865402565))
			return NumberStyle.Decimal;
		if (val == ResourceStrings.GetString(-1865402460))
			return NumberStyle.Chicago;
		if (val == ResourceStrings.GetString(-1865402596))
			return NumberStyle.LowerRoman;
		if (val == ResourceStrings.GetString(-1865402579))
			return NumberStyle.UpperRoman;
		if (val == ResourceStrings.GetString(-1865402721))
			return NumberStyle.DecimalZero;
		if (val == ResourceStrings.GetString(-1865402503))
			return NumberStyle.LowerLetter;
		if (val == ResourceStrings.GetString(-1865402613))
			return NumberStyle.UpperLetter;
		if (val == ResourceStrings.GetString(-1865266274))
			return NumberStyle.Bullet;
		if (val == ResourceStrings.GetString(-1865193199))
			return NumberStyle.None;
		if (val == ResourceStrings.GetString(-1865402481))
			return NumberStyle.JapaneseCounting;
		if (val == ResourceStrings.GetString(-1865402898))
			return NumberStyle.JapaneseCounting;
		if (val == ResourceStrings.GetString(-1865402755))
			return NumberStyle.DecimalEnclosedCircle;
		if (val == ResourceStrings.GetString(-1865403353))
			return NumberStyle.ChineseCounting;
		if (val == ResourceStrings.GetString(-1865403276))
			return NumberStyle.ChineseCountingThousand;
		return NumberStyle.Decimal;
	}

	/// <summary>
	/// Unlike ParseNumberStyle, this has no fallback: unmatched text throws.
	/// </summary>
	private static ListTrailingCharacter ParseTrailingCharacter(string val)
	{
		if (val == ResourceStrings.GetString(-1865398515))
		{
			return ListTrailingCharacter.Tab;
		}
		if (val == ResourceStrings.GetString(-1865263588))
		{
			return ListTrailingCharacter.Space;
		}
		if (val == ResourceStrings.GetString(-1865013530))
		{
			return ListTrailingCharacter.Nothing;
		}
		throw DocumentEnumMapper.CreateNotSupportedException<ListLevelKind>(val);
	}

	/// <summary>
	/// Does nothing unless unsupported content is being preserved. A null Tag gets a new
	/// NonEmptyName. An existing NonEmptyName has id appended, so "a" followed by "b" gives "ab".
	/// Tags of any other type are left alone.
	/// </summary>
	private void AppendPreservedName(ListLevelStyle style, string id)
	{
		if (!loader.GetPreserveUnsupported())
		{
			return;
		}
		if (style.Tag == null)
		{
			style.Tag = new NonEmptyName(id);
			return;
		}
		if (!(style.Tag is NonEmptyName name))
		{
			return;
		}
		name.SetName(name.GetName() + id);
	}

	bool IDocumentPackage.IsFinalized()
	{
		return loader.GetPreserveUnsupported();
	}

	DocumentModel IDocumentPackage.GetDocumentModel()
	{
		return loader.GetDocumentModel();
	}

	IDictionary<string, Color> IDocumentPackage.GetColorMap()
	{
		return loader.ImageIndexMap?.GetColors();
	}

	IDictionary<string, StyleDefinition> IDocumentPackage.GetStyleDefinitions()
	{
		return loader.GetRelationships();
	}

	IDictionary<string, bool> IDocumentPackage.GetFeatureFlags()
	{
		return loader.GetReferencedParts();
	}

	void IDocumentPackage.ResetReferenceFlags(string id)
	{
		loader.ResetReferenceFlags(id, GetBlocks());
	}

	Content IDocumentPackage.LoadContent(string id)
	{
		return loader.GetContent(id, GetBlocks());
	}

	void IDocumentPackage.ExportEntry(string id, out MemoryStream memoryStream, out string contentType)
	{
		loader.LoadStreamPart(id, GetBlocks(), out memoryStream, out contentType);
	}

	TextBox IDocumentPackage.ReadTextBox(ElementReader2 node, TextBox textbox)
	{
		// Text boxes are never read here; the caller always receives null.
		return null;
	}

	public PropertyBag LoadPartProperties(string id)
	{
		return loader.LoadPartProperties(id, GetBlocks());
	}
}

internal static class DocumentPropertiesImporter
{
	private static void ImportCoreProperties(XmlElementReader node, StyleResolver2 info)
	{
		// Two keys feed Author and two feed DateContentCreated, so when both keys of a pair occur,
		// the later one overwrites the earlier.
		foreach (string key in node.GetChildContents())
		{
			if (key == ResourceStrings.GetString(-1864985148))
			{
				ImportBuiltInProperty(node, info, BuiltInDocumentProperty.Author);
			}
			else if (key == ResourceStrings.GetString(-1864985549))
			{
				ImportBuiltInProperty(node, info, BuiltInDocumentProperty.DateContentCreated);
			}
			else if (key == ResourceStrings.GetString(-1864987595))
			{
				ImportBuiltInProperty(node, info, BuiltInDocumentProperty.DateContentCreated);
			}
			else if (key == ResourceStrings.GetString(-1864987604))
			{
				ImportBuiltInProperty(node, info, BuiltInDocumentProperty.Author);
			}
			else if (key == ResourceStrings.GetString(-1864987647))
			{
				ImportCustomProperty(node, info);
			}
		}
	}

	private static void ImportCustomProperty(XmlElementReader node, StyleResolver2 info)
	{
		string name = null;
		string metaType = ResourceStrings.GetString(-1865411886);
		// When an attribute repeats, the last occurrence wins for both the name and the type. The
		// type keeps its resource default when absent.
		foreach (KeyValuePair<string, string> keyValuePair in node.GetAttributes())
		{
			if (!(keyValuePair.Key == ResourceStrings.GetString(-1864987527)))
			{
				if (keyValuePair.Key == ResourceStrings.GetString(-1864987543))
				{
					metaType = keyValuePair.Value;
				}
			}
			else
			{
				name = keyValuePair.Value;
			}
		}
		// Entries without a name attribute are skipped before their text is read.
		if (name == null)
		{
			return;
		}
		string text = node.ReadTextContent();
		object val = string.Empty;
		// Empty or missing text stores string.Empty regardless of type. Otherwise the text is
		// converted by type to bool, DateTime with unspecified kind, double or int, or kept as
		// text. A malformed value makes XmlConvert throw FormatException.
		if (!string.IsNullOrEmpty(text))
		{
			if (!(metaType == ResourceStrings.GetString(-1864987581)))
			{
				if (metaType == ResourceStrings.GetString(-1865400165))
				{
					val = XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.Unspecified);
				}
				else if (metaType == ResourceStrings.GetString(-1865344839))
				{
					val = XmlConvert.ToDouble(text);
				}
				else if (metaType == ResourceStrings.GetString(-1865343536))
				{
					val = XmlConvert.ToInt32(text);
				}
				else
				{
					val = text;
				}
			}
			else
			{
				val = XmlConvert.ToBoolean(text);
			}
		}
		info.GetDocument().DocumentProperties.Custom.Add(name, val);
	}

	private static void ImportBuiltInProperty(XmlElementReader node, StyleResolver2 info, BuiltInDocumentProperty property)
	{
		string text = node.ReadTextContent();
		// A null text leaves the existing value untouched, while an empty string does overwrite
		// it.
		if (text != null)
		{
			info.GetDocument().DocumentProperties.BuiltIn[property] = text;
		}
	}

	public static void ImportProperties(XmlElementReader node, StyleResolver2 info)
	{
		// Core properties are read from this same reader node once the matching child name is
		// seen.
		foreach (string text in node.GetChildContents())
		{
			if (text == ResourceStrings.GetString(-1864987467))
			{
				ImportCoreProperties(node, info);
			}
		}
	}
}

internal sealed class TiffHeaderReader : BinaryRecordReader
{
  private bool isBigTiff;
  private ulong firstIfdOffset;

  public TiffHeaderReader(Stream stream, EncoderSettings order)
    : base(stream, null)
  {
    // Byte order must be fixed before any read, because every multi-byte value below is decoded
    // with it.
    this.SetIsBigEndian(order == EncoderSettings.BigEndian);
  }

  public bool IsBigTiff()
  {
    return this.isBigTiff;
  }

  private void SetIsBigTiff(bool value)
  {
    this.isBigTiff = value;
  }

  public ulong FirstIfdOffset()
  {
    return this.firstIfdOffset;
  }

  private void SetFirstIfdOffset(ulong value)
  {
    this.firstIfdOffset = value;
  }

  /// <summary>
  /// Expects the stream at the version field that follows the two byte-order bytes. Version 42 is
  /// classic TIFF with a 32-bit offset. Version 43 is BigTIFF, which needs an offset size of 8 and
  /// a zero reserved field before its 64-bit offset. Any other layout reaches ThrowInvalidData.
  /// </summary>
  public void ReadHeader()
  {
    ushort version = this.ReadUInt16();
    if (version == 42)
    {
      this.SetIsBigTiff(false);
      this.SetFirstIfdOffset(this.ReadUInt32());
    }
    else
    {
      if (version == 43)
      {
        // The BigTIFF flag is set before the size checks, so it stays true even when those checks
        // fail.
        this.SetIsBigTiff(true);
        ushort offsetSize = this.ReadUInt16();
        ushort reserved = this.ReadUInt16();
        if (offsetSize == 8 && reserved == 0)
        {
          this.SetFirstIfdOffset(this.ReadUInt64());
          return;
        }
      }
      ExceptionThrower.ThrowInvalidData();
    }
  }
}
