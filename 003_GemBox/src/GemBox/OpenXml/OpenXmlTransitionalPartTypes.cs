/*
 * Defines the shared package part types for transitional Open XML parts that do not belong to one
 * document kind. They cover charts and chart styles, themes, VML drawings, images, file
 * properties, hyperlinks and persons, plus two entries that carry only a namespace. The static
 * constructor builds each type once with Define and stores it in a static read-only field, so
 * callers compare against these shared instances. The Images property exposes the format-specific
 * image types as one sequence, for code that has to match or try each supported image format.
 */
using System.Collections.Generic;

namespace GemBox.OpenXml {
	/// <summary>
	/// Abstract and with only static members, so the class is used only through its fields and is
	/// never instantiated.
	/// </summary>
	internal abstract class OpenXmlTransitionalPartTypes : IO.Packaging.PackagePartTypes
	{
		#region Fields

		public static readonly IO.Packaging.PackagePartType RelationshipsOffice;
		public static readonly IO.Packaging.PackagePartType Chart;
		public static readonly IO.Packaging.PackagePartType ChartStyle;
		public static readonly IO.Packaging.PackagePartType ChartColorStyle;
		public static readonly IO.Packaging.PackagePartType ChartDrawing;
		public static readonly IO.Packaging.PackagePartType Theme;
		public static readonly IO.Packaging.PackagePartType VmlDrawing;
		public static readonly IO.Packaging.PackagePartType VmlDrawingOffice;
		/// <summary>
		/// Image is the generic image type: it has the image relationship type and an extensionless
		/// path template, but no content type, unlike the format-specific fields below it.
		/// </summary>
		public static readonly IO.Packaging.PackagePartType Image;
		public static readonly IO.Packaging.PackagePartType ImagePng;
		public static readonly IO.Packaging.PackagePartType ImageJpeg;
		public static readonly IO.Packaging.PackagePartType ImageGif;
		public static readonly IO.Packaging.PackagePartType ImageTiff;
		public static readonly IO.Packaging.PackagePartType ImageWmf;
		public static readonly IO.Packaging.PackagePartType ImageEmf;
		public static readonly IO.Packaging.PackagePartType ImageBmp;
		public static readonly IO.Packaging.PackagePartType ImageIcon;
		public static readonly IO.Packaging.PackagePartType CustomFileProperties;
		public static readonly IO.Packaging.PackagePartType ExtendedFileProperties;
		/// <summary>
		/// Only a relationship type is set for Hyperlink; it has no content type, namespace, root
		/// element or path.
		/// </summary>
		public static readonly IO.Packaging.PackagePartType Hyperlink;
		public static readonly IO.Packaging.PackagePartType Person;

		#endregion

		#region Properties

		/// <summary>
		/// Yields the eight format-specific image types in a fixed order, starting with PNG; the
		/// generic Image type is not among them. Reading this static property first runs the static
		/// constructor, so the fields are already assigned. Because this is an iterator, each
		/// enumeration reads the fields again.
		/// </summary>
		public static IEnumerable<IO.Packaging.PackagePartType> Images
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

		#region Constructors (1)

