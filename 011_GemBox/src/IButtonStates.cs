/// <summary>
/// Supplies the shape format states for the normal, over and down looks of a button.
/// </summary>
internal interface IButtonStates
{
    ShapeFormatState GetNormalState();

    ShapeFormatState GetOverState();

    ShapeFormatState GetDownState();
}
