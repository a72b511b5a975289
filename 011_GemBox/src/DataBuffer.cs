using System.Diagnostics.CodeAnalysis;

[SuppressMessage("ReSharper", "PossibleInvalidOperationException")]
internal abstract class DataBuffer
{
	protected internal byte[] buffer;

	/// <summary>
	/// When overridden in a derived class, returns the length of this <see cref="DataBuffer"/>.
	/// </summary>
	/// <returns>The length of this <see cref="DataBuffer"/>.</returns>
	public abstract int GetLength();

	/// <summary>
	/// Initializes a new instance of <see cref="DataBuffer"/> class based on specified length.
	/// </summary>
	/// <param name="length">Length of a new instance.</param>
	protected internal DataBuffer(int length)
	{
		// A new array is zero-filled; a negative length throws.
		buffer = new byte[length];
	}

	/// <summary>
	/// Returns the byte at the specified zero-based index in this instance.
	/// </summary>
	/// <param name="index">The zero-based index of the byte to retrieve.</param>
	/// <returns>The byte at the specified zero-based index in this instance.</returns>
	public virtual byte ReadByte(int index)
	{
		// An index outside the array throws IndexOutOfRangeException.
		return buffer[index];
	}
}
