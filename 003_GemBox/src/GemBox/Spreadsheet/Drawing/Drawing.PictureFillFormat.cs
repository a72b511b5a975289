namespace GemBox.Spreadsheet.Drawing
{
using System;
using System.IO;
using GemBox.Spreadsheet.Charts;

///<summary>
///Contains information about the picture fill.
///</summary>
public sealed class PictureFillFormat : FillFormat
{
	internal PictureFillFormat(IFillFormats a) : base(a) {}

	///<summary>
	///Gets the fill type.
	///</summary>
	public override FillFormatType FillType => FillFormatType.Picture;

	/// <summary>
	/// Every access fetches the picture data from the owner again, so no state is cached in this
	/// wrapper.
	/// </summary>
	private IDataSeries<GemBox.DrawingML.PictureFillFormatData> GetPictureData() => this.Owner.GetPictureFill();

	///<summary>
	///Gets the picture content, i.e. <see cref="Content"/> object which represents picture in the fill and settings related to compression.
	///</summary>
	public PictureContent Source => (PictureContent) this.GetPictureData().GetData<PictureContentData>(
		GemBox.DrawingML.PictureFillFormatData.PictureContentGet);

	///<summary>
	///Gets or sets a value indicating whether the fill is rotated with the shape. Default value is <c>true</c>.
	///</summary>
	public bool RotateWithShape
	{
		// RotateWithShape reads true when unset, unlike TileAsTexture, which reads false.
		get => this.GetPictureData().GetData<bool?>(
			GemBox.DrawingML.PictureFillFormatData.RotateWithShapeGet) ?? true;
		set => this.GetPictureData().SetData<bool?>(GemBox.DrawingML.PictureFillFormatData.RotateWithShapeSet, value);
	}

	///<summary>
	///Gets or sets how much of the original source rectangle is cropped off of the left.
	///</summary>
	public double CropLeft
	{
		// Each crop side reads one edge of the stored source rectangle. With no rectangle stored,
		// the default rectangle gives 0.
		get => this.GetSourceRectangle().Left();
		// Read-modify-write of the whole rectangle, so setting one side keeps the other three. The
		// first write creates the rectangle from its default.
		set => this.SetSourceRectangle(this.GetSourceRectangle().WithLeft(value));
	}

	///<summary>
	///Gets or sets how much of the original source rectangle is cropped off of the right.
	///</summary>
	public double CropRight
	{
		get => this.GetSourceRectangle().Right();
		set => this.SetSourceRectangle(this.GetSourceRectangle().WithRight(value));
	}

	///<summary>
	///Gets or sets how much of the original source rectangle is cropped off of the top.
	///</summary>
	public double CropTop
	{
		get => this.GetSourceRectangle().Top();
		set => this.SetSourceRectangle(this.GetSourceRectangle().WithTop(value));
	}

	///<summary>
	///Gets or sets how much of the original source rectangle is cropped off of the bottom.
	///</summary>
	public double CropBottom
	{
		get => this.GetSourceRectangle().Bottom();
		set => this.SetSourceRectangle(this.GetSourceRectangle().WithBottom(value));
	}

	/// <summary>
	/// An unset rectangle becomes the default value instead of null, so crop getters never fail on
	/// a fill without cropping.
	/// </summary>
	private RectangleD GetSourceRectangle() => this.GetPictureData().GetData<RectangleD?>(
		GemBox.DrawingML.PictureFillFormatData.SourceRectangleGet).GetValueOrDefault();

	private void SetSourceRectangle(RectangleD a) => this.GetPictureData().SetData<RectangleD?>(
		GemBox.DrawingML.PictureFillFormatData.SourceRectangleSet, a);

	///<summary>
	///Gets or sets a value indicating whether the picture is tiled or stretched. Default value is <c>false</c>.
	///</summary>
	public bool TileAsTexture
	{
		// Unset reads as false, meaning stretched. This is what the tiling getters below test.
		get => this.GetPictureData().GetData<bool?>(
			GemBox.DrawingML.PictureFillFormatData.TileAsTextureGet).GetValueOrDefault();
		set => this.GetPictureData().SetData<bool?>(GemBox.DrawingML.PictureFillFormatData.TileAsTextureSet, value);
	}

	///<summary>
	///Gets or sets how much the left edge of the picture is stretched from its original source rectangle.
	///Significant only when <see cref="TileAsTexture"/> is <c>false</c>.
	///</summary>
	public double StretchLeft
	{
		// Stretch values are reported only when TileAsTexture is false. An unset TileAsTexture
		// counts as false, as it does for the tiling values.
		get => this.GetPictureData().GetData<double?>(a => !a.TileAsTexture.GetValueOrDefault() ? a.StretchLeft : (double?) null).GetValueOrDefault();
		// The setter writes whatever the mode, so a value stored while tiling is on becomes
		// visible once TileAsTexture is set to false.
		set => this.GetPictureData().SetData<double?>(GemBox.DrawingML.PictureFillFormatData.StretchLeftSet, value);
	}

	///<summary>
	///Gets or sets how much the right edge of the picture is stretched from its original source rectangle.
	///Significant only when <see cref="TileAsTexture"/> is <c>false</c>.
	///</summary>
	public double StretchRight
	{
		get => this.GetPictureData().GetData<double?>(a => !a.TileAsTexture.GetValueOrDefault() ? a.StretchRight : (double?) null).GetValueOrDefault();
		set => this.GetPictureData().SetData<double?>(GemBox.DrawingML.PictureFillFormatData.StretchRightSet, value);
	}

	///<summary>
	///Gets or sets how much the top edge of the picture is stretched from its original source rectangle.
	///Significant only when <see cref="TileAsTexture"/> is <c>false</c>.
	///</summary>
	public double StretchTop
	{
		get => this.GetPictureData().GetData<double?>(a => !a.TileAsTexture.GetValueOrDefault() ? a.StretchTop : (double?) null).GetValueOrDefault();
		set => this.GetPictureData().SetData<double?>(GemBox.DrawingML.PictureFillFormatData.StretchTopSet, value);
	}

	///<summary>
	///Gets or sets how much the bottom edge of the picture is stretched from its original source rectangle.
	///Significant only when <see cref="TileAsTexture"/> is <c>false</c>.
	///</summary>
	public double StretchBottom
	{
		get => this.GetPictureData().GetData<double?>(a => !a.TileAsTexture.GetValueOrDefault() ? a.StretchBottom : (double?) null).GetValueOrDefault();
		set => this.GetPictureData().SetData<double?>(GemBox.DrawingML.PictureFillFormatData.StretchBottomSet, value);
	}

	///<summary>
	///Gets or sets the X offset of the tiling fill, in points.
	///Significant only when <see cref="TileAsTexture"/> is <c>true</c>. Default value is 0.
	///</summary>
	public Length TilingOffsetX
	{
		// Tiling values read as their defaults unless TileAsTexture is true; unset counts as not
		// tiled. The stored value is still written by the setter and reappears once tiling is
		// turned on.
		get => (Length) this.GetPictureData().GetData<double?>(a => !a.TileAsTexture.GetValueOrDefault() ? (double?) null : a.TilingOffsetX).GetValueOrDefault();
		set => this.GetPictureData().SetData<double?>(GemBox.DrawingML.PictureFillFormatData.TilingOffsetXSet, (double) value);
	}

	///<summary>
	///Gets or sets how much the X direction in the fill is stretched in relation to the co-ordinate system.
	///Significant only when <see cref="TileAsTexture"/> is <c>true</c>. Default value is 1.
	///</summary>
	public double TilingScaleX
	{
		// The default scale is 1 rather than 0, so an unset or non-tiled fill reports an unscaled
		// picture.
		get => this.GetPictureData().GetData<double?>(a => !a.TileAsTexture.GetValueOrDefault() ? (double?) null : a.TilingScaleX)
			.GetValueOrDefault(1);
		set => this.GetPictureData().SetData<double?>(GemBox.DrawingML.PictureFillFormatData.TilingScaleXSet, value);
	}

	///<summary>
	///Gets or sets the Y offset of the tiling fill, in points.
	///Significant only when <see cref="TileAsTexture"/> is <c>true</c>. Default value is 0.
	///</summary>
	public Length TilingOffsetY
	{
		get => (Length) this.GetPictureData().GetData<double?>(a => !a.TileAsTexture.GetValueOrDefault() ? (double?) null : a.TilingOffsetY).GetValueOrDefault();
		set => this.GetPictureData().SetData<double?>(GemBox.DrawingML.PictureFillFormatData.TilingOffsetYSet, (double) value);
	}

	///<summary>
	///Gets or sets how much the Y direction in the fill is stretched in relation to the co-ordinate system.
	///Significant only when <see cref="TileAsTexture"/> is <c>true</c>. Default value is 1.
	///</summary>
	public double TilingScaleY
	{
		get => this.GetPictureData().GetData<double?>(a => !a.TileAsTexture.GetValueOrDefault() ? (double?) null : a.TilingScaleY).GetValueOrDefault(1);
		set => this.GetPictureData().SetData<double?>(GemBox.DrawingML.PictureFillFormatData.TilingScaleYSet, value);
	}

	///<summary>
	///Gets or sets the alignment of to be used with tiled picture fill.
	///Significant only when <see cref="TileAsTexture"/> is <c>true</c>. Default value is <see cref="RectangleAlignment.TopLeft"/>.
	///</summary>
	public RectangleAlignment TilingAlignment
	{
		// With tiling off or unset, this reads TopLeft whatever alignment is stored.
		get => (RectangleAlignment) this.GetPictureData()
			.GetData<RectangleAlignmentValue?>(
				a => !a.TileAsTexture.GetValueOrDefault() ? (RectangleAlignmentValue?) null : a.TilingAlignment)
			.GetValueOrDefault(RectangleAlignmentValue.TopLeft);
		set => this.GetPictureData().SetData<RectangleAlignmentValue?>(GemBox.DrawingML.PictureFillFormatData.TilingAlignmentSet, (RectangleAlignmentValue) value);
	}

	///<summary>
	///Gets or sets the type of mirroring that is done when the picture is tiled. Default value is <see cref="TileMirrorTypes.None"/>.
	///</summary>
	public TileMirrorTypes TilingMirrorType
	{
		// With tiling off or unset, this reads the enum's zero value, shown as None in the public
		// enum.
		get => (TileMirrorTypes) this.GetPictureData()
			.GetData<TileMirrorType?>(a => !a.TileAsTexture.GetValueOrDefault() ? (TileMirrorType?) null : a.TilingMirrorType)
			.GetValueOrDefault();
		set => this.GetPictureData().SetData<TileMirrorType?>(GemBox.DrawingML.PictureFillFormatData.TilingMirrorTypeSet, (TileMirrorType) value);
	}

	///<summary>
	///Gets or sets the tiling picture format.
	///Significant only for tiled picture in a chart data point, data series or chart plot area fill.
	///</summary>
	public PictureTileMode TilingMode
	{
		// Tiling mode lives in chart picture options on the owner, not in the fill data. An owner
		// that is not IFieldBound makes the cast yield null, and the getter then returns the
		// default mode.
		get => ((IDataSeries<GemBox.Spreadsheet.Charts.PictureOptionsData>) (this.Owner as IFieldBound))
			?.GetData<PictureTileMode?>(GemBox.Spreadsheet.Charts.PictureOptionsData.PictureFormatGet)
			.GetValueOrDefault() ?? default(PictureTileMode);
		set
		{
			// Only a bound chart owner can store a mode. The default mode is stored as null so
			// that no explicit entry is kept. Setting the default on any other owner is silently
			// accepted, but any other value throws.
			if (this.Owner is IFieldBound f && f.IsBound())
				((IDataSeries<GemBox.Spreadsheet.Charts.PictureOptionsData>) f).SetData<PictureTileMode?>(GemBox.Spreadsheet.Charts.PictureOptionsData.PictureFormatSet,
					value == default(PictureTileMode) ? (PictureTileMode?) null : value);
			else if (value != default(PictureTileMode))
				throw new InvalidOperationException(StringTable.GetLabel(-535513364));
		}
	}

	///<summary>
	///Gets or sets how much the X direction of individual images is scaled when tiling in <see cref="PictureTileMode.StackAndScale"/> mode.
	///Significant only for <see cref="PictureTileMode.StackAndScale"/> value of <see cref="TilingMode"/>. Default value is 1.
	///</summary>
	public double TilingStackUnit
	{
		// Reads NaN in every mode other than StackAndScale, so callers can tell "not applicable"
		// from a real unit. In that mode the unset default is 1.
		get => this.TilingMode == PictureTileMode.StackAndScale
			? ((IFieldBound) this.Owner).GetData<double?>(
				GemBox.Spreadsheet.Charts.PictureOptionsData.PictureStackUnitGet).GetValueOrDefault(1)
			: double.NaN;
		set
		{
			// The mode must be StackAndScale before setting the unit, so set TilingMode first.
			// That mode can only have been stored on a bound chart owner, which the casts below
			// rely on.
			if (this.TilingMode != PictureTileMode.StackAndScale)
				throw new InvalidOperationException(StringTable.GetLabel(-535513490));
			((IDataSeries<GemBox.Spreadsheet.Charts.PictureOptionsData>) (IFieldBound) this.Owner).SetData<double?>(
				GemBox.Spreadsheet.Charts.PictureOptionsData.PictureStackUnitSet, double.IsNaN(value) || value == 1 ? (double?) null : value);
		}
	}

	///<overloads>
	///Replaces existing content in the <see cref="Source"/> object.
	///</overloads>
	///<summary>
	///Uses the image file as the picture in the current picture fill.
	///If not linked to the file, the file's pixels are added to the spreadsheet document.
	///</summary>
	///<param name="picturePath">Path of picture file, which should be used as picture in the current picture fill.</param>
	///<param name="isLink">Specifies whether the file should linked to the picture fill or not.</param>
	///<returns>The picture content of the current picture fill.</returns>
	///<exception cref="ArgumentException">
	///<para><paramref name="picturePath"/> is a null reference (<c>Nothing</c> in Visual Basic).</para><para>-or-</para>
	///<para><paramref name="picturePath"/> is an empty string ("").</para>
	///</exception>
	///<exception cref="DirectoryNotFoundException">
	///<paramref name="picturePath"/> is invalid, such as being on an unmapped drive.
	///</exception>
	///<exception cref="FileNotFoundException">The file specified in <paramref name="picturePath"/> was not found.</exception>
	///<exception cref="UnknownPictureFormatException">File format specified in <paramref name="picturePath"/> is unknown.</exception>
	///<exception cref="IOException">An I/O error occurred while opening the file specified in <paramref name="picturePath"/>.</exception>
	///<exception cref="UnauthorizedAccessException">
	///Read access to the file specified in <paramref name="picturePath"/> is denied.
	///</exception>
	///<exception cref="NotSupportedException"> <paramref name="picturePath"/> refers to a non-file device, such as "con:", "com1:", "lpt1:". -or- <paramref name="picturePath"/> is a directory.</exception>
	///<exception cref="System.Security.SecurityException">The caller does not have the required permission.</exception>
	///<exception cref="PathTooLongException">
	///The specified path, file name, or both exceed the system-defined maximum length.
	///For example, on Windows-based platforms, paths must not exceed 248 characters, and file names must not exceed 260 characters.
	///</exception>
	public PictureContent SetSource(string picturePath, bool isLink = false) => !isLink
		? this.SetSource(picturePath, ThemeColorMapping.ToPictureContentType(ExcelPicture.DetectFormat(picturePath, true)))
		: this.SetSource(new Content(null, !String.IsNullOrEmpty(picturePath) ? picturePath :
			throw new ArgumentException(StringTable.GetLabel(-535786074), StringTable.GetLabel(-535512699))));

	///<summary>
	///Creates a new <see cref="Content"/> object and sets its properties to the specified values.
	///Uses this content as the picture in the current picture form.
	///</summary>
	///<param name="picturePath">Path of picture file.</param>
	///<param name="contentType">
	///Predefined picture's content type, which represents a picture file's MIME type.
	///</param>
	///<returns>
	///Picture content of the current picture fill, which consist of the specified <paramref name="picturePath"/>
	///as a content of the new <see cref="Content"/> object and all other settings set to their default values.
	///</returns>
	///<exception cref="ArgumentException">
	///<paramref name="picturePath"/> is a null reference (<c>Nothing</c> in Visual Basic). -or- <paramref name="picturePath"/> is an empty string ("").
	///</exception>
	///<exception cref="FileNotFoundException">The file specified in <paramref name="picturePath"/> was not found.</exception>
	///<exception cref="IOException">An I/O error occurred while opening the file specified in <paramref name="picturePath"/>.</exception>
	///<exception cref="DirectoryNotFoundException"><paramref name="picturePath"/> is invalid, such as being on an unmapped drive.</exception>
	///<exception cref="UnauthorizedAccessException">Read access to the file specified in <paramref name="picturePath"/> is denied.</exception>
	///<exception cref="NotSupportedException">
	///<paramref name="picturePath"/> refers to a non-file device, such as "con:", "com1:", "lpt1:".
	///-or- <paramref name="picturePath"/> is a directory.
	///</exception>
	///<exception cref="System.Security.SecurityException">The caller does not have the required permission.</exception>
	///<exception cref="PathTooLongException">
	///The specified path, file name, or both exceed the system-defined maximum length.
	///For example, on Windows-based platforms, paths must not exceed 248 characters, and file names must not exceed 260 characters.
	///</exception>
	public PictureContent SetSource(string picturePath, PictureContentType contentType)
		=> this.SetSource(picturePath, ContentTypeRegistry.ToInvariantString(contentType));

	///<summary>
	///Creates a new <see cref="Content"/> object and sets its properties to the specified values.
	///Uses this content as the picture in the current picture form.
	///</summary>
	///<param name="picturePath">Path of picture file.</param>
	///<param name="contentType">Picture file's MIME type.</param>
	///<returns>
	///Picture content of the current picture fill, which consist of the specified <paramref name="picturePath"/>
	///as a content of the new <see cref="Content"/> object and <paramref name="contentType"/> as a <see cref="Content.MediaType"/>.
	///All other settings are set to their default values.
	///
	///The <see cref="Content.MediaType"/> specifies how the content of the stream is to be treated.
	///For pictures embedded into the Excel workbook this property's value can be left <c>null</c> (<c>Nothing</c> in Visual Basic),
	///but for pictures linked to the external files this property should be set to an appropriate MIME type, such as "image/png".
	///</returns>
	///<exception cref="ArgumentException">
	///<paramref name="picturePath"/> is a null reference (<c>Nothing</c> in Visual Basic). -or-
	///<paramref name="picturePath"/> is an empty string ("") -or-
	///<paramref name="contentType"/> is a null reference (<c>Nothing</c> in Visual Basic). -or-
	///<paramref name="contentType"/> is an empty string ("").
	///</exception>
	///<exception cref="FileNotFoundException">The file specified in <paramref name="picturePath"/> was not found.</exception>
	///<exception cref="IOException">An I/O error occurred while opening the file specified in <paramref name="picturePath"/>.</exception>
	///<exception cref="DirectoryNotFoundException"><paramref name="picturePath"/> is invalid, such as being on an unmapped drive.</exception>
	///<exception cref="UnauthorizedAccessException">Read access to the file specified in <paramref name="picturePath"/> is denied.</exception>
	///<exception cref="NotSupportedException">
	///<paramref name="picturePath"/> refers to a non-file device, such as "con:", "com1:", "lpt1:".
	///-or- <paramref name="picturePath"/> is a directory.
	///</exception>
	///<exception cref="System.Security.SecurityException">The caller does not have the required permission.</exception>
	///<exception cref="PathTooLongException">
	///The specified path, file name, or both exceed the system-defined maximum length.
	///For example, on Windows-based platforms, paths must not exceed 248 characters, and file names must not exceed 260 characters.
	///</exception>
	public PictureContent SetSource(string picturePath, string contentType)
	{
		// The content type is checked before the path, so a call where both are missing reports
		// the content type.
		if (String.IsNullOrEmpty(contentType))
			throw new ArgumentException(StringTable.GetLabel(-535786074), StringTable.GetLabel(-535512656));

		// The file is read into memory when this is called, so the fill holds the bytes and not a
		// reference to the file.
		return this.SetSource(new Content(contentType, !String.IsNullOrEmpty(picturePath) ? StreamCopier.ReadToMemory(picturePath) :
			throw new ArgumentException(StringTable.GetLabel(-535786074), StringTable.GetLabel(-535512661))));
	}

	///<summary>
	///Creates a new <see cref="Content"/> object and sets its content to the specified stream's content.
	///The stream's content will be embedded in the picture fill.
	///Uses this content as the picture in the current picture form.
	///</summary>
	///<param name="stream">The stream's content is embedded into the spreadsheet as an picture.</param>
	///<returns>
	///Picture content of the current picture fill, which consist of the specified stream's content as a content
	///of the new <see cref="Content"/> object and all other settings set to their default values.
	///</returns>
	///<exception cref="ArgumentNullException"><paramref name="stream"/> is a null reference (<c>Nothing</c> in Visual Basic).</exception>
	public PictureContent SetSource(Stream stream) => this.SetSource(stream, ThemeColorMapping.ToPictureContentType(ExcelPicture.DetectFormat(stream, true)));

	///<summary>
	///Creates a new <see cref="Content"/> object and sets its properties to the specified values.
	///Uses this content as the picture in the current picture form.
	///</summary>
	///<param name="stream">The stream's content is embedded into the spreadsheet as an picture.</param>
	///<param name="contentType">
	///Predefined picture's content type, which represents a picture file's MIME type.
	///</param>
	///<returns>
	///Picture content of the current picture fill, which consist of the specified stream's content as a content
	///of the new <see cref="Content"/> object and all other settings set to their default values.
	///</returns>
	///<exception cref="ArgumentNullException"><paramref name="stream"/> is a null reference (<c>Nothing</c> in Visual Basic).</exception>
	public PictureContent SetSource(Stream stream, PictureContentType contentType)
		=> this.SetSource(stream, ContentTypeRegistry.ToInvariantString(contentType));

	///<summary>
	///Creates a new <see cref="Content"/> object and sets its properties to the specified values.
	///Uses this content as the picture in the current picture form.
	///</summary>
	///<param name="stream">The stream's content is embedded into the spreadsheet as an picture.</param>
	///<param name="contentType">Picture file's MIME type.</param>
	///<returns>
	///Picture content of the current picture fill, which consist of the specified stream's content as a content
	///of the new <see cref="Content"/> object and <paramref name="contentType"/> as a <see cref="Content.MediaType"/>.
	///All other settings are set to their default values.
	///
	///The <see cref="Content.MediaType"/> specifies how the stream's content is to be treated.
	///For pictures embedded into the Excel workbook this property's value can be left <c>null</c> (<c>Nothing</c> in Visual Basic),
	///but for pictures linked to the external files this property should be set to an appropriate MIME type, such as "image/png".
	///</returns>
	///<exception cref="ArgumentNullException">
	///<paramref name="stream"/> is a null reference (<c>Nothing</c> in Visual Basic).
	///</exception>
	///<exception cref="ArgumentException">
	///<paramref name="contentType"/> is a null reference (<c>Nothing</c> in Visual Basic). -or-
	///<paramref name="contentType"/> is an empty string ("").
	///</exception>
	public PictureContent SetSource(Stream stream, string contentType)
	{
		// Null stream is rejected before the content type is checked.
		ArgumentGuard.ThrowIfNull(stream, StringTable.GetLabel(-535606754));

		if (String.IsNullOrEmpty(contentType))
			throw new ArgumentException(StringTable.GetLabel(-535786074), StringTable.GetLabel(-535512666));

		// The Content is built around the passed stream, and nothing here copies or closes it.
		return this.SetSource(new Content(contentType, stream));
	}

	///<summary>
	///Uses the specified <see cref="Content"/> object as the picture in the current picture fill.
	///</summary>
	///<param name="content"><see cref="Content"/> object, which should be used as a picture.</param>
	///<returns>The picture content of the current picture fill, i.e. its compression was reset to default value.</returns>
	///<exception cref="ArgumentNullException"><paramref name="content"/> is a null reference (<c>Nothing</c> in Visual Basic).</exception>
	public PictureContent SetSource(Content content)
	{
		// Creates new picture content with its default compression. It replaces any existing
		// content, so earlier compression settings are lost.
		ArgumentGuard.ThrowIfNull(content, StringTable.GetLabel(-535819408));

		var b = new GemBox.Spreadsheet.Drawing.PictureContent(content);
		this.SetContent(b);
		return b;
	}

	///<summary>
	///Uses the specified <see cref="Content"/> object and compression setting as the picture in the current picture fill.
	///</summary>
	///<param name="content"><see cref="Content"/> object, which should be used as a picture.</param>
	///<param name="compressionType">Specifies how the picture should be compressed.</param>
	///<returns>The picture content of the current picture fill.</returns>
	///<exception cref="ArgumentNullException"><paramref name="content"/> is a null reference (<c>Nothing</c> in Visual Basic).</exception>
	public PictureContent SetSource(Content content, PictureCompressionType compressionType)
	{
		ArgumentGuard.ThrowIfNull(content, StringTable.GetLabel(-535819408));

		// Like the overload above, but the given compression is kept instead of the default.
		var b = new GemBox.Spreadsheet.Drawing.PictureContent(content, compressionType);
		this.SetContent(b);
		return b;
	}

	/// <summary>
	/// All SetSource overloads end here, so this is the only place the fill's content is replaced.
	/// </summary>
	private void SetContent(GemBox.Spreadsheet.Drawing.PictureContent a) => this.GetPictureData().SetData<PictureContentData>(
		GemBox.DrawingML.PictureFillFormatData.PictureContentSet, a);

	/// <summary>
	/// The snapshot is a fresh object from the factory. No current picture settings or content are
	/// copied into it.
	/// </summary>
	internal override FillDescriptor CreateFormatData()
		=> (GemBox.DrawingML.PictureFillFormatData) DataFactory.Create();
}
}
