using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

internal sealed class MetadataEntry
{
    private readonly byte operatorByte;

    private readonly byte escapeByte;

    private readonly CffDictOperandType operandType;

    private readonly string name;

    private MetadataEntry(string entryName, byte first, byte second, CffDictOperandType type)
    {
        operatorByte = first;
        escapeByte = second;
        name = entryName;
        operandType = type;
    }

    /// <summary>
    /// Lazy defaults to thread-safe creation, so the table is built once on first lookup.
    /// </summary>
    private static readonly System.Lazy<Dictionary<int, MetadataEntry>> entries = new System.Lazy<Dictionary<int, MetadataEntry>>(() => MetadataEntry.CreateEntries());

    public string GetDisplayName()
    {
        return name;
    }

    public static MetadataEntry Find(byte first, byte second)
    {
        MetadataEntry entry;
        // Keys are second << 8 | first. A one-byte operator b is stored as (b, 0), so it shares a
        // key with any pair whose second byte is 0, and Dictionary.Add throws if both are added.
        // An unknown operator yields null.
        MetadataEntry.entries.Value.TryGetValue(second << 8 | first, out entry);
        return entry;
    }

    private static Dictionary<int, MetadataEntry> CreateEntries()
    {
        Dictionary<int, MetadataEntry> map = new Dictionary<int, MetadataEntry>();
        MetadataEntry.AddEntry(map, 0, StringResources.GetString(1104347111), CffDictOperandType.SID);
        MetadataEntry.AddEntry(map, 1, StringResources.GetString(1104346901), CffDictOperandType.SID);
        MetadataEntry.AddEntry(map, 12, 0, StringResources.GetString(1104346904), CffDictOperandType.SID);
        MetadataEntry.AddEntry(map, 2, StringResources.GetString(1104346888), CffDictOperandType.SID);
        MetadataEntry.AddEntry(map, 3, StringResources.GetString(1104346937), CffDictOperandType.SID);
        MetadataEntry.AddEntry(map, 4, StringResources.GetString(1104346920), CffDictOperandType.SID);
        MetadataEntry.AddEntry(map, 12, 1, StringResources.GetString(1104346975), CffDictOperandType.Boolean);
        MetadataEntry.AddEntry(map, 12, 2, StringResources.GetString(1104346952), CffDictOperandType.Number);
        MetadataEntry.AddEntry(map, 12, 3, StringResources.GetString(1104347002), CffDictOperandType.Number);
        MetadataEntry.AddEntry(map, 12, 4, StringResources.GetString(1104346258), CffDictOperandType.Number);
        MetadataEntry.AddEntry(map, 12, 5, StringResources.GetString(1104346293), CffDictOperandType.Number);
        MetadataEntry.AddEntry(map, 12, 6, StringResources.GetString(1104346277), CffDictOperandType.Number);
        MetadataEntry.AddEntry(map, 12, 7, StringResources.GetString(1104346320), CffDictOperandType.Array);
        MetadataEntry.AddEntry(map, 13, StringResources.GetString(1104346307), CffDictOperandType.Number);
        MetadataEntry.AddEntry(map, 5, StringResources.GetString(1104346352), CffDictOperandType.Array);
        MetadataEntry.AddEntry(map, 12, 8, StringResources.GetString(1104346337), CffDictOperandType.Number);
        MetadataEntry.AddEntry(map, 14, StringResources.GetString(1104346131), CffDictOperandType.Array);
        MetadataEntry.AddEntry(map, 15, StringResources.GetString(1104346116), CffDictOperandType.Number);
        MetadataEntry.AddEntry(map, 16, StringResources.GetString(1104346122), CffDictOperandType.Number);
        MetadataEntry.AddEntry(map, 17, StringResources.GetString(1104346171), CffDictOperandType.Number);
        MetadataEntry.AddEntry(map, 18, StringResources.GetString(1104346197), CffDictOperandType.NumberNumber);
        MetadataEntry.AddEntry(map, 12, 20, StringResources.GetString(1104346203), CffDictOperandType.Number);
        MetadataEntry.AddEntry(map, 12, 21, StringResources.GetString(1104346231), CffDictOperandType.SID);
        MetadataEntry.AddEntry(map, 12, 22, StringResources.GetString(1104346214), CffDictOperandType.SID);
        MetadataEntry.AddEntry(map, 12, 23, StringResources.GetString(1104346515), CffDictOperandType.SID);
        MetadataEntry.AddEntry(map, 12, 30, StringResources.GetString(1104346511), CffDictOperandType.SID_SID_Number);
        MetadataEntry.AddEntry(map, 12, 31, StringResources.GetString(1104346545), CffDictOperandType.Number);
        MetadataEntry.AddEntry(map, 12, 32, StringResources.GetString(1104346540), CffDictOperandType.Number);
        MetadataEntry.AddEntry(map, 12, 33, StringResources.GetString(1104346586), CffDictOperandType.Number);
        MetadataEntry.AddEntry(map, 12, 34, StringResources.GetString(1104346612), CffDictOperandType.Number);
        MetadataEntry.AddEntry(map, 12, 35, StringResources.GetString(1104346597), CffDictOperandType.Number);
        MetadataEntry.AddEntry(map, 12, 36, StringResources.GetString(1104346603), CffDictOperandType.Number);
        MetadataEntry.AddEntry(map, 12, 37, StringResources.GetString(1104346393), CffDictOperandType.Number);
        MetadataEntry.AddEntry(map, 12, 38, StringResources.GetString(1104346382), CffDictOperandType.SID);
        MetadataEntry.AddEntry(map, 6, StringResources.GetString(1104346431), CffDictOperandType.Delta);
        MetadataEntry.AddEntry(map, 7, StringResources.GetString(1104346414), CffDictOperandType.Delta);
        MetadataEntry.AddEntry(map, 8, StringResources.GetString(1104346457), CffDictOperandType.Delta);
        MetadataEntry.AddEntry(map, 9, StringResources.GetString(1104346443), CffDictOperandType.Delta);
        MetadataEntry.AddEntry(map, 12, 9, StringResources.GetString(1104346464), CffDictOperandType.Number);
        MetadataEntry.AddEntry(map, 12, 10, StringResources.GetString(1104345744), CffDictOperandType.Number);
        MetadataEntry.AddEntry(map, 12, 11, StringResources.GetString(1104345728), CffDictOperandType.Number);
        MetadataEntry.AddEntry(map, 10, StringResources.GetString(1104345777), CffDictOperandType.Number);
        MetadataEntry.AddEntry(map, 11, StringResources.GetString(1104345765), CffDictOperandType.Number);
        MetadataEntry.AddEntry(map, 12, 12, StringResources.GetString(1104345769), CffDictOperandType.Delta);
        MetadataEntry.AddEntry(map, 12, 13, StringResources.GetString(1104345817), CffDictOperandType.Delta);
        MetadataEntry.AddEntry(map, 12, 14, StringResources.GetString(1104345801), CffDictOperandType.Boolean);
        MetadataEntry.AddEntry(map, 12, 17, StringResources.GetString(1104345849), CffDictOperandType.Number);
        MetadataEntry.AddEntry(map, 12, 18, StringResources.GetString(1104345621), CffDictOperandType.Number);
        MetadataEntry.AddEntry(map, 12, 19, StringResources.GetString(1104345603), CffDictOperandType.Number);
        MetadataEntry.AddEntry(map, 19, StringResources.GetString(1104345659), CffDictOperandType.Number);
        MetadataEntry.AddEntry(map, 20, StringResources.GetString(1104345647), CffDictOperandType.Number);
        MetadataEntry.AddEntry(map, 21, StringResources.GetString(1104345691), CffDictOperandType.Number);
        return map;
    }

    private static void AddEntry(Dictionary<int, MetadataEntry> map, byte first, byte second, string entryName, CffDictOperandType type)
    {
        map.Add(second << 8 | first, new MetadataEntry(entryName, first, second, type));
    }

    private static void AddEntry(Dictionary<int, MetadataEntry> map, byte first, string entryName, CffDictOperandType type)
    {
        map.Add(first, new MetadataEntry(entryName, first, 0, type));
    }
}
