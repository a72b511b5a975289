/*
 * Copies this document's properties into the core properties of an OPC package. FillCoreProperties
 * reads Document.DocumentProperties once. It sets each core property from a GetStringProperty or
 * GetDateProperty call, passing a built-in property key where there is one and an array of
 * string-table keys. Every listed property is assigned on each call, so the helpers' results
 * replace whatever the package held for those properties.
 */
#define CODE_ANALYSIS
using System.Diagnostics.CodeAnalysis;
using System.IO.Packaging;
using GemBox.Document;

internal sealed class CorePropertiesWriter : DocumentCore
{
	[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Containing class is internal so we have full control and we will never pass a null.")]
	public override void FillCoreProperties(PackageProperties properties)
	{
		DocumentProperties documentProperties = this.Document.DocumentProperties;
		// An empty key array is passed where only the built-in key is given, as for Category,
		// Keywords, Subject and Title.
		properties.Category = GetStringProperty(documentProperties, BuiltInDocumentProperty.Category, new string[0]);
		properties.ContentStatus = GetStringProperty(documentProperties, BuiltInDocumentProperty.Status, new string[] { StringTable.Get(-122006463) });
		// This overload takes no built-in key, only the string-table names.
		properties.ContentType = GetStringProperty(documentProperties, new string[] { StringTable.Get(-122105864) });
		properties.Created = GetDateProperty(documentProperties, BuiltInDocumentProperty.DateContentCreated, new string[] { StringTable.Get(-122006347), StringTable.Get(-122006365) });
		properties.Creator = GetStringProperty(documentProperties, new string[] { StringTable.Get(-122006380) });
		properties.Description = GetStringProperty(documentProperties, new string[] { StringTable.Get(-122006398) });
		properties.Identifier = GetStringProperty(documentProperties, new string[] { StringTable.Get(-122006284) });
		properties.Keywords = GetStringProperty(documentProperties, BuiltInDocumentProperty.Keywords, new string[0]);
		properties.Language = GetStringProperty(documentProperties, new string[] { StringTable.Get(-122044969) });
		properties.LastModifiedBy = GetStringProperty(documentProperties, BuiltInDocumentProperty.LastSavedBy, new string[] { StringTable.Get(-122006297) });
		// LastPrinted passes null in place of a built-in key, unlike the other date properties.
		properties.LastPrinted = GetDateProperty(documentProperties, null, new string[] { StringTable.Get(-122006310) });
		properties.Modified = GetDateProperty(documentProperties, BuiltInDocumentProperty.DateLastSaved, new string[] { StringTable.Get(-122039150), StringTable.Get(-122006324) });
		properties.Revision = GetStringProperty(documentProperties, new string[] { StringTable.Get(-122006235) });
		properties.Subject = GetStringProperty(documentProperties, BuiltInDocumentProperty.Subject, new string[0]);
		properties.Title = GetStringProperty(documentProperties, BuiltInDocumentProperty.Title, new string[0]);
		properties.Version = GetStringProperty(documentProperties, new string[] { StringTable.Get(-122006254) });
	}
}
