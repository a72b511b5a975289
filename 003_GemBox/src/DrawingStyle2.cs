/*
 * Holds mutable drawing state: fill, stroke, shadow and highlight paints, a text style key, a
 * shape collection and a Matrix4x4 transform. Each starts from a shared default and is read and
 * replaced through plain get and set pairs with no checks.
 */
using System.Numerics;

internal sealed class DrawingStyle2
{
	#region Fields

	private Point3D fillPaint = ColorVector2.DefaultColorSpace;
	private Point3D strokePaint = ColorVector2.DefaultColorSpace;
	private Point3D shadowPaint = LineDefaults.wvh;
	private Point3D highlightPaint = ColorResult.arxr;
	private CacheKey textStyle = DefaultColorSpaces.aikr;
	/// <summary>
	/// Each instance gets its own ShapeCollection. Two styles share shapes only if SetShapes hands
	/// them the same collection.
	/// </summary>
	private IShapeCollection shapes = new ShapeCollection();
	private Matrix4x4 transform = MatrixDefaults.bqgk;

	#endregion

	public DrawingStyle2() { }

	public Point3D GetFillPaint() => this.fillPaint;
	public void SetFillPaint(Point3D value) => this.fillPaint = value;
	public Point3D GetStrokePaint() => this.strokePaint;
	public void SetStrokePaint(Point3D value) => this.strokePaint = value;
	public Point3D GetShadowPaint() => this.shadowPaint;
	public void SetShadowPaint(Point3D value) => this.shadowPaint = value;
	public Point3D GetHighlightPaint() => this.highlightPaint;
	public void SetHighlightPaint(Point3D value) => this.highlightPaint = value;
	public CacheKey GetTextStyle() => this.textStyle;
	public void SetTextStyle(CacheKey value) => this.textStyle = value;
	public IShapeCollection GetShapes() => this.shapes;
	public void SetShapes(IShapeCollection value) => this.shapes = value;
	public Matrix4x4 GetTransform() => this.transform;
	public void SetTransform(Matrix4x4 value) => this.transform = value;
}
