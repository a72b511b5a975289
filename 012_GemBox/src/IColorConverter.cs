/// <summary>
/// Argument set that maps a single float to a Placement2.
/// </summary>
internal interface IColorConverter : IArgumentSet
{
    Placement2 ConvertColor(float value);
}
