/*
 * Opens a named embedded resource from an assembly and returns null if it is absent. When an entry
 * name is given, it reads the resource as a zip archive and returns that entry's stream instead of
 * the raw resource.
 */
using GemBox.Compression.External.Zip;
using System.IO;
using System.Reflection;

namespace GemBox.Compression {
internal static class AssemblyExtensions {

	public static Stream GetManifestResourceStream(this Assembly assembly, string name, string entryName) {
		Stream resourceStream = assembly.GetManifestResourceStream(name);
		
		if (resourceStream == null)
			return null;

		if (entryName != null) {
			using DotNetZipReader zipReader = new DotNetZipReader(resourceStream);
			return zipReader.GetEntry(entryName);
		}

		return resourceStream;
	}
}

} // GemBox.Compression
