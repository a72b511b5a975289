using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf;

internal static class PdfEnum
{
    /// <summary>
    /// Built once per enum type on first use through the static Instance, mapping each non-skipped
    /// field both ways to an interned PdfName.
    /// </summary>
    private sealed class PdfEnumName<TEnum>
        where TEnum : struct, Enum
    {
        public static readonly PdfEnumName<TEnum> Instance = new();

        public readonly IDictionary<TEnum, PdfName> enumMap = new Dictionary<TEnum, PdfName>();
        public readonly IDictionary<PdfName, TEnum> nameMap = new Dictionary<PdfName, TEnum>();

        private PdfEnumName()
        {
            // Enum fields are returned in the metadata token order ('Field Definition Table' in the ECMA-335 standard).
            foreach (var pair in EnumHelper.GetCustomAttribute<TEnum, PdfEnumNameAttribute>())
            {
                // If the PdfEnumNameAttribute is missing we use the declared field name.
                // If the field is skipped nothing will happen.
                if (pair.Value?.Skip ?? false)
                    continue;

                var enumValue = pair.Key;
                // Without the attribute the declared field name is the PDF name, so renaming such
                // a field changes the written output.
                var name = PdfName.Intern(pair.Value == null ? Enum.GetName(typeof(TEnum), enumValue) : pair.Value.Name);
                // Dictionary.Add throws on a duplicate, so two fields with the same value or the
                // same PDF name make the type initializer fail.
                this.enumMap.Add(enumValue, name);
                this.nameMap.Add(name, enumValue);
            }
        }
    }

    /// <summary>
    /// Same as the name map, but fields without the attribute map to their numeric value, converted
    /// to Int32 with the invariant culture.
    /// </summary>
    private sealed class PdfEnumInteger<TEnum>
        where TEnum : struct, Enum
    {
        public static readonly PdfEnumInteger<TEnum> Instance = new();

        public readonly IDictionary<TEnum, PdfInteger> enumMap = new Dictionary<TEnum, PdfInteger>();
        public readonly IDictionary<PdfInteger, TEnum> integerMap = new Dictionary<PdfInteger, TEnum>();

        private PdfEnumInteger()
        {
            // Enum fields are returned in the metadata token order ('Field Definition Table' in the ECMA-335 standard).
            foreach (var pair in EnumHelper.GetCustomAttribute<TEnum, PdfEnumIntegerAttribute>())
            {
                // If the PdfEnumIntegerAttribute is missing we use the enum field value.
                // If the field is skipped nothing will happen.
                if (pair.Value?.Skip ?? false)
                    continue;

                var enumValue = pair.Key;
                var integer = PdfInteger.Create(pair.Value == null ? Convert.ToInt32(enumValue, System.Globalization.NumberFormatInfo.InvariantInfo) : pair.Value.Value);
                this.enumMap.Add(enumValue, integer);
                // Duplicate values or integers throw here, failing the type initializer for that
                // enum.
                this.integerMap.Add(integer, enumValue);
            }
        }
    }

    /// <summary>
    /// Gets PDF name for specified enum value.
    /// </summary>
    public static PdfName GetName<TEnum>(TEnum enumValue) where TEnum : struct, Enum
    {
        if (PdfEnumName<TEnum>.Instance.enumMap.TryGetValue(enumValue, out var name))
            return name;

        // Values that are skipped or undefined have no mapping and are rejected rather than
        // written.
        throw new NotSupportedException(Messages.PdfEnumNotSupported(enumValue, typeof(TEnum).Name));
    }

    /// <summary>
    /// Gets PDF integer for specified enum value.
    /// </summary>
    public static PdfInteger GetInteger<TEnum>(TEnum enumValue) where TEnum : struct, Enum
    {
        if (PdfEnumInteger<TEnum>.Instance.enumMap.TryGetValue(enumValue, out var integer))
            return integer;

        throw new NotSupportedException(Messages.PdfEnumNotSupported(enumValue, typeof(TEnum).Name));
    }

    /// <summary>
    /// Gets enum value for specified PDF name or <c>null</c> if specified name is not mapped to any enum value.
    /// </summary>
    public static TEnum? GetEnum<TEnum>(PdfName name) where TEnum : struct, Enum
    {
        // Returns null for a null name as well as for an unmapped one, so callers must handle a
        // missing value.
        return name is not null && PdfEnumName<TEnum>.Instance.nameMap.TryGetValue(name, out var enumValue) ? enumValue : null;
    }

    /// <summary>
    /// Gets enum value for specified PDF integer or <c>null</c> if specified integer is not mapped to any enum value.
    /// </summary>
    public static TEnum? GetEnum<TEnum>(PdfInteger integer) where TEnum : struct, Enum
    {
        return integer is not null && PdfEnumInteger<TEnum>.Instance.integerMap.TryGetValue(integer, out var enumValue) ? enumValue : null;
    }
}
