/*
 * Represents a font at any URI: its extension comes from FontUriHelper and its content is read
 * through WebRequest, so only schemes that WebRequest can handle can be opened.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;

namespace GemBox.Drawing.Text.Fonts.IO {
	
	internal sealed class GenericFontFile : FontFile {
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Uri uri;
		
		internal GenericFontFile(Uri uri) {
			this.uri = uri;
		}
		
		internal override Uri Uri => this.uri;

		internal override string Extension => FontUriHelper.GetExtension(uri);
		
		/// <summary>
		/// No modification time is read for an arbitrary URI, so DateTime.MinValue is reported, as
		/// PackApplicationFontFile does when it has no file location.
		/// </summary>
		internal override DateTime LastWriteTimeUtc => DateTime.MinValue.ToUniversalTime();
		
		internal override Stream Open() {
			return WebRequest.Create(uri).GetResponse().GetResponseStream();
		}
		
	}
	
}
