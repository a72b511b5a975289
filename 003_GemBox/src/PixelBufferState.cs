/*
 * A mutable struct holding the state of a pixel buffer: a list of buffer arrays, a current array,
 * a position, and complete, locked and dirty flags. Each piece of state is exposed through a
 * get/set pair, and no method checks or links one field against another.
 */
#pragma warning disable


/// <summary>
/// Being a struct, each copy has its own flags, position and current-array reference but shares the
/// same buffers list. A setter changes only the copy it is called on, so the state must live in a
/// field or be passed by ref for updates to persist.
/// </summary>
internal struct PixelBufferState
{
	#region Fields

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	readonly System.Collections.Generic.List<Pixel2[]> buffers;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	bool isComplete;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	uint position;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	bool isLocked;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	bool isDirty;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	Pixel2[] currentBuffer;

	#endregion

	#region Constructors

	/// <summary>
	/// Starts with an empty list of capacity 5 and a zeroed current array of the given length. That
	/// array is not added to the list. The position starts at 0 and every flag starts false.
	/// </summary>
	public PixelBufferState(uint length)
	{
		this.buffers = new System.Collections.Generic.List<Pixel2[]>(5);

		this.SetCurrentBuffer(new Pixel2[length]);
		this.SetIsLocked(false);
		this.SetIsComplete(false);
		this.SetPosition(0);
		this.SetIsDirty(false);
	}

	#endregion

	#region Methods

	/// <summary>
	/// Returns the shared list itself, so changes a caller makes to it show through every copy of
	/// this struct.
	/// </summary>
	public readonly System.Collections.Generic.List<Pixel2[]> GetBuffers()
	{
		return this.buffers;
	}

	public readonly bool GetIsComplete()
	{
		return this.isComplete;
	}

	public void SetIsComplete(bool value)
	{
		this.isComplete = value;
	}

	public readonly uint GetPosition()
	{
		return this.position;
	}

	public void SetPosition(uint value)
	{
		this.position = value;
	}

	public readonly bool GetIsLocked()
	{
		return this.isLocked;
	}

	public void SetIsLocked(bool value)
	{
		this.isLocked = value;
	}

	public readonly bool GetIsDirty()
	{
		return this.isDirty;
	}

	public void SetIsDirty(bool value)
	{
		this.isDirty = value;
	}

	public readonly Pixel2[] GetCurrentBuffer()
	{
		return this.currentBuffer;
	}

	public void SetCurrentBuffer(Pixel2[] value)
	{
		this.currentBuffer = value;
	}
	#endregion
}
