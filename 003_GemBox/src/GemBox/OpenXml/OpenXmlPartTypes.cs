/*
 * Groups each Open XML part type into a list that holds its Transitional definition first and its
 * Strict definition second, so code that matches or reads a package part can accept either
 * conformance class through one field. Every list reads the matching static fields of
 * OpenXmlTransitionalPartTypes and OpenXmlStrictPartTypes. Those classes are initialised by the
 * runtime on first access, so their entries are already set when a list here is built.
 */
using GemBox.OpenXml.IO.Packaging;

namespace GemBox.OpenXml
{
	/// <summary>
	/// Holds only static fields. Each list is an array exposed as IList, so the field reference is
	/// fixed and Add or Remove throws NotSupportedException, but an element could still be replaced
	/// through the indexer.
	/// </summary>
	internal class OpenXmlPartTypes
	{
		public static readonly System.Collections.Generic.IList<PackagePartType> RelationshipsOffice =
			new[] {
				OpenXmlTransitionalPartTypes.RelationshipsOffice,
				OpenXmlStrictPartTypes.RelationshipsOffice,
			};

		public static readonly System.Collections.Generic.IList<PackagePartType> Chart =
			new[] {
				OpenXmlTransitionalPartTypes.Chart,
				OpenXmlStrictPartTypes.Chart,
			};

		public static readonly System.Collections.Generic.IList<PackagePartType> ChartStyle =
			new[] {
				OpenXmlTransitionalPartTypes.ChartStyle,
				OpenXmlStrictPartTypes.ChartStyle,
			};

		public static readonly System.Collections.Generic.IList<PackagePartType> ChartColorStyle =
			new[] {
				OpenXmlTransitionalPartTypes.ChartColorStyle,
				OpenXmlStrictPartTypes.ChartColorStyle,
			};

		public static readonly System.Collections.Generic.IList<PackagePartType> Theme =
			new[] {
				OpenXmlTransitionalPartTypes.Theme,
				OpenXmlStrictPartTypes.Theme,
			};

		public static readonly System.Collections.Generic.IList<PackagePartType> VmlDrawing =
			new[] {
				OpenXmlTransitionalPartTypes.VmlDrawing,
				OpenXmlStrictPartTypes.VmlDrawing,
			};

		public static readonly System.Collections.Generic.IList<PackagePartType> VmlDrawingOffice =
			new[] {
				OpenXmlTransitionalPartTypes.VmlDrawingOffice,
				OpenXmlStrictPartTypes.VmlDrawingOffice,
			};

		/// <summary>
		/// Image is the generic image entry, kept apart from the format-specific lists below. The
		/// Strict table gives it no content type and a path without a file extension.
		/// </summary>
		public static readonly System.Collections.Generic.IList<PackagePartType> Image =
			new[] {
				OpenXmlTransitionalPartTypes.Image,
				OpenXmlStrictPartTypes.Image,
			};

		public static readonly System.Collections.Generic.IList<PackagePartType> ImagePng =
			new[] {
				OpenXmlTransitionalPartTypes.ImagePng,
				OpenXmlStrictPartTypes.ImagePng,
			};

		public static readonly System.Collections.Generic.IList<PackagePartType> ImageJpeg =
			new[] {
				OpenXmlTransitionalPartTypes.ImageJpeg,
				OpenXmlStrictPartTypes.ImageJpeg,
			};

		public static readonly System.Collections.Generic.IList<PackagePartType> ImageGif =
			new[] {
				OpenXmlTransitionalPartTypes.ImageGif,
				OpenXmlStrictPartTypes.ImageGif,
			};

		public static readonly System.Collections.Generic.IList<PackagePartType> ImageTiff =
			new[] {
				OpenXmlTransitionalPartTypes.ImageTiff,
				OpenXmlStrictPartTypes.ImageTiff,
			};

		public static readonly System.Collections.Generic.IList<PackagePartType> ImageWmf =
			new[] {
				OpenXmlTransitionalPartTypes.ImageWmf,
				OpenXmlStrictPartTypes.ImageWmf,
			};

		public static readonly System.Collections.Generic.IList<PackagePartType> ImageEmf =
			new[] {
				OpenXmlTransitionalPartTypes.ImageEmf,
				OpenXmlStrictPartTypes.ImageEmf,
			};

		public static readonly System.Collections.Generic.IList<PackagePartType> ImageBmp =
			new[] {
				OpenXmlTransitionalPartTypes.ImageBmp,
				OpenXmlStrictPartTypes.ImageBmp,
			};

		public static readonly System.Collections.Generic.IList<PackagePartType> ImageIcon =
			new[] {
				OpenXmlTransitionalPartTypes.ImageIcon,
				OpenXmlStrictPartTypes.ImageIcon,
			};

		public static readonly System.Collections.Generic.IList<PackagePartType> CustomFileProperties =
			new[] {
				OpenXmlTransitionalPartTypes.CustomFileProperties,
				OpenXmlStrictPartTypes.CustomFileProperties,
			};

		public static readonly System.Collections.Generic.IList<PackagePartType> ExtendedFileProperties =
			new[] {
				OpenXmlTransitionalPartTypes.ExtendedFileProperties,
				OpenXmlStrictPartTypes.ExtendedFileProperties,
			};

		/// <summary>
		/// In the Strict table, Hyperlink has no content type, namespace or path, only a
		/// relationship type.
		/// </summary>
		public static readonly System.Collections.Generic.IList<PackagePartType> Hyperlink =
			new[] {
				OpenXmlTransitionalPartTypes.Hyperlink,
				OpenXmlStrictPartTypes.Hyperlink,
			};
	}
}
