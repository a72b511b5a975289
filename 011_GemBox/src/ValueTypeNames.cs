/*
 * Turns PDF value types and kind flags into readable names for messages, and offers typed lookups
 * in PDF dictionaries and arrays that throw schema errors on a missing required container or a
 * wrongly typed value. Two parallel arrays tie each ValueKind index to a PdfObjectType flag and a
 * name, and a type map resolves runtime classes, walking base types when needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal static class ValueTypeNames
{
    private static readonly PdfObjectType[] kindValues;

    private static readonly string[] kindNames;

    private static readonly Dictionary<Type, string> typeNames;

    static ValueTypeNames()
    {
        // Position i here must match ValueKind i and kindNames[i]; HasFlag, EnumerateFlags and
        // GetKindNames all rely on that alignment.
        kindValues = new PdfObjectType[]
        {
            PdfObjectType.Null,
            PdfObjectType.Boolean,
            PdfObjectType.Number,
            PdfObjectType.Name,
            PdfObjectType.String,
            PdfObjectType.Array,
            PdfObjectType.Dictionary,
            PdfObjectType.Stream
        };
        // Holds one more name than kindValues, so GetFlagName can also name a ninth kind,
        // Reference, which has no entry in kindValues.
        kindNames = new string[]
        {
            "Null", 
            "Boolean", 
            "Number", 
            "Name", 
            "String", 
            "Array", 
            "Dictionary", 
            "Stream", 
            "Reference"
        };
        typeNames = new Dictionary<Type, string>
        {
            [PdfValue.atsi().GetType()] = "Null",
            [typeof(BooleanValue)] = "Boolean",
            [typeof(NumericValue)] = "Number",
            [typeof(PdfInteger)] = StringTable.bvwc(-1061096916),
            [typeof(BinarySequence)] = "Name",
            [typeof(PdfString)] = "String",
            [typeof(PdfArray)] = "Array",
            [typeof(PdfDictionary)] = "Dictionary",
            [typeof(PdfStream)] = "Stream",
            [typeof(IndirectObject)] = "Reference"
        };
    }

    public static string GetTypeName(Type type)
    {
        string str;
        // Climbs the base-type chain until a mapped type is found, so a subclass of PdfArray
        // yields Array; if no ancestor is mapped, str is left null and null is returned.
        while (!typeNames.TryGetValue(type, out str))
        {
            var obj = type.BaseType;
            if (obj is null)
            {
                return str;
            }
            type = obj;
        }

        return str;
    }

    public static string GetFlagName(this ValueKind type)
    {
        return kindNames[(int)type];
    }

    private static IEnumerable<string> GetKindNames(this PdfObjectType types)
    {
        for (int i = 0; i < kindValues.Length; i++)
        {
            // The mask is tested against each flag separately, so several names can come back, in
            // array order.
            if ((types & kindValues[i]) != 0)
            {
                yield return kindNames[i];
            }
        }
    }

    public static string GetKindName(this PdfObjectType types)
    {
        var names = GetKindNames(types).ToArray();
        // For example, Boolean | Number | Name gives "Boolean, Number or Name", and a mask with no
        // matching flag gives an empty string.
        return names.Length switch
        {
            0 => string.Empty,
            1 => names[0],
            _ => string.Join(", ", names, 0, names.Length - 1) + " or " + names[names.Length - 1],
        };
    }

    public static PdfValue GetElement(this PdfDictionary data, VersionedName @base)
    {
        if (data is null)
        {
            // A missing dictionary is an error only when the entry's lower bound carries the
            // Required flag; otherwise the entry reads as absent.
            if (HasOption(@base.GetLowerBound(), ReferenceFlags.Required))
            {
                throw new SchemaLink("A stream object is required.", @base, data, null);
            }
            return null;
        }
        return data.biky(@base);
    }

    public static T GetElement<T>(this PdfDictionary data, VersionedName @base) where T : PdfValue
    {
        var t5 = data.GetElement(@base);
        // An absent entry returns null, while a present value of another type throws, naming the
        // expected type.
        if (t5 is not T node)
        {
            if (t5 is null)
            {
                return default;
            }
            throw new SchemaLink(MessageFormatter2.nyo(GetTypeName(typeof(T))), @base, data, data.GetElement(@base));
        }

        return node;
    }

    public static PdfValue GetItem(this PdfArray data, int index, TypedEntry @base)
    {
        if (data is null)
        {
            if (HasOption(@base.GetLowerBound(), ReferenceFlags.Required))
            {
                throw new FontResourceReference("A array object is required.", @base, data, index, null);
            }
            return null;
        }
        return data.bbye(index, @base);
    }

    public static T GetItem<T>(this PdfArray data, int index, TypedEntry @base) where T : PdfValue
    {
        var t7 = data.GetItem(index, @base);
        // Same rule as the dictionary version: absent gives null, and a wrong type throws with the
        // index and the value found.
        if (t7 is not T node)
        {
            if (t7 is null)
            {
                return default;
            }
            throw new FontResourceReference(MessageFormatter2.nyr(GetTypeName(typeof(T))), @base, data, index, data.GetItem(index, @base));
        }

        return node;
    }

    public static bool IsEmptyValue(this PdfValue token)
    {
        // An indirect object counts as empty when the value it refers to passes the same check, so
        // a reference to an empty value is treated like the value itself.
        return token is null || token.__nc96a6a0cb407ef088ccaf5ef() || token.__naf5656e6cf3187def325bf9a() && ((IndirectObject)token).GetValue().__nc96a6a0cb407ef088ccaf5ef();
    }

    public static bool HasFlag(this PdfObjectType value, ValueKind flags)
    {
        return (value & kindValues[(int)flags]) != 0;
    }

    public static bool HasOption(this ReferenceFlags value, ReferenceFlags flags)
    {
        // True when any, not necessarily all, of the given bits are set.
        var result = (value & flags) != 0;
        return result;
    }

    public static IEnumerable<ValueKind> EnumerateFlags(this PdfObjectType value)
    {
        for (int i = 0; i < kindValues.Length; i++)
        {
            var kind = (ValueKind)i;
            if (HasFlag(value, kind))
            {
                yield return kind;
            }
        }
    }
}
