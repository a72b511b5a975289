/*
 * A reference wrapper around a Boolean with exactly two shared instances, False and True, whose
 * value is read back through GetValue.
 */
using System.Diagnostics;

internal sealed class BoolFlag
{
	readonly bool value;

	/// <summary>
	/// The constructor is private, so the two static fields below are the only instances, and
	/// reference comparison between flags matches value comparison.
	/// </summary>
	private BoolFlag(bool value)
	{
		this.value = value;
	}

	/// <summary>
	/// Accesses the singleton <see cref="BoolFlag">BoolFlag</see> object which represents the False value.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly BoolFlag False = new BoolFlag(false);
	/// <summary>
	/// Accesses the singleton <see cref="BoolFlag">BoolFlag</see> object which represents the True value.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly BoolFlag True = new BoolFlag(true);

	/// <summary>
	/// Gets the Boolean value represented by the current <see cref="BoolFlag">BoolFlag</see> object.
	/// </summary>
	/// <returns>The Boolean value represented by the current BoolFlag object.</returns>
	public bool GetValue()
	{
		return value;
	}

	/// <summary>
	/// Returns a text representation of this instance.
	/// </summary>
	/// <returns>The formatted value.</returns>
	public override string ToString()
	{
		// A null provider makes string.Format use the current culture when it formats the stored
		// value.
		return string.Format(null, StringTable.bvwc(-1061117700), GetValue());
	}
}
