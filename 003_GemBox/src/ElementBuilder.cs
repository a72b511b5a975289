/*
 * Creates shape lists that are horizontal when the context reports horizontal and vertical
 * otherwise. BuildShapes fills a new scope the same way, adds a rectangle and commits it.
 */
#nullable disable
internal sealed class ElementBuilder : ElementBuilderBase<ElementTag, ElementScope, BuildOptions>
{
  [System.Runtime.CompilerServices.SpecialName]
  public override ShapeList CreateShapeList()
  {
    ShapeList shapeList = new ShapeList();
    shapeList.Apply(this.GetContext().IsHorizontal() ? ShapeKind.Horizontal : ShapeKind.Vertical);
    return shapeList;
  }

  public override void BuildShapes(Shape shape, BuildOptions options)
  {
    ElementScope scope = new ElementScope(this.GetContext());
    scope.GetShapes().Apply(this.GetContext().IsHorizontal() ? ShapeKind.Horizontal : ShapeKind.Vertical);
    // The rectangle gets the shape's position for both of its first two arguments and zero for
    // both numeric ones.
    scope.GetShapes().Apply(new RectangleShape(shape.GetPosition(), shape.GetPosition(), 0.0, 0.0));
    this.Commit(scope);
  }

  public override void OnReset()
  {
  }
}
