/*
 * Maps one- or two-byte codes to named entries, each carrying a CffOperandType, through a static
 * table built once on first use. The table key puts the second byte in bits 8–15 and the first
 * byte in bits 0–7. Both AddEntry overloads and Find compute the key the same way, so a lookup
 * succeeds only when its byte pair matches how the entry was registered. Entries cannot change
 * once created, and only CreateEntries adds to the table.
 */
using System;
using System.Collections.Generic;

internal sealed class PdfEncodingEntry
{
    /// <summary>
    /// Lazy runs CreateEntries on the first Find. With this constructor its default thread-safety
    /// mode lets only one thread build the table, and all callers then share it.
    /// </summary>
    private static readonly Lazy<Dictionary<int, PdfEncodingEntry>> entries = new(CreateEntries);

    /// <summary>
    /// The two bytes the entry was registered with; a single-byte entry stores zero as its second
    /// byte.
    /// </summary>
    private readonly byte firstByte;
    private readonly byte secondByte;
    /// <summary>
    /// Operand kind, passed in as the constructor's figures argument.
    /// </summary>
    private readonly CffOperandType operandType;
    private readonly string name;

    private PdfEncodingEntry(string name, byte value1, byte value2, CffOperandType figures)
    {
        this.firstByte = value1;
        this.secondByte = value2;

        this.name = name;
        this.operandType = figures;
    }

    public string GetName()
    {
        return this.name;
    }

    /// <summary>
    /// Builds the same key as AddEntry by shifting value2 left 8 and OR-ing in value1. Find(12, 3)
    /// looks up 3 &lt;&lt; 8 | 12 = 780, and Find(5, 0) looks up 5, the single-byte entry for 5.
    /// </summary>
    public static PdfEncodingEntry Find(byte value1, byte value2)
    {
        // TryGetValue leaves token null when the key is absent. An unknown pair such as (5, 1),
        // key 1 << 8 | 5 = 261, therefore returns null rather than throwing.
        _ = entries.Value.TryGetValue(value2 << 8 | value1, out PdfEncodingEntry? token);
        return token!;
    }

