/// <summary>
/// Builds a scene for a shape: it picks aliased or antialiased drawing from the context's flag,
/// adds a rectangle built from the shape's extent, and passes the scene out through SetResult.
/// </summary>
internal sealed class SceneBuilder : ComponentBase<ContextInfo, SceneGraph, RenderArgs>
{
    public override CommandList CreateCommandList()
    {
        CommandList commands = new CommandList();
        commands.Add(GetContext().IsAntialiased() ? DrawMode.Antialiased : DrawMode.Aliased);
        return commands;
    }

    public override void BuildScene(Shape shape, RenderArgs args)
    {
    	SceneGraph scene = new SceneGraph(GetContext());
    	// The draw mode is added first, so it comes before the rectangle in the command list.
    	scene.GetCommands().Add(GetContext().IsAntialiased() ? DrawMode.Antialiased : DrawMode.Aliased);
    	scene.GetCommands().Add(new RectangleShape(shape.GetExtent(), shape.GetExtent(), 0, 0));

        SetResult(scene);
    }

    /// <summary>
    /// The class has no fields, so there is nothing to clear.
    /// </summary>
    public override void Reset()
    {
    }
}
