/*
 * Holds a list of string pairs and a list of names. Both lists can be replaced wholesale through
 * their setters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class PropertyBag3 {

	IList<Tuple<string, string>> pairs = new List<Tuple<string, string>>();
	IList<string> names = new List<string>();

	public PropertyBag3() {}


	public IList<Tuple<string, string>> GetPairs() {

		return this.pairs;
	}

	public void SetPairs(IList<Tuple<string, string>> value) {

		this.pairs = value;
	}

	public IList<string> GetNames() {

		return this.names;
	}

	public void SetNames(IList<string> value) {

		this.names = value;
	}

	public PropertyBag3 Clone() {
		// The copy gets new lists through ToList, so adding or removing entries in one bag leaves
		// the other unchanged. The Tuple objects and strings themselves are shared.
		var copy = new PropertyBag3();
		copy.SetPairs(this.GetPairs().ToList());
		copy.SetNames(this.GetNames().ToList());

		return copy;
	}
}
