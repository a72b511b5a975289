/*
 * Reads a table of per-shape connection points from a binary stream and uses it to join adjacent
 * shapes during layout. Load seeks to the start and checks a 16-bit format; only format 1 is
 * parsed, and anything else yields a SkipRenderer. ShouldSkipRender finds the points of a shape
 * and its successor and trims their bounds toward those points. It then links the pair through a
 * relative anchor index and an offset, with the direction set by the RightToLeft option.
 */
using System.IO;

internal static class ComponentLoader
{
	public static FillRendererBase Load(BinaryStreamReader stream, long startPosition, LoadOptions2 direction)
	{
		stream.bkpr(startPosition, SeekOrigin.Begin);
		if (stream.bkqc() == 1)
		{
			return ComponentLoader.ComponentTable.Read(stream, startPosition, direction);
		}
		return new SkipRenderer();
	}

	internal sealed class ComponentTable : FillRendererBase
	{
		public ComponentTable(CharMapBase2 existingConnectionSites, cci[] shapes, LoadOptions2 direction) : base(direction)
		{
			this.connectionSites = existingConnectionSites;
			this.connectors = shapes;
		}

		public static ComponentLoader.ComponentTable Read(BinaryStreamReader stream, long startPosition, LoadOptions2 direction)
		{
			// Offsets are relative to startPosition. Every header is read before any entry because
			// entry j is built from header j, and the id map is read last, at startPosition plus
			// offset.
			ushort offset = stream.bkqd();
			ushort count = stream.bkqc();
			bxq[] headers = new bxq[(int)count];
			int i = 0;
			while (i < (int)count)
			{
				headers[i] = new bxq(stream, startPosition);
				i++;
			}
			cci[] entries = new cci[(int)count];
			for (int j = 0; j < (int)count; j++)
			{
				entries[j] = new cci(stream, startPosition, headers[j]);
			}
			return new ComponentLoader.ComponentTable(CharMapBase2.bkkv(stream, startPosition + offset), entries, direction);
		}

