/*
 * Template for building a PdfFile. Build runs only when ShouldBuild agrees. It calls BeforeBuild,
 * creates a reader and a header only if the file lacks them, builds the sections and stores the
 * returned one as the last section, then calls AfterBuild.
 */
using GemBox.Pdf.Objects.IO;
using GemBox.Pdf.Objects.IO.Serialization;

namespace GemBox.Pdf.IO.FileBuilders
{
	internal abstract class PdfFileBuilder
	{
		public PdfFile File { get; }

		private protected PdfFileBuilder(PdfFile file) => this.File = file;

		public void Build()
		{
			if (this.ShouldBuild())
			{
				this.BeforeBuild();

				if (!this.File.HasReader)
				{
					this.File.SetReader(this.CreateReader());
				}

				if (!this.File.HasHeader)
				{
					this.File.SetHeader(this.BuildHeader());
				}

				// The reader and header are set before this step because section building uses
				// them; the bottom-up read builder uses both.
				var section = this.BuildSections();
				this.File.SetLastSection(section);

				this.AfterBuild();
			}
		}

		protected abstract PdfFileReader CreateReader();

		protected virtual bool ShouldBuild() => true;

		protected virtual void BeforeBuild()
		{
		}

		protected abstract PdfFileHeader BuildHeader();

		protected abstract PdfFileSection BuildSections();

		protected virtual void AfterBuild()
		{
		}
	}
}
