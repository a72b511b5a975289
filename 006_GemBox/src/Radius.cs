/*
 * Keeps a float size and passes the Rec.709 saturation matrix built from that size to the base.
 */
#pragma warning disable 0436

internal sealed class Radius : ConfigurationSourceBase
{
  readonly float size;
  public Radius
  (float size)
  : 
  base
  (ColorMatrices.CreateRec709SaturationMatrix(size))
  {
    this.size = size;
  }

  public float GetSize()
  {
    return this.size;
  }
}
