/*
 * Wraps a non-null value as a doubly linked HeaderItem node that records a length for it. The
 * length is either given by the caller or, when it is below 1, taken from the value's text form.
 * That text form comes from ToString unless a conversion function is supplied, and the node's own
 * ToString uses it too.
 */
using System;

class SizedNode<T> : HeaderItem
{
	private int globalByteLength;
	private HeaderItem next, previous;

	private T value;
	private readonly Func<T, string> toStringFunction = ToText<T>;

	public SizedNode(T value) : this(value, -1, null) { }
	public SizedNode(T value, int byteLength) : this(value, byteLength, null) { }

	public SizedNode(T value, int byteLength, Func<T, string> toStringFunction)
	{
		if (toStringFunction != null)
			this.toStringFunction = toStringFunction;

		Assign(value, byteLength);
	}

	public static string ToText<TValue>(TValue value)
	{
		return value.ToString();
	}

	private void SetLength(int byteLength)
	{
		globalByteLength = byteLength;
	}

	public int GetLength() => globalByteLength;

	public HeaderItem GetPrevious()
	{
		return previous;
	}

	public void SetPrevious(HeaderItem previous)
	{
		this.previous = previous;
	}

	public HeaderItem GetNext()
	{
		return next;
	}

	public void SetNext(HeaderItem next)
	{
		this.next = next;
	}

	public T GetItem() => value;

	private void SetItem(T value)
	{
		this.value = value;
	}

	/// <summary>
	/// Returns the text conversion function, not a length.
	/// </summary>
	public Func<T, string> GetLengthFunc() => toStringFunction;

	public void Assign(T value)
	{
		Assign(value, -1);
	}

	public void Assign(T value, int byteLength)
	{
		if (value == null)
			throw new ArgumentNullException(nameof(value));

		// A byteLength of -1 or 0 for the value 1234 stores 4; a byteLength of 5 stores 5.
		SetLength(byteLength < 1 ? toStringFunction(value).Length : byteLength);
		SetItem(value);
	}

	public override string ToString()
	{
		return toStringFunction(GetItem());
	}
}
