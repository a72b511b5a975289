/// <summary>
/// Text export modes numbered from zero; WriteFullTxtDocument is the default value.
/// </summary>
internal enum TextExportOption
{
	WriteFullTxtDocument = 0,
	WritePartialTxtDocument,
	WritePartialTxtDocumentWriteFields,
	InsertSpecialFindCharacters
}
