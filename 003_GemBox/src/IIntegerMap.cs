using System.Collections.Generic;

/// <summary>Range-mapping.</summary>
internal interface IIntegerMap : IEnumerable<KeyValuePair<int, int>>
{
	/// <summary>Gets the number of ranges.</summary>
	int Count { get; }

	/// <summary>Gets value from <paramref name="key" />.</summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	/// <returns><see langword="true" /> if the value exists; otherwise, <see langword="false" />.</returns>
	bool TryGetValue(int key, out int value);

	/// <summary>Gets value from <paramref name="key" />.</summary>
	/// <param name="key">Key.</param>
	/// <param name="lastKeyIndex">Last found range key index, -1 if not set.</param>
	/// <param name="value">Value.</param>
	/// <returns><see langword="true" /> if the value exists; otherwise, <see langword="false" />.</returns>
	bool TryGetValue(int key, int lastKeyIndex, out int value);

	/// <summary>Raw range values.</summary>
	IDictionary<int, ushort> Mappings { get; }
}
