/// <summary>
/// Center or Inset, with Center at zero as the default.
/// </summary>
internal enum ShapeAlignment : int
{
    Center = 0,
    Inset = 1,
}
