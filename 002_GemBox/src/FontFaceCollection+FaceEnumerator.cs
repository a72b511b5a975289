/*
 * Value-type enumerator over the collection's families array, holding a reference to that array
 * instead of a copy.
 */
using System.Collections;
using System.Collections.Generic;

internal sealed partial class FontFaceCollection
{
  public struct FaceEnumerator : IEnumerator<FontSelectionBase>, IEnumerator
  {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly FontSelectionBase[] faces;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private FontSelectionBase current;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int index;

    internal FaceEnumerator(FontFaceCollection fontFamilyList)
    {
      this.faces = fontFamilyList.families;
      this.current = null;
      this.index = 0;
    }

    public FontSelectionBase Current => this.current;

    public void Dispose()
    {
    }

    public bool MoveNext()
    {
      // Current is null before the first MoveNext and after the end, and Reset rewinds to the
      // start. Because this is a struct, each copy keeps its own position.
      if (this.index < this.faces.Length)
      {
        this.current = this.faces[this.index++];
        return true;
      }

      this.current = null;
      return false;
    }

    object IEnumerator.Current => this.current;

    void IEnumerator.Reset()
    {
      this.current = null;
      this.index = 0;
    }
  }
}
