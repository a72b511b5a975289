/*
 * Shared base for directors that read a workbook package: the constructor decides whether
 * unsupported content will be preserved, stores a PreservedWorkbookPart in the ExcelFile's Tag
 * when it is, creates the ReadContext through a subclass hook and resets styles. Later steps read
 * the theme and document properties, and, when preserving, collect package-level relationships,
 * image parts and every package part that no reader claimed, building a graph of PreservedPart
 * objects that mirrors the package's relationships. Preservation steps rely on the Tag being a
 * PreservedWorkbookPart only when preservation is on. Dispose releases the context and then the
 * builder, once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GemBox.OpenXml;
using GemBox.Packaging;
using GemBox.Packaging.Preservation;
using GemBox.Spreadsheet.OpenXml.Preservation;
using GemBox.Spreadsheet.Styles;
using PackagePartTypes = GemBox.OpenXml.IO.Packaging.PackagePartTypes;


namespace GemBox.Spreadsheet.OpenXml
{
	internal abstract class OpenPackagingReadDirector : PackageDirector, IDisposable
	{
		protected string workbookPartPath;

		protected bool disposed;

		protected readonly ReadContext context;
		
		protected IDictionary<Part, PreservedPart> preservedParts;


		protected abstract PreservedWorkbookPart CreatePreservedWorkbookPart();
		
		protected abstract ReadContext CreateReadContext(bool preserveUnsupportedFeatures, LoadStreamingMode streamingMode);

		protected abstract string GetWorkbookPartPath();


		protected OpenPackagingReadDirector(PackageBuilderBase builder, ExcelFile excelFile, bool preserveTemplate, 
			LoadStreamingMode streamingMode) : base(builder, excelFile)
		{
			// Strict Open XML packages are never preserved, so the Tag stays unset for them
			// regardless of the caller's request.
			if (this.IsStrictOpenXml())
				preserveTemplate = false;

			this.workbookPartPath = this.GetWorkbookPartPath();

			if (preserveTemplate)
			{
				PreservedWorkbookPart preservedWorkbookPart = this.CreatePreservedWorkbookPart();

				// builder.Parts maps part paths to content types; the common workbook path is used
				// when the subclass found no workbook path.
				preservedWorkbookPart.WorkbookContentType = this.builder.Parts[
					this.workbookPartPath ?? SpreadsheetTransitionalPartTypes.Workbook.GetCommonPath()];

				this.excelFile.Tag = preservedWorkbookPart;
			}

			// The preserve flag passed here becomes the context's PreserveUnsupportedFeatures,
			// which later steps consult.
			this.context = this.CreateReadContext(preserveTemplate, streamingMode);
			this.excelFile.Styles.Reset();
		}

		
		protected void ReadPreservedPackageRelationships()
		{
			PreservedWorkbookPart preservedWorkbookPart = this.excelFile.Tag as PreservedWorkbookPart;

			if (preservedWorkbookPart != null)
			{
				using (var packageRelationships = this.context.ReadPartRelationships("/").GetEnumerator())
				{
					while (packageRelationships.MoveNext())
					{
						var rel = packageRelationships.Current;

						// Core, extended and custom properties, the thumbnail and the workbook
						// relationships are excluded; every other package-level relationship is
						// kept on the preserved workbook part.
						if (rel.Type != PackagePartTypes.CoreFileProperties.SourceRelationship
							&& OpenXmlPartTypes.ExtendedFileProperties.All(extendedFileProperties => rel.Type != extendedFileProperties.SourceRelationship)
							&& OpenXmlPartTypes.CustomFileProperties.All(customFileProperties => rel.Type != customFileProperties.SourceRelationship)
							&& rel.Type != PackagePartTypes.Thumbnail.SourceRelationship
							&& SpreadsheetPartTypes.Workbook.All(workbook => workbook.SourceRelationship != rel.Type))
						{
							preservedWorkbookPart.AddPackageRelationship(rel);
						}
					}
				}
			}
		}

		protected void PreserveWorkbookData()
		{
			// Image parts and parts from other container folders should be saved to the same archive.
			if (this.context.PreserveUnsupportedFeatures)
				((PreservedWorkbookPart)this.excelFile.Tag).AddPreservedImageParts(this.context.PreservedImageParts);
		}

		protected Theme ReadTheme()
		{
			string themePath = OpenXmlTransitionalPartTypes.Theme.GetCommonPath("xl");

			// A package without a theme part gets a default Theme instead of null.
			return this.builder.Parts.ContainsKey(themePath)
				? ThemeReader.ReadTheme(themePath, this.context)
				: new Theme();
		}

		protected void ReadDocumentProperties()
		{
			string corePath = this.GetCoreXmlPath();

			if (this.builder.Parts.ContainsKey(corePath))
				DocumentPropertiesReader.ReadCoreXml(corePath, this.context, this.excelFile);

			string appPath = OpenXmlTransitionalPartTypes.ExtendedFileProperties.GetCommonPath();

			if (this.builder.Parts.ContainsKey(appPath))
				DocumentPropertiesReader.ReadAppXml(appPath, this.context, this.excelFile);

			string customPath = OpenXmlTransitionalPartTypes.CustomFileProperties.GetCommonPath();

			if (this.builder.Parts.ContainsKey(customPath))
				DocumentPropertiesReader.ReadCustomXml(customPath, this.context, this.excelFile);
		}

		protected void PreserveUnsupportedParts()
		{
			if (!(this.excelFile.Tag is PreservedWorkbookPart preservedWorkbookPart))
				return;

			// Part enumeration needs the zip package, so other builders preserve nothing here.
			if (!(this.builder is ZipBuilder zipBuilder))
				return;

			foreach (Part part in zipBuilder.package.Parts)
			{
				// A part counts as supported only if it was recorded in context.SupportedParts
				// before this call, or matches one of the fixed checks in IsPartSupported.
				if (!this.IsPartSupported(part.Name, part.ContentType)
					&& !this.IsDigitalSignaturePart(part))
				{
					preservedWorkbookPart.AddPreservedPart(this.GetPreservedPart(part));
				}
			}

			if (this.preservedParts != null)
			{
				foreach (var pair in this.preservedParts)
				{
					// Only parts whose data has not been filled yet are read; this includes parts
					// reached through relationships of unsupported parts, not only the unsupported
					// parts themselves.
					if (pair.Value.Data == null)
					{
						// Image data already cached by the context is reused instead of reading
						// the part again.
						if (pair.Key.ContentType.StartsWith("image/", StringComparison.OrdinalIgnoreCase)
							&& this.context.ImageParts.TryGetValue(pair.Key.Name, out MemoryStream memoryStream))
						{
							pair.Value.Write(memoryStream);
						}
						else
						{
							using (Stream stream = this.context.ReadPart(pair.Key.Name, false))
							{
								pair.Value.Write(stream);

								// Custom XML parts are preserved and also parsed into the
								// workbook.
								if (pair.Key.Name.StartsWith("/customXml", StringComparison.OrdinalIgnoreCase)
									&& pair.Key.ContentType == "application/xml")
								{
									CustomXmlReader.Read(pair.Key.Name, this.context, this.excelFile);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Memoized by part: the new entry is stored before its relationships are followed, so a
		/// part shared by several sources, or reached through a cycle, maps to one PreservedPart.
		/// </summary>
		private PreservedPart GetPreservedPart(Part part)
		{
			if (this.preservedParts == null)
				this.preservedParts = new Dictionary<Part, PreservedPart>();

			if (!this.preservedParts.TryGetValue(part, out PreservedPart preservedPart))
			{
				this.preservedParts.Add(part, preservedPart = new PreservedPart(part.Name, part.ContentType, part.IsCompressed));

				if (part.HasRelationships)
				{
					foreach (var rel in part.Relationships)
					{
						// External targets are kept as their target value; an internal
						// relationship whose target part cannot be found is dropped.
						object target = rel.IsTargetModeExternal
							? (object)rel.Target
							: (rel.TargetPart != null ? (object)this.GetPreservedPart(rel.TargetPart) : null);

						if (target != null)
							preservedPart.AddRelationship(new PreservedRelationship(rel.Id, rel.RelationshipType, target));
					}
				}
			}

			return preservedPart;
		}

		private bool IsPartSupported(String path, String contentType)
		{
			// The content types part, images, calculation chain, chart style and color parts and
			// the binary index are never copied as preserved parts.
			if (path == PackagePartTypes.ContentTypes.GetCommonPath())
				return true;
			
			if (this.context.SupportedParts.Contains(path))
				return true;

			if (contentType.StartsWith("image/", StringComparison.OrdinalIgnoreCase))
				return true;

			if (SpreadsheetPartTypes.CalculationChain.Any(calculationChain => contentType == calculationChain.ContentType)
				|| OpenXmlPartTypes.ChartStyle.Any(chartStyle => contentType == chartStyle.ContentType)
				|| OpenXmlPartTypes.ChartColorStyle.Any(chartColorStyle => contentType == chartColorStyle.ContentType))
			{
				return true;
			}

			if (Xlsb.SpreadsheetBinaryPartTypes.BinaryIndex.ContentType == contentType)
				return true;

			return false;
		}

		private bool IsDigitalSignaturePart(Part part)
		{
			return part.ContentType == PackageInfo.DigitalSignature.ContentType
				|| part.ContentType == PackageInfo.DigitalSignatureCertificate.ContentType
				|| part.ContentType == PackageInfo.DigitalSignatureOrigin.ContentType;
		}

		/// <summary>
		/// Any relationship type starting with the Strict Open XML namespace prefix, compared
		/// case-insensitively, marks the whole package as strict.
		/// </summary>
		private Boolean IsStrictOpenXml()
		{
			foreach (var part in this.builder.Parts)
			{
				foreach (var rel in this.builder.GetPartRelationships(part.Key))
				{
					if (rel.Type.StartsWith("http://purl.oclc.org/ooxml", true, System.Globalization.CultureInfo.InvariantCulture))
						return true;
				}
			}

			return false;
		}

		protected String GetCoreXmlPath()
		{
			// Starts from the usual core properties path and switches to the first part whose
			// content type is core properties, so a core part stored under another name is still
			// found.
			String path = PackagePartTypes.CoreFileProperties.GetCommonPath();

			// Check if package contains core file properties in Transitional Open XML format.
			foreach (var item in this.builder.Parts)
			{
				if (item.Value == PackagePartTypes.CoreFileProperties.ContentType)
				{
					path = item.Key;
					break;
				}
			}

			return path;
		}

		#region [ IDisposable ]

		public void Dispose()
		{
			// The flag makes repeated calls harmless; the context is disposed before the builder
			// it reads from.
			if (this.disposed) return;

			this.context.Dispose();
			this.builder.Dispose();
			this.disposed = true;
		}

		#endregion
	}
}
