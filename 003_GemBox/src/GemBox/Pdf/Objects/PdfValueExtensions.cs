/*
 * Helpers for PDF value typing. They turn types and PdfValueTypes flag sets into readable names
 * for error messages, fetch dictionary entries and array items while checking required and
 * expected types, and convert a value between name and string when the expected types allow it.
 * Two parallel tables tie each PdfBasicObjectType index to its flag and its name, and several
 * helpers index into them by the enum's integer value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Pdf.Objects {

internal static class PdfValueExtensions {

	/// <summary>
	/// Position i holds the flag for the PdfBasicObjectType whose integer value is i; HasType and
	/// GetObjectTypes depend on this order.
	/// </summary>
	private static readonly PdfValueTypes[] orderedValueTypes = {
		PdfValueTypes.Null,
		PdfValueTypes.Boolean,
		PdfValueTypes.Number,
		PdfValueTypes.Name,
		PdfValueTypes.String,
		PdfValueTypes.Array,
		PdfValueTypes.Dictionary,
		PdfValueTypes.Stream,
	};

	/// <summary>
	/// Same order as orderedValueTypes, plus "indirect" at the end so that
	/// ToPdfString(PdfBasicObjectType) can also name indirect objects.
	/// </summary>
	private static readonly string[] orderedValueTypeNames = {
		"null",
		"boolean",
		"number",
		"name",
		"string",
		"array",
		"dictionary",
		"stream",
		"indirect",
	};

	private static readonly IDictionary<Type, string> typeNames = new Dictionary<Type, string> {
		{ PdfBasicObject.Null.GetType(), "null" },
		{ typeof(PdfBoolean), "boolean" },
		{ typeof(PdfNumber), "number" },
		{ typeof(PdfInteger), "integer" },
		{ typeof(PdfName), "name" },
		{ typeof(PdfString), "string" },
		{ typeof(PdfArray), "array" },
		{ typeof(PdfDictionary), "dictionary" },
		{ typeof(PdfStream), "stream" },
		{ typeof(PdfIndirectObject), "indirect" },
	};

	public static string ToPdfString(Type type) {

		// Walks up the base types until one has a name, so a subclass gets its nearest named
		// ancestor's name; a type with no named ancestor gives null.
		while (type != null) {

			if (typeNames.TryGetValue(type, out var result))
				return result;

			type = type.BaseType;
		}

		return null;
	}

	public static string ToPdfString(this PdfBasicObjectType objectType) => orderedValueTypeNames[(int)objectType];

	private static IEnumerable<string> GetTypeNames(this PdfValueTypes valueTypes) {

		for (int i = 0; i < orderedValueTypes.Length; i++) {
			if ((valueTypes & orderedValueTypes[i]) != 0)
				yield return orderedValueTypeNames[i];
		}
	}

	public static string ToPdfString(this PdfValueTypes valueTypes) {

		var names = valueTypes.GetTypeNames().ToArray();
		// Names follow table order, not flag order. For example, Number, Name and String give
		// "number, name or string", and an empty set gives an empty string.
		return names.Length switch {
			0 => string.Empty,
			1 => names[0],
			_ => string.Join(", ", names, 0, names.Length - 1) + " or " + names[names.Length - 1],
		};
	}

	// GetValue

	public static PdfBasicObject GetValue(this PdfDictionary dictionary, PdfDictionaryEntryInfo entryInfo) {

		// A missing dictionary counts as a missing entry: it is an error only when the entry is
		// Required, and otherwise gives null.
		if (dictionary == null) {

			if (entryInfo.Options.HasOption(PdfValueOptions.Required))
				throw new InvalidPdfDictionaryEntryException("Dictionary is null.", entryInfo, dictionary, null);

			return null;
		}

		return dictionary[entryInfo];
	}

	public static T GetValue<T>(this PdfDictionary dictionary, PdfDictionaryEntryInfo entryInfo) where T : PdfBasicObject {

		var result = GetValue(dictionary, entryInfo);

		// A non-null result of type T is returned and a null result passes through as null. A
		// value of any other type falls through to the exception naming the expected type.
		switch (result as T) {

		case T value:
			return value;

		case null when result == null:
			return null;
		}

		throw new InvalidPdfDictionaryEntryException(Messages.PdfDictionaryEntryValueIsNotOfType(ToPdfString(typeof(T))),
			entryInfo, dictionary, GetValue(dictionary, entryInfo));
	}

	public static PdfBasicObject GetValue(this PdfArray array, int index, PdfArrayItemInfo itemInfo) {

		// Array counterpart of the dictionary lookup; a null array throws only when the item is
		// Required.
		if (array == null) {

			if (itemInfo.Options.HasOption(PdfValueOptions.Required))
				throw new InvalidPdfArrayItemException("Array is null.", itemInfo, array, index, null);

			return null;
		}

		return array[index, itemInfo];
	}

	public static T GetValue<T>(this PdfArray array, int index, PdfArrayItemInfo itemInfo) where T : PdfBasicObject {

		var result = GetValue(array, index, itemInfo);

		switch (result as T) {

		case T value:
			return value;

		case null when result == null:
			return null;
		}

		throw new InvalidPdfArrayItemException(Messages.PdfArrayItemIsNotOfType(ToPdfString(typeof(T))),
			itemInfo, array, index, GetValue(array, index, itemInfo));
	}

	// Misc

	public static bool IsNull(this PdfBasicObject obj) => obj == null ||
		obj.IsNull ||
		(obj.IsIndirect && ((PdfIndirectObject)obj).Value.IsNull);

	public static bool HasType(this PdfValueTypes valueTypes, PdfBasicObjectType objectType) =>
		(valueTypes & orderedValueTypes[(int)objectType]) != 0;

	public static bool HasOption(this PdfValueOptions valueOptions, PdfValueOptions option) =>
		(valueOptions & option) != 0;

	/// <summary>
	/// Enumerates only the first eight types, so IndirectObject is never produced.
	/// </summary>
	public static IEnumerable<PdfBasicObjectType> GetObjectTypes(this PdfValueTypes valueTypes) {

		for (int i = 0; i < orderedValueTypes.Length; i++) {

			var objectType = (PdfBasicObjectType)i;

			if (valueTypes.HasType(objectType))
				yield return objectType;
		}
	}

	/// <summary>
	/// Only name-to-string and string-to-name conversions exist. Every other source type has an
	/// empty table, so ConvertFrom returns null for it.
	/// </summary>
	private static readonly Dictionary<PdfBasicObjectType, Dictionary<PdfBasicObjectType, Func<PdfBasicObject, PdfBasicObject>>> conversionMappings = new Dictionary<PdfBasicObjectType, Dictionary<PdfBasicObjectType, Func<PdfBasicObject, PdfBasicObject>>> {
		[PdfBasicObjectType.Null] = new Dictionary<PdfBasicObjectType, Func<PdfBasicObject, PdfBasicObject>>(),
		[PdfBasicObjectType.Boolean] = new Dictionary<PdfBasicObjectType, Func<PdfBasicObject, PdfBasicObject>>(),
		[PdfBasicObjectType.Number] = new Dictionary<PdfBasicObjectType, Func<PdfBasicObject, PdfBasicObject>>(),
		[PdfBasicObjectType.Name] = new Dictionary<PdfBasicObjectType, Func<PdfBasicObject, PdfBasicObject>> {
			[PdfBasicObjectType.String] = obj => PdfString.Create(((PdfName)obj).ToString()),
		},
		[PdfBasicObjectType.String] = new Dictionary<PdfBasicObjectType, Func<PdfBasicObject, PdfBasicObject>> {
			[PdfBasicObjectType.Name] = obj => PdfName.Create(((PdfString)obj).Value),
		},
		[PdfBasicObjectType.Array] = new Dictionary<PdfBasicObjectType, Func<PdfBasicObject, PdfBasicObject>>(),
		[PdfBasicObjectType.Dictionary] = new Dictionary<PdfBasicObjectType, Func<PdfBasicObject, PdfBasicObject>>(),
		[PdfBasicObjectType.Stream] = new Dictionary<PdfBasicObjectType, Func<PdfBasicObject, PdfBasicObject>>(),
		[PdfBasicObjectType.IndirectObject] = new Dictionary<PdfBasicObjectType, Func<PdfBasicObject, PdfBasicObject>>(),
	};

	public static bool TryConvertFrom(this PdfValueTypes valueTypes, PdfBasicObject pdfBasicObject, out PdfBasicObject result) {
		result = ConvertFrom(valueTypes, pdfBasicObject);
		return result != null;
	}

	/// <summary>
	/// The first requested type, in table order, that the source's table can produce wins. For
	/// example, a PdfName with valueTypes Name|String yields a new PdfString, since the name table
	/// holds only a string conversion.
	/// </summary>
	public static PdfBasicObject ConvertFrom(this PdfValueTypes valueTypes, PdfBasicObject pdfBasicObject) {

		if (!conversionMappings.TryGetValue(pdfBasicObject.ObjectType, out var objectConversionMappings))
			return null;

		foreach (var objectType in valueTypes.GetObjectTypes()) {
			if (objectConversionMappings.TryGetValue(objectType, out var func))
				return func(pdfBasicObject);
		}
		return null;
	}
}}
