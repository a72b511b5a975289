/*
 * Defines the Strict Open XML form of each package part type by calling the inherited Define once
 * per field. Each call passes a name, a content type, an XML namespace, a relationship type, a
 * root element name, a namespace prefix, a default part path and attribute flags, and a null
 * argument means that aspect does not apply to the type. Some entries carry only a namespace and
 * prefix, and Hyperlink carries only a relationship type. OpenXmlPartTypes pairs each field here
 * with its Transitional counterpart, and the Images property lists the format-specific image types
 * for callers that need to try each one.
 */
using GemBox.OpenXml.IO.Packaging;
using System.Collections.Generic;

namespace GemBox.OpenXml
{
	/// <summary>
	/// Abstract and made of static members only, so it is never instantiated. The fields are
	/// initialised in textual order when the type is first used.
	/// </summary>
	internal abstract class OpenXmlStrictPartTypes : PackagePartTypes
	{
		/// <summary>
		/// Common start of most Strict namespace and relationship URIs below. The chart style,
		/// color style and VML entries use URIs that do not begin with it.
		/// </summary>
		internal const string StrictOpenXmlUrlPrefix = "http://purl.oclc.org/ooxml";

		#region Defined part types

		public static readonly PackagePartType RelationshipsOffice =
			Define(nameof(RelationshipsOffice), null,
				"http://purl.oclc.org/ooxml/officeDocument/relationships", null, null,
				"r", null, PackagePartTypeAttributes.None);

		public static readonly PackagePartType Chart =
			Define(nameof(Chart), "application/vnd.openxmlformats-officedocument.drawingml.chart+xml",
				"http://purl.oclc.org/ooxml/drawingml/chart",
				"http://purl.oclc.org/ooxml/officeDocument/relationships/chart",
				"chartSpace", "c", "/{MAIN_DIRECTORY}/charts/chart.xml",
				PackagePartTypeAttributes.InternalOnly);

		/// <summary>
		/// ChartStyle and ChartColorStyle share a namespace and prefix, and differ in content type,
		/// relationship type and root element.
		/// </summary>
		public static readonly PackagePartType ChartStyle =
			Define(nameof(ChartStyle), "application/vnd.ms-office.chartstyle+xml",
				"http://schemas.microsoft.com/office/drawing/2012/chartStyle",
				"http://schemas.microsoft.com/office/2011/relationships/chartStyle",
				"chartStyle", "cs", "/{MAIN_DIRECTORY}/charts/style.xml",
				PackagePartTypeAttributes.InternalOnly);

		public static readonly PackagePartType ChartColorStyle =
			Define(nameof(ChartColorStyle), "application/vnd.ms-office.chartcolorstyle+xml",
				"http://schemas.microsoft.com/office/drawing/2012/chartStyle",
				"http://schemas.microsoft.com/office/2011/relationships/chartColorStyle",
				"colorStyle", "cs", "/{MAIN_DIRECTORY}/charts/style.xml",
				PackagePartTypeAttributes.InternalOnly);

		public static readonly PackagePartType Theme =
			Define(nameof(Theme), "application/vnd.openxmlformats-officedocument.theme+xml",
				"http://purl.oclc.org/ooxml/drawingml/main",
				"http://purl.oclc.org/ooxml/officeDocument/relationships/theme",
				"theme", "a", "/{MAIN_DIRECTORY}/theme/theme1.xml",
				PackagePartTypeAttributes.InternalOnly | PackagePartTypeAttributes.Unique);

		public static readonly PackagePartType VmlDrawing =
			Define(nameof(VmlDrawing), "application/vnd.openxmlformats-officedocument.vmlDrawing",
				"urn:schemas-microsoft-com:vml",
				"http://schemas.openxmlformats.org/officeDocument/2006/relationships/vmlDrawing",
				"xml", "v", "/{MAIN_DIRECTORY}/drawings/vmlDrawing.vml",
				PackagePartTypeAttributes.InternalOnly);

		/// <summary>
		/// Like RelationshipsOffice, this entry supplies only a namespace and the prefix o, with no
		/// content type, relationship type or path, and no attribute flags.
		/// </summary>
		public static readonly PackagePartType VmlDrawingOffice =
			Define(nameof(VmlDrawingOffice), null,
				"urn:schemas-microsoft-com:office:office", null, null,
				"o", null, PackagePartTypeAttributes.None);

		/// <summary>
		/// The format entries below share this relationship type and differ from one another only
		/// in content type and file extension.
		/// </summary>
		public static readonly PackagePartType Image =
			Define(nameof(Image), null, null,
				"http://purl.oclc.org/ooxml/officeDocument/relationships/image", null, null,
				"/{MAIN_DIRECTORY}/media/image", PackagePartTypeAttributes.None);

