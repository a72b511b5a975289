/*
 * FontSerializer turns a FontFile into a Font. FontSerializerProvider maps each file extension to
 * the serializer that registered it, answers whether an extension is supported, and sends
 * Deserialize to the serializer matching the file's extension.
 */
using System.Collections.Generic;

namespace GemBox.Drawing.Text.Fonts.IO {
	
	internal abstract class FontSerializer {
		
		public abstract IEnumerable<string> SupportedFileExtensions { get; }
		
		public abstract Font Deserialize(FontFile file);
		
	}
	
	internal static class FontSerializerProvider {
		
		private static readonly Dictionary<string, FontSerializer> supportedFileExtensions;
		
		static FontSerializerProvider() {
			// Lookups ignore case, so ".TTF" and ".ttf" find the same serializer.
			supportedFileExtensions = new Dictionary<string, FontSerializer>(System.StringComparer.OrdinalIgnoreCase);
			
			RegisterSerializer(new TrueTypeOpen.IO.TrueTypeOpenFontSerializer());
			RegisterSerializer(new CompositeFamily.IO.CompositeFamilyFontSerializer());
			RegisterSerializer(new CompositeFamily.IO.BinaryCompositeFamilyFontSerializer());
		}
		
		private static void RegisterSerializer(FontSerializer serializer) {
			// Dictionary.Add throws when two serializers register the same extension, which fails
			// the static constructor.
			foreach(string extension in serializer.SupportedFileExtensions)
				supportedFileExtensions.Add(extension, serializer);
		}
		
		internal static bool IsSupportedFontExtension(string extension) {
			return extension == null ? false : supportedFileExtensions.ContainsKey(extension);
		}
		
		/// <summary>
		/// The indexer throws KeyNotFoundException for an unregistered extension, so callers check
		/// IsSupportedFontExtension first.
		/// </summary>
		internal static Font Deserialize(FontFile file) {
			return supportedFileExtensions[file.Extension].Deserialize(file);
		}
		
	}
	
}
