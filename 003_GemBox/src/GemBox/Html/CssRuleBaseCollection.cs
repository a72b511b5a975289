/*
 * A list of CSS rules that rejects null on both insert and replace, so code reading it can
 * dereference every item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GemBox.Html
{
	internal class CssRuleBaseCollection : Collection<CssRuleBase>
	{
		#region Public methods and properties
		
		public CssRuleBaseCollection()
		{
		}
		
		/// <summary>
		/// Each item goes through Add and so through InsertItem, which makes construction throw if
		/// any element in the sequence is null.
		/// </summary>
		public CssRuleBaseCollection(IEnumerable<CssRuleBase> items)
		{
			if(items == null)
				throw new ArgumentNullException("items");
			
			foreach(CssRuleBase item in items)
				this.Add(item);
		}
		
		protected override void SetItem(int index, CssRuleBase item)
		{
			if(item == null)
				throw new ArgumentNullException("item");
			
			base.SetItem(index, item);
		}
		
		protected override void InsertItem(int index, CssRuleBase item)
		{
			if(item == null)
				throw new ArgumentNullException("item");
			
			base.InsertItem(index, item);
		}
		
		#endregion
	}
}
