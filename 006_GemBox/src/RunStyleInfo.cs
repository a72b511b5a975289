/*
 * Immutable value that holds a font, an optional byte, a byte, an int and a bool; each is set from
 * a constructor argument and read through its own getter.
 */
using System.Diagnostics;

internal readonly struct RunStyleInfo
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly FontObject font;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte? level;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte code;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int offset;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool bold;

    public RunStyleInfo(FontObject type, byte? wide, byte ansi, int length, bool isVariableLength, ListSlice<char> allowedCharacters)
    {
        // Parameter and field names differ: wide is stored as level, ansi as code, length as
        // offset and isVariableLength as bold.
        this.font = type;
        this.level = wide;
        this.code = ansi;
        this.offset = length;
        this.bold = isVariableLength;
    }

    public FontObject GetFont() => this.font;

    public byte? GetLevel() => this.level;

    public byte GetCode() => this.code;

    public int GetOffset() => this.offset;

    public bool GetBold() => this.bold;
}
