/*
 * Parses a workbook metadata part into a new Metadata object, which the constructor also stores on
 * the read context so later readers can resolve cell metadata indexes. Types, future metadata
 * blocks and cell metadata blocks are parsed into the model. The metadataStrings, mdxMetadata,
 * valueMetadata and extLst sections are kept as raw XML strings. After reading, the object is
 * attached to the workbook's preserved part when the file's Tag holds one.
 */
using GemBox.OpenXml.Xml;
using GemBox.Spreadsheet.OpenXml.Preservation;

namespace GemBox.Spreadsheet.OpenXml.Metadata;

internal class MetadataReader : OpenXmlPartReader {

	#region Fields

	private readonly ExcelFile excelFile;
	private readonly Metadata metadata;

	#endregion

	#region Methods

	public static void Read(string metadataPartPath, ReadContext packageContext, ExcelFile excelFile) {
		new MetadataReader(metadataPartPath, packageContext, excelFile).ReadPart();
	}

	private MetadataReader(string metadataPartPath, ReadContext packageContext, ExcelFile excelFile) : base(metadataPartPath, packageContext) {
		this.excelFile = excelFile;
		this.metadata = packageContext.Metadata = new Metadata();
	}

	#endregion

	#region Methods (Protected)

	protected override bool IsSupported => true;

	protected override PreservedPartBase PreservedPartCore => null;

	protected override void ReadRootElement(XElement root) {
		this.ReadMetadata(root);
	}

	protected override void AttachPreservedPart() {
		if (this.excelFile.Tag is PreservedXlsxWorkbookPart preservedWorkbookPart)
			preservedWorkbookPart.Metadata = this.metadata;
	}

	#endregion

	#region Methods (Private)

	private void ReadMetadata(XElement element) {
		// Child elements with any other name are skipped and not kept.
		foreach (XElement child in element.Elements) {
			switch (child.Name) {
				case "metadataTypes":
					this.ReadMetadataTypes(child);
					break;
				case "metadataStrings":
					this.metadata.MetadataStrings = child.Xml;
					break;
				case "mdxMetadata":
					this.metadata.MdxMetadata = child.Xml;
					break;
				case "futureMetadata":
					this.ReadFutureMetadata(child);
					break;
				case "cellMetadata":
					this.ReadCellMetadata(child);
					break;
				case "valueMetadata":
					this.metadata.ValueMetadata = child.Xml;
					break;
				case "extLst":
					this.metadata.ExtLst = child.Xml;
					break;
			}
		}
	}

	/// <summary>
	/// Children other than bk are kept as raw XML. On write they follow all the blocks.
	/// </summary>
	private void ReadFutureMetadata(XElement futureMetadataElement) {
		var futureMetadata = new FutureMetadata {
			Name = futureMetadataElement["name"]
		};

		foreach (XElement child in futureMetadataElement.Elements) {
			if (child.Name == "bk") {
				futureMetadata.Bks.Add(this.ReadFutureMetadataBlock(child));
			} else {
				futureMetadata.PreservedElements.Add(child.Xml);
			}
		}

		this.metadata.FutureMetadata.Add(futureMetadata);
	}

	private FutureMetadataBlock ReadFutureMetadataBlock(XElement bk) {
		var futureMetadataBlock = new FutureMetadataBlock();

		// Only extLst children of a bk are read. Each ext becomes one Extension in document order,
		// which keeps position-based lookups valid.
		foreach (XElement child in bk.Elements) {
			if (child.Name == "extLst") {
				foreach (XElement ext in child.Elements) {
					var extension = new Extension {
						Uri = ext["uri"]
					};

					foreach (XElement extensionChild in ext.Elements) {
						if (extensionChild.Name == "dynamicArrayProperties") {
							extension.Content = this.ReadDynamicArrayProperties(extensionChild);

						} else {
							// Other children are appended as XML text, so two such children A and
							// B give Content equal to A followed by B. A null Content adds nothing
							// in front.
							extension.Content = (extension.Content as string) + extensionChild.Xml;
						}
					}
					futureMetadataBlock.Extensions.Add(extension);
				}
			}
		}

		return futureMetadataBlock;
	}

	/// <summary>
	/// A missing fCollapsed or fDynamic attribute reads as false. Child elements are stored as raw
	/// XML.
	/// </summary>
	private DynamicArrayProperties ReadDynamicArrayProperties(XElement dynamicArrayPropertiesElement) {
		var dynamicArrayProperties = new DynamicArrayProperties {
			Collapsed = dynamicArrayPropertiesElement.AttributeAsBoolean("fCollapsed", false),
			Dynamic = dynamicArrayPropertiesElement.AttributeAsBoolean("fDynamic", false),
		};

		foreach (XElement child in dynamicArrayPropertiesElement.Elements) {
			dynamicArrayProperties.PreservedElements.Add(child.Xml);
		}

		return dynamicArrayProperties;
	}

	private void ReadMetadataTypes(XElement metadataTypes) {
		foreach (XElement child in metadataTypes.Elements) {
			var metadataType = new MetadataType();

			// Every attribute is copied unchanged, including name, which Metadata uses to find the
			// matching futureMetadata. The type's list position plus one is the t value that
			// records refer to.
			foreach (var attribute in child.Attributes) {
				metadataType.Attributes[attribute.Key] = attribute.Value;
			}

			this.metadata.MetadataTypes.Add(metadataType);
		}
	}

	private void ReadCellMetadata(XElement cellMetadataRecord) {
		foreach (XElement child in cellMetadataRecord.Elements) {
			if (child.Name == "bk") {
				this.metadata.CellMetadata.Bks.Add(this.ReadCellMetadataBlock(child));
			}
		}
	}

	private MetadataBlock ReadCellMetadataBlock(XElement element) {
		var metadataRecord = new MetadataBlock();

		foreach (XElement child in element.Elements) {
			if (child.Name == "rc") {
				// t and v are stored unchanged. t is 1-based into MetadataTypes and v is 0-based
				// into the future metadata blocks.
				var t = child.AttributeAsInt("t");
				var v = child.AttributeAsInt("v");
				var record = new CellMetadataRecord {
					TypeIndex = t,
					ValueIndex = v
				};
				metadataRecord.MetadataRecords.Add(record);
			}
		}

		return metadataRecord;
	}

	#endregion
}
