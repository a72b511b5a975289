/*
 * Holds a list of string pairs and a list of names behind get and set methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class NameValueStore
{
	IList<Tuple<string, string>> listLevelOverrides = new List<Tuple<string, string>>();
	IList<string> listOverrides = new List<string>();

	public NameValueStore() : base()
	{

	}

	/// <summary>
	/// The getters return the live lists and the setters store the given list itself, so callers
	/// share them.
	/// </summary>
	public IList<Tuple<string, string>> GetPairs() { return this.listLevelOverrides; }

	public void SetPairs(IList<Tuple<string, string>> value) { this.listLevelOverrides = value; }
	public IList<string> GetNames() { return this.listOverrides; }

	public void SetNames(IList<string> value) { this.listOverrides = value; }
	/// <summary>
	/// Clone copies both lists, so adding to one store no longer affects the other; the tuples and
	/// strings inside are shared, and both types are immutable.
	/// </summary>
	public NameValueStore Clone()
	{
		NameValueStore newList = new NameValueStore();
		newList.SetPairs(Enumerable.ToList<Tuple<string, string>>(this.GetPairs()));
		newList.SetNames(Enumerable.ToList<string>(this.GetNames()));
		return newList;
	}
}
