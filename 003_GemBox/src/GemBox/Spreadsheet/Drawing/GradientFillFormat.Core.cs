namespace GemBox.Spreadsheet.Drawing;

using GemBox;
using SheetDrawingML = GemBox.DrawingML;

#region GradientFillFormat

/// <summary>
/// Represents the gradient fill format of a shape.
/// </summary>
/// <remarks>
/// <para>This property is only valid if the <see cref="FillType"/> property of the parent <see cref="FillFormat"/> object is
/// <see cref="FillFormatType.Gradient"/>.</para>
/// </remarks>
public sealed class GradientFillFormat : FillFormat
{
    internal GradientFillFormat(IFillFormats fillFormats) : base(fillFormats) { }

    public override FillFormatType FillType => FillFormatType.Gradient;

    #region Public properties

    /// <summary>
    /// Gets or sets the type of the gradient.
    /// </summary>
    /// <value>The type of the gradient.</value>
    public GradientFillType GradientType
    {
        // An unset type reads as the enum's zero value.
        get => (GradientFillType) this.Properties.GetData(SheetDrawingML.GradientFillFormatData.GradientTypeGet).GetValueOrDefault();
        // The public enum is cast to the DrawingML gradient type; this relies on the two enums
        // sharing numeric values.
        set => this.Properties.SetData(SheetDrawingML.GradientFillFormatData.GradientTypeSet, (GradientType?) (GradientType) value);
    }

    /// <summary>
    /// Gets or sets a value indicating whether the gradient rotates with the shape being filled.
    /// </summary>
    /// <value><c>true</c> if the gradient rotates with the shape; otherwise, <c>false</c>.</value>
    public bool RotateWithShape
    {
        // An unset flag reads as false and an unset angle as 0.0.
        get => this.Properties.GetData(SheetDrawingML.GradientFillFormatData.RotateWithShapeGet) ?? false;
        set => this.Properties.SetData(SheetDrawingML.GradientFillFormatData.RotateWithShapeSet, (bool?) value);
    }

    /// <summary>
    /// Gets or sets the angle of the gradient direction.
    /// </summary>
    /// <value>The angle.</value>
    public double Angle
    {
        get => this.Properties.GetData(SheetDrawingML.GradientFillFormatData.AngleGet) ?? 0.0;
        set => this.Properties.SetData(SheetDrawingML.GradientFillFormatData.AngleSet, (double?) value);
    }

    /// <summary>
    /// Gets or sets a value indicating whether to scale the gradient so that it remains proportional to the shape.
    /// </summary>
    /// <value>
    /// True if the gradient shall be automatically scaled to accommodate the shape to which it is applied.
    /// False if the user manually adjusted the gradient fill to match the shape
    /// and <see cref="RotateWithShape"/> is <c>false</c>.
    /// </value>
    public bool Scaled
    {
        get => this.Properties.GetData(SheetDrawingML.GradientFillFormatData.ScaledGet) ?? false;
        set => this.Properties.SetData(SheetDrawingML.GradientFillFormatData.ScaledSet, (bool?) value);
    }

    /// <summary>
    /// Gets the gradient stops collection.
    /// </summary>
    public GradientStopCollection Stops => new(this);

    internal DashList<global::GradientStop> GetStopData()
    {
        return this.Properties.GetData(SheetDrawingML.GradientFillFormatData.StopsGet);
    }

    internal void SetStopData(DashList<global::GradientStop> stops)
    {
        this.Properties.SetData(SheetDrawingML.GradientFillFormatData.StopsSet, stops);
    }

    /// <summary>
    /// Gets or sets the rectangular region of the shape to which this gradient is applied.
    /// </summary>
    public RelativeRectangle FillRectangle
    {
        get => RelativeRectangle.FromInternal(this.Properties.GetData(SheetDrawingML.GradientFillFormatData.FillRectangleGet));
        set => this.Properties.SetData(SheetDrawingML.GradientFillFormatData.FillRectangleSet, (RectangleD?) value.ToInternal());
    }

    /// <summary>
    /// Gets or sets the rectangle that defines the region to apply one 'tile' of the pattern across the background of the shape.
    /// </summary>
    public RelativeRectangle TileRectangle
    {
        get => RelativeRectangle.FromInternal(this.Properties.GetData(SheetDrawingML.GradientFillFormatData.TileRectangleGet));
        set => this.Properties.SetData(SheetDrawingML.GradientFillFormatData.TileRectangleSet, (RectangleD?) value.ToInternal());
    }

    #endregion
    #region Internal methods

    /// <summary>
    /// Every property reads and writes the gradient fill series of the shape's page properties, not
    /// a field of this object.
    /// </summary>
    private IDataSeries<SheetDrawingML.GradientFillFormatData> Properties => this.ShapePageProperties.GetGradientFill();

    internal override FillDescriptor ResolveStopColors()
    {
        // Works on a clone of the fill data so that resolving colours for export never alters the
        // data this format reads and writes.
        var result = (SheetDrawingML.GradientFillFormatData) DataFactory.Clone();

        // With no stop list the clone is returned with nothing resolved.
        if (result.Stops is { } dmlColorStops)
        {
            // A protected stop list may not be changed in place, so it is cloned before its
            // entries are replaced; an unprotected list in the clone is written directly.
            if (dmlColorStops.IsProtected())
                result.Stops = (DashList<global::GradientStop>) dmlColorStops.Clone();

            for (var i = 0; i < result.Stops.Count; i++)
            {
                var colorStop = result.Stops[i];
                // Each stop colour is resolved against the shape's page properties, so theme or
                // scheme colours become one fixed ARGB value.
                var fillColor = new DrawingColor(colorStop.GetColor(), this.ShapePageProperties);
                // The stop keeps its position and gets only the resolved colour, so stop order and
                // count stay the same as in the source.
                result.Stops[i] = new global::GradientStop(colorStop.GetPosition(), new HexRgbColor(fillColor.Argb, null));
            }
        }

        return result;
    }

    #endregion
}

#endregion