		/// <summary>
		/// Static constructor.
		/// </summary>
		static OpenXmlTransitionalPartTypes()
		{
			// Judging by the values, each Define call takes the field name, then a content type,
			// an XML namespace, a relationship type, a root element name, a prefix, a path
			// template and attribute flags, with null where a slot does not apply.
			// RelationshipsOffice and VmlDrawingOffice set only a namespace and a prefix.
			RelationshipsOffice = Define("RelationshipsOffice", null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships", null, null, "r", null, IO.Packaging.PackagePartTypeAttributes.None);
			// Path templates such as "/{MAIN_DIRECTORY}/charts/chart.xml" hold a placeholder for
			// the document's main folder, so one definition serves every document kind that embeds
			// charts.
			Chart = Define("Chart", "application/vnd.openxmlformats-officedocument.drawingml.chart+xml", "http://schemas.openxmlformats.org/drawingml/2006/chart", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart", "chartSpace", "c", "/{MAIN_DIRECTORY}/charts/chart.xml", IO.Packaging.PackagePartTypeAttributes.InternalOnly);
			ChartStyle = Define("ChartStyle", "application/vnd.ms-office.chartstyle+xml", "http://schemas.microsoft.com/office/drawing/2012/chartStyle", "http://schemas.microsoft.com/office/2011/relationships/chartStyle", "chartStyle", "cs", "/{MAIN_DIRECTORY}/charts/style.xml", IO.Packaging.PackagePartTypeAttributes.InternalOnly);
			ChartColorStyle = Define("ChartColorStyle", "application/vnd.ms-office.chartcolorstyle+xml", "http://schemas.microsoft.com/office/drawing/2012/chartStyle", "http://schemas.microsoft.com/office/2011/relationships/chartColorStyle", "colorStyle", "cs", "/{MAIN_DIRECTORY}/charts/style.xml", IO.Packaging.PackagePartTypeAttributes.InternalOnly);
			ChartDrawing = Define("ChartDrawing", "application/vnd.openxmlformats-officedocument.drawingml.chartshapes+xml", "http://schemas.openxmlformats.org/drawingml/2006/chart", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chartUserShapes", "userShapes", "c", "/{MAIN_DIRECTORY}/drawings/drawing.xml", IO.Packaging.PackagePartTypeAttributes.InternalOnly);
			// Theme is flagged Unique as well as InternalOnly, like the two file-property types
			// below; no other definition here sets Unique.
			Theme = Define("Theme", "application/vnd.openxmlformats-officedocument.theme+xml", "http://schemas.openxmlformats.org/drawingml/2006/main", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/theme", "theme", "a", "/{MAIN_DIRECTORY}/theme/theme1.xml", IO.Packaging.PackagePartTypeAttributes.InternalOnly | IO.Packaging.PackagePartTypeAttributes.Unique);
			// Unlike the other types, VmlDrawing has a default path ending in .vml and a root
			// element named "xml".
			VmlDrawing = Define("VmlDrawing", "application/vnd.openxmlformats-officedocument.vmlDrawing", "urn:schemas-microsoft-com:vml", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/vmlDrawing", "xml", "v", "/{MAIN_DIRECTORY}/drawings/vmlDrawing.vml", IO.Packaging.PackagePartTypeAttributes.InternalOnly);
			VmlDrawingOffice = Define("VmlDrawingOffice", null, "urn:schemas-microsoft-com:office:office", null, null, "o", null, IO.Packaging.PackagePartTypeAttributes.None);
			Image = Define("Image", null, null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image", null, null, "/{MAIN_DIRECTORY}/media/image", IO.Packaging.PackagePartTypeAttributes.None);
			// The format-specific image types share the image relationship type and differ only in
			// content type and default file extension.
			ImagePng = Define("ImagePng", "image/png", null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image", null, null, "/{MAIN_DIRECTORY}/media/image.png", IO.Packaging.PackagePartTypeAttributes.None);
			ImageJpeg = Define("ImageJpeg", "image/jpeg", null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image", null, null, "/{MAIN_DIRECTORY}/media/image.jpg", IO.Packaging.PackagePartTypeAttributes.None);
			ImageGif = Define("ImageGif", "image/gif", null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image", null, null, "/{MAIN_DIRECTORY}/media/image.gif", IO.Packaging.PackagePartTypeAttributes.None);
			ImageTiff = Define("ImageTiff", "image/tiff", null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image", null, null, "/{MAIN_DIRECTORY}/media/image.tif", IO.Packaging.PackagePartTypeAttributes.None);
			ImageWmf = Define("ImageWmf", "image/x-wmf", null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image", null, null, "/{MAIN_DIRECTORY}/media/image.wmf", IO.Packaging.PackagePartTypeAttributes.None);
			ImageEmf = Define("ImageEmf", "image/x-emf", null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image", null, null, "/{MAIN_DIRECTORY}/media/image.emf", IO.Packaging.PackagePartTypeAttributes.None);
			ImageBmp = Define("ImageBmp", "image/bmp", null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image", null, null, "/{MAIN_DIRECTORY}/media/image.bmp", IO.Packaging.PackagePartTypeAttributes.None);
			ImageIcon = Define("ImageIcon", "image/x-icon", null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image", null, null, "/{MAIN_DIRECTORY}/media/image.ico", IO.Packaging.PackagePartTypeAttributes.None);
			// Both file-property types use fixed paths under /docProps rather than the
			// main-directory placeholder.
			CustomFileProperties = Define("CustomFileProperties", "application/vnd.openxmlformats-officedocument.custom-properties+xml", "http://schemas.openxmlformats.org/officeDocument/2006/custom-properties", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/custom-properties", "Properties", string.Empty, "/docProps/custom.xml", IO.Packaging.PackagePartTypeAttributes.Unique | IO.Packaging.PackagePartTypeAttributes.InternalOnly);
			ExtendedFileProperties = Define("ExtendedFileProperties", "application/vnd.openxmlformats-officedocument.extended-properties+xml", "http://schemas.openxmlformats.org/officeDocument/2006/extended-properties", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/extended-properties", "Properties", string.Empty, "/docProps/app.xml", IO.Packaging.PackagePartTypeAttributes.Unique | IO.Packaging.PackagePartTypeAttributes.InternalOnly);
			Hyperlink = Define("Hyperlink", null, null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink", null, null, null, IO.Packaging.PackagePartTypeAttributes.None);
			// Person has a fixed /xl/ path instead of the placeholder and sets no prefix.
			Person = Define("Person", "application/vnd.ms-excel.person+xml", "http://schemas.microsoft.com/office/spreadsheetml/2018/threadedcomments", "http://schemas.microsoft.com/office/2017/10/relationships/person", "personList", null, "/xl/persons/person.xml", IO.Packaging.PackagePartTypeAttributes.None);
		}

		#endregion
	}
}
