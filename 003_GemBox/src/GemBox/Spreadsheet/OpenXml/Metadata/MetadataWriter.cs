/*
 * Serializes the Metadata held on the write context back into a metadata part. Parsed sections are
 * rebuilt from the model, and sections the reader kept as raw XML are written as they are. The
 * index links (1-based t into metadataTypes, 0-based v into futureMetadata blocks) hold only while
 * the order of the lists is unchanged. HasData reports whether the context holds any Metadata at
 * all.
 */
using GemBox.OpenXml.Xml;
using System.Collections.Generic;

namespace GemBox.Spreadsheet.OpenXml.Metadata;

internal class MetadataWriter : OpenXmlPartWriter {

	#region Methods

	public static string Write(WriteContext packageContext) {
		return new MetadataWriter(packageContext).WritePart();
	}

	private MetadataWriter(WriteContext packageContext) : base(packageContext) { }

	#endregion

	#region Methods (Protected)

	protected override bool HasData => this.PackageContext.Metadata != null;

	protected override GemBox.Spreadsheet.OpenXml.Preservation.PreservedPartBase PreservedPartCore => null;

	protected override string DesiredPartPath => SpreadsheetTransitionalPartTypes.Metadata.GetCommonPath();

	protected override string PartContentType => SpreadsheetTransitionalPartTypes.Metadata.ContentType;

	protected override void WriteRootElement(XWriter writer) {
		this.WriteMetadata(writer);
	}

	#endregion

	#region Methods (Private)

	/// <summary>
	/// Sections are written in the order the schema requires, parsed and raw preserved ones alike.
	/// </summary>
	private void WriteMetadata(XWriter writer) {
		writer.WriteStartElement(SpreadsheetTransitionalPartTypes.Metadata.CommonPrefixedRootElement);

		// The xda prefix declared here is the one the dynamicArrayProperties elements written
		// later rely on.
		writer.WriteAttribute("xmlns", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
		writer.WriteAttribute("xmlns:xlrd", "http://schemas.microsoft.com/office/spreadsheetml/2017/richdata");
		writer.WriteAttribute("xmlns:xda", "http://schemas.microsoft.com/office/spreadsheetml/2017/dynamicarray");

		this.WriteMetadataTypes(writer, this.PackageContext.Metadata.MetadataTypes);

		writer.WriteRaw(this.PackageContext.Metadata.MetadataStrings);
		writer.WriteRaw(this.PackageContext.Metadata.MdxMetadata);

		foreach (var futureMetadata in this.PackageContext.Metadata.FutureMetadata) {
			this.WriteFutureMetadata(writer, futureMetadata);
		}

		this.WriteCellMetadata(writer, this.PackageContext.Metadata.CellMetadata);

		writer.WriteRaw(this.PackageContext.Metadata.ValueMetadata);
		writer.WriteRaw(this.PackageContext.Metadata.ExtLst);

		writer.WriteEndElement();
	}

	private void WriteMetadataTypes(XWriter writer, IList<MetadataType> metadataTypes) {
		// An empty type list leaves out the whole element. The cellMetadata element, by contrast,
		// is always written, even with a count of zero.
		if (metadataTypes.Count == 0) {
			return;
		}

		writer.WriteStartElement("metadataTypes");
		writer.WriteAttribute("count", metadataTypes.Count);

		foreach (var metadataType in metadataTypes) {
			this.WriteMetadataType(writer, metadataType);
		}

		writer.WriteEndElement();
	}

	private void WriteMetadataType(XWriter writer, MetadataType metadataType) {
		writer.WriteStartElement("metadataType");

		foreach (var attribute in metadataType.Attributes) {
			writer.WriteAttribute(attribute.Key, attribute.Value);
		}

		writer.WriteEndElement();
	}

	private void WriteFutureMetadata(XWriter writer, FutureMetadata futureMetadata) {
		writer.WriteStartElement("futureMetadata");

		// count is the number of bk blocks only. Kept non-bk children are written after all the
		// blocks, whatever their position was in the source.
		writer.WriteAttribute("name", futureMetadata.Name);
		writer.WriteAttribute("count", futureMetadata.Bks.Count);

		foreach (var bk in futureMetadata.Bks) {
			this.WriteFutureMetadataBlock(writer, bk);
		}

		foreach(var element in futureMetadata.PreservedElements) {
			writer.WriteRaw(element);
		}

		writer.WriteEndElement();
	}

	private void WriteFutureMetadataBlock(XWriter writer, FutureMetadataBlock futureMetadataBlock) {
		writer.WriteStartElement("bk");
		// Every block is wrapped in extLst, even one with no extensions, since the reader only
		// takes extensions from there.
		writer.WriteStartElement("extLst");

		foreach (var extension in futureMetadataBlock.Extensions) {
			this.WriteExtension(writer, extension);
		}

		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WriteExtension(XWriter writer, Extension extension) {
		writer.WriteStartElement("ext");

		writer.WriteAttribute("uri", extension.Uri);
		
		// Sometimes 'DynamicArrayProperties' is considered as raw content and preserved.
		if (extension.Content is DynamicArrayProperties dynamicArrayProperties) {
			this.WriteDynamicArrayProperties(writer, dynamicArrayProperties);
		} else {
			// String content, such as concatenated unknown children, is written verbatim. Content
			// that is neither DynamicArrayProperties nor a string passes null to WriteRaw.
			writer.WriteRaw(extension.Content as string);
		}

		writer.WriteEndElement();
	}

	private void WriteDynamicArrayProperties(XWriter writer, DynamicArrayProperties dynamicArrayProperties) {
		writer.WriteStartElement("xda:dynamicArrayProperties");

		// Both flags are always written, even when false, whether or not the source had them.
		writer.WriteAttribute("fDynamic", dynamicArrayProperties.Dynamic);
		writer.WriteAttribute("fCollapsed", dynamicArrayProperties.Collapsed);

		writer.WriteEndElement();
	}

	private void WriteCellMetadata(XWriter writer, CellMetadata cellMetadata) {
		writer.WriteStartElement("cellMetadata");
		writer.WriteAttribute("count", cellMetadata.Bks.Count);

		foreach (var metadataBlock in cellMetadata.Bks) {
			this.WriteMetadataBlock(writer, metadataBlock);
		}

		writer.WriteEndElement();
	}

	private void WriteMetadataBlock(XWriter writer, MetadataBlock metadataBlock) {
		writer.WriteStartElement("bk");

		foreach (var record in metadataBlock.MetadataRecords) {
			writer.WriteStartElement("rc");

			// TypeIndex and ValueIndex are written as stored, so t stays 1-based and v stays
			// 0-based, as Metadata uses them.
			writer.WriteAttribute("t", record.TypeIndex);
			writer.WriteAttribute("v", record.ValueIndex);

			writer.WriteEndElement();
		}

		writer.WriteEndElement();
	}

	#endregion
}
