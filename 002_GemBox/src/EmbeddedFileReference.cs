/*
 * Wraps a PDF dictionary that points to a page inside another PDF carried as an embedded file, and
 * resolves that page. The static constructor registers a factory so matching dictionaries get
 * wrapped, and both constructors tie the wrapper to its dictionary. The accessors read and write
 * three entries: the file specification, the page (an integer index or a string page label) and a
 * document identifier. TryGetPage loads the embedded document, optionally through a shared cache,
 * and picks the page that the page entry names.
 */
using System.IO;

internal sealed partial class EmbeddedFileReference
{
internal sealed override GemBox.Pdf.Objects.PdfBasicCollection Source { get { return source; } }
internal sealed override GemBox.Pdf.Objects.PdfDictionary GetDictionary() { return source; }
private GemBox.Pdf.Objects.PdfBasicObject GetFileSpecificationObject()
{
GemBox.Pdf.Objects.PdfBasicObject retVal = source.GetEntry(fileSpecificationEntry);
return retVal;
}
private void SetFileSpecificationObject(GemBox.Pdf.Objects.PdfBasicObject value)
{
source.SetEntry(fileSpecificationEntry, value);
}
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
public GemBox.Pdf.PdfFileSpecification FileSpecification { [param: System.Diagnostics.CodeAnalysis.DisallowNull] set => SetFileSpecificationObject(value.GetDictionary().GetWritable(false)); }
public string GetFileName()
{
GemBox.Pdf.Objects.PdfBasicObject sourceProperty = GetFileSpecificationObject();
string retVal = GemBox.Pdf.PdfFileSpecification.bpgl(sourceProperty);
return retVal;
}
public void SetFileName(string value)
{
GemBox.Pdf.Objects.PdfString newValue;
// Null and empty names both throw ArgumentNullException; a valid name is written as a plain string
// into the file specification entry.
if (!string.IsNullOrEmpty(value))
newValue = GemBox.Pdf.Objects.PdfString.Create(value);
else
throw new System.ArgumentNullException(ResourceStrings.ResolveString(1898135835), ResourceStrings.ResolveString(1898153510));
SetFileSpecificationObject(newValue);
}
private GemBox.Pdf.Objects.PdfBasicObject GetPageObject()
{
GemBox.Pdf.Objects.PdfBasicObject retVal = source.GetEntry(pageEntry);
return retVal;
}
private void SetPageObject(GemBox.Pdf.Objects.PdfBasicObject value)
{
source.SetEntry(pageEntry, value);
}
public int? GetPageIndex()
{
GemBox.Pdf.Objects.PdfBasicObject sourceProperty = GetPageObject();
// Null whenever the page entry is not an integer, such as when it holds a page name.
int? retVal = (sourceProperty as GemBox.Pdf.Objects.PdfInteger)?.Value;
return retVal;
}
public void SetPageIndex([System.Diagnostics.CodeAnalysis.DisallowNull] int? value)
{
// Index and name share one entry, so this replaces any page name; a null argument throws
// InvalidOperationException from Nullable.Value.
SetPageObject(GemBox.Pdf.Objects.PdfInteger.Create(value.Value));
}
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
public string PageName { get { GemBox.Pdf.Objects.PdfBasicObject sourceProperty = GetPageObject(); string retVal = (sourceProperty as GemBox.Pdf.Objects.PdfString)?.ToString(); return retVal; } [param: System.Diagnostics.CodeAnalysis.DisallowNull] set => SetPageObject(GemBox.Pdf.Objects.PdfString.Create(value)); }
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
public GemBox.Pdf.PdfDocumentIdentifier DocumentIdentifier { set => source.SetEntry(documentIdentifierEntry, value != null ? value.Source : null); }
    internal bool TryGetPage(System.Collections.Generic.Dictionary<GemBox.Pdf.Objects.PdfBasicObject, GemBox.Pdf.PdfDocument> referencedFiles, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out GemBox.Pdf.PdfPage referencedPage, out GemBox.Pdf.PdfDocument partiallyLoadedDocument)
{
GemBox.Pdf.Objects.PdfBasicObject fileProperty = GetFileSpecificationObject();
// With a null cache every call loads again and nothing is stored; with a cache, the file
// specification object itself is the key.
if (referencedFiles?.TryGetValue(fileProperty, out partiallyLoadedDocument) != true)
{
var stream = new System.IO.MemoryStream();
try
{
// The embedded stream is copied into memory and rewound before the document is opened read-only.
using (var fileSpecificationStream = GemBox.Pdf.PdfFileSpecification.bpgm(fileProperty))
fileSpecificationStream.CopyTo(stream);
stream.Position = 0;
partiallyLoadedDocument = GemBox.Pdf.PdfDocument.Load(stream, new GemBox.Pdf.PdfLoadOptions
{
ReadOnly = true,
AuthorizationOnDocumentOpen = true
});
}
catch
{
// Any load failure is swallowed; only this path disposes the memory stream, and the document
// becomes null.
stream.Dispose();
partiallyLoadedDocument = null;
}
// A failed load is cached as null too, so later calls with the same cache return false without
// retrying.
referencedFiles?.Add(fileProperty, partiallyLoadedDocument);
}
if (partiallyLoadedDocument == null)
{
referencedPage = null;
return false;
}
GemBox.Pdf.Objects.PdfBasicObject pageProperty = GetPageObject();
// A string entry is matched against each page's label and the first match wins; a non-string entry
// that is not an integer makes the cast below throw.
if (pageProperty.ObjectType == GemBox.Pdf.Objects.PdfBasicObjectType.String)
{
string pageName = pageProperty.ToString();
foreach (var page in partiallyLoadedDocument.Pages)
{
if (page.GetLabel() == pageName)
{
referencedPage = page;
return true;
}
}
}
else
{
int pageIndex = ((GemBox.Pdf.Objects.PdfInteger)pageProperty).Value;
// Out-of-range indexes, including negative ones, give false rather than throwing.
if (pageIndex >= 0 && pageIndex < partiallyLoadedDocument.Pages.Count)
{
referencedPage = partiallyLoadedDocument.Pages[pageIndex];
return true;
}
}
referencedPage = null;
return false;
}
}

internal sealed partial class EmbeddedFileReference
    : GemBox.Pdf.PdfObject
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor fileSpecificationEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898417161), PdfObjectType2.String, 229, GemBox.Pdf.PdfVersion.PDF_1_0, PdfRequirement.Required, default);
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor pageEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898135791), PdfObjectType2.Undefined, 229, GemBox.Pdf.PdfVersion.PDF_1_0, PdfRequirement.Required, default);
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor documentIdentifierEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898135778), PdfObjectType2.Array, 229, GemBox.Pdf.PdfVersion.PDF_1_0, PdfRequirement.Optional, default);
        static EmbeddedFileReference() => GemBox.Pdf.Objects.PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<EmbeddedFileReference>(dictionary => new EmbeddedFileReference(dictionary)));
        /// <summary>Initialize a new instance of the <see cref="EmbeddedFileReference" /> class.</summary>
        public EmbeddedFileReference()
        : this(GemBox.Pdf.Objects.PdfDictionary.Create(2))
        {
        }
        private EmbeddedFileReference(GemBox.Pdf.Objects.PdfDictionary source)
        {
        this.source = source;
        // Links the dictionary back to this wrapper through its State.
        source.State = this;
        }
    }
