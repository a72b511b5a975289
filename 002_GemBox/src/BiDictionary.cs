/*
 * Keeps a two-way mapping between two value types with a forward and a reverse dictionary that Add
 * and Clear update together, so a pair can be found from either side.
 */
using System.Collections.Generic;

internal sealed class BiDictionary<T0, T1>
	where T0 : struct
	where T1 : struct
{
	private readonly Dictionary<T0, T1> forward = new Dictionary<T0, T1>();
	private readonly Dictionary<T1, T0> reverse = new Dictionary<T1, T0>();

	public Dictionary<T0, T1> Forward => this.forward;

	public Dictionary<T1, T0> Reverse => this.reverse;

	public void Clear()
	{
		this.Forward.Clear();
		this.Reverse.Clear();
	}

	/// <summary>
	/// Dictionary.Add throws on a duplicate key: a repeated first value throws before anything is
	/// stored, but a repeated second value throws after the forward entry is already in place.
	/// </summary>
	public void Add(T0 t0, T1 t1)
	{
		this.Forward.Add(t0, t1);
		this.Reverse.Add(t1, t0);
	}

	public bool TryGetSecond(T0 t0, out T1 t1)
	{
		return this.Forward.TryGetValue(t0, out t1);
	}

	public bool TryGetFirst(T1 t1, out T0 t0)
	{
		return this.Reverse.TryGetValue(t1, out t0);
	}

	public bool ContainsFirst(T0 t0)
	{
		return this.Forward.ContainsKey(t0);
	}

	public bool ContainsSecond(T1 t1)
	{
		return this.Reverse.ContainsKey(t1);
	}
}
