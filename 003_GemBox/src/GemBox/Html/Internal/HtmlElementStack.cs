/*
 * A list-backed stack of HtmlElement objects with a nesting limit. Pop and Peek return null when
 * it is empty. It can remove an element from any depth and look up a tag name case-insensitively.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace GemBox.Html.Internal
{
	internal class HtmlElementStack
	{
		private const int MaxElementNesting = 1000;

		private readonly List<HtmlElement> items;

		public HtmlElementStack()
		{
			this.items = new List<HtmlElement>();
		}

		public void Push(HtmlElement element)
		{
			// The check runs before adding, so up to 1001 elements fit and the 1002nd push throws
			// IOException.
			if (this.items.Count > MaxElementNesting)
			{
				throw new IOException("Input file or data stream does not conform to the expected file format specification.");
			}

			this.items.Add(element);
		}

		public HtmlElement Pop()
		{
			if (this.items.Count == 0)
			{
				return null;
			}

			var item = this.items[this.items.Count - 1];
			this.items.RemoveAt(this.items.Count - 1);

			return item;
		}

		/// <summary>
		/// Removes the topmost occurrence of the element wherever it sits, not only at the top.
		/// Returns false if the element is absent.
		/// </summary>
		public bool Pop(HtmlElement element)
		{
			if (this.items.Count == 0)
			{
				return false;
			}

			var index = this.items.LastIndexOf(element);

			if (index < 0)
			{
				return false;
			}

			this.items.RemoveAt(index);

			return true;
		}

		public HtmlElement Peek()
		{
			if (this.items.Count <= 0)
			{
				return null;
			}

			return this.items[this.items.Count - 1];
		}

		public bool Contains(string tag)
		{
			foreach (var element in this.items)
			{
				if (string.Equals(tag, element.TagName, StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}

			return false;
		}
	}
}
