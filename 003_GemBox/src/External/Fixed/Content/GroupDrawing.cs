/*
 * Groups child drawings in a DrawingCollection created with this group as its owner, and offers
 * recursive walks over the tree: one yielding leaf content, one joining text.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace External.Fixed.Content
{
	[DebuggerDisplay("{ToString(),nq}")]
	[DebuggerTypeProxy(typeof(GroupDrawingDebugView))]
	internal abstract class GroupDrawing : Drawing
	{
		private DrawingCollection drawings;

		internal GroupDrawing()
		{
			SetDrawings(new DrawingCollection(this));
		}

		public DrawingCollection Drawings
		{
			get { return this.drawings; }
		}

		private void SetDrawings(DrawingCollection drawings)
		{
			this.drawings = drawings;
		}

		public IEnumerable<ContentDrawing> GetContentDrawings()
		{
			foreach (var drawing in this.Drawings)
			{
				var contentDrawing = drawing as ContentDrawing;
				if (contentDrawing != null)
					yield return contentDrawing;
				else
				{
					// Any child that is not a ContentDrawing is cast to GroupDrawing and walked
					// depth-first, so leaves come out in tree order.
					foreach (var subDrawing in ((GroupDrawing)drawing).GetContentDrawings())
						yield return subDrawing;
				}
			}
		}

		public sealed override string ToText()
		{
			var builder = new StringBuilder();
			// Only descendant text drawings with non-empty text contribute; nothing separates
			// their strings.
			foreach (var text in this.Drawings.GetDescendants<TextDrawing>(
				textDrawing => !string.IsNullOrEmpty(textDrawing.Text)))
				builder.Append(text.Text);

			return builder.ToString();
		}
	}
}
