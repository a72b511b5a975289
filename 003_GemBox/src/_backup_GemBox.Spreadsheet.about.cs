/// <summary>
/// Defines a canvas shape element that stores its geometry as an SVG path in a sheet cell and
/// renders a shape from the bounding area of that path.
/// </summary>
internal sealed class CanvasNode : ShapeElement
{
	static CanvasNode()
	{
		// Registering a factory here lets the element registry build canvas nodes from a main
		// controller without calling the private constructor.
		ElementRegistry.Register(ElementActivator.Create<CanvasNode>(mainController => new CanvasNode(mainController)));
	}

	private CanvasNode(SsMain mainController) : base(mainController)
	{

	}

	internal static CanvasNode Create()
	{
		// Uses the main controller that is current at call time, then initializes the node, so its
		// stored value is PS before it is returned.
		var canvasNode = new CanvasNode(MainController.GetCurrent().GetMain());
		canvasNode.Initialize();

		return canvasNode;
	}

	internal override void Initialize()
	{
		base.Initialize();

		this.SetStoredValue(ValueKind.PS);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override string GetTypeName()
	{
		return OutputMessages.BezierFigureKeyword;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override ValueKind GetStoredValue()
	{
		return ValueStore.GetValue(this, true, false, ValueKind.PS);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override void SetStoredValue(ValueKind value)
	{
		ValueStore.SetValue(this, value, true, false, ValueKind.PS);
	}

	private protected override ShapeCell CreateBinding(SsBook book, Border border)
	{
		return book.GetCells().GetCell(this, ShapeCustomData.BezierFigurePath);
	}

	internal override Shape Render(ShapeCustomData customData, SvgPath path, SvgRenderContext context)
	{
		var shape = new Shape();

		var fill = shape.GetGraphics().GetContinuation();
		// Starts from a unit area at the origin, which getDimensions may overwrite through the ref
		// argument with the path's extent.
		var area = new SvgArea(0, 0, 1, 1);
		path.getDimensions(ref area);
		fill.Path(area.Left, area.Top, area.getWidth(), area.getHeight());

		return shape;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private protected override SsLocation GetCachedSize()
	{
		return new SsLocation(0, 0);
	}

	private protected override void ResetLayout(ref SvgPath path)
	{
	}

	private protected override void ApplyLayout(SsSheet sheet, in SvgPath path)
	{
		sheet.GetCells().GetRoot().GetCells().GetCell(this, ShapeCustomData.BezierFigurePath).Value = path;
	}
}
