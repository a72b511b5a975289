/*
 * Collects the English exception texts of the PDF layer, both as constants and as static methods
 * that fill a fixed template with values the caller supplies, through the inherited Format helper.
 * Constants without placeholders are used as they are. The few constants that contain {0} still
 * have to be formatted by the caller. Each method passes its arguments to Format in the order that
 * the template's indexes expect, and some indexes appear more than once in a template. GetHelpLink
 * builds a reference address from a page number whose sign selects one of two specification
 * documents.
 */
using System;
using System.Linq;

namespace GemBox.Pdf
{
	/// <summary>
	/// Formatted messages.
	/// </summary>
	internal abstract class Messages : GemBox.Messages
	{
		/// <summary>
		/// Text for a Guid argument that equals Guid.Empty.
		/// </summary>
		public const string ArgumentGuidEmpty = "Argument cannot be empty globally unique identifier (GUID).";
		
		/// <summary>
		/// Text for a double that cannot be written as a PDF number; NaN and both infinities are
		/// the cases it names.
		/// </summary>
		public const string InvalidDoubleValue = "Value is either NaN or Infinity.";
		/// <summary>
		/// The number 127 appears only in this text, so it must be kept in step with whatever
		/// length limit the raising code enforces.
		/// </summary>
		public const string InvalidNameLength = "Name contains more than 127 characters.";
		/// <summary>
		/// Text for a name that contains the character with code zero.
		/// </summary>
		public const string InvalidNameValue = "Name contains a NUL (0) character.";
		/// <summary>
		/// The valid index range is 0 through length - 1. For a string of length 3, both 3 and -1
		/// fall outside it and lead to this text.
		/// </summary>
		public const string InvalidPdfStringIndex = "Index is greater or equal to the length of this PDF string instance or less than zero.";
		/// <summary>
		/// Points callers to the PdfObject.Null value instead of a C# null reference.
		/// </summary>
		public const string PdfObjectIsNull = "PdfObject cannot be null. Use PdfObject.Null value instead.";
		/// <summary>
		/// This text and the next two describe containment rules: an object sits in at most one
		/// container, never inside itself, and a stream may not be placed directly inside certain
		/// objects.
		/// </summary>
		public const string PdfBasicObjectAlreadyContained = "PdfObject is already contained in some other PdfObject.";
		public const string PDfObjectCannotContainItself = "PdfObject cannot contain itself.";
		public const string PdfStreamCannotBeContained = "PdfStream cannot be contained directly in the current PdfObject.";
		public const string InvalidPdfArrayIndex = "Index is greater or equal to the length of this PDF array instance or less than zero.";
		/// <summary>
		/// Texts for enumerators that are used after their collection changed, or that are read
		/// when positioned outside the elements.
		/// </summary>
		public const string InvalidEnumeratorState = "The collection was modified after the enumerator was created.";
		public const string InvalidEnumeratorPosition = "The enumerator is positioned before the first element of the collection or after the last element.";
		public const string DuplicatePdfDictionaryKey = "An entry with the same key already exists in the PDF dictionary.";
		/// <summary>
		/// The texts from here to DestinationArrayInvalidType cover CopyTo-style checks on a
		/// destination array. For example, a destination of length 5 and an index of 3 leave 2 free
		/// slots, so copying 3 items gets NotEnoughSpaceInDestinationArray.
		/// </summary>
		public const string IndexGreaterThanDestinationArray = "Index is greater than the length of the destination array.";
		public const string NotEnoughSpaceInDestinationArray = "The number of elements in the source collection is greater than the available space from index to the end of the destination array.";
		/// <summary>
		/// Rejects arrays whose rank is greater than 1.
		/// </summary>
		public const string MultiDimensionalArrayNotSupported = "Multidimensional array is not supported for the current operation.";
		/// <summary>
		/// Rejects arrays whose lower bound is not 0.
		/// </summary>
		public const string NonZeroBasedIndexedArrayNotSupported = "Array must have zero-based indexing to be supported for the current operation.";
		public const string DestinationArrayInvalidType = "Destination array type is not compatible with the type of items in the collection.";
		/// <summary>
		/// The key and value views of a PDF dictionary do not support this operation, so the text
		/// sends the caller to the same operation on the dictionary itself.
		/// </summary>
		public const string PdfDictionaryCollectionNotSupportedOperation = "Current operation is not supported on PDF dictionary key or value collection. Use appropriate operation on PDF dictionary instead.";
		/// <summary>
		/// Text for a byte sequence that holds a character the filter does not accept.
		/// </summary>
		public const string PdfFilterIllegalCharacter = "The sequence of bytes contains illegal character.";
		public const string PdfIndirectObjectCannotBeContained = "PdfIndirectObject cannot be contained directly in the current PdfIndirectObject.";
		/// <summary>
		/// A stream may have only one open data stream at a time. This text tells the caller to
		/// dispose the previous Stream before calling Open again.
		/// </summary>
		public const string PdfStreamAlreadyOpened = "PdfStream is already opened. Make sure that Stream instance returned from PdfStream.Open method is disposed before calling PdfStream.Open method again.";
		/// <summary>
		/// The read and write directions of an open stream are exclusive. This text and the next
		/// one name the direction that the stream was opened for.
		/// </summary>
		public const string PdfStreamDataStreamCannotRead = "PdfStream is opened for writing and it cannot be read.";
		public const string PdfStreamDataStreamCannotWrite = "PdfStream is opened for reading and it cannot be written to.";
		/// <summary>
		/// Text for changing a basic object that is in read-only state.
		/// </summary>
		public const string PdfBasicContainerIsReadOnly = "The current basic PDF object is in read-only state and it cannot be modified.";
		/// <summary>
		/// Uses the same 0 to count - 1 rule as the string and array index texts, applied to
		/// generic PDF collections and to filter collections.
		/// </summary>
		public const string InvalidPdfCollectionIndex = "Index is greater or equal to the count of this PDF collection instance or less than zero.";
		public const string InvalidPdfFilterCollectionIndex = "Index is greater or equal to the count of this PDF filter collection instance or less than zero.";
		/// <summary>
		/// The texts from here to PdfArrayItemCannotBeIndirect each describe one way that a
		/// dictionary entry or array item differs from what an accessor expects: it is absent,
		/// indirect when it should be direct, direct when it should be indirect, or an indirect
		/// object that holds null.
		/// </summary>
		public const string PdfDictionaryIsNull = "Dictionary is null.";
		public const string PdfDictionaryEntryValueIsNull = "Dictionary entry value is null.";
		public const string PdfDictionaryEntryValueIsIndirect = "Dictionary entry value is indirect object.";
		public const string PdfDictionaryEntryValueIsIndirectNull = "Dictionary entry value is indirect object with null value.";
		public const string PdfDictionaryEntryValueIsNotIndirect = "Dictionary entry value is not indirect object.";
		public const string PdfDictionaryEntryIsMissing = "Dictionary entry is missing.";
		/// <summary>
		/// Text for entries that may not be removed or set to null.
		/// </summary>
		public const string PdfDictionaryEntryCannotBeRemoved = "Dictionary entry cannot be removed or set to null.";
		public const string PdfDictionaryEntryValueCannotBeIndirect = "Dictionary entry value cannot be indirect object.";
		public const string PdfDictionaryEntryValueCannotBeIndirectNull = "Dictionary entry value cannot be indirect object with null value.";
		public const string PdfArrayIsNull = "Array is null.";
		public const string PdfArrayItemIsIndirect = "Array item is indirect object.";
		public const string PdfArrayItemIsNotIndirect = "Array item is not indirect object.";
		public const string PdfArrayItemIsMissing = "Array item is missing.";
		/// <summary>
		/// Unlike PdfArrayItemIsMissing, this text states the requirement that an item must exist
		/// at the given index.
		/// </summary>
		public const string PdfArrayItemMustExist = "Array must have an item at the specified index.";
		public const string PdfArrayItemCannotBeIndirect = "Array item cannot be indirect object.";
		/// <summary>
		/// Text for filter parameters whose Predictor value is 1 or less.
		/// </summary>
		public const string PdfPredictorNotGreaterThanOne = "Predictor is not greater than 1.";
		/// <summary>
		/// Text for parameter combinations in which EndOfLine is false or K is negative.
		/// </summary>
		public const string PdfEndOfLineOrKIsInvalid = "EndOfLine entry is false or K entry is negative.";
		/// <summary>
		/// Text for an offset and count that reach past the end of a buffer, for example an offset
		/// of 8 and a count of 4 on a buffer of length 10.
		/// </summary>
		public const string InvalidBufferSize = "The sum of offset and count is larger than the buffer length.";
		/// <summary>
		/// Text for a crypt filter that is not at position 0 in the filter list.
		/// </summary>
		public const string PdfCryptFilterMustBeFirst = "Crypt filter must be the first filter.";
		public const string InvalidStreamBufferOffsetCount = "The sum of offset and count is larger than the buffer length.";
		public const string ExternalPdfStreamDataNotSupported = "External PdfStream data is currently not supported.";
		public const string InvalidPdfReplacementCharacter = "Replacement character is not contained in the set of expected characters.";
		/// <summary>
		/// The C# escapes \r and \n put real carriage-return and line-feed characters into this
		/// text, not backslash sequences.
		/// </summary>
		public const string InvalidPdfEndOfLineMarker = "Value is not '\r', '\n' or \"\r\n\".";
		/// <summary>
		/// The texts from here to InvalidPdfObjectCharacter are parser errors. Each one names the
		/// construct being read (number, name, literal or hexadecimal string, array, dictionary,
		/// object identifier) and whether reading hit a bad character or end of file.
		/// </summary>
		public const string InvalidPdfNumberEnd = "Number must have at least one digit.";
		public const string InvalidPdfNumberCharacter = "Invalid character was detected while reading a number.";
		public const string InvalidPdfNameStart = "Name must start with '/' character.";
		/// <summary>
		/// In names, # must be followed by exactly two hexadecimal digits. This text and the next
		/// one say which of the two digits failed.
		/// </summary>
		public const string InvalidPdfNameFirstDigitHexadecimalNotation = "First character after '#' in hexadecimal notation of name should be hexadecimal digit.";
		public const string InvalidPdfNameSecondDigitHexadecimalNotation = "Second character after '#' in hexadecimal notation of name should be hexadecimal digit.";
		public const string InvalidPdfLiteralStringStart = "Literal string must start with '(' character.";
		public const string InvalidPdfLiteralStringEnd = "End-of-file was reached before literal string was read entirely.";
		public const string InvalidPdfHexadecimalStringEnd = "End-of-file was reached before hexadecimal string was read entirely.";
		public const string InvalidPdfHexadecimalStringCharacter = "Invalid character was detected while reading a hexadecimal string.";
		public const string InvalidPdfArrayStart = "Array must start with '[' character.";
		public const string InvalidPdfArrayEnd = "End-of-file was reached before array was read entirely.";
		public const string InvalidPdfArrayCharacter = "Invalid character was detected while reading an array (array cannot contain keywords, just objects).";
		public const string InvalidPdfDictionaryEnd = "End-of-file was reached before dictionary was read entirely.";
		/// <summary>
		/// A dictionary closes with two '&gt;' characters; this text covers a first '&gt;' that has
		/// no second one.
		/// </summary>
		public const string InvalidPdfDictionaryEnd2 = "Missing second '>' character to end the reading of dictionary.";
		public const string InvalidPdfDictionaryCharacter = "Invalid character was detected while reading a dictionary.";
		public const string InvalidPdfDictionaryEntryEnd = "End-of-file was reached before dictionary entry was read entirely.";
		public const string InvalidPdfDictionaryEntryCharacter = "Invalid character was detected while reading a dictionary entry (dictionary entry cannot contain keywords, just objects).";
		public const string InvalidPdfObjectIdentifierNumberCharacter = "Invalid character was detected while reading an object identifier number (either object number or generation number).";
		public const string InvalidPdfObjectCharacter = "Invalid character was detected while reading an object (token cannot be a keyword).";
		/// <summary>
		/// After 'stream', CR LF or LF alone is accepted and CR alone is rejected, so the data's
		/// start offset is never ambiguous.
		/// </summary>
		public const string InvalidPdfStreamStart = "The keyword 'stream' that follows the stream dictionary must be followed by an end-of-line marker consisting of either a CARRIAGE RETURN and a LINE FEED or just a LINE FEED, and not by a CARRIAGE RETURN alone.";
		/// <summary>
		/// The data must be followed by an end-of-line marker before 'endstream'.
		/// </summary>
		public const string InvalidPdfStreamEnd = "There must be an end-of-line marker after the stream data and before 'endstream' keyword.";
		/// <summary>
		/// The header is looked for only in the first 1024 bytes, and the footer only in the last
		/// 1024 bytes.
		/// </summary>
		public const string InvalidPdfFileHeader = "PDF file does not contain a valid PDF file header line (%PDF-N.n) in the first 1024 bytes.";
		public const string InvalidPdfFileFooter = "PDF file does not contain a valid PDF file footer lines (startxref, Byte_offset_of_last_cross-reference_section and %%EOF) in the last 1024 bytes.";
		/// <summary>
		/// Text for two subsections of one cross-reference section whose object number ranges
		/// overlap, for example 0–10 and 5–8.
		/// </summary>
		public const string InvalidPdfCrossReferenceSection = "PDF cross-reference section contains subsections whose object numbers are overlapping.";
		public const string InvalidPdfCrossReferenceTableSubsectionCharacter = "Invalid character was detected while reading a PDF cross-reference table subsection.";
		public const string InvalidPdfCrossReferenceTableEntryCharacter = "Invalid character was detected while reading a PDF cross-reference table entry.";
		/// <summary>
		/// Text for a trailer that does not start with 'trailer' followed by '&lt;&lt;'.
		/// </summary>
		public const string InvalidPdfFileTrailerDictionaryStart = "PDF file trailer dictionary must start with keyword 'trailer' and dictionary start sequence '<<'.";
		/// <summary>
		/// Once the header has been read from or written to a file, it is fixed.
		/// </summary>
		public const string PdfFileHeaderCannotBeChanged = "PDF file header has been read from a file or has been written to a file and cannot longer be changed.";
		public const string InvalidPdfArrayItem = "PDF array item is not according to the specification.";
		public const string InvalidPdfDictionaryEntry = "PDF dictionary entry is not according to the specification.";
		/// <summary>
		/// A cross-reference section starts either with 'xref' or with the object number of a
		/// cross-reference stream; this text covers any other start.
		/// </summary>
		public const string InvalidPdfFileCrossReferenceSectionStart = "PDF cross-reference section must either start with 'xref' keyword or an object number of a cross-reference stream.";
		/// <summary>
		/// Text for a basic object whose descendant indirect objects belong to another document.
		/// </summary>
		public const string InvalidPdfIndirectObjectDescendant = "Basic PDF object contains descendant indirect object that is contained in another PDF document.";
		/// <summary>
		/// Text for an underlying basic object that is already used in another context.
		/// </summary>
		public const string InvalidUnderlyingPdfBasicCollection = "Underlying basic PDF object is already used in some other context, so it cannot be used in the current context.";
		/// <summary>
		/// Saving without arguments needs a document that was loaded from a file. This text tells
		/// the caller to use a Save overload with parameters.
		/// </summary>
		public const string PdfDocumentNotAssociatedWithAnyFile = "PDF document is not associated with any PDF file and therefore its changes cannot be saved. Use Save overload with parameters instead.";
		/// <summary>
		/// Texts for a Stream that lacks the capability an operation needs.
		/// </summary>
		public const string StreamNoReadable = "Stream is not readable";
		public const string StreamNotWritable = "Stream is not writable";
		public const string StreamNotSeekable = "Stream is not seekable";
		/// <summary>
		/// A clone context must have different source and destination documents.
		/// </summary>
		public const string InvalidCloneContextSource = "The source document of a clone context cannot be the same as the destination document.";
		/// <summary>
		/// Text for adding to or removing from a collection with a fixed size.
		/// </summary>
		public const string CollectionIsFixedSize = "Collection has a fixed size therefore no item can be added to it or be removed from it.";
		/// <summary>
		/// Some .NET platforms cannot open a Stream from a path that is not a file. This text
		/// points the caller to the Stream overload.
		/// </summary>
		public const string CannotOpenNonFilePath = ".NET platform on which the current code is executing doesn't support retrieving System.IO.Stream from a non-file path. As a workaround, use overload that accepts System.IO.Stream instead of System.String path.";
		/// <summary>
		/// Text for a modification ID that equals the creation ID.
		/// </summary>
		public const string PdfDocumentInvalidModificationId = "Document's modification ID cannot be equal to its creation ID.";
		/// <summary>
		/// Partial field names may not contain a period, because a period separates the parts of a
		/// fully qualified field name.
		/// </summary>
		public const string InvalidPartialFieldName = "Partial field names cannot contain a period.";
		/// <summary>
		/// Text for a signature dictionary that holds indirect objects while a byte range digest is
		/// present.
		/// </summary>
		public const string SignatureContainsIndirectObjects = "When a byte range digest is present in a signature, all values in the signature dictionary shall be direct objects.";
		/// <summary>
		/// The signature field value can only be cleared through this property; new values come
		/// from the Sign methods.
		/// </summary>
		public const string SignatureFieldValueNotNull = "The signature field's value can be set to null only (thus removing the signature from the field). To set a non-null value, use any Sign method instead.";
		/// <summary>
		/// LockedFields can only be cleared through this property; new values come from the
		/// SetLockedFields methods.
		/// </summary>
		public const string SignatureFieldLockedFieldsNotNull = "The signature field's LockedFields property can be set to null only (thus removing the entry from the field). To set a non-null value, use any SetLockedFields method instead.";
		public const string SignatureFieldLockedFieldsEmpty = "The parameter is either null or an empty sequence.";
		/// <summary>
		/// Text for changing a locked-field collection before its Excluded property is set.
		/// </summary>
		public const string InvalidSignatureLockedFieldCollectionEditState = "The Excluded property of a PdfSignatureLockedFieldCollection must be set (to either false or true) before the PdfSignatureLockedFieldCollection can be modified.";
		/// <summary>
		/// Only three access-permission values are accepted for signatures: None, FillForm and
		/// CommentAndFillForm.
		/// </summary>
		public const string NotSupportedSignatureUserAccessPermission = "Supported PdfUserAccessPermissions are None, FillForm, and CommentAndFillForm.";
		/// <summary>
		/// The author signature can only be set to null through this property; a non-null value
		/// comes from Sign with a signer whose AuthorPermission is not null.
		/// </summary>
		public const string DocumentAuthorSignatureNotNull = "The document's author signature can be set to null only (so consumer applications won't prevent the author's disallowed changes but will instead mark the author's signature as invalid if any of the disallowed changes were done after the author signed the document). To set a non-null value, use the Sign method with a PdfSigner whose AuthorPermission is not null.";
		/// <summary>
		/// The author signature must be the value of the first signed field, and there can be only
		/// one.
		/// </summary>
		public const string AuthorSignatureNotFirst = "The document can contain only one author signature and it shall be the value of the first signed field in the document. It enables the author to specify what changes shall be permitted to be made to the document.";
		/// <summary>
		/// Encryption information in use for reading or writing can't be changed in place; new
		/// information must be set instead.
		/// </summary>
		public const string EncryptionCannotBeChanged = "Current encryption information is used to read or write an encrypted PDF file and cannot be changed. Set new encryption information instead.";
		/// <summary>
		/// Changing encryption in a signed document would invalidate the signature.
		/// </summary>
		public const string EncryptionCannotBeChangedInSignedDocument = "PDF document contains a digital signature, therefore its encryption cannot be changed because that would invalidate the signature.";
		/// <summary>
		/// An encrypted file that is saved incrementally keeps its document ID.
		/// </summary>
		public const string EncryptionIncrementalCreationIdCannotBeChanged = "PDF document ID cannot be changed when saving it to the same (incremental update) encrypted PDF file.";
		/// <summary>
		/// Lists the four password-based encryption levels that are accepted.
		/// </summary>
		public const string EncryptionLevelNotSupported = "The specified encryption level is not supported. Supported encryption levels for password-based encryption are: 40-bit RC4, 128-bit RC4, 128-bit AES and 256-bit AES.";
		/// <summary>
		/// Text for encryption information in a file that does not conform to the PDF standard.
		/// </summary>
		public const string EncryptionNotConformant = "Encryption information specified in the PDF file is not according to PDF standard.";
		/// <summary>
		/// A digital ID source must be either an X509Certificate2 or CspParameters; a certificate
		/// source must be an X509Certificate2.
		/// </summary>
		public const string DigitalIdSourceInvalidType = "The digital ID source must be an instance of a System.Security.Cryptography.X509Certificates.X509Certificate2 or System.Security.Cryptography.CspParameters type.";
		public const string CertificateSourceInvalidType = "The certificate source must be an instance of a System.Security.Cryptography.X509Certificates.X509Certificate2 type.";
		/// <summary>
		/// Text for a stream whose Length is an indirect object, so the stream cannot be parsed.
		/// </summary>
		public const string IndirectStreamLengthWhileParsingStream = "Stream length is indirect object and therefore stream cannot be parsed.";
		/// <summary>
		/// Text for import data that is neither FDF nor XFDF.
		/// </summary>
		public const string StreamNotFdfOrXfdf = "Stream is not in FDF or XFDF format.";
		/// <summary>
		/// The extension-based ExportData overload needs a file extension that it recognises.
		/// Otherwise the overload that takes a format must be used.
		/// </summary>
		public const string FormExportDataNoFileExtension = "File extension must be specified in PdfInteractiveForm.ExportData method overload that doesn't accept PdfFormDataFormat parameter. If you don't want to specify file extension use PdfInteractiveForm.ExportData method overload that accepts PdfFormDataFormat parameter.";
		public const string FormExportDataInvalidFileExtension = "File extension is either not supported or not recognized. To specify file format explicitly, use PdfInteractiveForm.ExportData method overload that accepts PdfFormDataFormat parameter.";
		/// <summary>
		/// Only FDF and XFDF are accepted as export formats.
		/// </summary>
		public const string FormExportDataFormatNotSupported = "PDF interactive form can be exported to either FDF or XFDF file format.";
		/// <summary>
		/// Comb is allowed only when MultiLine, Password and UsedForFileSelection are all false.
		/// </summary>
		public const string InvalidCombOfCharacters = "May be set only if the MultiLine, Password, and UsedForFileSelection properties are set to false.";
		/// <summary>
		/// Text for a field item whose object type is invalid.
		/// </summary>
		public const string InvalidFieldType = "Invalid field item object type.";
		/// <summary>
		/// These image-save texts and InvalidSaveFileExtension follow the same pattern as the
		/// export texts: without an options argument, the format is taken from the file extension.
		/// </summary>
		public const string InvalidImageSaveNoFileExtension = "File extension must be specified in PdfImageContent.Save method overload that doesn't accept ImageSaveOptions parameter. If you don't want to specify file extension use PdfImageContent.Save method overload that accepts ImageSaveOptions parameter.";
		public const string InvalidImageSaveFileExtension = "File extension is either not supported or not recognized. To specify file format explicitly, use PdfImageContent.Save method overload that accepts ImageSaveOptions parameter.";
		public const string InvalidSaveFileExtension = "File extension is either not supported or not recognized. To specify file format explicitly, use PdfDocument.Save method overload that accepts SaveOptions parameter.";
		/// <summary>
		/// Text for a digital ID that has no private key.
		/// </summary>
		public const string DigitalIdNoPrivateKey = "Digital ID doesn't have a private key.";
		/// <summary>
		/// Appearance text supports only Left, Center and Right alignment.
		/// </summary>
		public const string InvalidFieldAppearanceTextAlignment = "Left, Center and Right alignments are supported for annotation's appearance text.";
		/// <summary>
		/// Text for editing content that is not editable; PdfForm content is edited through
		/// PdfForm.Content.
		/// </summary>
		public const string ContentNotEditable = "The content is not editable. To edit PdfForm's content, use PdfForm.Content property.";
		/// <summary>
		/// Editing is allowed only between BeginEdit and EndEdit or CancelEdit.
		/// </summary>
		public const string ContentExplicitlyEditable = "The content is editable only between calls to PdfContent.BeginEdit and PdfContent.EndEdit or PdfContent.CancelEdit methods.";
		/// <summary>
		/// The texts from here to AssociatedEmbeddedFileMediaTypeIsNotSet name properties that a
		/// file specification or its embedded file must have set.
		/// </summary>
		public const string FileSpecificationEmbeddedFileIsNull = "PdfFileSpecification.EmbeddedFile property is null.";
		public const string AssociatedFileAssociatedRelationshipTypeIsNotSet = "PdfFileSpecification.AssociatedRelationshipType property of the associated file is not set.";
		public const string AssociatedEmbeddedFileModificationDateIsNotSet = "PdfFileSpecification.EmbeddedFile.ModificationDate property of the associated file is not set.";
		public const string AssociatedEmbeddedFileMediaTypeIsNotSet = "PdfFileSpecification.EmbeddedFile.MediaType property is not set.";
		/// <summary>
		/// This constant and the next three are templates whose {0} the caller fills with the file
		/// or folder before raising.
		/// </summary>
		public const string FileNotInPortfolio = "The PdfFileSpecification '{0}' is not in the PDF portfolio.";
		public const string FolderNotInPortfolio = "The PdfPortfolioFolder '{0}' is not in the PDF portfolio.";
		public const string FileAlreadyInPortfolio = "The PdfFileSpecification '{0}' is already in the PDF portfolio.";
		public const string FolderAlreadyInPortfolio = "The PdfPortfolioFolder '{0}' is already in the PDF portfolio.";
		/// <summary>
		/// {0} is the folder path. The text covers both a folder that is missing and a failed
		/// existence check.
		/// </summary>
		public const string FileSystemFolderDoesntExist = "The folder with path '{0}' either doesn't exist or an error occured while trying to determine if the specified folder exists. This can occur in situations that raise exceptions such as passing a folder path with invalid characters or too many characters, a failing or missing disk, or if the caller does not have permission to read the folder.";
		/// <summary>
		/// The key 'Type' is reserved and cannot be used.
		/// </summary>
		public const string TypeKeyReserved = "Key named 'Type' is reserved and cannot be used.";
		/// <summary>
		/// {0} is the portfolio field key that was not found.
		/// </summary>
		public const string FieldWithKeyNotInPortfolio = "The '{0}' PdfPortfolioField key is not in the PDF portfolio.";
		/// <summary>
		/// Texts for a Certificate that is not set when it is needed, or that is already set when
		/// it is set again.
		/// </summary>
		public const string DigitalIdCertificateNotSet = "The PdfDigitalId.Certificate property is not set.";
		public const string DigitalIdCertificateAlreadySet = "The PdfDigitalId.Certificate property is already set.";
		/// <summary>
		/// The bounding box of the signature form must start at (0, 0) and match the size of the
		/// field bounds. For example, bounds of 200 by 50 need the box 0, 0, 200, 50.
		/// </summary>
		public const string InvalidSignatureFormBoundingBox = "Form's bounding box must have a default origin (left and bottom must be zero) and size equal to the size of the signature field bounds.";
		/// <summary>
		/// For bounds 100 wide, left 40 and right 60 sum to 100, which is not less than 100, so the
		/// padding is rejected. Left 40 and right 59 would pass.
		/// </summary>
		public const string InvalidBoundsPadding = "All padding values must be greater than or equal to 0, the sum of the left and right values must be less than the width of the annotation bounds, and the sum of the bottom and top values must be less than the height of the annotation bounds.";
		
