/*
 * Represents a font stored in an assembly's .resources data, read either through the
 * ResourceManager for the current UI culture or from the neutral ResourceSet.
 */
using System;
using System.Globalization;
using System.IO;
using System.Resources;

namespace GemBox.Drawing.Text.Fonts.IO {
	
	internal sealed class PackApplicationResourceFontFile : PackApplicationFontFile {
		
		private readonly string resourceName;
		private readonly bool isLocalized;
		
		internal PackApplicationResourceFontFile(PackApplicationFontFileContainer packApplicationFontFileContainer, AssemblyIdentifier assemblyIdentifier, string resourceName, bool isLocalized)
			: base(packApplicationFontFileContainer, assemblyIdentifier) {
			
			this.resourceName = resourceName;
			this.isLocalized = isLocalized;
		}
		
		protected override string Name => this.resourceName;
		
		internal override string Extension => Path.GetExtension(resourceName);
		
		internal override Stream Open() {
			Stream stream = null;
			var fileContainer = this.packApplicationFontFileContainer.GetAssemblyFontFileContainer(this.assemblyIdentifier);
			
			if(fileContainer != null) {
				try {
					// Localized resources go through the ResourceManager, so the current UI
					// culture picks the satellite assembly; others are read from the ResourceSet,
					// and an object that is not a Stream gives null.
					if(this.isLocalized)
						stream = fileContainer.ResourceManager.GetStream(this.resourceName, CultureInfo.CurrentUICulture);
					else
						stream = fileContainer.ResourceSet.GetObject(this.resourceName) as Stream;
				}
				catch(SystemException ex) {
					// Only missing-manifest and missing-satellite errors are treated as "not
					// found"; any other SystemException propagates.
					if(!(ex is MissingManifestResourceException) && !(ex is MissingSatelliteAssemblyException))
						throw;
				}
			}
			
			// Every not-found outcome, including a container that cannot be resolved, ends in the
			// same IOException naming the resource.
			return stream ?? throw new IOException(Messages.UnableToLocateResource(resourceName));
		}
		
	}
	
}
