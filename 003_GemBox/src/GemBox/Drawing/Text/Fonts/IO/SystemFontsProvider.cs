/*
 * Chooses a system-font provider for the running platform and supplies default picks for the null
 * and fallback font families. Create tests for Windows, then Linux, then macOS, and returns the
 * fallback provider when none match or the checks throw a non-critical exception.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace GemBox.Drawing.Text.Fonts.IO {
	
	internal abstract class SystemFontsProvider {
		
		internal abstract IEnumerable<FontDirectory> GetDirectories();
		
		internal static SystemFontsProvider Create() {
			try {
				
				string path = null;
				string windowsDirectory = Environment.GetEnvironmentVariable("windir");
				if(windowsDirectory != null)
					path = Path.Combine(windowsDirectory, "Fonts") + @"\";
				
				if(!string.IsNullOrEmpty(path) && Directory.Exists(path))
					return new SystemWindowsFontsProvider(path);
				
				// Linux is detected from the kernel's ostype file beginning with "Linux".
				if(File.Exists("/proc/sys/kernel/ostype") && File.ReadAllText("/proc/sys/kernel/ostype").StartsWith("Linux", StringComparison.OrdinalIgnoreCase))
					return new SystemLinuxFontsProvider();
				
				if(File.Exists("/System/Library/CoreServices/SystemVersion.plist"))
					return new SystemOSXFontsProvider();
				
				return new SystemFallbackFontsProvider();
			}
			catch(Exception ex) {
				
				// Critical exceptions propagate; other failures while probing choose the fallback
				// provider.
				if(ex.IsCritical())
					throw;
				
				return new SystemFallbackFontsProvider();
			}
		}
		
		internal virtual CanonicalFontFamily SelectNullFontFamily(CanonicalFontFamilyCollection fontFamilyCollection) {
			// Uses the family of the typeface with the most glyphs; when there is none, the family
			// named "Helvetica" is looked up in the collection.
			return (FindMaxGlyphCountTypeface(fontFamilyCollection)?.FontFamily) ?? fontFamilyCollection["Helvetica"];
		}
		
		internal virtual CanonicalFontFamily SelectDefaultFallbackFontFamily(CanonicalFontFamilyCollection fontFamilyCollection) {
			return null;
		}
		
		/// <summary>
		/// Composite families are skipped, so only real typefaces count.
		/// </summary>
		private static CanonicalGlyphTypeface FindMaxGlyphCountTypeface(CanonicalFontFamilyCollection fontFamilyCollection) {
			// Pronađi familiju s najvećim brojem glifova.
			int maxGlyphCount = 0;
			CanonicalGlyphTypeface maxGlyphsOs2GlyphTypeface = null;
			foreach(var fontFamily in fontFamilyCollection) {
				
				if(fontFamily.IsComposite)
					continue;
				
				foreach(var typeface in fontFamily.Typefaces) {
					
					int glyphCount = typeface.GlyphCount;
					
					// The comparison is strict, so the first typeface with the top count wins
					// ties, and a typeface with zero glyphs is never chosen, leaving the result
					// null.
					if(glyphCount > maxGlyphCount) {
						maxGlyphCount = glyphCount;
						maxGlyphsOs2GlyphTypeface = typeface;
					}
				}
			}
			
			return maxGlyphsOs2GlyphTypeface;
		}
		
	}

}
