/*
 * Maps a part path to its relationships part, e.g. /xl/workbook.xml becomes
 * /xl/_rels/workbook.xml.rels, always with forward slashes.
 */
using System.IO;

namespace GemBox.OpenXml {
	internal static class PackagePathHelper {
		public static string GetRelationshipPartPath(string partPath) {
			string fileName = System.IO.Path.GetFileName(partPath);
			return System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(partPath), "_rels"), fileName + ".rels").Replace('\\', '/');
		}
	}
}
