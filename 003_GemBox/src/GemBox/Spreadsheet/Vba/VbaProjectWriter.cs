/*
 * Writes the VBA project's stored data to a stream as project root storage.
 */
using GemBox.Vba;
using System.IO;

namespace GemBox.Spreadsheet.Vba
{
	internal static class VbaProjectWriter
	{
		public static void Write(VbaProject vbaProject, Stream stream)
		{
			ProjectRootStorageWriter.Write(vbaProject.Data, stream);
		}
	}
}
