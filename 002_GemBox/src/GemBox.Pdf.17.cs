internal sealed partial class ImageExportOptions : ExportOptionsBase, IImageExport, IScaleProvider {
	/// <summary>
	/// Initializes a new instance with a zoom level of 1.
	/// </summary>
	public ImageExportOptions() {
		// Zoom starts at 1 so an instance never configured still yields a usable scale; every
		// other option keeps its type default until set.
		zoomLevel = 1d;
	}


	/// <summary>
	/// Gets the object associated with this instance.
	/// </summary>
	public object DataKey => dataKey;


	/// <summary>
	/// Sets the object associated with this instance.
	/// </summary>
	/// <param name="data">The object.</param>
	public void SetDataKey(object data) {
		dataKey = data;
	}


	/// <summary>
	/// Gets the output format.
	/// </summary>
	public OutputFormat OutputFormat {
		get => outputFormat;
	}


	/// <summary>
	/// Sets the output format.
	/// </summary>
	/// <param name="format">The output format.</param>
	public void SetOutputFormat(OutputFormat format) {
		outputFormat = format;
	}


	/// <summary>
	/// Gets the output stream.
	/// </summary>
	public System.IO.Stream OutputStream {
		get => outputStream;
	}


	/// <summary>
	/// Sets the output stream.
	/// </summary>
	/// <param name="stream">The output stream.</param>
	public void SetOutputStream(System.IO.Stream stream) {
		// The stream is only referenced, not opened, copied or disposed here.
		outputStream = stream;
	}


	/// <summary>
	/// Gets the resolution.
	/// </summary>
	public double Resolution {
		get => resolution;
	}


	/// <summary>
	/// Sets the resolution.
	/// </summary>
	/// <param name="value">The resolution.</param>
	public void SetResolution(double value) {
		resolution = value;
	}


	/// <summary>
	/// Gets the metadata.
	/// </summary>
	public object Metadata {
		get => metadata;
	}


	/// <summary>
	/// Sets the metadata.
	/// </summary>
	/// <param name="value">The metadata.</param>
	public void SetMetadata(object value) {
		metadata = value;
	}


	/// <summary>
	/// Gets the crop region associated with this instance.
	/// </summary>
	public CropRegion Crop => cropRegion;


	/// <summary>
	/// Sets the crop region associated with this instance.
	/// </summary>
	/// <param name="crop">The crop region.</param>
	public void SetCrop(CropRegion crop) {
		cropRegion = crop;
	}


	/// <summary>
	/// Gets the horizontal offset.
	/// </summary>
	public double OffsetX {
        get => offsetX;
    }


	/// <summary>
	/// Sets the horizontal offset.
	/// </summary>
	/// <param name="value">The horizontal offset.</param>
    public void SetOffsetX(double value) {
		offsetX = value;
    }


    /// <summary>
    /// Gets the vertical offset.
    /// </summary>
    public double OffsetY {
        get => offsetY;
    }


	/// <summary>
	/// Sets the vertical offset.
	/// </summary>
	/// <param name="value">The vertical offset.</param>
	public void SetOffsetY(double value) {
		offsetY = value;
	}


	/// <summary>
	/// Gets or sets the file name.
	/// </summary>
	public string FileName {
		get => fileName;
		set => fileName = value;
	}


	/// <summary>
	/// Gets or sets the file title.
	/// </summary>
	public string FileTitle {
		get => fileTitle;
		set => fileTitle = value;
	}


	/// <summary>
	/// Gets the zoom level.
	/// </summary>
	public double ZoomLevel {
		get => zoomLevel;
	}


	/// <summary>
	/// Sets the zoom level.
	/// </summary>
	/// <param name="value">The zoom level.</param>
	public void SetZoomLevel(double value) {
		// Stored without validation; zero or negative values pass through unchanged.
		zoomLevel = value;
	}


	/// <summary>
	/// Gets the page limit.
	/// </summary>
	public int? PageLimit {
		get => pageLimit;
	}


	/// <summary>
	/// Sets the page limit.
	/// </summary>
	/// <param name="value">The page limit.</param>
	public void SetPageLimit(int? value) {
		// Null is accepted and stored as is, distinct from zero; no range check is made here.
		pageLimit = value;
	}


	/// <summary>
	/// Creates the renderer context for this instance.
	/// </summary>
	/// <returns>The renderer context.</returns>
	public override ContextBase CreateContext() {
		// Each call builds a new renderer that holds this instance, so options changed after
		// creation are read by that renderer through the same object.
		return new ExportRenderer(this);
	}


	/// <summary>
	/// Scale comes from the object returned by bail, not from Resolution or ZoomLevel stored here,
	/// so changing those fields does not by itself alter this value.
	/// </summary>
	double IScaleProvider.GetScaleX() {
		var lookup = bail();
		return lookup.adyt();
	}


	/// <summary>
	/// Read from the same bail lookup as the horizontal scale, so both axes are fetched on separate
	/// calls and may differ if that lookup changes between them.
	/// </summary>
	double IScaleProvider.GetScaleY() {
		var lookup = bail();
		return lookup.adyv();
	}
}
