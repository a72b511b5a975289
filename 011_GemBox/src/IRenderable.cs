/// <summary>
/// Cursor-state object with a parameterless Render call.
/// </summary>
internal interface IRenderable : ICursorState
{
    void Render();
}
