/*
 * Writes the workbook's report part, along with one picture part and relationship per document
 * picture. Render builds the writer and runs the base Save, which consults ShouldWrite, GetParts,
 * the name and content type, and WriteXml. Nothing is written when the report state is empty.
 */
using GemBox.Spreadsheet;
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class WorkbookPictureWriter : ImagePartWriter
{
	private WorkbookPictureWriter(WorkbookWriter writer)
		: base(writer)
	{
	}

	public static string Render(WorkbookWriter writer)
	{
		return new WorkbookPictureWriter(writer).Save();
	}

	private ReportState GetState()
	{
		return GetPackage().GetDocument().GetProperties()
			.GetReportState();
	}

	protected override bool ShouldWrite()
	{
		return !GetState().IsEmpty();
	}

	protected override UniqueItemSet GetParts()
	{
		return GetState().GetTarget();
	}

	protected override string GetBaseName()
	{
		return FunctionDescriptors.FunctionEntry28.GetPartBaseName();
	}

	protected override string GetContentType()
	{
		return FunctionDescriptors.FunctionEntry28.GetContentType();
	}

	protected override void WriteXml(XmlWriter2 writer)
	{
		WriteContent(writer);
	}

	private void WriteContent(XmlWriter2 writer)
	{
		writer.WriteStartElement(FunctionDescriptors.FunctionEntry28.GetRootElement());
		writer.WriteAttribute<string>(StringTable.GetLabel(-535794864), FunctionDescriptors.FunctionEntry28.GetNamespace());
		writer.WriteAttribute<string>(StringTable.GetLabel(-535079371), StringTable.GetLabel(-535465746));
		// Each name from the report state becomes its own element under the root, ahead of the
		// content-type text.
		foreach (string item in GetState().GetNames())
		{
			writer.WriteElementString(StringTable.GetLabel(-535365974), StringTable.GetLabel(-535082666), item);
		}
		// Each picture is stored as a new part and linked by a relationship whose id is the
		// picture's key. Duplicate keys are therefore rejected by the dictionary before reaching
		// this loop.
		foreach (KeyValuePair<string, ValueTuple<MemoryStream, ExcelPictureFormat>> item2 in GetPackage().GetDocument().Pictures)
		{
			StringHelper.Deconstruct(item2, out var key, out var picture);
			string text = key;
			string value = GetPackage().AddPicturePart(PartName(), picture.Item1, picture.Item2, (GemBox.Spreadsheet.Drawing.Content)null);
			GetRelations().AddRelationship(text, RelationshipDescriptors.Image.GetRelationshipType(), value, false);
		}
		// The content type is written as the root's text after the child elements, then the root
		// is closed.
		writer.WriteValue(GetState().GetContentType());
		writer.WriteEndElement();
	}
}
