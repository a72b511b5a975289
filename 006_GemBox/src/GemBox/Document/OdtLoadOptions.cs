/*
 * Loads an ODT stream into a new DocumentModel through a content processor and keeps a flag,
 * defaulting to true, that ShouldPreserveUnsupportedFeatures reports.
 */
#pragma warning restore 1591
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Xml.XPath;

namespace GemBox.Document
{
	/// <summary>
	/// Represents the load options for the ODT document format.
	/// </summary>
	public sealed class OdtLoadOptions : LoadOptions
	{
		/// <summary>
		/// Read and written only through GetPreserveFlag and SetPreserveFlag.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool preserveOriginalMargins = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="OdtLoadOptions"/> class.
		/// </summary>
		public OdtLoadOptions()
		{
			this.PreserveUnsupportedFeatures = true;
		}

		internal bool GetPreserveFlag()
		{
			return this.preserveOriginalMargins;
		}

		internal void SetPreserveFlag(bool value)
		{
			this.preserveOriginalMargins = value;
		}

		internal override bool ShouldPreserveUnsupportedFeatures()
		{
			return this.GetPreserveFlag();
		}

		internal override DocumentModel LoadDocument(Stream stream, string password)
		{
			DocumentModel document = new DocumentModel();
			// Takes the PreserveUnsupportedFeatures property, not the field above.
			var odtFile = new PartContentProcessor(new StreamWrapper2(stream, true), document, this.PreserveUnsupportedFeatures);
			try
			{
				// The document is returned only after Release completes, and the processor is
				// disposed even if Release throws.
				odtFile.Release();
				return document;
			}
			finally { ((IDisposable)odtFile).Dispose(); }
		}
	}
}
