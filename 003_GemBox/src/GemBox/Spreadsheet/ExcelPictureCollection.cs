using System;
using System.IO;
using System.ComponentModel;
using GemBox.IO;
using GemBox.Spreadsheet.Objects;
using Svg = GemBox.Spreadsheet.External.Rendering.Svg;
using GemBox.Drawing;
using System.Drawing;
using GemBox.Drawing.Imaging;

namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Represents a collection of <see cref="ExcelPicture"/> instances.
	/// </summary>
	/// <remarks>
	/// All members of this type are thread safe.
	/// </remarks>
	public sealed class ExcelPictureCollection : ExcelDrawingCollection<ExcelPicture>
	{
		#region Constructor (2)

		internal ExcelPictureCollection(ExcelWorksheet worksheet)
			: base(worksheet)
		{ }

		internal ExcelPictureCollection(ExcelWorksheet worksheet, ExcelPictureCollection source)
			: base(worksheet, source)
		{ }

		#endregion

		#region Add (24)

		/// <summary>
		/// Adds an embedded picture to the <see cref="ExcelPictureCollection"/>, using the specified picture data, taking up the approximate size specified, with the upper-left corner starting at the specified location.
		/// </summary>
		/// <param name="pictureStream">The stream from which the picture data is read.</param>
		/// <param name="pictureFormat">The format of the picture.</param>
		/// <param name="left">The x-coordinate of the upper-left corner of the picture.</param>
		/// <param name="top">The y-coordinate of the upper-left corner of the picture.</param>
		/// <param name="width">The picture width.</param>
		/// <param name="height">The picture height.</param>
		/// <param name="unit">A <see cref="GemBox.Spreadsheet.LengthUnit"/> value.</param>
		/// <returns>Added <see cref="ExcelPicture "/>.</returns>
		public ExcelPicture Add(MemoryStream pictureStream, ExcelPictureFormat pictureFormat, double left, double top, double width, double height, LengthUnit unit)
			=> Add(ExcelObjectSource.Create(pictureStream, sourcePath: null, ExcelObjectSourceType.Embed), pictureFormat,
				left, top, width, height, unit);

		private ExcelPicture Add(ExcelObjectSource source, ExcelPictureFormat pictureFormat,
			double left, double top, double width, double height, LengthUnit unit)
			=> Add(new ExcelPicture(source, pictureFormat), left, top, width, height, unit);

		/// <summary>
		/// Adds a picture to the <see cref="ExcelPictureCollection"/> using the picture path, taking up the approximate size specified, with the upper-left corner starting at the specified location.
		/// </summary>
		/// <param name="picturePath">The path of the picture file.</param>
		/// <param name="left">The x-coordinate of the upper-left corner of the picture.</param>
		/// <param name="top">The y-coordinate of the upper-left corner of the picture.</param>
		/// <param name="width">The picture width.</param>
		/// <param name="height">The picture height.</param>
		/// <param name="unit">A <see cref="GemBox.Spreadsheet.LengthUnit"/> value.</param>
		/// <returns>Added <see cref="ExcelPicture "/>.</returns>
		public ExcelPicture Add(string picturePath, double left, double top, double width, double height, LengthUnit unit)
			=> Add(picturePath, left, top, width, height, unit, ExcelObjectSourceType.Embed);

		/// <summary>
		/// Adds a picture to the <see cref="ExcelPictureCollection"/> using the picture path, taking up the approximate size specified, with the upper-left corner starting at the specified location.
		/// </summary>
		/// <param name="picturePath">The path of the picture file.</param>
		/// <param name="left">The x-coordinate of the upper-left corner of the picture.</param>
		/// <param name="top">The y-coordinate of the upper-left corner of the picture.</param>
		/// <param name="width">The picture width.</param>
		/// <param name="height">The picture height.</param>
		/// <param name="unit">A <see cref="GemBox.Spreadsheet.LengthUnit"/> value.</param>
		/// <param name="sourceType">A <see cref="GemBox.Spreadsheet.ExcelObjectSourceType">ExcelObjectSourceType</see> value specifying how to add image in Excel file.</param>
		/// <returns>Added <see cref="ExcelPicture "/>.</returns>
		public ExcelPicture Add(string picturePath, double left, double top, double width, double height, LengthUnit unit, ExcelObjectSourceType sourceType)
			=> Add(
				ExcelObjectSource.Create(
					sourceType != ExcelObjectSourceType.Link ? GetPictureStream(picturePath) : null, picturePath, sourceType),
				GetPictureFormat(picturePath), left, top, width, height, unit);

		/// <summary>
		/// Adds a picture to the <see cref="ExcelPictureCollection"/> using the picture path and with the upper-left corner starting at the specified location.
		/// </summary>
		/// <param name="picturePath">The path of the picture file.</param>
		/// <param name="left">The x-coordinate of the upper-left corner of the picture.</param>
		/// <param name="top">The y-coordinate of the upper-left corner of the picture.</param>
		/// <param name="unit">A <see cref="GemBox.Spreadsheet.LengthUnit"/> value.</param>
		/// <returns>Added <see cref="ExcelPicture "/>.</returns>
		public ExcelPicture Add(string picturePath, double left, double top, LengthUnit unit)
			=> Add(picturePath, left, top, unit, ExcelObjectSourceType.Embed);

		/// <summary>
		/// Adds a picture to the <see cref="ExcelPictureCollection"/> using the picture path and with the upper-left corner starting at the specified location.
		/// </summary>
		/// <param name="picturePath">The path of the picture file.</param>
		/// <param name="left">The x-coordinate of the upper-left corner of the picture.</param>
		/// <param name="top">The y-coordinate of the upper-left corner of the picture.</param>
		/// <param name="unit">A <see cref="GemBox.Spreadsheet.LengthUnit"/> value.</param>
		/// <param name="sourceType">A <see cref="GemBox.Spreadsheet.ExcelObjectSourceType">ExcelObjectSourceType</see> value specifying how to add image in Excel file.</param>
		/// <returns>Added <see cref="ExcelPicture "/>.</returns>
		public ExcelPicture Add(string picturePath, double left, double top, LengthUnit unit, ExcelObjectSourceType sourceType)
		{
			// The whole file is read into memory up front because the same stream is needed twice:
			// once to measure the picture and once as the embedded source. Unlike the overloads
			// that take an explicit size, this one reads the file even for a linked source, so the
			// path must be readable at the time of the call.
			var pictureStream = GetPictureStream(picturePath);
			var imageFormat = GetPictureFormat(picturePath);
			// Width and height are produced directly in the caller's unit, so the left and top
			// coordinates and the measured size share one unit. For example, a 96 by 48 pixel
			// image with the unit set to pixels yields 96 and 48.
			GetPictureSize(pictureStream, imageFormat, unit, out var width, out var height);
			return Add(
				ExcelObjectSource.Create(
					pictureStream, picturePath, sourceType),
				imageFormat, left, top, width, height, unit);
		}

		/// <summary>
		/// Adds an embedded picture to the <see cref="ExcelPictureCollection"/> using the specified picture data, taking up the specified corners, offsetted from the top-left corner of the top left cell.
		/// </summary>
		/// <param name="pictureStream">The stream from which the picture data is read.</param>
		/// <param name="pictureFormat">The format of the picture.</param>
		/// <param name="positionFrom">An <see cref="GemBox.Spreadsheet.AnchorCell"/> value.</param>
		/// <param name="width">The picture width.</param>
		/// <param name="height">The picture height.</param>
		/// <param name="unit">A <see cref="GemBox.Spreadsheet.LengthUnit"/> value.</param>
		/// <returns>Added <see cref="ExcelPicture"/>.</returns>
		public ExcelPicture Add(MemoryStream pictureStream, ExcelPictureFormat pictureFormat, AnchorCell positionFrom, double width, double height, LengthUnit unit)
			=> Add(ExcelObjectSource.Create(pictureStream, sourcePath: null, ExcelObjectSourceType.Embed), pictureFormat,
				positionFrom, width, height, unit);

		private ExcelPicture Add(ExcelObjectSource source, ExcelPictureFormat pictureFormat,
			AnchorCell positionFrom, double width, double height, LengthUnit unit)
			=> Add(new ExcelPicture(source, pictureFormat), positionFrom, width, height, unit);

		/// <summary>
		/// Adds an embedded picture to the <see cref="ExcelPictureCollection"/> using the specified picture data, taking up the specified corners, offsetted from the top-left corner of the top left cell.
		/// </summary>
		/// <param name="pictureStream">The stream from which the picture data is read.</param>
		/// <param name="pictureFormat">The format of the picture.</param>
		/// <param name="positionFromCell">The coordinates in A1-style notation.</param>
		/// <param name="width">The picture width.</param>
		/// <param name="height">The picture height.</param>
		/// <param name="unit">A <see cref="GemBox.Spreadsheet.LengthUnit"/> value.</param>
		/// <returns>Added <see cref="ExcelPicture"/>.</returns>
		public ExcelPicture Add(MemoryStream pictureStream, ExcelPictureFormat pictureFormat, string positionFromCell, double width, double height, LengthUnit unit)
			=> Add(ExcelObjectSource.Create(pictureStream, sourcePath: null, ExcelObjectSourceType.Embed), pictureFormat,
				positionFromCell, width, height, unit);

		private ExcelPicture Add(ExcelObjectSource source, ExcelPictureFormat pictureFormat, string positionFromCell,
			double width, double height, LengthUnit unit)
			=> Add(new ExcelPicture(source, pictureFormat), positionFromCell, width, height, unit);

		/// <summary>
		/// Adds a picture to the <see cref="ExcelPictureCollection"/> using the picture path, taking up the specified corners, offsetted from the top-left corner of the top left cell.
		/// </summary>
		/// <param name="picturePath">The path of the picture file.</param>
		/// <param name="positionFrom">An <see cref="GemBox.Spreadsheet.AnchorCell"/> value.</param>
		/// <param name="width">The picture width.</param>
		/// <param name="height">The picture height.</param>
		/// <param name="unit">A <see cref="GemBox.Spreadsheet.LengthUnit"/> value.</param>
		/// <returns>Added <see cref="ExcelPicture"/>.</returns>
		public ExcelPicture Add(string picturePath, AnchorCell positionFrom, double width, double height, LengthUnit unit)
			=> Add(picturePath, positionFrom, width, height, unit, ExcelObjectSourceType.Embed);

		/// <summary>
		/// Adds a picture to the <see cref="ExcelPictureCollection"/> using the picture path, taking up the specified corners, offsetted from the top-left corner of the top left cell.
		/// </summary>
		/// <param name="picturePath">The path of the picture file.</param>
		/// <param name="positionFrom">An <see cref="GemBox.Spreadsheet.AnchorCell"/> value.</param>
		/// <param name="width">The picture width.</param>
		/// <param name="height">The picture height.</param>
		/// <param name="unit">A <see cref="GemBox.Spreadsheet.LengthUnit"/> value.</param>
		/// <param name="sourceType">A <see cref="GemBox.Spreadsheet.ExcelObjectSourceType">ExcelObjectSourceType</see> value specifying how to add image in Excel file.</param>
		/// <returns>Added <see cref="ExcelPicture"/>.</returns>
		public ExcelPicture Add(string picturePath, AnchorCell positionFrom, double width, double height, LengthUnit unit, ExcelObjectSourceType sourceType)
			=> Add(
				ExcelObjectSource.Create(
					sourceType != ExcelObjectSourceType.Link ? GetPictureStream(picturePath) : null, picturePath, sourceType),
				GetPictureFormat(picturePath), positionFrom, width, height, unit);

		/// <summary>
		/// Adds a picture to the <see cref="ExcelPictureCollection"/> using the picture path, taking up the specified corners, offsetted from the top-left corner of the top left cell.
		/// </summary>
		/// <param name="picturePath">The path of the picture file.</param>
		/// <param name="positionFromCell">The coordinates in A1-style notation.</param>
		/// <param name="width">The picture width.</param>
		/// <param name="height">The picture height.</param>
		/// <param name="unit">A <see cref="GemBox.Spreadsheet.LengthUnit"/> value.</param>
		/// <returns>Added <see cref="ExcelPicture"/>.</returns>
		public ExcelPicture Add(string picturePath, string positionFromCell, double width, double height, LengthUnit unit)
			=> Add(picturePath, positionFromCell, width, height, unit, ExcelObjectSourceType.Embed);

		/// <summary>
		/// Adds a picture to the <see cref="ExcelPictureCollection"/> using the picture path, taking up the specified corners, offsetted from the top-left corner of the top left cell.
		/// </summary>
		/// <param name="picturePath">The path of the picture file.</param>
		/// <param name="positionFromCell">The coordinates in A1-style notation.</param>
		/// <param name="width">The picture width.</param>
		/// <param name="height">The picture height.</param>
		/// <param name="unit">A <see cref="GemBox.Spreadsheet.LengthUnit"/> value.</param>
		/// <param name="sourceType">A <see cref="GemBox.Spreadsheet.ExcelObjectSourceType">ExcelObjectSourceType</see> value specifying how to add image in Excel file.</param>
		/// <returns>Added <see cref="ExcelPicture "/>.</returns>
		public ExcelPicture Add(string picturePath, string positionFromCell, double width, double height, LengthUnit unit, ExcelObjectSourceType sourceType)
			=> Add(
				ExcelObjectSource.Create(
					sourceType != ExcelObjectSourceType.Link ? GetPictureStream(picturePath) : null, picturePath, sourceType),
				GetPictureFormat(picturePath), positionFromCell, width, height, unit);

		/// <summary>
		/// Adds a picture to the <see cref="ExcelPictureCollection"/> using the picture path and with the upper-left corner of the specified location.
		/// </summary>
		/// <param name="picturePath">The path of the picture file.</param>
		/// <param name="positionFrom">An <see cref="GemBox.Spreadsheet.AnchorCell"/> value.</param>
		/// <returns>Added <see cref="ExcelPicture "/>.</returns>
		public ExcelPicture Add(string picturePath, AnchorCell positionFrom)
			=> Add(picturePath, positionFrom, ExcelObjectSourceType.Embed);

		/// <summary>
		/// Adds a picture to the <see cref="ExcelPictureCollection"/> using the picture path and with the upper-left corner of the specified location.
		/// </summary>
		/// <param name="picturePath">The path of the picture file.</param>
		/// <param name="positionFrom">An <see cref="GemBox.Spreadsheet.AnchorCell"/> value.</param>
		/// <param name="sourceType">A <see cref="GemBox.Spreadsheet.ExcelObjectSourceType">ExcelObjectSourceType</see> value specifying how to add image in Excel file.</param>
		/// <returns>Added <see cref="ExcelPicture "/>.</returns>
		public ExcelPicture Add(string picturePath, AnchorCell positionFrom, ExcelObjectSourceType sourceType)
		{
			// The size is measured in pixels and the picture is then added with the pixel unit, so
			// the anchored picture takes on the image's natural size.
			var pictureStream = GetPictureStream(picturePath);
			var imageFormat = GetPictureFormat(picturePath);
			GetPictureSize(pictureStream, imageFormat, LengthUnit.Pixel, out var width, out var height);
			return Add(
				ExcelObjectSource.Create(
					pictureStream, picturePath, sourceType),
				imageFormat, positionFrom, width, height, LengthUnit.Pixel);
		}

		/// <summary>
		/// Adds a picture to the <see cref="ExcelPictureCollection"/> using the picture path and with the upper-left corner of the specified location.
		/// </summary>
		/// <param name="picturePath">The path of the picture file.</param>
		/// <param name="positionFromCell">The coordinates in A1-style notation.</param>
		/// <returns>Added <see cref="ExcelPicture "/>.</returns>
		public ExcelPicture Add(string picturePath, string positionFromCell)
			=> Add(picturePath, positionFromCell, ExcelObjectSourceType.Embed);

		/// <summary>
		/// Adds a picture to the <see cref="ExcelPictureCollection"/> using the picture path and with the upper-left corner of the specified location.
		/// </summary>
		/// <param name="picturePath">The path of the picture file.</param>
		/// <param name="positionFromCell">The coordinates in A1-style notation.</param>
		/// <param name="sourceType">A <see cref="GemBox.Spreadsheet.ExcelObjectSourceType">ExcelObjectSourceType</see> value specifying how to add image in Excel file.</param>
		/// <returns>Added <see cref="ExcelPicture "/>.</returns>
		public ExcelPicture Add(string picturePath, string positionFromCell, ExcelObjectSourceType sourceType)
		{
			// This mirrors the AnchorCell overload. The picture is measured in pixels, and the
			// A1-style reference only determines where its top-left corner goes.
			var pictureStream = GetPictureStream(picturePath);
			var imageFormat = GetPictureFormat(picturePath);
			GetPictureSize(pictureStream, imageFormat, LengthUnit.Pixel, out var width, out var height);
			return Add(
				ExcelObjectSource.Create(
					pictureStream, picturePath, sourceType),
				imageFormat, positionFromCell, width, height, LengthUnit.Pixel);
		}

		/// <summary>
		/// Adds an embedded picture to the <see cref="ExcelPictureCollection"/> using the picture data, taking up the specified corners, offsetted from the top-left corner of the top left cell.
		/// </summary>
		/// <param name="pictureStream">The stream from which the picture data is read.</param>
		/// <param name="pictureFormat">The format of the picture.</param>
		/// <param name="positionFrom">An <see cref="GemBox.Spreadsheet.AnchorCell"/> value.</param>
		/// <param name="positionTo">An <see cref="GemBox.Spreadsheet.AnchorCell"/> value.</param>
		/// <returns>Added <see cref="ExcelPicture"/>.</returns>
		public ExcelPicture Add(MemoryStream pictureStream, ExcelPictureFormat pictureFormat, AnchorCell positionFrom, AnchorCell positionTo)
			=> Add(ExcelObjectSource.Create(pictureStream, sourcePath: null, ExcelObjectSourceType.Embed), pictureFormat, positionFrom, positionTo);

		private ExcelPicture Add(ExcelObjectSource source, ExcelPictureFormat pictureFormat, AnchorCell positionFrom, AnchorCell positionTo)
			=> Add(new ExcelPicture(source, pictureFormat), positionFrom, positionTo);

		/// <summary>
		/// Adds an embedded picture to the <see cref="ExcelPictureCollection"/> using the picture data, taking up the specified corners, offsetted from the top-left corner of the top left cell.
		/// </summary>
		/// <param name="pictureStream">The stream from which the picture data is read.</param>
		/// <param name="pictureFormat">The format of the picture.</param>
		/// <param name="positionFromCell">The coordinates in A1-style notation.</param>
		/// <param name="positionToCell">The coordinates in A1-style notation.</param>
		/// <returns>Added <see cref="ExcelPicture"/>.</returns>
		public ExcelPicture Add(MemoryStream pictureStream, ExcelPictureFormat pictureFormat, string positionFromCell, string positionToCell)
			=> Add(ExcelObjectSource.Create(pictureStream, sourcePath: null, ExcelObjectSourceType.Embed), pictureFormat,
				positionFromCell, positionToCell);

		private ExcelPicture Add(ExcelObjectSource source, ExcelPictureFormat pictureFormat, string positionFromCell, string positionToCell)
			=> Add(new ExcelPicture(source, pictureFormat), positionFromCell, positionToCell);

		/// <summary>
		/// Adds a picture to the <see cref="ExcelPictureCollection"/> using the path, taking up the specified corners, offsetted from the top-left corner of the top left cell.
		/// </summary>
		/// <param name="picturePath">The path of the picture file.</param>
		/// <param name="positionFrom">An <see cref="GemBox.Spreadsheet.AnchorCell"/> value.</param>
		/// <param name="positionTo">An <see cref="GemBox.Spreadsheet.AnchorCell"/> value.</param>
		/// <returns>Added <see cref="ExcelPicture"/>.</returns>
		public ExcelPicture Add(string picturePath, AnchorCell positionFrom, AnchorCell positionTo)
			=> Add(picturePath, positionFrom, positionTo, ExcelObjectSourceType.Embed);

		/// <summary>
		/// Adds a picture to the <see cref="ExcelPictureCollection"/> using the path, taking up the specified corners, offsetted from the top-left corner of the top left cell.
		/// </summary>
		/// <param name="picturePath">The path of the picture file.</param>
		/// <param name="positionFrom">An <see cref="GemBox.Spreadsheet.AnchorCell"/> value.</param>
		/// <param name="positionTo">An <see cref="GemBox.Spreadsheet.AnchorCell"/> value.</param>
		/// <param name="sourceType">A <see cref="GemBox.Spreadsheet.ExcelObjectSourceType">ExcelObjectSourceType</see> value specifying how to add image in Excel file.</param>
		/// <returns>Added <see cref="ExcelPicture"/>.</returns>
		public ExcelPicture Add(string picturePath, AnchorCell positionFrom, AnchorCell positionTo, ExcelObjectSourceType sourceType)
			=> Add(
				ExcelObjectSource.Create(
					sourceType != ExcelObjectSourceType.Link ? GetPictureStream(picturePath) : null, picturePath, sourceType),
				GetPictureFormat(picturePath), positionFrom, positionTo);

		/// <summary>
		/// Adds a picture to the <see cref="ExcelPictureCollection"/> using the path, taking up the specified corners, offsetted from the top-left corner of the top left cell.
		/// </summary>
		/// <param name="picturePath">The path of the picture file.</param>
		/// <param name="positionFromCell">The coordinates in A1-style notation.</param>
		/// <param name="positionToCell">The coordinates in A1-style notation.</param>
		/// <returns>Added <see cref="ExcelPicture"/>.</returns>
		public ExcelPicture Add(string picturePath, string positionFromCell, string positionToCell)
			=> Add(picturePath, positionFromCell, positionToCell, ExcelObjectSourceType.Embed);

		/// <summary>
		/// Adds a picture to the <see cref="ExcelPictureCollection"/> using the path, taking up the specified corners, offsetted from the top-left corner of the top left cell.
		/// </summary>
		/// <param name="picturePath">The path of the picture file.</param>
		/// <param name="positionFromCell">The coordinates in A1-style notation.</param>
		/// <param name="positionToCell">The coordinates in A1-style notation.</param>
		/// <param name="sourceType">A <see cref="GemBox.Spreadsheet.ExcelObjectSourceType">ExcelObjectSourceType</see> value specifying how to add image in Excel file.</param>
		/// <returns>Added <see cref="ExcelPicture"/>.</returns>
		public ExcelPicture Add(string picturePath, string positionFromCell, string positionToCell, ExcelObjectSourceType sourceType)
			=> Add(
				ExcelObjectSource.Create(
					sourceType != ExcelObjectSourceType.Link ? GetPictureStream(picturePath) : null, picturePath, sourceType),
				GetPictureFormat(picturePath), positionFromCell, positionToCell);

		#endregion

		#region Private Methods

		private static MemoryStream GetPictureStream(string picturePath) =>
			StreamHelper.ReadAll(picturePath);

		private static ExcelPictureFormat GetPictureFormat(string picturePath)
			=> ExcelPicture.GetPictureFormat(picturePath, throwOnInvalidType: true);

		internal static void GetPictureSize(MemoryStream pictureStream, ExcelPictureFormat? pictureFormat, LengthUnit unit,
			out double width, out double height)
		{
			// The stream is rewound before any decoding, because a caller may pass a stream that
			// has already been written to or read. Without the rewind, the decoder or the SVG
			// reader would start at the end of the data and fail.
			pictureStream.Position = 0;
			// A known format picks the matching measurer directly. A null format is only passed by
			// the obsolete stream overloads, which cannot trust the format they were given.
			if (pictureFormat != null)
			{
				switch (pictureFormat)
				{
					// SVG is the only vector format handled here. Every other value, including any
					// format added later, is decoded as a bitmap.
					case ExcelPictureFormat.Svg:
						GetVectorPictureSize(pictureStream, unit, out width, out height);
						break;

					default:
						GetBitmapPictureSize(pictureStream, unit, out width, out height);
						break;

				}
			}
			else
			{
				// Catch only ArgumentException. For other exceptions break is better.
				try
				{
					// Try to get bitmap to exclude vector format more efficiently.
					GetBitmapPictureSize(pictureStream, unit, out width, out height);
				}
				catch (ArgumentException)
				{
					// If not bitmap, then assume it is vector.
					pictureStream.Position = 0;
					GetVectorPictureSize(pictureStream, unit, out width, out height);
				}
			}
		}

		/// <summary>
		/// Decodes the picture just far enough to read its pixel dimensions, then converts them
		/// from pixels into the requested unit. Decoding failures propagate to the caller
		/// unchanged.
		/// </summary>
		private static void GetBitmapPictureSize(MemoryStream pictureStream, LengthUnit unit, out double width, out double height)
		{
			var pictureSize = BitmapProcessor.Default.Decode(
				pictureStream, null, (decoder, _) =>
				{
					// Take only first frame because others are not used anyway.
					var frame = decoder.Frames[0];
					// Only the pixel size is captured from the decoder callback, so no decoded
					// frame is kept once this method returns.
					return new Int32Size(frame.Width, frame.Height);
				});
			width = LengthUnitConverter.Convert(pictureSize.Width, LengthUnit.Pixel, unit);
			height = LengthUnitConverter.Convert(pictureSize.Height, LengthUnit.Pixel, unit);
		}

		/// <summary>
		/// Reads the intrinsic SVG size, which is treated as pixels, and converts it into the
		/// requested unit. An SVG whose size cannot be determined raises NotSupportedException
		/// instead of producing a zero or default size.
		/// </summary>
		private static void GetVectorPictureSize(MemoryStream pictureStream, LengthUnit unit, out double width, out double height)
		{
			// The stream position is not reset on this path. Callers rely on GetPictureSize having
			// rewound it before this call.
			if (Svg.SvgDocumentFactory.TryGetSvgSize(pictureStream, out var vectorImageSize))
			{
				width = LengthUnitConverter.Convert(vectorImageSize.Width, LengthUnit.Pixel, unit);
				height = LengthUnitConverter.Convert(vectorImageSize.Height, LengthUnit.Pixel, unit);
			}
			else
				throw new NotSupportedException(@"Size of the SVG image could not be parsed.");
		}
		#endregion

		#region Add (Obsolete)

		/// <summary>
		/// Adds an embedded picture to the <see cref="ExcelPictureCollection"/> using the specified picture data and with the upper-left corner of the specified location.
		/// </summary>
		/// <param name="pictureStream">The stream from which the picture data is read.</param>
		/// <param name="positioningMode">A <see cref="Position.PositioningMode">PositioningMode</see> value.</param>
		/// <param name="positionFrom">An <see cref="GemBox.Spreadsheet.AnchorCell"/> value.</param>
		/// <param name="positionTo">An <see cref="GemBox.Spreadsheet.AnchorCell"/> value.</param>
		/// <param name="pictureFormat">The format of the picture.</param>
		/// <returns>Added <see cref="ExcelPicture"/>.</returns>
		[Obsolete("Use '" + nameof(GemBox) + "." + nameof(Spreadsheet) + "." + nameof(ExcelPictureCollection) + ".Add(" + nameof(System) + "." + nameof(IO) + "." + nameof(MemoryStream) + ", " + nameof(GemBox) + "." + nameof(Spreadsheet) + "." + nameof(ExcelPictureFormat) + ", " + nameof(GemBox) + "." + nameof(Spreadsheet) + "." + nameof(AnchorCell) + ", " + nameof(GemBox) + "." + nameof(Spreadsheet) + "." + nameof(AnchorCell) + ")' method and '" + nameof(GemBox) + "." + nameof(Spreadsheet) + "." + nameof(ExcelDrawing) + "." + nameof(Position) + ".Mode' property instead. For more info, see https://www.vendor.example/spreadsheet/help/html/Obsolete_Members.htm#ExcelPictureCollectionAdd.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ExcelPicture Add(MemoryStream pictureStream, PositioningMode positioningMode,
			AnchorCell positionFrom, AnchorCell positionTo, ExcelPictureFormat pictureFormat)
		{
			// A null start anchor falls back to a cell at column 0 and row 0 of this worksheet, so
			// the legacy call still places the picture.
			positionFrom = positionFrom ?? new AnchorCell(Worksheet.Columns[0], Worksheet.Rows[0], true);
			// When an end anchor is given, the picture spans both anchors and no measuring is
			// needed. Only the single-anchor path has to read the image size.
			if (positionTo != null)
				return Add(pictureStream, pictureFormat, positionFrom, positionTo).SetPositioningMode(positioningMode);
			// The format is passed as null on purpose, so the size is detected from the data
			// itself rather than from the format argument. This path tries bitmap decoding first
			// and falls back to SVG only on ArgumentException.
			GetPictureSize(pictureStream, null, LengthUnit.Pixel, out var width, out var height);
			return Add(pictureStream, pictureFormat, positionFrom, width, height, LengthUnit.Pixel).SetPositioningMode(positioningMode);
		}

		/// <summary>
		/// Adds an embedded picture to the <see cref="ExcelPictureCollection"/>, using the specified picture data and with the upper-left corner of the specified location.
		/// </summary>
		/// <param name="pictureStream">The stream from which the picture data is read.</param>
		/// <param name="positioningMode">A <see cref="Position.PositioningMode">PositioningMode</see> value.</param>
		/// <param name="positionFrom">An <see cref="GemBox.Spreadsheet.AnchorCell"/> value.</param>
		/// <param name="pictureFormat">The format of the picture.</param>
		/// <returns>Added <see cref="ExcelPicture"/>.</returns>
		[Obsolete("Use '" + nameof(GemBox) + "." + nameof(Spreadsheet) + "." + nameof(ExcelPictureCollection) + ".Add(" + nameof(System) + "." + nameof(IO) + "." + nameof(MemoryStream) + ", " + nameof(GemBox) + "." + nameof(Spreadsheet) + "." + nameof(ExcelPictureFormat) + ", " + nameof(GemBox) + "." + nameof(Spreadsheet) + "." + nameof(AnchorCell) + ", " + nameof(System) + "." + nameof(Double) + ", " + nameof(System) + "." + nameof(Double) + ", " + nameof(GemBox) + "." + nameof(Spreadsheet) + "." + nameof(LengthUnit) + ")' method and '" + nameof(GemBox) + "." + nameof(Spreadsheet) + "." + nameof(ExcelDrawing) + "." + nameof(Position) + ".Mode' property instead. Parameters 'width' and 'height' can, for example, be retrieved by using '" + nameof(System) + "." + nameof(System.Drawing) + "." + nameof(Image) + "." + nameof(Image.FromStream) + "(" + nameof(Stream) + ")' method and '" + nameof(System) + "." + nameof(System.Drawing) + "." + nameof(Image) + "." + nameof(Image.Size) + "' property. Note that '" + nameof(System) + "." + nameof(System.Drawing) + "." + nameof(Image) + "' instance must be disposed. For more info, see https://www.vendor.example/spreadsheet/help/html/Obsolete_Members.htm#ExcelPictureCollectionAdd2.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ExcelPicture Add(MemoryStream pictureStream, PositioningMode positioningMode, AnchorCell positionFrom, ExcelPictureFormat pictureFormat)
		{
			// As in the other legacy overload, the supplied format is not used for measuring. The
			// size comes from content detection, in pixels.
			GetPictureSize(pictureStream, null, LengthUnit.Pixel, out var width, out var height);
			return Add(pictureStream, pictureFormat, positionFrom, width, height, LengthUnit.Pixel).SetPositioningMode(positioningMode);
		}

		/// <summary>
		/// Adds an embedded picture to the <see cref="ExcelPictureCollection"/>, using the specified picture data, taking up the approximate size specified and with the upper-left corner of the specified location.
		/// </summary>
		/// <param name="pictureStream">The stream from which the picture data is read.</param>
		/// <param name="positioningMode">A <see cref="Position.PositioningMode">PositioningMode</see> value.</param>
		/// <param name="positionFrom">An <see cref="GemBox.Spreadsheet.AnchorCell"/> value.</param>
		/// <param name="width">The picture width.</param>
		/// <param name="height">The picture height.</param>
		/// <param name="pictureFormat">The format of the picture.</param>
		/// <returns>Added <see cref="ExcelPicture"/>.</returns>
		[Obsolete("Use '" + nameof(GemBox) + "." + nameof(Spreadsheet) + "." + nameof(ExcelPictureCollection) + ".Add(" + nameof(System) + "." + nameof(IO) + "." + nameof(MemoryStream) + ", " + nameof(GemBox) + "." + nameof(Spreadsheet) + "." + nameof(ExcelPictureFormat) + ", " + nameof(GemBox) + "." + nameof(Spreadsheet) + "." + nameof(AnchorCell) + ", " + nameof(System) + "." + nameof(Double) + ", " + nameof(System) + "." + nameof(Double) + ", " + nameof(GemBox) + "." + nameof(Spreadsheet) + "." + nameof(LengthUnit) + ")' method and '" + nameof(GemBox) + "." + nameof(Spreadsheet) + "." + nameof(ExcelDrawing) + "." + nameof(Position) + ".Mode' property instead. For more info, see https://www.vendor.example/spreadsheet/help/html/Obsolete_Members.htm#ExcelPictureCollectionAdd3.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ExcelPicture Add(MemoryStream pictureStream, PositioningMode positioningMode, AnchorCell positionFrom, int width, int height, ExcelPictureFormat pictureFormat)
			=> Add(pictureStream, pictureFormat, positionFrom, width, height, LengthUnit.Pixel).SetPositioningMode(positioningMode);

		/// <summary>
		/// Adds a picture to the <see cref="ExcelPictureCollection"/> using the picture path and with the upper-left corner of the specified location.
		/// </summary>
		/// <param name="picturePath">The path of the picture file.</param>
		/// <param name="positioningMode">A <see cref="Position.PositioningMode">PositioningMode</see> value.</param>
		/// <param name="positionFrom">An <see cref="GemBox.Spreadsheet.AnchorCell"/> value.</param>
		/// <returns>Added <see cref="ExcelPicture"/>.</returns>
		[Obsolete("Use '" + nameof(GemBox) + "." + nameof(Spreadsheet) + "." + nameof(ExcelPictureCollection) + ".Add(" + nameof(System) + "." + nameof(String) + ", " + nameof(GemBox) + "." + nameof(Spreadsheet) + "." + nameof(AnchorCell) + ")' method and '" + nameof(GemBox) + "." + nameof(Spreadsheet) + "." + nameof(ExcelDrawing) + "." + nameof(Position) + ".Mode' property instead. For more info, see https://www.vendor.example/spreadsheet/help/html/Obsolete_Members.htm#ExcelPictureCollectionAdd6.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ExcelPicture Add(string picturePath, PositioningMode positioningMode, AnchorCell positionFrom)
			=> Add(picturePath, positionFrom).SetPositioningMode(positioningMode);

		/// <summary>
		/// Adds a picture to the <see cref="ExcelPictureCollection"/> using the picture path, taking up the specified corners, offsetted from the top-left corner of the top left cell.
		/// </summary>
		/// <param name="picturePath">The path of the picture file.</param>
		/// <param name="positioningMode">A <see cref="Position.PositioningMode">PositioningMode</see> value.</param>
		/// <param name="positionFrom">An <see cref="GemBox.Spreadsheet.AnchorCell"/> value.</param>
		/// <param name="positionTo">An <see cref="GemBox.Spreadsheet.AnchorCell"/> value.</param>
		/// <returns>Added <see cref="ExcelPicture"/>.</returns>
		[Obsolete("Use '" + nameof(GemBox) + "." + nameof(Spreadsheet) + "." + nameof(ExcelPictureCollection) + ".Add(" + nameof(System) + "." + nameof(String) + ", " + nameof(GemBox) + "." + nameof(Spreadsheet) + "." + nameof(AnchorCell) + ", " + nameof(GemBox) + "." + nameof(Spreadsheet) + "." + nameof(AnchorCell) + ")' method and '" + nameof(GemBox) + "." + nameof(Spreadsheet) + "." + nameof(ExcelDrawing) + "." + nameof(Position) + ".Mode' property instead. For more info, see https://www.vendor.example/spreadsheet/help/html/Obsolete_Members.htm#ExcelPictureCollectionAdd7.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ExcelPicture Add(string picturePath, PositioningMode positioningMode, AnchorCell positionFrom, AnchorCell positionTo)
			=> Add(picturePath, positionFrom, positionTo).SetPositioningMode(positioningMode);

		/// <summary>
		/// Adds a picture to the <see cref="ExcelPictureCollection"/> using the picture path, taking up the approximate size specified, with the upper-left corner starting at the specified location.
		/// </summary>
		/// <param name="picturePath">The path of the picture file.</param>
		/// <param name="positioningMode">A <see cref="Position.PositioningMode">PositioningMode</see> value.</param>
		/// <param name="positionFrom">An <see cref="GemBox.Spreadsheet.AnchorCell"/> value.</param>
		/// <param name="width">The picture width.</param>
		/// <param name="height">The picture height.</param>
		/// <returns>Added <see cref="ExcelPicture"/>.</returns>
		[Obsolete("Use '" + nameof(GemBox) + "." + nameof(Spreadsheet) + "." + nameof(ExcelPictureCollection) + ".Add(" + nameof(System) + "." + nameof(String) + ", " + nameof(GemBox) + "." + nameof(Spreadsheet) + "." + nameof(AnchorCell) + ", " + nameof(System) + "." + nameof(Double) + ", " + nameof(System) + "." + nameof(Double) + ", " + nameof(GemBox) + "." + nameof(Spreadsheet) + "." + nameof(LengthUnit) + ")' method and '" + nameof(GemBox) + "." + nameof(Spreadsheet) + "." + nameof(ExcelDrawing) + "." + nameof(Position) + ".Mode' property instead. For more info, see https://www.vendor.example/spreadsheet/help/html/Obsolete_Members.htm#ExcelPictureCollectionAdd8.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ExcelPicture Add(string picturePath, PositioningMode positioningMode, AnchorCell positionFrom, int width, int height)
			=> Add(picturePath, positionFrom, width, height, LengthUnit.Pixel).SetPositioningMode(positioningMode);

		#endregion
	}
}
