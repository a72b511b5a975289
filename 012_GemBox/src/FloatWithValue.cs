/*
 * Immutable pair of a float and a Color3, stored as given at construction and handed back
 * unchanged by its two getters.
 */
using System.Diagnostics;

internal readonly struct FloatWithValue
{

	/// <summary>
	/// Hidden from debugger views, so read it through GetValue.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float value;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Color3 payload;

	// Constructors

	public FloatWithValue(float duration, in Color3 frame)
	{
		this.value = duration;
		this.payload = frame;
	}

	// Methods

	public float GetValue()
	{
		return this.value;
	}

	public Color3 GetPayload()
	{
		return this.payload;
	}
}
