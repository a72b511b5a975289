/*
 * Flattens nested drawing groups into standalone drawing elements, and splits text into word and
 * break tokens for line layout. FlattenDrawings and TransformDrawings call each other. A child
 * group that can be flattened is transformed, which flattens its own children in turn, so nesting
 * of any depth comes out as one flat lazy sequence. GetWordTokens keeps its pending word in
 * wordBuilder and carries the trailing break state in endsWithBreak, so successive calls for
 * adjacent runs of text continue one another.
 */
using System.Collections.Generic;
using GemBox.Document.Drawing;

internal sealed partial class DrawingLayoutHelper
{
	internal IEnumerable<DrawingElement> FlattenDrawings(Group group)
	{
		foreach (DrawingElement element in group.GetElements())
		{
			Group childGroup = element as Group;
			// A group that CanFlatten rejects goes to the else branch and is cloned whole instead
			// of expanded, and nested groups are transformed with applyLayout true.
			if (childGroup != null && CanFlatten(childGroup))
			{
				foreach (DrawingElement transformed in TransformDrawings(childGroup, true))
				{
					yield return transformed;
				}
			}
			else if (!(element is PreservedDrawingElement))
			{
				// Preserved elements are dropped. Every other element is deep-cloned and the clone
				// is attached to the source element's parent, so each enumeration yields new
				// clones.
				DrawingElement clone = element.Clone(true);
				AttachToParent(clone, (Group)element.Parent);
				yield return clone;
			}
		}
	}

	internal IEnumerable<DrawingElement> TransformDrawings(Group group, bool applyLayout)
	{
		var layout = group.Layout;
		LayoutBounds bounds = group.GetElements().GetBounds();
		// When the children yield no bounds, the group's own position and size are used in their
		// place, which makes each scale factor 1 whenever that size is positive.
		if (bounds == null)
		{
			bounds = new LayoutBounds();
			PositionInfo position = group.Layout.GetPosition();
			bounds.SetY(position == null ? 0d : position.GetVerticalPosition().Value);
			position = group.Layout.GetPosition();
			bounds.SetX(position == null ? 0d : position.GetHorizontalPosition().Value);
			bounds.SetHeight(group.Layout.Size.Height);
			bounds.SetWidth(group.Layout.Size.Width);
		}
		double offsetX = bounds.GetX();
		double offsetY = bounds.GetY();
		double boundsWidth = bounds.GetWidth();
		double boundsHeight = bounds.GetHeight();
		double width = layout.Size.Width;
		double height = layout.Size.Height;
		// The scale maps the children's bounding box onto the group size: bounds 100 wide in a
		// group 200 wide give scaleX 2. A zero or negative bounds dimension gives 0 instead of a
		// division by zero.
		double scaleX = boundsWidth > 0d ? width / boundsWidth : 0d;
		double scaleY = boundsHeight > 0d ? height / boundsHeight : 0d;
		foreach (DrawingElement element in FlattenDrawings(group))
		{
			// Order matters: each element is scaled from the bounds origin, then rotated by the
			// group's rotation about the group size, and only then given the group layout.
			ScaleElement(element, offsetX, offsetY, scaleX, scaleY);
			RotateElement(element, group.Layout.Transform.Rotation, width, height);
			if (applyLayout)
			{
				ApplyLayout(element, layout);
			}
			yield return element;
		}
	}

	internal IEnumerable<NamedNode> GetWordTokens(string text, TextSpan span, TextFormat format)
	{
		bool precededByBreak = endsWithBreak;
		wordBuilder.Length = 0;
		int index = 0;
		while (index < text.Length)
		{
			int step = 1;
			char c = text[index];
			switch (c)
			{
				// Whitespace flushes the pending word and then emits its own one-character token
				// flagged as a break.
				case '\t':
				case '\n':
				case '\r':
				case ' ':
					if (wordBuilder.Length != 0)
					{
						yield return new NamedNode(wordBuilder.ToString(), precededByBreak, span.Slice(index - wordBuilder.Length, wordBuilder.Length));
						wordBuilder.Length = 0;
					}
					yield return new NamedNode(StringResources.GetString(-985158866), true, span.Slice(index, 1));
					precededByBreak = true;
					break;
				case '-':
					wordBuilder.Append(c);
					// The hyphen stays on the word it ends. Because it was appended first, 1 is
					// added back to the slice start: for "re-do" at index 2 the builder holds
					// "re-", so the slice starts at 2-3+1=0 with length 3.
					yield return new NamedNode(wordBuilder.ToString(), precededByBreak, span.Slice(index - wordBuilder.Length + 1, wordBuilder.Length));
					wordBuilder.Length = 0;
					precededByBreak = true;
					break;
				case '\u00AD':
					if (wordBuilder.Length != 0)
					{
						yield return new NamedNode(wordBuilder.ToString(), precededByBreak, span.Slice(index - wordBuilder.Length, wordBuilder.Length));
						wordBuilder.Length = 0;
					}
					// Soft and non-breaking hyphens become separate tokens flagged false, and the
					// following word is not marked as coming after a break.
					yield return new NamedNode(StringResources.GetString(-985310072), false, span.Slice(index, 1));
					precededByBreak = false;
					break;
				case '\u2011':
					if (wordBuilder.Length != 0)
					{
						yield return new NamedNode(wordBuilder.ToString(), precededByBreak, span.Slice(index - wordBuilder.Length, wordBuilder.Length));
						wordBuilder.Length = 0;
					}
					yield return new NamedNode(StringResources.GetString(-985310196), false, span.Slice(index, 1));
					precededByBreak = false;
					break;
				default:
					if (SurrogateChecker.NeedsFallback(text, index))
					{
						RequestFontFallback();
					}
					// A surrogate pair is kept whole by consuming both halves; a high surrogate as
					// the last character is taken alone.
					if (char.IsHighSurrogate(c) && index + 1 < text.Length)
					{
						wordBuilder.Append(text[index]);
						wordBuilder.Append(text[index + 1]);
						step = 2;
						break;
					}
					// Language-specific break characters are handled like whitespace, except that
					// the token text is the character itself.
					if (LineBreakRules.IsBreakingCharacter(c, format.GetLanguage()))
					{
						if (wordBuilder.Length != 0)
						{
							yield return new NamedNode(wordBuilder.ToString(), precededByBreak, span.Slice(index - wordBuilder.Length, wordBuilder.Length));
							wordBuilder.Length = 0;
						}
						yield return new NamedNode(c.ToString(), true, span.Slice(index, 1));
						precededByBreak = true;
						break;
					}
					// With a symbol font, characters below 0xF000 are shifted up by 0xF000. One
					// char stays one char, so slice lengths still match the text.
					wordBuilder.Append(format.IsSymbolFont() && c < 0xF000 ? (char)(c + 0xF000) : c);
					break;
			}
			index += step;
		}
		if (wordBuilder.Length != 0)
		{
			// The trailing word is sliced back from the end of the text. Resetting the flag means
			// the next call's first word is not treated as following a break.
			yield return new NamedNode(wordBuilder.ToString(), precededByBreak, span.Slice(text.Length - wordBuilder.Length, wordBuilder.Length));
			wordBuilder.Length = 0;
			precededByBreak = false;
		}
		endsWithBreak = precededByBreak;
	}
}
