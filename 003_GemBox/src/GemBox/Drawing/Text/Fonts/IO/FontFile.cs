/*
 * Defines one font source: a Uri, an extension used to pick a serializer, a modification time and
 * a way to open a stream. KeepOpen defaults to false and refuses true; ToKeepOpen returns this
 * file when it already keeps open and otherwise wraps it through TypedFontFile.CreateKeepOpen.
 */
using System;
using System.IO;

namespace GemBox.Drawing.Text.Fonts.IO {
	
	internal abstract class FontFile {
		
		internal abstract Uri Uri { get; }
		
		internal abstract string Extension { get; }
		
		internal abstract DateTime LastWriteTimeUtc { get; }
		
		internal abstract Stream Open();
		
		internal virtual bool KeepOpen {
			get {
				return false;
			}
			set {
				if(value)
					throw new NotSupportedException();
			}
		}
		
		internal FontFile ToKeepOpen() {
			if(this.KeepOpen)
				return this;
			
			return TypedFontFile.CreateKeepOpen(this);
		}
		
		public override string ToString() {
			return this.Uri?.ToString() ?? base.ToString();
		}
		
	}
	
}
