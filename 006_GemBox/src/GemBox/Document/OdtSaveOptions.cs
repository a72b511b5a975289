using System;
using System.IO;

namespace GemBox.Document
{
	/// <summary>
	/// Represents the save options for the ODT document format.
	/// </summary>
	public class OdtSaveOptions : SaveOptions
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="OdtSaveOptions"/> class.
		/// </summary>
		public OdtSaveOptions()
		{
		}

		/// <inheritdoc />
		public override string ContentType => "application/vnd.oasis.opendocument.text";

		/// <summary>
		/// Saving goes through a memory stream before reaching the caller's stream.
		/// </summary>
		internal override bool CopyToMemoryStream => true;

		internal override void Save(DocumentModel document, Stream stream, string password)
		{
			ComponentInfo.SetUsageType(ComponentFeature.WriteOdt);

			// The false flag differs from loading, which wraps its stream with true.
			var odtFile = new OdtWriter(new StreamWrapper2(stream, false), document);
			// The writer is disposed whether or not saving throws.
			try { odtFile.Save(); }
			finally { ((IDisposable)odtFile).Dispose(); }
		}
	}
}
