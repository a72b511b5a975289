/// <summary>
/// Path shape that can build an OpacityValue from a float opacity.
/// </summary>
internal interface IOpacityProvider : IPathShape
{
    OpacityValue CreateOpacity(float opacity);
}