		/// <summary>
		/// The sign of page chooses the document. A positive page links that page of the first
		/// document. A negative page is negated and links a page of the second document, so -42
		/// gives page 42. Zero links no page, and only in that case does version2 choose the
		/// alternative address.
		/// </summary>
		public static string GetHelpLink(int page, bool version2 = false)
		{
			if (page > 0)
				return "https://opensource.adobe.com/dc-acrobat-sdk-docs/standards/pdfstandards/pdf/PDF32000_2008.pdf#page=" + page.ToString();
			
			if (page < 0)
				return "https://opensource.adobe.com/dc-acrobat-sdk-docs/pdfstandards/pdfreference1.7old.pdf#page=" + (-page).ToString();
			
			return !version2
				? "https://opensource.adobe.com/dc-acrobat-sdk-docs/standards/pdfstandards/pdf/PDF32000_2008.pdf"
				: "https://www.iso.org/standard/63534.html";
		}
		
		public static string PdfDictionaryEntryValueIsNotCorrectName(object entry)
		{
			// The entry is put in front of the word "name" with no slash added.
			return Format("Dictionary entry value is not {0} name.", entry);
		}
		
		/// <summary>
		/// For several accepted names, the sequence is joined with ", " by the inherited Join
		/// before it fills the same template as the single-name overload.
		/// </summary>
		public static string PdfDictionaryEntryValueIsNotCorrectName(System.Collections.IEnumerable entries)
		{
			return Format("Dictionary entry value is not {0} name.", Join(entries, ", ", false));
		}
		