    /// <summary>
    /// Registers each known code once. Dictionary.Add throws ArgumentException on a duplicate key,
    /// so an entry whose packed key already exists makes the Lazy initialisation fail, and that
    /// exception surfaces from Find.
    /// </summary>
    static Dictionary<int, PdfEncodingEntry> CreateEntries()
    {
        Dictionary<int, PdfEncodingEntry> container = new();

        AddEntry(container, byte1: 0, ResourceStrings.ResolveString(1898419547), CffOperandType.SID);
        AddEntry(container, byte1: 1, ResourceStrings.ResolveString(1898419529), CffOperandType.SID);
        // Registered through the two-byte overload with byte2 0, so its key is 12, the same key a
        // single-byte entry for 12 would get. No single-byte entry uses 12, so the two do not
        // collide.
        AddEntry(container, byte1: 12, byte2: 0, ResourceStrings.ResolveString(1898419582), CffOperandType.SID);
        AddEntry(container, byte1: 2, ResourceStrings.ResolveString(1898419566), CffOperandType.SID);
        AddEntry(container, byte1: 3, ResourceStrings.ResolveString(1898419613), CffOperandType.SID);
        AddEntry(container, byte1: 4, ResourceStrings.ResolveString(1898419598), CffOperandType.SID);

        // Every two-byte entry in the table has first byte 12, and the second byte selects the
        // entry. For example, (12, 7) packs to 7 << 8 | 12 = 1804.
        AddEntry(container, byte1: 12, byte2: 1, ResourceStrings.ResolveString(1898419587), CffOperandType.Boolean);
        AddEntry(container, byte1: 12, byte2: 2, ResourceStrings.ResolveString(1898419630), CffOperandType.Number);
        AddEntry(container, byte1: 12, byte2: 3, ResourceStrings.ResolveString(1898419672), CffOperandType.Number);
        AddEntry(container, byte1: 12, byte2: 4, ResourceStrings.ResolveString(1898419648), CffOperandType.Number);
        AddEntry(container, byte1: 12, byte2: 5, ResourceStrings.ResolveString(1898419689), CffOperandType.Number);
        AddEntry(container, byte1: 12, byte2: 6, ResourceStrings.ResolveString(1898416665), CffOperandType.Number);
        AddEntry(container, byte1: 12, byte2: 7, ResourceStrings.ResolveString(1898416646), CffOperandType.Array);
        // Single-byte and two-byte registrations are interleaved. The order does not affect
        // lookups, because each entry is reached only by its packed key.
        AddEntry(container, byte1: 13, ResourceStrings.ResolveString(1898416695), CffOperandType.Number);
        AddEntry(container, byte1: 5, ResourceStrings.ResolveString(1898416678), CffOperandType.Array);
        AddEntry(container, byte1: 12, byte2: 8, ResourceStrings.ResolveString(1898416725), CffOperandType.Number);
        AddEntry(container, byte1: 14, ResourceStrings.ResolveString(1898416711), CffOperandType.Array);
        AddEntry(container, byte1: 15, ResourceStrings.ResolveString(1898416762), CffOperandType.Number);
        AddEntry(container, byte1: 16, ResourceStrings.ResolveString(1898416744), CffOperandType.Number);
        AddEntry(container, byte1: 17, ResourceStrings.ResolveString(1898416799), CffOperandType.Number);
        AddEntry(container, byte1: 18, ResourceStrings.ResolveString(1898416777), CffOperandType.NumberNumber);

        AddEntry(container, byte1: 12, byte2: 20, ResourceStrings.ResolveString(1898416831), CffOperandType.Number);
        AddEntry(container, byte1: 12, byte2: 21, ResourceStrings.ResolveString(1898416811), CffOperandType.SID);
        AddEntry(container, byte1: 12, byte2: 22, ResourceStrings.ResolveString(1898416852), CffOperandType.SID);
        AddEntry(container, byte1: 12, byte2: 23, ResourceStrings.ResolveString(1898416839), CffOperandType.SID);
        AddEntry(container, byte1: 12, byte2: 30, ResourceStrings.ResolveString(1898416883), CffOperandType.SID_SID_Number);
        AddEntry(container, byte1: 12, byte2: 31, ResourceStrings.ResolveString(1898416869), CffOperandType.Number);
        AddEntry(container, byte1: 12, byte2: 32, ResourceStrings.ResolveString(1898416914), CffOperandType.Number);
        AddEntry(container, byte1: 12, byte2: 33, ResourceStrings.ResolveString(1898416952), CffOperandType.Number);
        AddEntry(container, byte1: 12, byte2: 34, ResourceStrings.ResolveString(1898416938), CffOperandType.Number);
        AddEntry(container, byte1: 12, byte2: 35, ResourceStrings.ResolveString(1898416985), CffOperandType.Number);
        AddEntry(container, byte1: 12, byte2: 36, ResourceStrings.ResolveString(1898416975), CffOperandType.Number);
        AddEntry(container, byte1: 12, byte2: 37, ResourceStrings.ResolveString(1898417021), CffOperandType.Number);
        AddEntry(container, byte1: 12, byte2: 38, ResourceStrings.ResolveString(1898417004), CffOperandType.SID);

        AddEntry(container, byte1: 6, ResourceStrings.ResolveString(1898416995), CffOperandType.Delta);
        AddEntry(container, byte1: 7, ResourceStrings.ResolveString(1898417036), CffOperandType.Delta);
        AddEntry(container, byte1: 8, ResourceStrings.ResolveString(1898417085), CffOperandType.Delta);
        AddEntry(container, byte1: 9, ResourceStrings.ResolveString(1898417071), CffOperandType.Delta);
        AddEntry(container, byte1: 12, byte2: 9, ResourceStrings.ResolveString(1898417110), CffOperandType.Number);
        AddEntry(container, byte1: 12, byte2: 10, ResourceStrings.ResolveString(1898417094), CffOperandType.Number);
        AddEntry(container, byte1: 12, byte2: 11, ResourceStrings.ResolveString(1898417142), CffOperandType.Number);
        AddEntry(container, byte1: 10, ResourceStrings.ResolveString(1898417125), CffOperandType.Number);
        AddEntry(container, byte1: 11, ResourceStrings.ResolveString(1898416153), CffOperandType.Number);
        AddEntry(container, byte1: 12, byte2: 12, ResourceStrings.ResolveString(1898416141), CffOperandType.Delta);
        AddEntry(container, byte1: 12, byte2: 13, ResourceStrings.ResolveString(1898416189), CffOperandType.Delta);
        AddEntry(container, byte1: 12, byte2: 14, ResourceStrings.ResolveString(1898416173), CffOperandType.Boolean);
        AddEntry(container, byte1: 12, byte2: 17, ResourceStrings.ResolveString(1898416221), CffOperandType.Number);
        AddEntry(container, byte1: 12, byte2: 18, ResourceStrings.ResolveString(1898416201), CffOperandType.Number);
        AddEntry(container, byte1: 12, byte2: 19, ResourceStrings.ResolveString(1898416247), CffOperandType.Number);
        AddEntry(container, byte1: 19, ResourceStrings.ResolveString(1898416287), CffOperandType.Number);
        AddEntry(container, byte1: 20, ResourceStrings.ResolveString(1898416275), CffOperandType.Number);
        AddEntry(container, byte1: 21, ResourceStrings.ResolveString(1898416319), CffOperandType.Number);

        return container;
    }

    private static void AddEntry(Dictionary<int, PdfEncodingEntry> container, byte byte1, byte byte2, string name, CffOperandType figures)
    {
        // The second byte goes to bits 8–15. Bytes are at most 255, so the key stays below 65536
        // and cannot overflow an int.
        container.Add(byte2 << 8 | byte1, new PdfEncodingEntry(name, byte1, byte2, figures));
    }

    private static void AddEntry(Dictionary<int, PdfEncodingEntry> container, byte byte1, string name, CffOperandType figures)
    {
        // The key is just byte1, identical to the two-byte overload with byte2 0, so a code
        // registered both ways would throw on the second Add.
        container.Add(byte1, new PdfEncodingEntry(name, byte1, value2: 0, figures));
    }
}
