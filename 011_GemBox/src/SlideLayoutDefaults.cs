/*
 * Holds a fixed table that maps slide layout types to the ordered placeholders each should
 * contain, some with a default rectangle, and uses it to fill a LayoutSlide.
 * ApplyLayoutPlaceholders picks the entry for the slide's layout type, falling back to
 * TitleAndObject, and adds one placeholder per tuple in list order. Stored rectangles are scaled
 * to the presentation's slide size. Date, Footer and SlideNumber are added only when ccmd on the
 * parent template's drawings returns true for them. The table is built once in the static
 * constructor and is only read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using GemBox.Presentation;

static class SlideLayoutDefaults
{
	static readonly LayoutEntryCollection defaultLayouts;

	/// <summary>
	/// A null DrawingLayoutData leaves the placeholder with whatever layout AddPlaceholder gives
	/// it; only tuples with numbers are resized later.
	/// </summary>
	static SlideLayoutDefaults()
	{
		// The collection is keyed by layout type, so Add would throw ArgumentException if two
		// entries used the same type; each type appears once here.
		var layouts = new LayoutEntryCollection();

		// Title and Subtitle get rectangles; the three trailing types are conditional and close
		// every entry in this table.
		layouts.Add(new LayoutEntry(SlideLayoutType.Title, new List<Tuple<PlaceholderType, DrawingLayoutData>>()
			{
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Title, new DrawingLayoutData(1524000, 1122363, 9144000, 2387600)),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Subtitle, new DrawingLayoutData(1524000, 3602038, 9144000, 1655762)),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Date, null),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Footer, null),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.SlideNumber, null),
			}));

		// All data here is null, and this entry also serves any layout type that is missing from
		// the table.
		layouts.Add(new LayoutEntry(SlideLayoutType.TitleAndObject, new List<Tuple<PlaceholderType, DrawingLayoutData>>()
			{
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Title, null),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Content, null),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Date, null),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Footer, null),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.SlideNumber, null),
			}));

		layouts.Add(new LayoutEntry(SlideLayoutType.SectionHeader, new List<Tuple<PlaceholderType, DrawingLayoutData>>()
			{
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Title, new DrawingLayoutData(831850, 1709738, 10515600, 2852737)),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Text, new DrawingLayoutData(831850, 4589463, 10515600, 1500187)),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Date, null),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Footer, null),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.SlideNumber, null),
			}));

		// Content appears twice; the entry is a list, not keyed, so each tuple gets its own
		// AddPlaceholder call, first the one with 838200 and then the one with 6172200.
		layouts.Add(new LayoutEntry(SlideLayoutType.TwoObjects, new List<Tuple<PlaceholderType, DrawingLayoutData>>()
			{
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Title, null),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Content, new DrawingLayoutData(838200, 1825625, 5181600, 4351338)),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Content, new DrawingLayoutData(6172200, 1825625, 5181600, 4351338)),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Date, null),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Footer, null),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.SlideNumber, null),
			}));

		// Two Text and two Content placeholders, again with duplicated types, are added in exactly
		// this order.
		layouts.Add(new LayoutEntry(SlideLayoutType.TwoTextAndTwoObjects, new List<Tuple<PlaceholderType, DrawingLayoutData>>()
			{
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Title, new DrawingLayoutData(839788, 365125, 10515600, 1325563)),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Text, new DrawingLayoutData(839788, 1681163, 5157787, 823912)),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Content, new DrawingLayoutData(839788, 2505075, 5157787, 3684588)),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Text, new DrawingLayoutData(6172200, 1681163, 5183188, 823912)),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Content, new DrawingLayoutData(6172200, 2505075, 5183188, 3684588)),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Date, null),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Footer, null),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.SlideNumber, null),
			}));

		layouts.Add(new LayoutEntry(SlideLayoutType.TitleOnly, new List<Tuple<PlaceholderType, DrawingLayoutData>>()
			{
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Title, null),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Date, null),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Footer, null),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.SlideNumber, null),
			}));

		// Only the three conditional types are listed, so a Blank layout may end up with no
		// placeholders if the template has none of them.
		layouts.Add(new LayoutEntry(SlideLayoutType.Blank, new List<Tuple<PlaceholderType, DrawingLayoutData>>()
			{
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Date, null),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Footer, null),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.SlideNumber, null),
			}));

		// Same numbers as PictureAndCaption below; only the second placeholder differs, Content
		// here and Picture there.
		layouts.Add(new LayoutEntry(SlideLayoutType.TitleObjectAndCaption, new List<Tuple<PlaceholderType, DrawingLayoutData>>()
			{
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Title, new DrawingLayoutData(839788, 457200, 3932237, 1600200)),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Content, new DrawingLayoutData(5183188, 987425, 6172200, 4873625)),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Text, new DrawingLayoutData(839788, 2057400, 3932237, 3811588)),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Date, null),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Footer, null),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.SlideNumber, null),
			}));

		layouts.Add(new LayoutEntry(SlideLayoutType.PictureAndCaption, new List<Tuple<PlaceholderType, DrawingLayoutData>>()
			{
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Title, new DrawingLayoutData(839788, 457200, 3932237, 1600200)),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Picture, new DrawingLayoutData(5183188, 987425, 6172200, 4873625)),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Text, new DrawingLayoutData(839788, 2057400, 3932237, 3811588)),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Date, null),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Footer, null),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.SlideNumber, null),
			}));

		// No rectangles, unlike VerticalTitleAndText below.
		layouts.Add(new LayoutEntry(SlideLayoutType.VerticalText, new List<Tuple<PlaceholderType, DrawingLayoutData>>()
			{
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Title, null),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Text, null),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Date, null),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Footer, null),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.SlideNumber, null),
			}));

		layouts.Add(new LayoutEntry(SlideLayoutType.VerticalTitleAndText, new List<Tuple<PlaceholderType, DrawingLayoutData>>()
			{
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Title, new DrawingLayoutData(8724900, 365125, 2628900, 5811838)),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Text, new DrawingLayoutData(838200, 365125, 7734300, 5811838)),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Date, null),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.Footer, null),
				new Tuple<PlaceholderType, DrawingLayoutData>(PlaceholderType.SlideNumber, null),
			}));

		defaultLayouts = layouts;
	}

	/// <summary>
	/// Expects a non-null slide; the Debug.Assert checks this only in debug builds.
	/// </summary>
	public static void ApplyLayoutPlaceholders(LayoutSlide layoutSlide)
	{
		Debug.Assert(layoutSlide is not null);

		var parentTemplate = layoutSlide.ParentTemplate;
		var slideSize = layoutSlide.Presentation.SlideSize;
		// Layout types not in the table use the TitleAndObject entry, so they get Title and
		// Content plus any present conditional types, none of them resized.
		var layoutData = defaultLayouts.Contains(layoutSlide.LayoutType) ? defaultLayouts[layoutSlide.LayoutType] : defaultLayouts[SlideLayoutType.TitleAndObject];

		foreach (var kvp in layoutData)
		{
			var type = kvp.Item1;
			var data = kvp.Item2;

			// Content-like types are folded into Text only for the template lookup. The
			// placeholder that is added keeps its own type, so a Subtitle tuple is checked as Text
			// but added as Subtitle.
			var contentType = type switch
			{
				PlaceholderType.Content or PlaceholderType.Picture or PlaceholderType.ClipArt or
				PlaceholderType.Media or PlaceholderType.Table or PlaceholderType.Chart or
				PlaceholderType.SmartArt or PlaceholderType.Subtitle or PlaceholderType.Text => PlaceholderType.Text,
				_ => type,
			};

			// Only Date, Footer, and SlideNumber placeholders are added if they existed in Template.
			var isPresent = parentTemplate.Content.Drawings.ccmd(contentType);
			// The negated pattern reads as: any type other than those three, or one whose lookup
			// came back true.
			if (type is not (PlaceholderType.Date or PlaceholderType.Footer or PlaceholderType.SlideNumber) || isPresent)
			{
				var placeholder = layoutSlide.Content.AddPlaceholder(type);
				// Throws InvalidCastException if the added placeholder's drawing is not a Shape.
				var drawing = (Shape)placeholder.Drawing;

				if (data is not null)
				{
					var layout = drawing.Layout;
					// Horizontal values scale by slide width over md.oew and vertical ones by
					// height over md.oex. The math uses long so the product of two large
					// coordinates cannot overflow int, and the integer division drops any
					// remainder. If the width equals md.oew, 1524000 stays 1524000; if it is twice
					// md.oew, the value becomes 3048000.
					layout.Left = (Length)((long)data.Left * (long)slideSize.Width / (long)md.oew);
					layout.Top = (Length)((long)data.Top * (long)slideSize.Height / (long)md.oex);
					layout.Width = (Length)((long)data.Width * (long)slideSize.Width / (long)md.oew);
					layout.Height = (Length)((long)data.Height * (long)slideSize.Height / (long)md.oex);
				}

				// Placeholders whose lookup type was not found get Rectangle geometry; found ones
				// keep what AddPlaceholder set.
				if (!isPresent)
					drawing.ShapeType = ShapeGeometryType.Rectangle;
			}
		}
	}

	/// <summary>
	/// Pairs one layout type with its placeholder tuples; enumeration yields them in insertion
	/// order, which is the order they are added to a slide.
	/// </summary>
	private sealed class LayoutEntry : IEnumerable<Tuple<PlaceholderType, DrawingLayoutData>>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly SlideLayoutType layoutType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IList<Tuple<PlaceholderType, DrawingLayoutData>> placeholders;

		public LayoutEntry(SlideLayoutType type, IEnumerable<Tuple<PlaceholderType, DrawingLayoutData>> items)
		{
			this.layoutType = type;
			// Copies the items into its own list, so later changes to the caller's list do not
			// reach the entry.
			this.placeholders = new List<Tuple<PlaceholderType, DrawingLayoutData>>(items);
		}

		public SlideLayoutType GetLayoutType()
		{
			return this.layoutType;
		}

		public IList<Tuple<PlaceholderType, DrawingLayoutData>> GetPlaceholders()
		{
			return this.placeholders;
		}

		public IEnumerator<Tuple<PlaceholderType, DrawingLayoutData>> GetEnumerator()
		{
			return this.GetPlaceholders().GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}

	/// <summary>
	/// Lets ApplyLayoutPlaceholders call Contains and index by SlideLayoutType, taking the key from
	/// each entry's layout type.
	/// </summary>
	private sealed class LayoutEntryCollection : KeyedCollection<SlideLayoutType, LayoutEntry>
	{
		public LayoutEntryCollection()
		{
		}

		protected override SlideLayoutType GetKeyForItem(LayoutEntry layout)
		{
			return layout.GetLayoutType();
		}
	}
}