		public static string PdfArrayItemIsNotCorrectName(object item)
		{
			// The template adds the leading '/', so callers pass the name without one; "Catalog"
			// gives "Array item is not /Catalog.".
			return Format("Array item is not /{0}.", item);
		}
		
		public static string PdfFilterIsInvalid(object index, object value)
		{
			// Index {0} appears twice: once for the position and once in the advice to fetch a new
			// instance at that position.
			return Format("PDF filter at index {0} in PDF filter collection is no longer {1} filter. Please retrieve a new instance of PDF filter from PDF filter collection at index {0}.",
				index, value);
		}
		
		public static string PdfDictionaryEntryValueIsNotOfType(object value)
		{
			// This method and the following five differ only in whether they describe a dictionary
			// entry or an array item, and whether the wording is "is not" or "must be".
			return Format("Dictionary entry value is not of type {0}.", value);
		}
		
		public static string PdfDictionaryEntryIndirectObjectValueMustBeAppropriateType(object value)
		{
			return Format("Dictionary entry indirect object value must be of type {0}.", value);
		}
		
		public static string PdfDictionaryEntryValueMustBeAppropriateType(object value)
		{
			return Format("Dictionary entry value must be of type {0}.", value);
		}
		
		public static string PdfArrayItemIsNotOfType(object value)
		{
			return Format("Array item is not of type {0}.", value);
		}
		
