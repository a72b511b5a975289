/*
 * Content-compared key made of two integers and a list of strings: Equals checks both numbers,
 * then the items in order with SequenceEqual, and GetHashCode adds the same values in the same
 * order so equal keys hash alike.
 */
using System;
using System.Collections.Generic;
using System.Linq;

#nullable disable

sealed class StringListKey: IEquatable<StringListKey> {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	int firstNumber;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	int secondNumber;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	IList<string> items = Array.Empty<string>();

	public StringListKey() {}

	public int GetFirstNumber() => firstNumber;
	public void SetFirstNumber(int value) => firstNumber = value;
	public int GetSecondNumber() => secondNumber;
	public void SetSecondNumber(int value) => secondNumber = value;
	public IList<string> GetItems() => items;
	/// <summary>
	/// The given list reference is stored as is, so later changes to that list change the results
	/// of Equals and GetHashCode.
	/// </summary>
	public void SetItems(IList<string> value) => items = value;

	public override bool Equals(object obj) => Equals(obj as StringListKey);

	public bool Equals(StringListKey other) => other != null
		&& GetFirstNumber() == other.GetFirstNumber()
		&& GetSecondNumber() == other.GetSecondNumber()
		&& GetItems().SequenceEqual(other.GetItems());

	public override int GetHashCode() {
		var hash = new HashCode();
		hash.Add(GetFirstNumber());
		hash.Add(GetSecondNumber());
		var list = GetItems();
		if (list != null)
			foreach (var item in list)
				hash.Add(item);
		return hash.ToHashCode();
	}
}
