/*
 * Holds the parsed contents of a workbook metadata part and works out which dynamic-array
 * properties a cell's metadata index leads to. A lookup starts at a cell metadata block and goes
 * through its records. Each record leads to a metadata type by its 1-based TypeIndex. The type
 * leads to the FutureMetadata entry whose Name equals its name attribute, and the record's 0-based
 * ValueIndex picks that entry's block. GetOrAddDynamicArrayFormula either finds a suitable
 * existing block or appends to MetadataTypes, FutureMetadata and CellMetadata together, so these
 * lists must stay aligned for later lookups.
 */
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Spreadsheet.OpenXml.Metadata;

internal class Metadata {

	#region Constants

	// DynamicArrayProperties are used in 'FutureMetadata' for XLDAPR metadata.
	private const string DynamicArrayPropertiesName = "XLDAPR";
	public const string DynamicArrayPropertiesExtensionUri = "{bdbb8cdc-fa1e-496e-a857-3c3f30c029c3}";

	#endregion

	#region Properties (Read/Write)

	public string MetadataStrings { get; set; }

	public string MdxMetadata { get; set; }

	public string ValueMetadata { get; set; }

	public string ExtLst { get; set; }

	public IList<MetadataType> MetadataTypes { get; } = new List<MetadataType>();

	public IList<FutureMetadata> FutureMetadata { get; } = new List<FutureMetadata>();

	public CellMetadata CellMetadata { get; } = new CellMetadata();

	#endregion

	#region Methods

	/// <summary>
	/// Maps a cell's 1-based index to a cell metadata block and returns the first of its records
	/// that leads to dynamic-array properties. For example, 3 selects block 2, while both 0 and 1
	/// select block 0. An index that is negative or past the end gives null.
	/// </summary>
	public DynamicArrayProperties GetDynamicArrayProperties(int cellMetadataIndex) {
		// This is 'vm' index, so it's 1 based.
		// Also, 'vm="0"' translates into 'cm="0"'.
		if (cellMetadataIndex > 0)
			cellMetadataIndex--;

		if (this.CellMetadata.Bks.Count <= cellMetadataIndex || cellMetadataIndex < 0)
			return null;

		foreach (var metadataRecord in this.CellMetadata.Bks[cellMetadataIndex].MetadataRecords) {
			var dynamicArrayProperties = this.GetDynamicArrayProperties(metadataRecord);

			if (dynamicArrayProperties != null)
				return dynamicArrayProperties;
		}

		return null;
	}

	/// <summary>
	/// Follows one record along the type-name chain. First throws when no FutureMetadata carries
	/// the type's name, and a type with no name attribute throws from the dictionary indexer.
	/// </summary>
	private DynamicArrayProperties GetDynamicArrayProperties(CellMetadataRecord metadataRecord) {
		var metadataType = this.MetadataTypes[metadataRecord.TypeIndex - 1];

		var futureMetadata = this.FutureMetadata.First((futureMetadata) => futureMetadata.Name == metadataType.Attributes["name"]);
		var futureMetadataBlock = futureMetadata.Bks[metadataRecord.ValueIndex];

		foreach (var extension in futureMetadataBlock.Extensions) {
			if (extension.Content is DynamicArrayProperties dynamicArrayProperties)
				return dynamicArrayProperties;
		}

		return null;
	}

	public int GetOrAddDynamicArrayFormula() {
		var pureDynamicArrayFormulaIndex = this.GetPureDynamicArrayFormulaIndex();

		return pureDynamicArrayFormulaIndex ?? this.AddDynamicArrayFormula();
	}

