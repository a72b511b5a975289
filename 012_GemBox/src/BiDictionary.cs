using System.Collections.Generic;

#pragma warning disable CA1045, CA1806

#region class BiDictionary

/// <summary>
/// Two-way map of value-type pairs. Forward and Reverse hold each pair mirrored, and the struct
/// constraints rule out null keys on either side.
/// </summary>
internal sealed class BiDictionary<T0, T1> where T0 : struct where T1 : struct
{
	/// <summary>
	/// Both maps are exposed as mutable dictionaries, so a direct edit to one leaves the other out
	/// of step.
	/// </summary>
	private readonly Dictionary<T0, T1> forward = new Dictionary<T0, T1>();
	private readonly Dictionary<T1, T0> reverse = new Dictionary<T1, T0>();

	/// <summary>
	/// Initializes a new instance of 2-entry dictionary class that is empty, has the default initial capacity, and uses the default equality comparer.
	/// </summary>
	public BiDictionary()
	{
	}

	/// <summary>
	/// Gets <see cref="Dictionary{TKey,TValue}"/> forward entries (keys of type <typeparamref name="T0"/> and values of type <typeparamref name="T1"/>).
	/// </summary>
	public Dictionary<T0, T1> Forward => this.forward;

	/// <summary>
	/// Gets <see cref="Dictionary{TKey,TValue}"/> reverse entries (keys of type <typeparamref name="T1"/> and values of type <typeparamref name="T0"/>).
	/// </summary>
	public Dictionary<T1, T0> Reverse => this.reverse;

	#region Methods

	/// <summary>
	/// Removes all entries.
	/// </summary>
	public void Clear()
	{
		this.Forward.Clear();
		this.Reverse.Clear();
	}

	/// <summary>
	/// Adds the specified forward key and reverse value to the dictionary.
	/// </summary>
	/// <exception cref="System.ArgumentException">An element with the same key already exists in the <see cref="Dictionary{TKey,TValue}"/>.</exception>
	public void Add(T0 key, T1 value)
	{
		// A duplicate key throws before anything changes. A duplicate value throws from
		// Reverse.Add after Forward already holds the pair, so that pair stays in Forward only.
		this.Forward.Add(key, value);
		this.Reverse.Add(value, key);
	}

	/// <summary>
	/// Gets the reverse value associated with the specified forward key.
	/// </summary>
	/// <param name="key">The forward key whose value to get.</param>
	/// <param name="value">When this method returns, contains the reverse value associated with the specified forward key, if the key is found; otherwise, the default value. This parameter is passed uninitialized.</param>
	/// <returns><see langword="true"/> if the <see cref="Dictionary{TKey,TValue}"/> contains an element with the specified forward key; otherwise, <see langword="false"/>.</returns>
	public bool TryGetSecond(T0 key, out T1 value)
	{
		// Reads Forward only, so a pair missing from Reverse is still found here.
		return this.Forward.TryGetValue(key, out value);
	}

	/// <summary>
	/// Gets the forward key associated with the specified reverse value.
	/// </summary>
	/// <param name="key">The reverse value whose key to get.</param>
	/// <param name="value">When this method returns, contains the forward key associated with the specified reverse value, if the value is found; otherwise, the default value. This parameter is passed uninitialized.</param>
	/// <returns><see langword="true"/> if the <see cref="Dictionary{TKey,TValue}"/> contains an element with the specified reverse value; otherwise, <see langword="false"/>.</returns>
	public bool TryGetFirst(T1 key, out T0 value)
	{
		// Reads Reverse only. A missing value returns false and default(T0).
		return this.Reverse.TryGetValue(key, out value);
	}

	/// <summary>
	/// Determines whether the <see cref="Dictionary{TKey,TValue}"/> contains the specified forward key.
	/// </summary>
	/// <param name="key">The forward key to locate in the <see cref="Dictionary{TKey,TValue}"/>.</param>
	/// <returns><see langword="true"/> if the <see cref="Dictionary{TKey,TValue}"/> contains an element with the specified forward key; otherwise, <see langword="false"/>.</returns>
	public bool ContainsFirst(T0 key)
	{
		return this.Forward.ContainsKey(key);
	}

	/// <summary>
	/// Determines whether the <see cref="Dictionary{TKey,TValue}"/> contains the specified reverse value.
	/// </summary>
	/// <param name="value">The reverse value to locate in the <see cref="Dictionary{TKey,TValue}"/>.</param>
	/// <returns><see langword="true"/> if the <see cref="Dictionary{TKey,TValue}"/> contains an element with the specified reverse value; otherwise, <see langword="false"/>.</returns>
	public bool ContainsSecond(T1 value)
	{
		return this.Reverse.ContainsKey(value);
	}

	#endregion
}

#endregion
