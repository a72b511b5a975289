/// <summary>
/// Gives an object's OutputIntent parent, its children, and an optional opacity.
/// </summary>
internal interface IObjectContext
{
    OutputIntent GetParent();

    ChildCollection2 GetChildren();

    double? GetOpacityValue();
}
