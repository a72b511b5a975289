/// <summary>
/// Holds one glyph's id, charstring bytes, global and local subroutine arrays and an integer
/// option, plus a label and a cached width that this struct only stores and never computes. Parse
/// and Draw each create a fresh nv over the same four inputs and either return its mly result or
/// forward the path builder, vectors and matrix to mlz, and both call mmb in finally even when that
/// throws. Because this is a mutable struct, changes made through SetCachedWidth or Label last only
/// on the copy they are made on.
/// </summary>
internal struct FontGlyphData
{
	private readonly byte[][] globalSubroutines;

	private readonly byte[][] localSubroutines;

	private readonly byte[] charString;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int interpreterOption;

	private readonly ushort glyphId;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private System.Nullable<int> cachedWidth;

	[field: System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public string Label { get; set; }

	public FontGlyphData(ushort a, byte[][] b, byte[][] c, int d, byte[] e)
	{
		cachedWidth = null;
		glyphId = a;
		globalSubroutines = b;
		localSubroutines = c;
		interpreterOption = d;
		charString = e;
		Label = null;
	}

	public readonly ushort GetGlyphId()
	{
		return glyphId;
	}

	public readonly System.Nullable<int> GetCachedWidth()
	{
		return cachedWidth;
	}

	public void SetCachedWidth(System.Nullable<int> a)
	{
		cachedWidth = a;
	}

	public BoundingBox Parse()
	{
		nv nv = new nv(charString, globalSubroutines, localSubroutines, interpreterOption);
		try
		{
			return nv.mly();
		}
		finally
		{
			nv.mmb();
		}
	}

	public void Draw(IPathBuilder a, System.Numerics.Vector2 b, System.Numerics.Vector2 c, System.Numerics.Vector2 d, System.Numerics.Matrix3x2 e)
	{
		nv nv = new nv(charString, globalSubroutines, localSubroutines, interpreterOption);
		try
		{
			nv.mlz(a, b, c, d, e);
		}
		finally
		{
			nv.mmb();
		}
	}
}
