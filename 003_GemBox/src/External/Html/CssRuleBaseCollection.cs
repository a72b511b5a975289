/*
 * An ordered list of rules that refuses null entries; Collection<T> routes Add, Insert and the
 * indexer setter through InsertItem and SetItem, where the checks sit.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace External.Html
{
    internal class CssRuleBaseCollection : Collection<CssRuleBase>
	{
		public CssRuleBaseCollection()
		{
		}

		public CssRuleBaseCollection(IEnumerable<CssRuleBase> ruleBaseCollection)
		{
			if (ruleBaseCollection == null)
				throw new ArgumentNullException("ruleBaseCollection");
			// Each entry goes through Add and so through the null check in InsertItem.
			foreach (CssRuleBase item in ruleBaseCollection)
				Add(item);
		}

		protected override void SetItem(int index, CssRuleBase item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			base.SetItem(index, item);
		}

		protected override void InsertItem(int index, CssRuleBase item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			base.InsertItem(index, item);
		}
	}
}
