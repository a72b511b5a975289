/// <summary>
/// Passes a StyleFactory-derived value to StyleBase and keeps the raw float for GetScale.
/// </summary>
internal
sealed class FloatSource:StyleBase{private readonly float scale;public FloatSource(float value):base(StyleFactory.bgvi(value)){scale=value;}public float
GetScale(){return this.scale;}}
