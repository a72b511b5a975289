/*
 * Renders a DocumentCore into an in-memory XPS document. Construction fills the package's core
 * properties from the document, then writes its pageable content through an XPS writer. Disposal
 * removes the package's URI from PackageStore and, when disposing, releases the package and then
 * the memory stream.
 */
#define CODE_ANALYSIS
using System;
using System.IO;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.IO.Packaging;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

internal sealed partial class MemoryXpsDocument : XpsDocument
{
	#region Instance Constructors/Destructors

	/// <summary>
	/// The GUID in N format adds 32 hex digits to the name, so each instance gets its own file URI
	/// and the PackageStore removal in Dispose matches only this instance's URI.
	/// </summary>
	[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope",
		Justification = "Object is disposed, but not directly, Util.DisposeSetNull<T>(ref T item) where T : class, IDisposable is used instead.")]
	public MemoryXpsDocument(DocumentCore dc)
		: this(dc, new Uri("file:///" + dc.GetName() + System.Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture) + ".xps")
			, new MemoryStream())
	{
	}

	[SuppressMessage("Microsoft.Security", "CA2116:AptcaMethodsShouldOnlyCallAptcaMethods")]
	private MemoryXpsDocument(DocumentCore dc, Uri fileUri, MemoryStream stream, Package pkg)
		: base(pkg, CompressionOption.NotCompressed, fileUri.AbsoluteUri)
	{
		dc.FillCoreProperties(CoreDocumentProperties);

		uri = fileUri;
		ms = stream;
		package = pkg;

		XpsDocumentWriter xpsWriter = XpsDocument.CreateXpsDocumentWriter(this);

		PageableContent pagDoc = new PageableContent(dc);
		xpsWriter.Write(pagDoc);
	}

	[SuppressMessage("Microsoft.Security", "CA2116:AptcaMethodsShouldOnlyCallAptcaMethods")]
	protected override void Dispose(bool disposing)
	{
		base.Dispose(disposing);
		// This sits outside the disposing check, so it also runs on the finalizer path.
		PackageStore.RemovePackage(uri);

		if (disposing)
		{
			DisposeSetNull<Package>(ref this.package);
			DisposeSetNull<MemoryStream>(ref this.ms);
		}
	}

	[SuppressMessage("Microsoft.Security", "CA2116:AptcaMethodsShouldOnlyCallAptcaMethods")]
	~MemoryXpsDocument()
	{
		Dispose(false);
	}

	#endregion
}