		/// <summary>
		/// Returns false without changing anything unless there are at least two shapes from index
		/// and both shape ids are nonzero and found in the map. The second shape also needs a point
		/// from aean, and the first a point from aeao.
		/// </summary>
		public override bool ShouldSkipRender(Element7 parser, LookupProcessor currentTransformation, GlyphRunList shapes, DrawableNode currentContext, int index, int count)
		{
			if (count <= 1)
			{
				return false;
			}
			FrameState2 first = shapes[index];
			ushort firstId = first.GetFormatCode();
			if (firstId == 0)
			{
				return false;
			}
			int nextIndex = index + 1;
			FrameState2 second = shapes[nextIndex];
			ushort secondId = second.GetFormatCode();
			if (secondId == 0)
			{
				return false;
			}
			int secondSite = this.connectionSites.__n1886d1bfd510e6abe88ee92c(secondId);
			if (secondSite < 0)
			{
				return false;
			}
			Destination secondTarget = this.connectors[secondSite].aean();
			if (secondTarget == null)
			{
				return false;
			}
			int firstSite = this.connectionSites.__n1886d1bfd510e6abe88ee92c(firstId);
			if (firstSite < 0)
			{
				return false;
			}
			Destination firstTarget = this.connectors[firstSite].aeao();
			if (firstTarget == null)
			{
				return false;
			}
			CellPosition firstPosition = firstTarget.Resolve(parser, first, shapes);
			CellPosition secondPosition = secondTarget.Resolve(parser, second, shapes);
			bool upright = LookupMatcher.IsUpright(first.GetStatus(), shapes.__n4653df2910a9b009e70ad089().buiq());
			if (!upright)
			{
				// Example, format 0, not upright: a first left of 10 with point row 40 sets the
				// first width to 50. A second left of 5 with point row 20 gives a shift of 25, so
				// the second's width drops by 25 and its left becomes -20.
				if (first.GetFormat() == 0)
				{
					first.GetBounds().SetWidth(firstPosition.GetRow() + first.GetBounds().Left());
					int shift = secondPosition.GetRow() + second.GetBounds().Left();
					second.GetBounds().SetWidth(second.GetBounds().Width() - shift);
					second.GetBounds().SetLeft(second.GetBounds().Left() - shift);
				}
				else
				{
					int shift = firstPosition.GetRow() + first.GetBounds().Left();
					first.GetBounds().SetWidth(first.GetBounds().Width() - shift);
					first.GetBounds().SetLeft(first.GetBounds().Left() - shift);
					second.GetBounds().SetWidth(secondPosition.GetRow() + second.GetBounds().Left());
				}
			}
			else if (first.GetFormat() == 0)
			{
				first.GetBounds().SetHeight(firstPosition.GetColumn() + first.GetBounds().Top());
				int shift = secondPosition.GetColumn() + second.GetBounds().Top();
				second.GetBounds().SetHeight(second.GetBounds().Height() - shift);
				second.GetBounds().SetTop(second.GetBounds().Top() - shift);
			}
			else
			{
				int shift = firstPosition.GetColumn() + first.GetBounds().Top();
				first.GetBounds().SetHeight(first.GetBounds().Height() - shift);
				first.GetBounds().SetTop(first.GetBounds().Top() - shift);
				second.GetBounds().SetHeight(secondPosition.GetColumn() + second.GetBounds().Top());
			}
			int fromIndex = index;
			int toIndex = nextIndex;
			int deltaX = secondPosition.GetRow() - firstPosition.GetRow();
			int deltaY = secondPosition.GetColumn() - firstPosition.GetColumn();
			// The first shape hangs off the second only in right-to-left mode; otherwise the
			// indices are swapped and the offset is negated.
			if ((this.bzoo() & LoadOptions2.RightToLeft) != LoadOptions2.RightToLeft)
			{
				int swap = fromIndex;
				fromIndex = toIndex;
				toIndex = swap;
				deltaX = -deltaX;
				deltaY = -deltaY;
			}
			bool vertical = !upright;
			// Any chain of anchors leaving fromIndex is reversed first, so the shapes it linked
			// onward point back toward it before it takes its new link.
			ComponentLoader.ComponentTable.UnlinkAnchors(shapes, index, fromIndex, vertical, toIndex);
			FrameState2 from = shapes[fromIndex];
			from.SetAnchor(toIndex - fromIndex);
			if (vertical)
			{
				from.GetBounds().SetTop(deltaY);
			}
			else
			{
				from.GetBounds().SetLeft(deltaX);
			}
			FrameState2 to = shapes[toIndex];
			// A target pointing straight back at the source would make the pair refer to each
			// other, so that link is cleared.
			if (to.GetAnchor() == -from.GetAnchor())
			{
				to.SetAnchor(0);
			}
			return true;
		}

		/// <summary>
		/// Walks forward links from closeIndex and stops at endIndex or at a shape with no positive
		/// anchor. Recursion runs before each rewrite, so a shape's outgoing link is followed
		/// before it is overwritten. Each link then points back, carrying the opposite offset on
		/// the axis chosen by vertical.
		/// </summary>
		private static void UnlinkAnchors(GlyphRunList shapes, int rootIndex, int closeIndex, bool vertical, int endIndex)
		{
			FrameState2 current = shapes[closeIndex];
			int anchor = current.GetAnchor();
			if (anchor <= 0)
			{
				return;
			}
			current.SetAnchor(0);
			int nextIndex = closeIndex + anchor;
			if (nextIndex == endIndex)
			{
				return;
			}
			ComponentLoader.ComponentTable.UnlinkAnchors(shapes, rootIndex, nextIndex, vertical, endIndex);
			FrameState2 next = shapes[nextIndex];
			if (vertical)
			{
				next.GetBounds().SetTop(-current.GetBounds().Top());
			}
			else
			{
				next.GetBounds().SetLeft(-current.GetBounds().Left());
			}
			next.SetAnchor(-anchor);
		}

		/// <summary>
		/// Maps a shape id to an index into connectors, or to a negative value when the id has no
		/// entry.
		/// </summary>
		private readonly CharMapBase2 connectionSites;

		private readonly cci[] connectors;
	}
}
