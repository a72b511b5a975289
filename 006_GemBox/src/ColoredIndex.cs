/*
 * Pairs an integer index with a Color as an immutable value; Copy returns a new instance holding
 * the same two values.
 */
using System;
using GemBox.Document;

internal sealed class ColoredIndex
{
    private readonly Int32 index;
    private readonly Color color;
    internal ColoredIndex (Int32 a, Color b) {
        this.index = a;
        this.color = b;
    }
    public Int32 GetIndex () {
        return this.index;
    }
    internal Color GetColor () {
        return this.color;
    }
    public ColoredIndex Copy () {
        return new ColoredIndex (this.GetIndex (), this.GetColor ());
    }
}
