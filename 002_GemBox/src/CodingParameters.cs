/*
 * Holds a flat set of coding settings as public fields that callers fill in directly, while
 * subclasses supply the mode and the value through GetMode, GetValue and SetValue. ToString labels
 * every field in one line of text and picks the mode text from GetMode.
 */
using System;

abstract class CodingParameters
{
  public int TileWidth;
  public int TileHeight;
  public int CodeBlockWidth;
  public int CodeBlockHeight;
  public Slice Transform;
  public int Levels;
  public int Layers;
  public int Progression;
  public int ComponentCount;
  public int Precision;
  /// <summary>
  /// The three scale factors default to 1, so an instance whose scales are never set still reports
  /// 1 for each.
  /// </summary>
  public float Scale = 1f;
  public double ScaleX = 1.0;
  public double ScaleY = 1.0;
  public int Guard;
  public int Flags;

  protected CodingParameters()
  {
  }

  public abstract int GetMode();

  public abstract object GetValue();

  public abstract void SetValue(object value);

  public override string ToString()
  {
    // Mode values without a case here, such as 2 or anything above 4, leave the mode text empty.
    string str = string.Empty;
    switch (this.GetMode())
    {
      case 0:
        str = ResourceStrings.ResolveString(1898364149);
        break;
      case 1:
        str = ResourceStrings.ResolveString(1898364129);
        break;
      case 3:
        str = ResourceStrings.ResolveString(1898364181);
        break;
      case 4:
        str = ResourceStrings.ResolveString(1898364171);
        break;
    }
    // Fields are joined in a fixed order, and the code-block height comes before the width, unlike
    // the tile pair.
    return ResourceStrings.ResolveString(1898368848) + this.TileWidth.ToString() + ResourceStrings.ResolveString(1898355999) + this.TileHeight.ToString() + ResourceStrings.ResolveString(1898338029) + this.CodeBlockHeight.ToString() + ResourceStrings.ResolveString(1898437281) + this.CodeBlockWidth.ToString() + ResourceStrings.ResolveString(1898338019) + this.Levels.ToString() + ResourceStrings.ResolveString(1898355975) + this.Layers.ToString() + ResourceStrings.ResolveString(1898338071) + this.Progression.ToString() + ResourceStrings.ResolveString(1898364319) + this.ComponentCount.ToString() + ResourceStrings.ResolveString(1898338052) + this.Scale.ToString() + ResourceStrings.ResolveString(1898338097) + this.ScaleX.ToString() + ResourceStrings.ResolveString(1898338136) + this.ScaleY.ToString() + ResourceStrings.ResolveString(1898364302) + str + ResourceStrings.ResolveString(1898338122) + this.Precision.ToString() + ResourceStrings.ResolveString(1898338171) + this.Guard.ToString() + ResourceStrings.ResolveString(1898338150) + this.Flags.ToString();
  }
}
