/*
 * Defines a closed set of nine error kinds, each pairing a number with a display label, and
 * indexes them by byte code, number and label so they can be looked up from any of the three. The
 * byte code is the number cut down to its low byte, so a negative number and its code differ while
 * non-negative ones match.
 */
using System;

internal sealed class TagKind
{
	private static TagKind[] values;
	
	public static readonly TagKind Null = new TagKind(0x00, "#NULL!");
	
	public static readonly TagKind Div0 = new TagKind(0x07, "#DIV/0!");
	
	public static readonly TagKind Value = new TagKind(0x0F, "#VALUE!");
	
	public static readonly TagKind Ref = new TagKind(0x17, "#REF!");
	
	public static readonly TagKind Name = new TagKind(0x1D, "#NAME?");
	
	public static readonly TagKind Num = new TagKind(0x24, "#NUM!");
	
	public static readonly TagKind NA = new TagKind(0x2A, "#N/A");
	
	/// <summary>
	/// The sbyte widens to the int -60, so the number is -60 and the code is (byte)-60 = 196
	/// (0xC4); the Blank entry likewise gets -30 and 226.
	/// </summary>
	public static readonly TagKind ErrorValue = new TagKind(unchecked((sbyte)-0x3C), "#CON/X!");

    public static readonly TagKind Blank = new TagKind(unchecked((sbyte)-0x1E), "#RTD/X!");

	private byte code;
	private int number;
	private string label;

    private static readonly System.Collections.Generic.Dictionary<string, TagKind> byLabel = new System.Collections.Generic.Dictionary<string, TagKind>();
    private static readonly System.Collections.Generic.Dictionary<byte, TagKind> byCode = new System.Collections.Generic.Dictionary<byte, TagKind>();
    private static readonly System.Collections.Generic.Dictionary<int, TagKind> byNumber = new System.Collections.Generic.Dictionary<int, TagKind>();

	
	/// <summary>
	/// This runs after every static field initializer, including the three dictionaries, so they
	/// already exist here. Add throws on a repeated code, number or label, so any new kind needs a
	/// value unique in all three.
	/// </summary>
	static TagKind()
	{
        values = new TagKind[] { Null, Div0, Value, Ref, Name, Num, NA, ErrorValue, Blank };

        foreach(var type in values)
        {
            byCode.Add(type.GetCode(), type);
            byNumber.Add(type.GetNumber(), type);
            byLabel.Add(type.GetLabel(), type);
        }
    }
	
	private TagKind(int number, string label)
	{
		this.code = (byte)number;
        this.number = number;
        this.label = label;
	}
	
	public byte GetCode()
	{
		return this.code;
	}

    public int GetNumber()
    {
        return this.number;
    }

	public string GetLabel()
	{
        return this.label;
	}
	
	/// <summary>
	/// A value counts if it equals either an entry's code or its number, so both -60 and 196 return
	/// true.
	/// </summary>
	public static bool IsDefined(int value)
	{
		foreach(TagKind e in values) {
			if (e.GetCode() == value) {
				return true;
			} else if (e.GetNumber() == value) {
				return true;
			}
		}
		return false;
	}
	
	public static TagKind FromCode(byte code)
	{
		if(byCode.ContainsKey(code)) {
            return byCode[code];
        } else {
            throw new ArgumentException("Value is not associated with error type: " + code.ToString());
        }
	}

    /// <summary>
    /// The number is tried first, and then the low byte of the value as a code. FromNumber(196)
    /// misses byNumber but finds ErrorValue through byCode.
    /// </summary>
    public static TagKind FromNumber(int number)
    {
        if (byNumber.ContainsKey(number)) {
            return byNumber[number];
        } else if (byCode.ContainsKey((byte)number)) {
            return byCode[(byte)number];
        } else {
            throw new ArgumentException("Value is not associated with error type: " + number.ToString());
        }
	}
	
	public static TagKind FromLabel(string label)
	{
		if(byLabel.ContainsKey(label)) {
            return byLabel[label];
        } else {
        	throw new ArgumentException("String is not associated with error type: " + label);
        }
	}
}
