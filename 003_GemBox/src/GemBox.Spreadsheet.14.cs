/*
 * Holds several independent internal pieces that are used together only through their callers.
 * TaggedValue6 reads and writes a record made of a type code, a length and a payload, and the type
 * code selects how the payload is encoded. DocumentPropertyWriter walks core, app and custom
 * property XML and fills the workbook's DocumentProperties, using PropertyConverterTable to turn
 * typed custom values to and from strings. RunningEstimator gathers statistics over count arrays
 * and turns them into an estimate. AreaPtg formats an area reference, and PooledBuffer lends a
 * typed view over a byte array rented from the shared ArrayPool.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using External.NPOI.SS.Formula.PTG;
using GemBox.Spreadsheet;

#pragma warning disable

/// <summary>
/// A record whose payload layout depends on a numeric type code; the on-disk length field counts
/// the two 2-byte header fields plus the payload.
/// </summary>
internal sealed class TaggedValue6 : RecordBase5
{
    /// <summary>
    /// Selects both the reader branch in ReadValue and the writer branch in WritePayload, so it
    /// must match the runtime type stored in value.
    /// </summary>
    private ushort typeCode;

    /// <summary>
    /// Boxed payload; WritePayload unboxes it by exact type, so a value of the wrong type (for
    /// example an int where a byte is expected) throws InvalidCastException on write.
    /// </summary>
    private object value;

    public TaggedValue6(BinaryRecordReader reader)
    {
        SetTypeCode(reader.bmzi());
        // The stored length includes the 4 header bytes, so subtracting 4 leaves the payload size;
        // for example, a stored 8 becomes 4 payload bytes.
        int length = reader.bmzi() - 4;
        SetValue(ReadValue(reader, GetTypeCode(), length));
    }

    public TaggedValue6()
    {
    }

    public ushort GetTypeCode()
    {
        return typeCode;
    }

    public void SetTypeCode(ushort code)
    {
        typeCode = code;
    }

    public object GetValue()
    {
        return value;
    }

    public void SetValue(object newValue)
    {
        value = newValue;
    }

    /// <summary>
    /// Picks the decoding from the type code; for the integer group, the payload length picks the
    /// read width.
    /// </summary>
    private static object ReadValue(BinaryRecordReader reader, ushort code, int length)
    {
        switch (code)
        {
            case 0:
            case 15:
            case 16:
            case 19:
            case 25:
            case 26:
            case 27:
            case 37:
                // Lengths 1 to 4 pick the read call, and any other length yields 0 without
                // consuming payload bytes.
                switch (length)
                {
                    case 1:
                        return (int)reader.bmzc();
                    case 2:
                        return (int)reader.bmzf();
                    case 3:
                        return reader.bmzr();
                    case 4:
                        return reader.bmzg();
                    default:
                        return 0;
                }
            case 1:
            case 2:
            case 5:
                return new ExtendedHeaderRecord(reader);
            case 3:
                return new ParameterBlock(reader);
            case 4:
                return new ObjectValue(reader);
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
                return new RecordValue(reader);
            case 13:
            case 14:
            case 17:
            case 20:
            case 21:
            case 22:
            case 23:
            case 28:
            case 29:
            case 30:
            case 31:
            case 32:
            case 33:
            case 34:
            case 35:
            case 43:
            case 44:
                return reader.bmzc();
            case 18:
            case 41:
                return reader.bmzi();
            case 24:
                return reader.bmzp();
            case 36:
                return reader.bmzj();
            case 38:
                return reader.bmzp();
            case 42:
                return reader.bmzf();
            // Unknown codes keep the payload as raw bytes of the given length, so they round-trip
            // through the default branch of WritePayload.
            default:
                return reader.bmzd(length);
        }
    }

    /// <summary>
    /// Writes the code, then a length that includes the 4 header bytes, then the payload; a payload
    /// over 65531 bytes cannot be represented by the ushort length.
    /// </summary>
    public override void WriteTo(BinaryBitWriter writer)
    {
        writer.Write(GetTypeCode());
        byte[] data;
        // The payload is built into its own buffer first so its size is known before the length
        // field is written.
        data = BinaryBitWriter.Build(WritePayload);
        writer.Write((ushort)(data.Length + 4));
        writer.Write(data);
    }

    /// <summary>
    /// Mirrors the branches of ReadValue; each branch casts value to the exact type that branch of
    /// ReadValue produces.
    /// </summary>
    private void WritePayload(BinaryBitWriter writer)
    {
        switch (GetTypeCode())
        {
            case 0:
            case 15:
            case 16:
            case 19:
            case 25:
            case 26:
            case 27:
            case 37:
                // Integer-group values are always written as four bytes whatever width they were
                // read with, so a value read with payload length 1 comes back with length field 8.
                writer.Write(Convert.ToInt32(GetValue(), CultureInfo.InvariantCulture));
                break;
            case 1:
            case 2:
            case 5:
                ((ExtendedHeaderRecord)GetValue()).WriteTo(writer);
                break;
            case 3:
                ((ParameterBlock)GetValue()).WriteTo(writer);
                break;
            case 4:
                ((ObjectValue)GetValue()).WriteTo(writer);
                break;
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
                ((RecordValue)GetValue()).WriteTo(writer);
                break;
            case 13:
            case 14:
            case 17:
            case 20:
            case 21:
            case 22:
            case 23:
            case 28:
            case 29:
            case 30:
            case 31:
            case 32:
            case 33:
            case 34:
            case 35:
            case 43:
            case 44:
                writer.Write((byte)GetValue());
                break;
            case 18:
            case 41:
                writer.Write((ushort)GetValue());
                break;
            case 24:
                writer.WriteStringOrEmpty((string)GetValue());
                break;
            case 36:
                writer.Write((uint)GetValue());
                break;
            case 38:
                writer.WriteStringOrEmpty((string)GetValue());
                break;
            case 42:
                writer.Write((short)GetValue());
                break;
            default:
                writer.Write((byte[])GetValue());
                break;
        }
    }
}

/// <summary>
/// Despite the write-oriented name, the Load methods here read property elements and store them
/// into the workbook; each instance handles one PropertyScope.
/// </summary>
internal sealed class DocumentPropertyWriter : DocumentProcessor
{
    private readonly ExcelFile excelFile;

    private readonly PropertyScope scope;

    private DocumentPropertyWriter(string fileName, PackageLoadContext propArchive, ExcelFile excelFile, PropertyScope type) : base(fileName, propArchive)
    {
        this.excelFile = excelFile;
        scope = type;
    }

    /// <summary>
    /// Each entry point builds an instance for one scope and runs it through adcp, which is
    /// expected to reach WriteProperties with the property set element.
    /// </summary>
    public static void WriteCoreProperties(string fileName, PackageLoadContext propArchive, ExcelFile excelFile)
    {
        new DocumentPropertyWriter(fileName, propArchive, excelFile, PropertyScope.Core).adcp();
    }

    public static void WriteAppProperties(string fileName, PackageLoadContext propArchive, ExcelFile excelFile)
    {
        new DocumentPropertyWriter(fileName, propArchive, excelFile, PropertyScope.App).adcp();
    }

    public static void WriteCustomProperties(string fileName, PackageLoadContext propArchive, ExcelFile excelFile)
    {
        new DocumentPropertyWriter(fileName, propArchive, excelFile, PropertyScope.Custom).adcp();
    }

    /// <summary>
    /// Always reports the part as required.
    /// </summary>
    protected override bool IsRequired()
    {
        return true;
    }

    protected override UniqueItemSet GetDefaultPart()
    {
        return null;
    }

    /// <summary>
    /// Dispatches to exactly one Load method chosen by the scope given at construction; every enum
    /// value has a case.
    /// </summary>
    protected override void WriteProperties(XElementHandle propSet)
    {
        switch (scope)
        {
            case PropertyScope.Core:
                this.LoadCoreProperties(propSet);
                break;
            case PropertyScope.App:
                this.LoadAppProperties(propSet);
                break;
            case PropertyScope.Custom:
                this.LoadCustomProperties(propSet);
                break;
        }
    }

    protected override void Finish()
    {
    }

    /// <summary>
    /// Elements whose local name is a core built-in property are added to BuiltIn; other elements
    /// are passed as text to the workbook context's AddName, but only when adco returns true.
    /// </summary>
    private void LoadCoreProperties(XElementHandle propSet)
    {
        DocumentProperties documentProperties = excelFile.DocumentProperties;
        DocumentPropertyInfo builtInProperty;
        NodeEnumerator enumerator = propSet.TakeNodes().blqj();
        try
        {
            while (enumerator.MoveNext())
            {
                XElementHandle propItem = enumerator.Current;
                // The true flag restricts the lookup to the core set; LoadAppProperties passes
                // false for the app set.
                if ((builtInProperty = BuiltInPropertyTable.FindByNameAndFlag(propItem.GetLocalName(), true)) != null)
                {
                    documentProperties.BuiltIn.Add(builtInProperty.GetBuiltInProperties(), propItem.TakeValue());
                }
                else if (adco())
                {
                    ((WorkbookContext)excelFile.deqx).AddName(propItem.TakeText());
                }
            }
        }
        finally
        {
            // Disposed in finally so the enumerator is released even when TakeValue or Add throws.
            enumerator.Dispose();
        }
    }

    /// <summary>
    /// Same walk as LoadCoreProperties with the false lookup flag; unmatched elements go through
    /// TakeTextCompact to AddAlias instead of AddName.
    /// </summary>
    private void LoadAppProperties(XElementHandle propSet)
    {
        DocumentProperties documentProperties = excelFile.DocumentProperties;
        DocumentPropertyInfo builtInProperty;
        NodeEnumerator enumerator = propSet.TakeNodes().blqj();
        try
        {
            while (enumerator.MoveNext())
            {
                XElementHandle propItem = enumerator.Current;
                if ((builtInProperty = BuiltInPropertyTable.FindByNameAndFlag(propItem.GetLocalName(), false)) != null)
                {
                    documentProperties.BuiltIn.Add(builtInProperty.GetBuiltInProperties(), propItem.TakeValue());
                }
                else if (adco())
                {
                    ((WorkbookContext)excelFile.deqx).AddAlias(propItem.TakeTextCompact());
                }
            }
        }
        finally
        {
            enumerator.Dispose();
        }
    }

    /// <summary>
    /// Each matching property element yields one custom entry: the name attribute (empty if absent)
    /// becomes the key, and the first child whose local name is a known type supplies the value.
    /// </summary>
    private void LoadCustomProperties(XElementHandle propSet)
    {
        DocumentProperties documentProperties = excelFile.DocumentProperties;
        string name;
        string linkSource;
        ChildCollection children = propSet.TakeNodes();
        PropertyConverter propertyType;
        using (NodeEnumerator enumerator = children.blqj())
        {
            while (enumerator.MoveNext())
            {
                XElementHandle propItem = enumerator.Current;
                if (propItem.GetLocalName() == StringTable.GetLabel(-535543006))
                {
                    // A missing name attribute maps to the empty key, so several unnamed
                    // properties overwrite one another.
                    name = propItem[StringTable.GetLabel(-535606557)] ?? string.Empty;
                    linkSource = propItem[StringTable.GetLabel(-535088020)];
                    using (NodeEnumerator propertyEnumerator = propItem.TakeNodes().blqj())
                    {
                        while (propertyEnumerator.MoveNext())
                        {
                            XElementHandle property = propertyEnumerator.Current;
                            // Children with unknown type names are skipped, and if no child
                            // matches, no entry is created for this name.
                            if ((propertyType = PropertyConverterTable.FindByName(property.GetLocalName())) != null)
                            {
                                // The indexer assignment replaces any earlier value with the same
                                // name; a parse failure such as a malformed number propagates out
                                // of the loop.
                                documentProperties.Custom[name] = propertyType.GetParser()(property.TakeValue());
                                // The link source is recorded only when the attribute is present
                                // and non-empty; either way the inner loop stops after the first
                                // typed child.
                                if (string.IsNullOrEmpty(linkSource))
                                {
                                    break;
                                }
                                documentProperties.cqka()[name] = linkSource;
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    private enum PropertyScope
    {
        Core = 0,
        App = 1,
        Custom = 2
    }
}


/// <summary>
/// Maps custom-property type names to .NET types, each with a classifier, a string parser and an
/// invariant-culture formatter.
/// </summary>
internal static class PropertyConverterTable
{
    /// <summary>
    /// Each entry holds name, value type, a classifier returning a converter name, a parser and a
    /// formatter; the classifier always returns either the int entry's name or the double entry's
    /// name.
    /// </summary>
    private static readonly IList<PropertyConverter> converters = new PropertyConverter[13]
    {
        new PropertyConverter(StringTable.GetLabel(-535065227), typeof(bool), (object a) => StringTable.GetLabel(-535065227), (string a) => Utilities.AttrStrToBool01(a.ToLowerInvariant()), (object a) => a.ToString().ToLowerInvariant()),
        new PropertyConverter(StringTable.GetLabel(-535065248), typeof(DateTime), (object a) => StringTable.GetLabel(-535065248), (string a) => DateTime.ParseExact(a, StringTable.GetLabel(-535544926), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal), (object a) => ((DateTime)a).ToUniversalTime().ToString(StringTable.GetLabel(-535544926), CultureInfo.InvariantCulture)),
        new PropertyConverter(StringTable.GetLabel(-535065441), typeof(string), (object a) => StringTable.GetLabel(-535065441), (string a) => a, (object a) => a.ToString()),
        new PropertyConverter(StringTable.GetLabel(-535065410), typeof(sbyte), delegate(object a)
        {
            // Negative values classify under the double entry's name and the others under the int
            // entry's name; for example, (sbyte)-3 maps to the double name.
            if ((sbyte)a < 0)
            {
                return StringTable.GetLabel(-535065460);
            }
            return StringTable.GetLabel(-535065467);
        }, (string a) => sbyte.Parse(a, CultureInfo.InvariantCulture), (object a) => ((sbyte)a).ToString(CultureInfo.InvariantCulture)),
        new PropertyConverter(StringTable.GetLabel(-535065417), typeof(byte), (object a) => StringTable.GetLabel(-535065467), (string a) => byte.Parse(a, CultureInfo.InvariantCulture), (object a) => ((byte)a).ToString(CultureInfo.InvariantCulture)),
        new PropertyConverter(StringTable.GetLabel(-535591428), typeof(short), delegate(object a)
        {
            if ((short)a < 0)
            {
                return StringTable.GetLabel(-535065460);
            }
            return StringTable.GetLabel(-535065467);
        }, (string a) => short.Parse(a, CultureInfo.InvariantCulture), (object a) => ((short)a).ToString(CultureInfo.InvariantCulture)),
        new PropertyConverter(StringTable.GetLabel(-535065439), typeof(ushort), (object a) => StringTable.GetLabel(-535065467), (string a) => ushort.Parse(a, CultureInfo.InvariantCulture), (object a) => ((ushort)a).ToString(CultureInfo.InvariantCulture)),
        new PropertyConverter(StringTable.GetLabel(-535065467), typeof(int), delegate(object a)
        {
            if ((int)a < 0)
            {
                return StringTable.GetLabel(-535065460);
            }
            return StringTable.GetLabel(-535065467);
        }, (string a) => int.Parse(a, CultureInfo.InvariantCulture), (object a) => ((int)a).ToString(CultureInfo.InvariantCulture)),
        new PropertyConverter(StringTable.GetLabel(-535065381), typeof(uint), delegate(object a)
        {
            // Unsigned values above int.MaxValue classify as double; for example, 3000000000u
            // does, while 5u maps to the int name.
            if ((uint)a > int.MaxValue)
            {
                return StringTable.GetLabel(-535065460);
            }
            return StringTable.GetLabel(-535065467);
        }, (string a) => uint.Parse(a, CultureInfo.InvariantCulture), (object a) => ((uint)a).ToString(CultureInfo.InvariantCulture)),
        new PropertyConverter(StringTable.GetLabel(-535065387), typeof(long), delegate(object a)
        {
            // A long qualifies for the int name only in the range 0 to int.MaxValue, so -1L and
            // 2147483648L both map to the double name.
            if ((long)a < 0L || (long)a > int.MaxValue)
            {
                return StringTable.GetLabel(-535065460);
            }
            return StringTable.GetLabel(-535065467);
        }, (string a) => long.Parse(a, CultureInfo.InvariantCulture), (object a) => ((long)a).ToString(CultureInfo.InvariantCulture)),
        new PropertyConverter(StringTable.GetLabel(-535065394), typeof(ulong), delegate(object a)
        {
            if ((ulong)a > int.MaxValue)
            {
                return StringTable.GetLabel(-535065460);
            }
            return StringTable.GetLabel(-535065467);
        }, (string a) => ulong.Parse(a, CultureInfo.InvariantCulture), (object a) => ((ulong)a).ToString(CultureInfo.InvariantCulture)),
        new PropertyConverter(StringTable.GetLabel(-535065352), typeof(float), (object a) => StringTable.GetLabel(-535065460), (string a) => float.Parse(a, CultureInfo.InvariantCulture), (object a) => ((float)a).ToString(CultureInfo.InvariantCulture)),
        new PropertyConverter(StringTable.GetLabel(-535065460), typeof(double), (object a) => StringTable.GetLabel(-535065460), (string a) => double.Parse(a, CultureInfo.InvariantCulture), (object a) => ((double)a).ToString(CultureInfo.InvariantCulture))
    };

    /// <summary>
    /// Linear search returning the first entry with an exactly equal name, or null when there is
    /// none.
    /// </summary>
    public static PropertyConverter FindByName(string propertyName)
    {
        foreach (PropertyConverter colPropertyType in converters)
        {
            if (colPropertyType.GetName() == propertyName)
            {
                return colPropertyType;
            }

        }

        return null;
    }

    /// <summary>
    /// Matches by exact Type equality with no conversion or inheritance, so a type not in the
    /// table, such as decimal, returns null.
    /// </summary>
    public static PropertyConverter FindByType(Type propertyType)
    {
        foreach (PropertyConverter colPropertyType in converters)
        {
            if (colPropertyType.GetValueType().Equals(propertyType))
            {
                return colPropertyType;
            }
        }
        return null;
    }
}

/// <summary>
/// A capability set that allows embedding, extensions, hyperlinks, protection and data validation,
/// but not macros.
/// </summary>
internal sealed class FeatureFlags2 : CapabilityBase
{
    public FeatureFlags2()
    {
    }

    public override bool AllowsEmbedding()
    {
        return true;
    }

    public override bool AllowsExtensions()
    {
        return true;
    }

    public override bool AllowsHyperlinks()
    {
        return true;
    }

    public override bool AllowsProtection()
    {
        return true;
    }

    public override bool AllowsDataValidation()
    {
        return true;
    }

    public override bool AllowsMacros()
    {
        return false;
    }
}

internal sealed partial class RunningEstimator
{
    /// <summary>
    /// Running value adjusted by cljw of each count and of the total; Estimate blends it in and
    /// compares against it.
    /// </summary>
    private double level;

    /// <summary>
    /// Sum of all counts seen since the last Reset.
    /// </summary>
    private uint total;

    /// <summary>
    /// Number of non-zero counts in the Span overload; it decides which branch Estimate takes.
    /// </summary>
    private int samples;

    /// <summary>
    /// Largest single count seen since the last Reset.
    /// </summary>
    private uint peak;

    /// <summary>
    /// uint.MaxValue means nothing recorded yet; the Span overload overwrites it on each non-zero
    /// count, so it ends holding the index of the last one.
    /// </summary>
    private uint firstIndex;

    public RunningEstimator()
    {
        SetLevel(0.0);
        SetTotal(0u);
        SetSamples(0);
        SetPeak(0u);
        SetFirstIndex(4294967295u);
    }

    public double GetLevel()
    {
        return level;
    }

    public void SetLevel(double value)
    {
        level = value;
    }

    public uint GetTotal()
    {
        return total;
    }

    public void SetTotal(uint value)
    {
        total = value;
    }

    public int GetSamples()
    {
        return samples;
    }

    public void SetSamples(int value)
    {
        samples = value;
    }

    public uint GetPeak()
    {
        return peak;
    }

    public void SetPeak(uint value)
    {
        peak = value;
    }

    public uint GetFirstIndex()
    {
        return firstIndex;
    }

    public void SetFirstIndex(uint value)
    {
        firstIndex = value;
    }

    /// <summary>
    /// Restores the state set in the constructor; every AddSamples variant calls it first, so
    /// results never carry over between calls.
    /// </summary>
    public void Reset()
    {
        SetLevel(0.0);
        SetTotal(0u);
        SetSamples(0);
        SetPeak(0u);
        SetFirstIndex(4294967295u);
    }

    /// <summary>
    /// Returns 0 for at most one sample, a 0.99/0.01 blend of total and level for two, and
    /// otherwise a weighted value compared with level, with weight 0.95 for three samples, 0.7 for
    /// four and 0.627 for five or more.
    /// </summary>
    public double Estimate()
    {
        double num;
        if (GetSamples() < 5)
        {
            if (GetSamples() <= 1)
            {
                return 0.0;
            }
            if (GetSamples() == 2)
            {
                return 0.99 * (double)GetTotal() + 0.01 * GetLevel();
            }
            num = ((GetSamples() != 3) ? 0.7 : 0.95);
        }
        else
        {
            num = 0.627;
        }
        // Evaluated in uint arithmetic before conversion to double; since peak never exceeds
        // total, the result is at least total unless the doubling overflows.
        double num2 = 2u * GetTotal() - GetPeak();
        num2 = num * num2 + (1.0 - num) * GetLevel();
        // Returns the larger of level and the blend; for example, three samples with total 10,
        // peak 6 and level 4 give 14, blended to 0.95*14+0.05*4 = 13.5, which is returned.
        if (!(GetLevel() < num2))
        {
            return GetLevel();
        }
        return num2;
    }

    /// <summary>
    /// Only non-zero entries of the first length elements count; each one raises total, samples and
    /// possibly peak, and subtracts cljw of itself from level.
    /// </summary>
    public void AddSamples(Span<uint> countB, int length)
    {
        Reset();
        for (int i = 0; i < length; i++)
        {
            if (countB[i] != 0)
            {
                SetTotal(GetTotal() + countB[i]);
                SetFirstIndex((uint)i);
                int num = GetSamples();
                SetSamples(num + 1);
                SetLevel(GetLevel() - MathUtil.cljw(countB[i]));
                if ((double)GetPeak() < countB[i])
                {
                    SetPeak(countB[i]);
                }
            }
        }
        // Adds cljw of the total once after the loop, completing the level.
        SetLevel(GetLevel() + MathUtil.cljw(GetTotal()));
    }

    /// <summary>
    /// Walks the array as runs of equal values, calling ckoh at each change with the new value and
    /// index, while the current run value and run start are passed by ref; countA must hold at
    /// least one element because index 0 is read first.
    /// </summary>
    public void AddSamples(uint[] countA, int length, IValueComparer comparer)
    {
        int num = 0;
        uint num3 = countA[0];
        Reset();
        int i = 1;
        for (; i < length; i++)
        {
            uint num4 = countA[i];
            if (num4 != num3)
            {
                ckoh(num4, i, ref num3, ref num, comparer);
            }
        }
        // After the loop i equals length (or 1 when length is below 2), and the call with 0 closes
        // the final run.
        ckoh(0u, i, ref num3, ref num, comparer);
        SetLevel(GetLevel() + MathUtil.cljw(GetTotal()));
    }

    /// <summary>
    /// Same run walk as the uint[] AddSamples overload, but each element is the sum of the two
    /// arrays at that index, so both arrays need length elements.
    /// </summary>
    public void AddSumSamples(uint[] countA, uint[] countB, int length, IValueComparer comparer)
    {
        int num = 0;
        uint num3 = countA[0] + countB[0];
        Reset();
        int i = 1;
        for (; i < length; i++)
        {
            uint num4 = countA[i] + countB[i];
            if (num4 != num3)
            {
                ckoh(num4, i, ref num3, ref num, comparer);
            }
        }
        ckoh(0u, i, ref num3, ref num, comparer);
        SetLevel(GetLevel() + MathUtil.cljw(GetTotal()));
    }

    /// <summary>
    /// Performs the same steps as the uint[] overload of AddSamples.
    /// </summary>
    public void AddArraySamples(uint[] countA, int length, IValueComparer comparer)
    {
        int num = 0;
        uint num3 = countA[0];
        Reset();
        int i = 1;
        for (; i < length; i++)
        {
            uint num4 = countA[i];
            if (num4 != num3)
            {
                ckoh(num4, i, ref num3, ref num, comparer);
            }
        }
        ckoh(0u, i, ref num3, ref num, comparer);
        SetLevel(GetLevel() + MathUtil.cljw(GetTotal()));
    }
}

/// <summary>
/// An area token whose constructors all defer to Area2DPtgBase, built from coordinates, a binary
/// reader, a reference string or a formula reader.
/// </summary>
internal sealed class AreaPtg : Area2DPtgBase, IFormulaText
{
    public AreaPtg(int firstRow, int lastRow, int firstColumn, int lastColumn, bool firstRowAbsolute, bool lastRowAbsolute, bool firstColumnAbsolute, bool lastColumnAbsolute)
        : base(firstRow, lastRow, firstColumn, lastColumn, firstRowAbsolute, lastRowAbsolute, firstColumnAbsolute, lastColumnAbsolute)
    {
    }

    public AreaPtg(IBinaryReader reader, WorkbookFormat xlsVersion = WorkbookFormat.Xls)
        : base(reader, xlsVersion)
    {
    }

    public AreaPtg(string reference)
        : base(reference)
    {
    }

    public AreaPtg(FormulaReader context)
        : base(context)
    {
    }

    private AreaPtg()
    {
    }

    /// <summary>
    /// Fixed identifier written for this token type.
    /// </summary>
    protected override byte GetSid()
    {
        return 45;
    }

    /// <summary>
    /// Builds the first corner from cnfq(row) and cnfs(column, format), and the last corner from
    /// cnfr and cnft; each corner receives the negation of two base-class flags, and cnfo joins the
    /// corners into one string.
    /// </summary>
    public string FormatReference(int row, int column, WorkbookFormat format)
    {
        AreaReference first = new AreaReference(cnfq(row), cnfs(column, format), !__n9edaf7c14a74c303d720bdb0(), !__n233ecc8d81545c8824ab6c97());
        AreaReference last = new AreaReference(cnfr(row), cnft(column, format), !__n68d40228ca4c31e261934741(), !__nc1239b13b7bbf8eb0262ecbb());
        return cnfo(first, last);
    }

    /// <summary>
    /// Starts from the private empty constructor and lets cnfp copy this token's state into the
    /// clone.
    /// </summary>
    public override object Clone()
    {
        AreaPtg clone = new AreaPtg();
        cnfp(clone);
        return clone;
    }
}

/// <summary>
/// A stack-only typed view over a byte array rented from ArrayPool&lt;byte&gt;.Shared; it must be
/// disposed exactly where it was created to give the array back.
/// </summary>
internal ref struct PooledBuffer<T> where T : unmanaged
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int length;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte[] buffer;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Span<T> span;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool disposed;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Memory<T> memory;

    public PooledBuffer(int length)
    {
        Guard.rqe(length, 0, StringTable.GetLabel(-535606297));
        int num = Unsafe.SizeOf<T>();
        // Byte size is length times the size of T; for example, 10 uint elements request 40 bytes.
        int num2 = length * num;
        // Rent can hand back a larger array, such as 64 bytes for a 40-byte request, which is why
        // the view is sliced below.
        buffer = ArrayPool<byte>.Shared.Rent(num2);
        this.length = length;
        MemoryWrapper<T> wrapper = new MemoryWrapper<T>(buffer);
        // Slicing to length T elements hides the array's surplus bytes from callers.
        memory = wrapper.Memory.Slice(0, this.length);
        span = GetMemory().Span;
        disposed = false;
    }

    public readonly Memory<T> GetMemory()
    {
        return memory;
    }

    public Span<T> GetSpan()
    {
        // Only a null buffer counts as unusable here, which is the case for a default-initialised
        // instance.
        if (buffer == null)
        {
            ThrowDisposed();
        }
        return span;
    }

    /// <summary>
    /// The disposed flag keeps the array from going back to the pool twice; once returned, spans
    /// and memory taken earlier must no longer be used.
    /// </summary>
    public void Dispose()
    {
        if (!disposed)
        {
            ArrayPool<byte>.Shared.Return(buffer);
            length = 0;
            disposed = true;
        }
    }

    /// <summary>
    /// The throw lives in its own non-inlined method so GetSpan stays small.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ThrowDisposed()
    {
        throw new ObjectDisposedException(StringTable.GetLabel(-535606508));
    }
}
