/*
 * Base for fonts found through an assembly: it keeps the container and assembly identifier, builds
 * the pack URI from the identifier and the subclass's Name, and dates the file by the resolved
 * assembly's file on disk.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace GemBox.Drawing.Text.Fonts.IO {
	
	internal abstract class PackApplicationFontFile : FontFile {
		
		protected readonly PackApplicationFontFileContainer packApplicationFontFileContainer;
		protected readonly AssemblyIdentifier assemblyIdentifier;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Uri uri;
		
		protected PackApplicationFontFile(PackApplicationFontFileContainer packApplicationFontFileContainer, AssemblyIdentifier assemblyIdentifier) {
			
			this.packApplicationFontFileContainer = packApplicationFontFileContainer;
			this.assemblyIdentifier = assemblyIdentifier;
		}
		
		protected abstract string Name { get; }
		
		/// <summary>
		/// The Uri is built once, from the identifier's part path plus Name; being sealed,
		/// subclasses only decide Name.
		/// </summary>
		internal sealed override Uri Uri => this.uri ?? (this.uri = FontUriHelper.CreatePackApplicationUri(this.assemblyIdentifier.ToPartComponent(this.Name)));

		internal override DateTime LastWriteTimeUtc {
			get {
				
				// If no container resolves, AssemblyLocation is null and TryCreate fails; a
				// location that is not a file URI also yields DateTime.MinValue instead of a file
				// time.
				if(!Uri.TryCreate(this.packApplicationFontFileContainer.GetAssemblyFontFileContainer(this.assemblyIdentifier)?.AssemblyLocation, UriKind.RelativeOrAbsolute, out var fileUri) ||
						!fileUri.IsFile)
					return DateTime.MinValue.ToUniversalTime();
				
				return File.GetLastWriteTimeUtc(fileUri.LocalPath);
			}
		}
		
	}
	
}
