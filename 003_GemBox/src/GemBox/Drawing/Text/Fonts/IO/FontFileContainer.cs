/*
 * Defines lookup of a FontDirectory or a single FontFile by path, and tests a path's extension
 * against the extensions registered in FontSerializerProvider.
 */
using System.IO;

namespace GemBox.Drawing.Text.Fonts.IO {
	
	internal abstract class FontFileContainer {
		
		internal abstract FontDirectory GetFiles(string path);
		
		internal abstract FontFile GetFile(string path);
		
		internal static bool IsSupportedExtension(string path) {
			return FontSerializerProvider.IsSupportedFontExtension(Path.GetExtension(path));
		}
		
	}
	
}