		public static readonly PackagePartType ImagePng =
			Define(nameof(ImagePng), "image/png", null,
				"http://purl.oclc.org/ooxml/officeDocument/relationships/image", null, null,
				"/{MAIN_DIRECTORY}/media/image.png", PackagePartTypeAttributes.None);

		public static readonly PackagePartType ImageJpeg =
			Define(nameof(ImageJpeg), "image/jpeg", null,
				"http://purl.oclc.org/ooxml/officeDocument/relationships/image", null, null,
				"/{MAIN_DIRECTORY}/media/image.jpg", PackagePartTypeAttributes.None);

		public static readonly PackagePartType ImageGif =
			Define(nameof(ImageGif), "image/gif", null,
				"http://purl.oclc.org/ooxml/officeDocument/relationships/image", null, null,
				"/{MAIN_DIRECTORY}/media/image.gif", PackagePartTypeAttributes.None);

		public static readonly PackagePartType ImageTiff =
			Define(nameof(ImageTiff), "image/tiff", null,
				"http://purl.oclc.org/ooxml/officeDocument/relationships/image", null, null,
				"/{MAIN_DIRECTORY}/media/image.tif", PackagePartTypeAttributes.None);

		public static readonly PackagePartType ImageWmf =
			Define(nameof(ImageWmf), "image/x-wmf", null,
				"http://purl.oclc.org/ooxml/officeDocument/relationships/image", null, null,
				"/{MAIN_DIRECTORY}/media/image.wmf", PackagePartTypeAttributes.None);

		public static readonly PackagePartType ImageEmf =
			Define(nameof(ImageEmf), "image/x-emf", null,
				"http://purl.oclc.org/ooxml/officeDocument/relationships/image", null, null,
				"/{MAIN_DIRECTORY}/media/image.emf", PackagePartTypeAttributes.None);

		public static readonly PackagePartType ImageBmp =
			Define(nameof(ImageBmp), "image/bmp", null,
				"http://purl.oclc.org/ooxml/officeDocument/relationships/image", null, null,
				"/{MAIN_DIRECTORY}/media/image.bmp", PackagePartTypeAttributes.None);

		public static readonly PackagePartType ImageIcon =
			Define(nameof(ImageIcon), "image/x-icon", null,
				"http://purl.oclc.org/ooxml/officeDocument/relationships/image", null, null,
				"/{MAIN_DIRECTORY}/media/image.ico", PackagePartTypeAttributes.None);

		/// <summary>
		/// Both file property types use an empty prefix rather than null, and fixed paths under
		/// /docProps with no placeholder.
		/// </summary>
		public static readonly PackagePartType CustomFileProperties =
			Define(nameof(CustomFileProperties), "application/vnd.openxmlformats-officedocument.custom-properties+xml",
				"http://purl.oclc.org/ooxml/officeDocument/customProperties",
				"http://purl.oclc.org/ooxml/officeDocument/relationships/customProperties",
				"Properties", "", "/docProps/custom.xml",
				PackagePartTypeAttributes.InternalOnly | PackagePartTypeAttributes.Unique);

		public static readonly PackagePartType ExtendedFileProperties =
			Define(nameof(ExtendedFileProperties), "application/vnd.openxmlformats-officedocument.extended-properties+xml",
				"http://purl.oclc.org/ooxml/officeDocument/extendedProperties",
				"http://purl.oclc.org/ooxml/officeDocument/relationships/extendedProperties",
				"Properties", "", "/docProps/app.xml",
				PackagePartTypeAttributes.InternalOnly | PackagePartTypeAttributes.Unique);

		public static readonly PackagePartType Hyperlink =
			Define(nameof(Hyperlink), null, null,
				"http://purl.oclc.org/ooxml/officeDocument/relationships/hyperlink", null, null,
				null, PackagePartTypeAttributes.None);

		#endregion

		#region Additional members

		/// <summary>
		/// Yields the eight format-specific image types in a fixed order from PNG to icon, leaving
		/// out the generic Image entry. Each enumeration starts a new iterator, so the sequence can
		/// be read more than once.
		/// </summary>
		public static IEnumerable<PackagePartType> Images
		{
			get
			{
				yield return ImagePng;
				yield return ImageJpeg;
				yield return ImageGif;
				yield return ImageTiff;
				yield return ImageWmf;
				yield return ImageEmf;
				yield return ImageBmp;
				yield return ImageIcon;
			}
		}

		#endregion
	}
}
