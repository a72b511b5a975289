/*
 * Holds two floats read from a stream, X first and then Y, and converts implicitly to Vector2.
 */
using System.Diagnostics;
using System.IO;
using System.Numerics;

#pragma warning disable 0436

internal readonly struct VectorReader
{
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
  readonly float x;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  readonly float y;
  private VectorReader
  (float x, float y)
  {
    this.x = x;
    this.y = y;
  }

  public float X()
  {
    return this.x;
  }

  public float Y()
  {
    return this.y;
  }

  public static VectorReader Read
  (Stream stream)
  {
    // C# evaluates arguments left to right, so the first float read always becomes X.
    return new VectorReader
    (StreamExtensions6.ReadSingle(stream), 
    StreamExtensions6.ReadSingle(stream));
  }

  public override string ToString()
  {
    return $"({this.X()}, {this.Y()})";
  }

  /// <summary>
  /// Copies the two stored values into a new Vector2, keeping X and Y in place.
  /// </summary>
  public static implicit operator Vector2
  (VectorReader vector)
  {
    return new Vector2
    (vector.X(), 
    vector.Y());
  }
}
