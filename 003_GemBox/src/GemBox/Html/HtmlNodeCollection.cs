/*
 * A child list that keeps each item's Parent in step with the owner passed at construction. Adding
 * or replacing an item sets its parent, and removing or clearing resets it to null only while it
 * still points at this owner. The list also offers lookups by node type and tag name and a bulk
 * removal; the document's head and body lookups go through GetElementByTag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GemBox.Html
{
	internal sealed class HtmlNodeCollection : Collection<HtmlNode>
	{
		readonly HtmlNode parent;
		
		#region Non-public and internal
		
		internal HtmlNodeCollection(HtmlNode parent)
		{
			this.parent = parent;
		}
		
		internal HtmlNodeCollection(HtmlNode parent, params HtmlNode[] items) :
			this(parent, (IList<HtmlNode>)items)
		{
		}
		
		internal HtmlNodeCollection(HtmlNode parent, IList<HtmlNode> items)
			: this(parent)
		{
			this.parent = parent;
			foreach(HtmlNode item in items)
				this.Add(item);
		}
		
		protected override void SetItem(int index, HtmlNode item)
		{
			if(item == null)
				throw new ArgumentNullException("item");
			
			// SetParent runs before the list changes, so a disallowed owner throws and leaves the
			// collection untouched.
			item.SetParent(this.parent);
			
			HtmlNode oldItem = this[index];
			if(oldItem != null)
				oldItem.SetParent(null);
			
			base.SetItem(index, item);
		}
		
		protected override void InsertItem(int index, HtmlNode item)
		{
			if(item == null)
				throw new ArgumentNullException("item");
			
			item.SetParent(this.parent);
			
			base.InsertItem(index, item);
		}
		
		protected override void RemoveItem(int index)
		{
			HtmlNode item = this[index];
			// A node already moved to another parent keeps that link; only a parent still equal to
			// this owner is cleared.
			if(item != null && item.Parent == this.parent)
				item.SetParent(null);
			
			base.RemoveItem(index);
		}
		
		protected override void ClearItems()
		{
			foreach(HtmlNode item in this)
			{
				if(item.Parent == this.parent)
					item.SetParent(null);
			}
			
			base.ClearItems();
		}
		
		#region GetNodesByType
		
		public IEnumerable<HtmlNode> GetNodesByType(params HtmlNodeType[] nodeTypes)
		{
			IList<HtmlNodeType> filter = nodeTypes;
			
			foreach(HtmlNode node in this)
			{
				// Matching is by membership in the list, so an empty filter yields nothing.
				if(filter.Contains(node.NodeType))
					yield return node;
			}
		}
		
		public HtmlNode GetNodeByType(params HtmlNodeType[] nodeTypes)
		{
			foreach(HtmlNode node in this.GetNodesByType(nodeTypes))
				return node;
			
			return null;
		}
				
		#endregion

		#region GetElementsByTag
		
		public IEnumerable<HtmlElement> GetElements()
		{
			foreach(HtmlNode node in this)
			{
				if(node.NodeType == HtmlNodeType.Element)
					yield return (HtmlElement)node;
			}
		}
		
		public IEnumerable<HtmlElement> GetElementsByTag(string tagName)
		{
			foreach(HtmlNode node in this)
			{
				if(node.NodeType == HtmlNodeType.Element)
				{
					HtmlElement element = (HtmlElement)node;
					// The == operator compares strings ordinally and is case-sensitive, so "BODY"
					// does not match "body".
					if(element.TagName == tagName)
						yield return element;
				}
			}
		}
		
		public IEnumerable<HtmlElement> GetElementsByTags(params string[] tagNames)
		{
			foreach(HtmlNode node in this)
			{
				if(node.NodeType == HtmlNodeType.Element)
				{
					HtmlElement element = (HtmlElement)node;
					
					if(tagNames.Any(tagName => tagName == element.TagName))
						yield return element;
				}
			}
		}
		
		public HtmlElement GetElementByTag(string tagName)
		{
			foreach(HtmlElement element in this.GetElementsByTag(tagName))
				return element;
			
			return null;
		}
		
		#endregion
		
		/// <summary>
		/// Below five, each node is removed through Remove, which drops only its first occurrence.
		/// Otherwise the list is copied, cleared and refilled with the kept items. For example,
		/// removing 3 of 100 nodes runs three linear searches, while removing 10 takes one pass
		/// that clears all 100 and re-adds the 90 kept, resetting and reassigning their parents.
		/// </summary>
		public void RemoveAll(HashSet<HtmlNode> nodesToRemove)
		{
			// This should work faster for either few or many nodes to remove.
			if(nodesToRemove.Count < 5)
			{
				foreach(HtmlNode node in nodesToRemove)
					this.Remove(node);
			}
			else
			{
				HtmlNode[] nodes = new HtmlNode[this.Count];
				this.CopyTo(nodes, 0);
				
				this.Clear();
				
				foreach(HtmlNode node in nodes.Where(node => !nodesToRemove.Contains(node)))
					this.Add(node);
			}
		}
		
		#endregion
	}
}