		public static string PdfArrayItemIndirectObjectValueMustBeAppropriateType(object value)
		{
			return Format("Array item indirect object value must be of type {0}.", value);
		}
		
		public static string PdfArrayItemMustBeAppropriateType(object value)
		{
			return Format("Array item must be of type {0}.", value);
		}
		
		public static string PdfEnumNotSupported(object value, object enumType)
		{
			// Names both the value and its enum type.
			return Format("Value {0} of enumeration {1} is not supported in the requested operation.", value, enumType);
		}
		
		public static string PdfFilterOpenNotSupported(object value, object filter)
		{
			// {0} is placed first in the sentence, so it is expected to describe the kind of data.
			return Format("{0} data using filter '{1}' is currently not supported.", value, filter);
		}
		
		public static string InvalidPdfStreamEncodedDataState(object entry)
		{
			// The entry name fills {0} twice: once as the changed entry and once in the advice not
			// to change it after encoding.
			return Format("Entry '{0}' in PdfStream's dictionary has changed since the last time when data was encoded to PdfStream. As a result, data cannot be decoded from PdfStream anymore. Make sure entry '{0}' is no longer changed after data has been encoded to PdfStream.",
				entry);
		}
		
		public static string InvalidPdfKeywordCharacter(object character, object index, object keyword)
		{
			// Gives the wrong character, its position inside the keyword and the expected keyword.
			return Format("Invalid character '{0}' was read at index {1} in keyword \"{2}\".",
				character, index, keyword);
		}
		
