/*
 * Reads a VBA project from a stream into the workbook and gives each module a data container. A
 * document module whose identifier matches the workbook's or a worksheet's code name reuses that
 * object's container. Every other module gets a new container that holds its identifier.
 */
using GemBox.Vba;
using System.IO;

namespace GemBox.Spreadsheet.Vba
{
	internal static class VbaProjectReader
	{
		private static VbaModuleDataContainer GetVbaModuleContainer(ExcelFile excelFile, GemBox.Vba.Streams.ProjectStream.ProjectModule projectModule)
		{
			if (projectModule.VbaModuleType == VbaModuleType.Document)
			{
				if (excelFile.CodeName == projectModule.Identifier)
					return excelFile.VbaModuleDataContainer;

				foreach (var worksheet in excelFile.Worksheets)
				{
					if (worksheet.CodeName == projectModule.Identifier)
						return worksheet.VbaModuleDataContainer;
				}
			}

			return new VbaModuleDataContainer { CodeName = projectModule.Identifier };
		}

		public static void Read(ExcelFile excelFile, Stream stream)
		{
			var projectRootStorage = ProjectRootStorageReader.Read(projectModule => GetVbaModuleContainer(excelFile, projectModule), stream);
			excelFile.VbaProject = new VbaProject(projectRootStorage);
		}
	}
}
