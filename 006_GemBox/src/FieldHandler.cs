/*
 * Writes a field into markup by choosing an element from the field's FieldType. In result-only
 * contexts the visible result inlines are written and nothing else. Otherwise three lookup tables
 * name an element for document, date/merge and statistic fields. DocProperty fields resolve their
 * argument name through fieldTypeMap, then either recurse with the mapped type or fall back to
 * custom properties. FileName, MergeField and Ref/PageRef get their own elements, and any other
 * type writes its result inlines unwrapped. A FieldContext carries the writer, context, field and
 * chosen element name into the start-element callbacks that the shared helper invokes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Document;

internal static partial class FieldHandler
{
	/// <summary>
	/// For these types the start element has no attributes; ApplyStyleResult opens it using the
	/// looked-up name.
	/// </summary>
	static readonly Dictionary<FieldType, string> docPropertiesMap = new Dictionary<FieldType, string>()
	{
		{ FieldType.Author, "dc:creator" },
		{ FieldType.Comments, "dc:description" },
		{ FieldType.EditTime, "cp:editTime" },
		{ FieldType.Keywords, "cp:keywords" },
		{ FieldType.LastSavedBy, "cp:lastModifiedBy" },
		{ FieldType.RevNum, "cp:revision" },
		{ FieldType.Subject, "dc:subject" },
		{ FieldType.Template, "cp:template" },
		{ FieldType.Title, "dc:title" },
	};

	/// <summary>
	/// For these types the start element also gets a format attribute, converted from the field's
	/// first general argument.
	/// </summary>
	static readonly Dictionary<FieldType, string> appPropertiesMap = new Dictionary<FieldType, string>()
	{
		{ FieldType.NumWords, "app:Words" },
		{ FieldType.Page, "page" },
		{ FieldType.NumPages, "app:Pages" },
	};

	/// <summary>
	/// The keys of the three maps do not overlap, so the order in which WriteMetadataProperty
	/// checks them does not change the result.
	/// </summary>
	static readonly Dictionary<FieldType, string> fieldMap = new Dictionary<FieldType, string>()
	{
		{ FieldType.CreateDate, "dcterms:created" },
		{ FieldType.Date, "date" },
		{ FieldType.MergeRec, "MergeRecord" },
		{ FieldType.Next, "NextRecord" },
		{ FieldType.PrintDate, "cp:lastPrinted" },
		{ FieldType.SaveDate, "dcterms:modified" },
	};

	/// <summary>
	/// Maps a DOCPROPERTY argument to the field type that produces the same output. Keys are
	/// compared ignoring case, so "Title", "TITLE" and "title" all resolve to Title. The two
	/// underscore names map to DocProperty itself and are resolved by name further down.
	/// </summary>
	static readonly Dictionary<string, FieldType> fieldTypeMap = new Dictionary<string, FieldType>(System.StringComparer.OrdinalIgnoreCase)
	{
		{ "author", FieldType.Author },
		{ "createdate", FieldType.CreateDate },
		{ "comments", FieldType.Comments },
		{ "_DocComments", FieldType.DocProperty },
		{ "keywords", FieldType.Keywords },
		{ "lastSavedBy", FieldType.LastSavedBy },
		{ "printdate", FieldType.PrintDate },
		{ "savedate", FieldType.SaveDate },
		{ "numpages", FieldType.NumPages },
		{ "_DocSubject", FieldType.DocProperty },
		{ "revnum", FieldType.RevNum },
		{ "subject", FieldType.Subject },
		{ "template", FieldType.Template },
		{ "title", FieldType.Title },
		{ "edittime", FieldType.EditTime },
		{ "numwords", FieldType.NumWords },
	};

	/// <summary>
	/// With exactly one Run as the result, DocumentWriter2 wraps that run between the start and end
	/// callbacks. With any other result shape, only an empty element (start, then end) is written.
	/// </summary>
	static void WriteMetadataProperty(MarkupWriter writer, ExportContext context, Field field, Action writeStart)
	{
		if (field.ResultElements.Count == 1 && field.ResultElements[0] is Run run)
		{
			DocumentWriter2.WriteMetadataProperty(writer, context, run, writeStart, writer.WriteEndElement);
			return;
		}

		writeStart();
		writer.WriteEndElement();
	}

	static void WriteMetadataProperty(MarkupWriter writer, ExportContext context, Field field, FieldType type)
	{
		var state = new FieldContext();
		state.target = writer;
		state.context = context;
		state.field = field;

		if (state.context.IsResultOnly())
		{
			DocumentWriter2.WriteInlines(state.target, state.context, ElementExtensions.GetInlines2(state.field.ResultElements));
			return;
		}

		// Each successful lookup leaves the element name in state.name, which the callback reads
		// later, so the name must be set before the helper runs.
		if (docPropertiesMap.TryGetValue(type, out state.name))
		{
			WriteMetadataProperty(state.target, state.context, state.field, state.ApplyStyleResult);
			return;
		}

		if (fieldMap.TryGetValue(type, out state.name))
		{
			WriteMetadataProperty(state.target, state.context, state.field, state.ApplyFieldResult);
			return;
		}

		if (appPropertiesMap.TryGetValue(type, out state.name))
		{
			// The format is computed once, before the callback, and captured by the lambda.
			var format = DocumentConverters.ConvertNumberingFormatToStyle(DocumentExtensions6.FindFirstGeneralValue(DocumentExtensions6.ToInstructionList(state.field)));
			WriteMetadataProperty(state.target, state.context, state.field,
				() => state.target.WriteStartElement(state.name).WriteAttributeString(ResourceStrings.GetString(-1864977224), format));
			return;
		}

		switch (type)
		{
			case FieldType.DocProperty:
			{
				// Example: DOCPROPERTY Title gives the name "Title", which maps to
				// FieldType.Title; the recursive call then finds it in docPropertiesMap and writes
				// a dc:title element.
				var name = DocumentExtensions6.FindFirstGeneralValue(DocumentExtensions6.ToInstructionList(state.field));

				if (!fieldTypeMap.TryGetValue(name, out var mappedType))
				{
					// A name found in neither the map nor the document's custom properties only
					// gets its result inlines written.
					if (state.context.GetDocument().DocumentProperties.Custom.ContainsKey(name))
					{
						WriteMetadataPropertyCustom(state.target, state.context, state.field);
						return;
					}

					DocumentWriter2.WriteInlines(state.target, state.context, ElementExtensions.GetInlines2(state.field.ResultElements));
					return;
				}

				// Recursion ends after one level, because the mapped type is never DocProperty and
				// so this case is not re-entered.
				if (mappedType != FieldType.DocProperty)
				{
					WriteMetadataProperty(state.target, state.context, state.field, mappedType);
					return;
				}

				string map;
				// Only "_DocComments" and "_DocSubject" map to DocProperty, so they reach here.
				// Lower-casing them selects the matching element name.
				switch (name.ToLowerInvariant())
				{
					case "_doccomments":
						map = "dc:description";
						break;
					case "_docsubject":
						map = "dc:subject";
						break;
					default:
						map = null;
						break;
				}

				state.name = map;
				if (state.name != null)
				{
					WriteMetadataProperty(state.target, state.context, state.field, state.ApplyPropertyResult);
					return;
				}

				break;
			}

			case FieldType.FileName:
			{
				// The \p switch chooses between two path attribute values.
				var pathValue = DocumentExtensions6.ContainsFieldNamed(DocumentExtensions6.ToInstructionList(state.field), "\\p")
					? ResourceStrings.GetString(-1865192002)
					: ResourceStrings.GetString(-1864986501);

				// Here the result inlines are written between start and end whatever their count,
				// unlike the single-Run helper.
				state.target.WriteStartElement(ResourceStrings.GetString(-1864985039))
					.WriteAttributeString(ResourceStrings.GetString(-1864984959), ResourceStrings.GetString(-1865187501))
					.WriteAttributeString(ResourceStrings.GetString(-1864986610), pathValue);
				DocumentWriter2.WriteInlines(state.target, state.context, ElementExtensions.GetInlines2(state.field.ResultElements));
				state.target.WriteEndElement();
				return;
			}

			// The merge field's first general argument becomes an attribute, and its result
			// inlines become the element content.
			case FieldType.MergeField:
				state.target.WriteStartElement(ResourceStrings.GetString(-1864984736))
					.WriteAttributeString(ResourceStrings.GetString(-1864986603), DocumentExtensions6.FindFirstGeneralValue(DocumentExtensions6.ToInstructionList(state.field)));
				DocumentWriter2.WriteInlines(state.target, state.context, ElementExtensions.GetInlines2(state.field.ResultElements));
				state.target.WriteEndElement();
				return;

			case FieldType.PageRef:
			case FieldType.Ref:
			{
				var args = DocumentExtensions6.ToInstructionList(state.field);
				var name = DocumentExtensions6.FindFirstGeneralValue(args);
				// Example: Ref always gives "RefField". PAGEREF Bm \p gives "RelativePosition",
				// and PAGEREF Bm without \p gives "AbsolutePosition".
				var generalSwitch = type == FieldType.Ref ? "RefField" : DocumentExtensions6.ContainsFieldNamed(args, "\\p") ? "RelativePosition" : "AbsolutePosition";

				// This goes through the helper, so the field's result appears inside the element
				// only when it is a single Run.
				WriteMetadataProperty(state.target, state.context, state.field,
					() => state.target.WriteStartElement(ResourceStrings.GetString(-1864986542))
						.WriteAttributeString(ResourceStrings.GetString(-1864986146), name)
						.WriteAttributeString("GeneralSwitch", generalSwitch));
				return;
			}

			default:
				DocumentWriter2.WriteInlines(state.target, state.context, ElementExtensions.GetInlines2(state.field.ResultElements));
				break;
		}
	}

	static void WriteMetadataPropertyCustom(MarkupWriter writer, ExportContext context, Field field)
	{
		// A fresh empty Run stands in when the result is not a single Run, so the helper always
		// gets a run to wrap.
		var contentText = field.ResultElements.Count == 1 && field.ResultElements[0] is Run run ? run : new Run(context.GetDocument());

		// The custom property name is the value of the first instruction whose kind is
		// FieldKind.None.
		var name = DocumentExtensions6.ToInstructionList(field).FirstOrDefault(instruction => instruction.GetKind() == FieldKind.None).GetValue();

		DocumentWriter2.WriteMetadataProperty(
			writer,
			context,
			contentText,
			() => writer.WriteStartElement(ResourceStrings.GetString(-1864986550)).WriteAttributeString(ResourceStrings.GetString(-1864973234), name),
			writer.WriteEndElement);
	}

	/// <summary>
	/// Entry point: dispatches on the field's own type; DocProperty may recurse once with a mapped
	/// type.
	/// </summary>
	public static void WriteMetadataProperty(MarkupWriter writer, ExportContext context, Field field)
	{
		WriteMetadataProperty(writer, context, field, field.FieldType);
	}

	sealed partial class FieldContext
	{
		/// <summary>
		/// Each method that runs a callback sets this state first; the callbacks only read it.
		/// </summary>
		public MarkupWriter target;
		public string name;
		public ExportContext context;
		public Field field;

		/// <summary>
		/// ApplyStyleResult and ApplyPropertyResult both open an attribute-free element named by
		/// name; the caller writes the end element.
		/// </summary>
		internal void ApplyStyleResult()
		{
			target.WriteStartElement(name);
		}

		internal void ApplyPropertyResult()
		{
			target.WriteStartElement(name);
		}
	}
}