		public static string InvalidPdfKeywordEnd(object character, object keyword)
		{
			// Text for an extra regular character after a keyword that is otherwise complete.
			return Format("Extra regular character '{0}' was read after the keyword \"{1}\".",
				character, keyword);
		}
		
		public static string InvalidPdfFileStream(object value)
		{
			// Text for a file stream that is neither readable nor writable.
			return Format("PDF file stream {0} is not readable or writable.", value);
		}
		
		public static string InvalidPdfArrayLength(object length)
		{
			// Text for an array that must hold a given number of items.
			return Format("PDF array must contain {0} items.", length);
		}
		
		public static string PdfObjectAlreadyContained(object item, object collection)
		{
			// {1}, the collection kind, is used twice, so the advice to remove the item names the
			// same kind.
			return Format("{0} is already contained in some {1}. Remove it from that {1} first.",
				item, collection);
		}
		
		public static string PdfObjectNotContained(object item, object collection)
		{
			// Text for an item that is not in the given collection.
			return Format("{0} is not contained in the {1}.", item, collection);
		}
		
		public static string CollectionIsEmpty(object collection)
		{
			// Text for an empty collection.
			return Format("The {0} is empty.", collection);
		}
		
		public static string InvalidPdfDestinationValue(object value, object viewType)
		{
			// Texts for a destination value, or a parameter count, that does not fit the view
			// type.
			return Format("The {0} value cannot be set for the {1} view type.", value, viewType);
		}
		
