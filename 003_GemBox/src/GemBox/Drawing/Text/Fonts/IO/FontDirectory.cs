/*
 * Pairs a location Uri with a sequence of font files and hands out that sequence's enumerator
 * directly, so a lazy sequence is evaluated again on every enumeration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Drawing.Text.Fonts.IO {
	
	internal sealed class FontDirectory : IEnumerable<FontFile> {
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IEnumerable<FontFile> fontFiles;
		
		internal FontDirectory(Uri uri, IEnumerable<FontFile> fontFiles) {
			Uri = uri;
			this.fontFiles = fontFiles;
		}
		
		public IEnumerator<FontFile> GetEnumerator() {
			return this.fontFiles.GetEnumerator();
		}
		
		IEnumerator IEnumerable.GetEnumerator() {
			return this.fontFiles.GetEnumerator();
		}
		
		internal Uri Uri { get; }
		
	}
	
}