	/// <summary>
	/// Scans the cell metadata blocks in order and returns the 0-based position of the first block
	/// whose single record leads to a single extension with Dynamic set. A block with more or fewer
	/// than one record, or a future block with more or fewer than one extension, makes the method
	/// return null at once.
	/// </summary>
	private int? GetPureDynamicArrayFormulaIndex() {
		for (int metadataType = 0; metadataType < this.CellMetadata.Bks.Count; metadataType++) {
			var metadataBlock = this.CellMetadata.Bks[metadataType];

			if (metadataBlock.MetadataRecords.Count != 1)
				return null;

			var metadataRecord = metadataBlock.MetadataRecords[0];
			var typeMetadata = this.MetadataTypes[metadataRecord.TypeIndex - 1];

			var futureMetadata = this.FutureMetadata.First((futureMetadata) => futureMetadata.Name == typeMetadata.Attributes["name"]).Bks[metadataRecord.ValueIndex];

			if (futureMetadata.Extensions.Count != 1)
				return null;

			var ext = futureMetadata.Extensions[0];

			if (ext.Content is DynamicArrayProperties dynamicArrayProperties && dynamicArrayProperties.Dynamic)
				return metadataType;
		}

		return null;
	}

	/// <summary>
	/// Reuses an existing XLDAPR FutureMetadata entry when present, appending a new block to it, so
	/// ValueIndex points at that new block.
	/// </summary>
	private int AddDynamicArrayFormula() {
		var futureMetadata = this.FutureMetadata.FirstOrDefault((fm) => fm.Name == DynamicArrayPropertiesName);
		if (futureMetadata == null)
			this.FutureMetadata.Add(futureMetadata = CreateDynamicArrayFutureMetadata());
		else
			futureMetadata.Bks.Add(CreateDynamicArrayFutureMetadata().Bks[0]);
		var metadataTypeIndex = this.GetOrCreateDynamicArrayMetadataType();

		var newMetadataBlockRecord = new MetadataBlock();
		// TypeIndex is stored 1-based to match the TypeIndex - 1 lookups above, so a type at list
		// position 0 is stored as 1.
		newMetadataBlockRecord.MetadataRecords.Add(new CellMetadataRecord {
			TypeIndex = metadataTypeIndex + 1,
			ValueIndex = futureMetadata.Bks.Count - 1
		});

		this.CellMetadata.Bks.Add(newMetadataBlockRecord);
		return this.CellMetadata.Bks.Count - 1; // Returns 'vm' value.
	}

	/// <summary>
	/// Builds an XLDAPR entry with one block holding one extension with Dynamic set.
	/// AddDynamicArrayFormula either adds the whole entry or takes only its block.
	/// </summary>
	private static FutureMetadata CreateDynamicArrayFutureMetadata() {
		var futureMetadata = new FutureMetadata {
			Name = DynamicArrayPropertiesName
		};

		var newFutureMetadataBlock = new FutureMetadataBlock();
		newFutureMetadataBlock.Extensions.Add(new Extension {
			Uri = DynamicArrayPropertiesExtensionUri,
			Content = new DynamicArrayProperties {
				Dynamic = true
			}
		});

		futureMetadata.Bks.Add(newFutureMetadataBlock);

		return futureMetadata;
	}

	/// <summary>
	/// Returns the 0-based position of the type named XLDAPR, adding one with fixed attribute
	/// values when none exists. TryGetValue skips types that have no name attribute instead of
	/// throwing.
	/// </summary>
	private int GetOrCreateDynamicArrayMetadataType() {
		for (var i = 0; i < this.MetadataTypes.Count; i++) {
			if ((this.MetadataTypes[i].Attributes.TryGetValue("name", out var name) ? name : null) == DynamicArrayPropertiesName)
				return i;
		}

		var newMetadataType = new MetadataType();
		newMetadataType.Attributes["name"] = DynamicArrayPropertiesName;
		newMetadataType.Attributes["minSupportedVersion"] = "120000";
		newMetadataType.Attributes["copy"] = "1";
		newMetadataType.Attributes["pasteAll"] = "1";
		newMetadataType.Attributes["pasteValues"] = "1";
		newMetadataType.Attributes["merge"] = "1";
		newMetadataType.Attributes["splitFirst"] = "1";
		newMetadataType.Attributes["rowColShift"] = "1";
		newMetadataType.Attributes["clearFormats"] = "1";
		newMetadataType.Attributes["clearComments"] = "1";
		newMetadataType.Attributes["assign"] = "1";
		newMetadataType.Attributes["coerce"] = "1";
		newMetadataType.Attributes["cellMeta"] = "1";

		this.MetadataTypes.Add(newMetadataType);
		return this.MetadataTypes.Count - 1;
	}

	#endregion
}