		public static string InvalidPdfDestinationParameters(object viewType)
		{
			return Format("The number of passed parameters is not according to the documentation for a {0} view type.", viewType);
		}
		
		public static string NoAssociatedPdfDocument(object value)
		{
			// Text for an operation that needs an object to be associated with a PdfDocument.
			return Format("The current operation requires that {0} is associated with some PdfDocument.", value);
		}
		
		public static string CannotReadObjectFileClosed(object className, object member)
		{
			// Tells the caller which member to call before the PDF file is closed, so that objects
			// read lazily are still available.
			return Format("Object cannot be read because the PDF file is closed. Make sure to call {0}.{1} before the PDF file is closed.", className, member);
		}
		
		public static string PdfDocumentAlreadyHasId(object property)
		{
			// Names the property of the document's ID to use instead of replacing the ID.
			return Format("PDF document already has an ID. To modify the ID, use {0} property of the document's ID", property);
		}
		
		public static string ElementIsAttached(object item, object parent)
		{
			// {0} appears twice, because an element is rejected both when it already has a parent
			// and when it is itself the root.
			return Format("The {0} already belongs to a {1} or is a root {0}.", item, parent);
		}
		
		public static string ElementIsNotContained(object item, object parent)
		{
			// Text for an element that is not in any container of the given kind.
			return Format("The {0} is not contained in any {1}.", item, parent);
		}
		
