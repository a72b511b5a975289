/*
 * Represents a loose content file stored relative to the application assembly's location, as
 * opposed to an embedded or .resources font.
 */
using System;
using System.IO;

namespace GemBox.Drawing.Text.Fonts.IO {
	
	internal sealed class PackApplicationContentFontFile : PackApplicationFontFile {
		private readonly string relativeContentFilePath;
		
		internal PackApplicationContentFontFile(PackApplicationFontFileContainer packApplicationFontFileContainer, AssemblyIdentifier assemblyIdentifier, string relativeContentFilePath)
			: base(packApplicationFontFileContainer, assemblyIdentifier) {
			this.relativeContentFilePath = relativeContentFilePath;
		}
		
		protected override string Name => relativeContentFilePath;

		internal override string Extension => Path.GetExtension(relativeContentFilePath);
		
		internal override DateTime LastWriteTimeUtc {
			get {
				// The application assembly's location is always used here, even when this file
				// carries a non-empty assemblyIdentifier.
				string filePath = Path.Combine(this.packApplicationFontFileContainer.ApplicationAssemblyFontFileContainer.AssemblyLocation, this.relativeContentFilePath);
				return File.GetLastWriteTimeUtc(filePath);
			}
		}
		
		internal override Stream Open() {
			// The relative path is resolved against the assembly location as a base URI, and the
			// local path of the result is opened.
			string filePath = new Uri(new Uri(this.packApplicationFontFileContainer.ApplicationAssemblyFontFileContainer.AssemblyLocation), this.relativeContentFilePath).LocalPath;
			return File.OpenRead(filePath);
		}
	}
	
}
