/*
 * Represents a font stored as a manifest resource of an assembly. Its pack Name is derived from
 * the manifest name, and its content is read through the AssemblyFontFileContainer that
 * PackApplicationFontFileContainer resolves for the file's assembly identifier.
 */
using System;
using System.IO;
using System.Text;

namespace GemBox.Drawing.Text.Fonts.IO {
	
	internal sealed class PackApplicationEmbeddedResourceFontFile : PackApplicationFontFile {
		
		private readonly string manifestResourceName;
		
		internal PackApplicationEmbeddedResourceFontFile(PackApplicationFontFileContainer packApplicationFontFileContainer, AssemblyIdentifier assemblyIdentifier, string manifestResourceName)
			: base(packApplicationFontFileContainer, assemblyIdentifier) {
			this.manifestResourceName = manifestResourceName;
		}
		
		/// <summary>
		/// An empty identifier means the application assembly, so its name is used to strip the
		/// manifest prefix.
		/// </summary>
		private string AssemblyPartialName => this.assemblyIdentifier.Name ?? this.packApplicationFontFileContainer.ApplicationAssemblyIdentifier.Name;
		
		protected override string Name => NormalizeManifestResourceName(this.manifestResourceName, this.AssemblyPartialName);

		internal override string Extension => Path.GetExtension(manifestResourceName);
		
		/// <summary>
		/// A container is resolved for each call. A null container, a null stream, or a
		/// FileNotFoundException or FileLoadException all end in one IOException naming the
		/// resource; other IOExceptions propagate.
		/// </summary>
		internal override Stream Open() {
			Stream stream = null;
			var fileContainer = this.packApplicationFontFileContainer.GetAssemblyFontFileContainer(this.assemblyIdentifier);
			
			if(fileContainer != null) {
				try {
					stream = fileContainer.GetEmbeddedResourceStream(this.manifestResourceName);
				}
				catch(IOException ex) {
					if(!(ex is FileNotFoundException) && !(ex is FileLoadException))
						throw;
				}
			}
			
			return stream ?? throw new IOException(Messages.UnableToLocateResource(this.manifestResourceName));
		}
		
		/// <summary>
		/// Removes the assembly name and its dot when present, then turns every dot before the
		/// extension into a slash. For "MyLib.Fonts.Sub.a.ttf" with "MyLib": nameStartIndex 6, last
		/// dot 17, dotIndex 11; after removal "Fonts.Sub.a.ttf" has its first 11 characters
		/// rewritten, giving "Fonts/Sub/a.ttf".
		/// </summary>
		internal static string NormalizeManifestResourceName(string manifestResourceName, string assemblyPartialName) {
			int nameStartIndex = manifestResourceName.StartsWith(assemblyPartialName, StringComparison.Ordinal) ? assemblyPartialName.Length + 1 : 0;
			int dotIndex = manifestResourceName.LastIndexOf('.') - nameStartIndex;
			var stringBuilder = new StringBuilder(manifestResourceName);
			stringBuilder.Remove(0, nameStartIndex);
			
			// A negative dotIndex means the name has no extension dot after the prefix, so nothing
			// is replaced.
			if(dotIndex >= 0)
				stringBuilder.Replace('.', '/', 0, dotIndex);
			
			return stringBuilder.ToString();
		}
		
	}
	
}