		public static string ExternalElementDocument(object item, object parent, object currentParent)
		{
			// Names the item, the kind of owner it belongs to and the current owner it does not
			// match.
			return Format("The {0} belongs to a different {1} than the current {2}.", item, parent, currentParent);
		}
		
		public static string ExternalElement(object item, object parent)
		{
			// Text for an element that is not in the current container.
			return Format("The {0} is not contained in the current {1}.", item, parent);
		}
		
		public static string SignatureFieldNotContainedInForm(object field)
		{
			// Text for a signature field that is not in the document's interactive form.
			return Format("PDF file cannot be signed/timestamped because signature field '{0}' is not contained in the document's interactive form.", field);
		}
		
		public static string SigningAlreadyInProgress(object field)
		{
			// Only one signing or timestamping per field can be pending; it ends with a Save call.
			return Format("Signing or timestamping of the PDF file has already been initiated on signature field '{0}' in this PDF document. Finish that signing/timestamping by calling any of the PdfDocument.Save Overload before initiating a new signing/timestamping on this signature field.", field);
		}
		
		public static string SignatureContentsNotInitialized(object property, object instance, object returnedBy)
		{
			// {2}, the type whose method returned the signature, is used twice, once with Sign and
			// once with Timestamp.
			return Format("Signature's Contents entry is not initialized. Set {0} property of a {1} instance returned by {2}.Sign or {2}.Timestamp method to an estimated size of the signature/timestamp (in bytes).", property, instance, returnedBy);
		}
		
