/*
 * Base for directors that drive a PackageBuilderBase to build a package for an ExcelFile through
 * Construct.
 */
namespace GemBox.Spreadsheet
{
	internal abstract class PackageDirector
	{
		protected PackageBuilderBase builder;
		protected ExcelFile excelFile;

		public PackageDirector(PackageBuilderBase builder, ExcelFile excelFile)
		{
			this.builder = builder;
			this.excelFile = excelFile;
		}

		public abstract void Construct();
	}
}