		public static string EstimatedSignatureContentsTooSmall(object estimatedSize, object actualSize)
		{
			// Compares the estimated ContentsLength with the actual size, both in bytes, so the
			// caller can raise the estimate to at least the actual value.
			return Format("The ContentsLength property of a PdfSignature instance returned by PdfSignatureField.Sign or PdfSignatureField.Timestamp method was estimated to a too small value. Estimated value was {0} bytes, but the actual signature contains {1} bytes.", estimatedSize, actualSize);
		}
		
		public static string ValueMustBeMultipleOf(object multipleOf)
		{
			// Text for a value that must be a multiple of the given number.
			return Format("The value must be a multiple of {0}.", multipleOf);
		}
		
		public static string EncryptionDocumentOpenPasswordInvalid(object passwordSource)
		{
			// {0} names where the rejected password came from.
			return Format("PDF file is encrypted and Document Open password (supplied via {0}) is invalid.", passwordSource);
		}
		
		public static string EncryptionRevision4OrLessPasswordInvalid(object characters)
		{
			// {0} describes the characters that must be supported by PDFDocEncoding.
			return Format("{0} characters must be supported by PDFDocEncoding.", characters);
		}
		
		public static string EncryptionFilterNotSupported(object handler)
		{
			// {0} is the name of the security handler that is not supported.
			return Format("PDF file is encrypted using a security handler '{0}' which is currently not supported.", handler);
		}
		
		public static string InvalidFieldTypeOfNewFieldWithExistingName(object existingFieldType, object fieldName, object newFieldType)
		{
			// {0} and {1} each appear twice. A new field that reuses an existing name must have
			// the existing field's type, so the text offers either matching the type or renaming.
			return Format("Interactive form already contains {0} field '{1}'. A newly added form field must also be {0} field since it has the same name or change the name of a newly added {2} field to a value other than '{1}'.",
				existingFieldType, fieldName, newFieldType);
		}
	}
}
