/*
 * Converts drawing markup read through ElementReader2 into GemBox.Document drawing objects:
 * pictures, shapes, text boxes, groups, canvases, charts and preserved drawing elements. Create
 * feeds ConvertDrawing, which passes each drawing child to ConvertDrawingElement; that method
 * reads placement, wrapping, extent and metadata, then ReadGraphic and ReadGraphicData choose the
 * converter for the actual content. A ShapeState carries the transform, geometry, fill, line,
 * hyperlink and unrecognized markup across these calls, and ApplyShapeState copies them onto the
 * finished shape. Nested parts are often captured as raw XML text and parsed again through
 * ElementReader2.ReadWith with a small state object as the callback. Unrecognized markup is kept
 * as preserved data only when context.IsFinalized() is true; otherwise it is dropped, or the
 * element comes back as null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using GemBox.Document;
using GemBox.Document.Drawing;


internal sealed partial class DrawingConverter : InlineConverter
{
	/// <summary>
	/// Private, so every conversion goes through a static entry point that builds a fresh converter
	/// bound to the package; the inherited context is what the instance methods query for the
	/// document, blocks, theme colors and finalization.
	/// </summary>
	DrawingConverter(IDocumentPackage package) : base(package) {}

	/// <summary>
	/// Returns a Hyperlink wrapping the drawing when its metadata resolved a link, otherwise the
	/// drawing itself; the result is null when no child produced a drawing.
	/// </summary>
	public static GemBox.Document.Inline Create(ElementReader2 element, IDocumentPackage package)
		=> new DrawingConverter(package).ConvertDrawing(element);

	/// <summary>
	/// Scans the children of the next element, converts each recognized drawing child, and then
	/// applies the preserved properties and optional hyperlink wrapper gathered in the shared
	/// ShapeState.
	/// </summary>
	GemBox.Document.Inline ConvertDrawing(ElementReader2 element)
	{
		GemBox.Document.Drawing.DrawingElement drawingElement;
		// One ShapeState serves every child, so properties, the transform and a link read while
		// converting one child remain visible to the steps after the loop.
		var state = new ShapeState();

		drawingElement = null;

		// The loop does not stop at the first match; when several recognized children appear, the
		// last one that converts wins and earlier results are dropped.
		using (var children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				var e = children.Current;
				string name = e.GetName();

				// The two recognized child names differ only in the flag passed on; that flag
				// decides between an inline and a floating layout inside ConvertDrawingElement.
				// Children with any other name are skipped.
				if (name == ResourceStrings.GetString(-1864992382))
					drawingElement = ConvertDrawingElement(e, true, state);
				else if (name == ResourceStrings.GetString(-1865409267))
					drawingElement = ConvertDrawingElement(e, false, state);
			}
		}

		// Unrecognized markup collected in state.Properties, including metadata extras and the
		// wrap href, is attached only when context.IsFinalized() is true.
		if (drawingElement != null && context.IsFinalized())
			drawingElement.SetPreservedData(state.Properties);

		// state.Link is set by ReadMetadata through ReadHyperlink; the drawing becomes the link's
		// only display inline, so callers get the Hyperlink rather than the drawing.
		if (state.Link != null && drawingElement != null)
		{
			var link = state.Link;
			link.DisplayInlines.Add(drawingElement);

			return link;
		}

		return drawingElement;
	}

	/// <summary>
	/// Narrows a 64-bit attribute value to int by replacing out-of-range values with 0 rather than
	/// the nearest limit: 3,000,000,000 gives 0, while -5 and 914400 pass through unchanged.
	/// </summary>
	static int ClampToInt32(long value)
	{
		if (value < int.MinValue || value > int.MaxValue)
			return 0;

		return (int) value;
	}

	/// <summary>
	/// Reads one drawing container: the attributes give the text distances and layout flags, the
	/// children give position, extent, effect extent, wrapping, metadata, frame locks, graphic
	/// content and percentage positions. It returns null when the extent is zero or no graphic was
	/// produced; otherwise it builds the element's layout from everything gathered.
	/// </summary>
	GemBox.Document.Drawing.DrawingElement ConvertDrawingElement(ElementReader2 element, bool inline, ShapeState state)
	{
		string name;
		GemBox.Document.Drawing.DrawingElement drawingElement = null;
		GemBox.Document.TextWrappingStyle wrapping = GemBox.Document.TextWrappingStyle.Square;
		PercentagePosition srcRect = null;
		GemBox.Document.Drawing.PreservedDrawingElement preservedDrawingElement;
		GemBox.Document.Size size;
		GemBox.Document.Padding padding;
		GemBox.Document.WrapTextType wrapTextType;
		string href;
		GemBox.Document.Drawing.DrawingMetadata metadata = null;
		bool lockAspectRatio = false;

		// Distances are read as 64-bit values with a default of 0 and narrowed through
		// ClampToInt32; a later wrap child can replace them through ReadWrap's ref parameters.
		int distanceT     = ClampToInt32(element.GetInt64Attribute(ResourceStrings.GetString(-1865006092), 0L));
		int distanceB     = ClampToInt32(element.GetInt64Attribute(ResourceStrings.GetString(-1865006088), 0L));
		int distanceL     = ClampToInt32(element.GetInt64Attribute(ResourceStrings.GetString(-1865006100), 0L));
		int distanceR     = ClampToInt32(element.GetInt64Attribute(ResourceStrings.GetString(-1865006128), 0L));
		bool simpleMode   = element.GetBooleanAttribute(ResourceStrings.GetString(-1865006140), false);
		bool relativeMode = element.GetBooleanAttribute(ResourceStrings.GetString(-1865006540), false);
		bool hiddenFlag   = element.GetBooleanAttribute(ResourceStrings.GetString(-1865006556), false);
		// -1 marks the attribute as absent; it later becomes a null relative height instead of a
		// number.
		int layoutInCell_ = element.GetInt32Attribute(ResourceStrings.GetString(-1865006575), -1);
		bool hrLayout     = element.GetBooleanAttribute(ResourceStrings.GetString(-1865410509), false);
		// Unlike the other flags, this one defaults to true when the attribute is missing.
		bool allowOverlap_ = element.GetBooleanAttribute(ResourceStrings.GetString(-1865006580), true);

		// Defaults used when no position children are present: absolute horizontal position
		// against the column and absolute vertical position against the paragraph.
		var horizontalPosition = new GemBox.Document.HorizontalPosition(GemBox.Document.HorizontalPositionType.Absolute, GemBox.Document.HorizontalPositionAnchor.Column);
		var verticalPosition = new GemBox.Document.VerticalPosition(GemBox.Document.VerticalPositionType.Absolute, GemBox.Document.VerticalPositionAnchor.Paragraph);

		size = default(GemBox.Document.Size);
		padding = GemBox.Document.Padding.Empty;
		wrapTextType = GemBox.Document.WrapTextType.Both;
		href = null;

		// Child order matters: the wrap children overwrite one another, and ReadWrap resets href
		// each time, so the last wrap child decides the style, distances and href.
		foreach (var e in element.WalkElements(HtmlStyleConverter.ChildrenWalkFilter))
		{
			name = e.GetName();

			// This child name is the same resource string as the attribute read into relativeMode;
			// it is honored only when that attribute is true, and then it sets both positions at
			// once, page-anchored in EMU.
			if (name == ResourceStrings.GetString(-1865006540))
			{
				if (!relativeMode)
					continue;

				ReadSimplePosition(e, out horizontalPosition, out verticalPosition);
			}
			else if (name == ResourceStrings.GetString(-1865006471))
			{
				// When relativeMode is on, separate horizontal and vertical position children are
				// ignored, so the page-anchored pair from ReadSimplePosition is kept.
				if (relativeMode)
					continue;

				horizontalPosition = ReadHorizontalPosition(e);
			}
			else if (name == ResourceStrings.GetString(-1865006487))
			{
				if (relativeMode)
					continue;

				verticalPosition = ReadVerticalPosition(e);
			}
			else if (name == ResourceStrings.GetString(-1865006519))
			{
				// A missing extent leaves size at its default, which makes the IsZero check after
				// the loop return null for the whole drawing.
				size = ReadExtent(e);
			}
			else if (name == ResourceStrings.GetString(-1865006404))
			{
				padding = ReadEffectExtent(e);
			}
			else if (name == ResourceStrings.GetString(-1865006423))
			{
				// Each of these four wrap children sets its style and then reads the same wrap
				// attributes and inner children through ReadWrap.
				wrapping = GemBox.Document.TextWrappingStyle.Square;
				ReadWrap(e, out wrapTextType, ref distanceT, ref distanceB, ref distanceL, ref distanceR, ref padding, out href);
			}
			else if (name == ResourceStrings.GetString(-1865006503))
			{
				wrapping = GemBox.Document.TextWrappingStyle.Tight;
				ReadWrap(e, out wrapTextType, ref distanceT, ref distanceB, ref distanceL, ref distanceR, ref padding, out href);
			}
			else if (name == ResourceStrings.GetString(-1865006440))
			{
				wrapping = GemBox.Document.TextWrappingStyle.Through;
				ReadWrap(e, out wrapTextType, ref distanceT, ref distanceB, ref distanceL, ref distanceR, ref padding, out href);
			}
			else if (name == ResourceStrings.GetString(-1865006346))
			{
				wrapping = GemBox.Document.TextWrappingStyle.TopAndBottom;
				ReadWrap(e, out wrapTextType, ref distanceT, ref distanceB, ref distanceL, ref distanceR, ref padding, out href);
			}
			else if (name == ResourceStrings.GetString(-1865006353))
			{
				// This child carries no distances; simpleMode picks BehindText when true and
				// InFrontOfText when false.
				wrapping = simpleMode ? GemBox.Document.TextWrappingStyle.BehindText : GemBox.Document.TextWrappingStyle.InFrontOfText;
			}
			else if (name == ResourceStrings.GetString(-1865006798))
			{
				// Besides returning metadata, ReadMetadata can set state.Link and add preserved
				// entries to state.Properties.
				metadata = ReadMetadata(e, state);
			}
			else if (name == ResourceStrings.GetString(-1865006810))
			{
				ReadFrameLocks(e, ref lockAspectRatio);
			}
			else if (name == ResourceStrings.GetString(-1864977004))
			{
				// The graphic is converted with the shared state, so shape properties read inside
				// it (transform, fill, line) end up on this drawing's layout and preserved data.
				drawingElement = ReadGraphic(e, state);
			}
			else if (name == ResourceStrings.GetString(-1865006384))
			{
				// The percentage rectangle is created only when one of its two children appears;
				// otherwise srcRect stays null and null is passed to SetPercentagePosition.
				if (srcRect == null)
					srcRect = new PercentagePosition();
				srcRect.SetHorizontal(ReadHorizontalRelativePosition(e));
			}
			else if (name == ResourceStrings.GetString(-1865006399))
			{
				if (srcRect == null)
					srcRect = new PercentagePosition();
				srcRect.SetVertical(ReadVerticalRelativePosition(e));
			}
		}

		// A zero extent discards the drawing even when a graphic was converted; state may already
		// have been changed by ReadGraphic at this point.
		if (size.IsZero())
			return null;

		{
			if (drawingElement != null)
			{
				// The href captured by the last wrap child is kept as a preserved property; an
				// empty or null href adds nothing.
				if (!string.IsNullOrEmpty(href))
					state.Properties[ResourceStrings.GetString(-1865006818)] = href;

				GemBox.Document.Drawing.DrawingElement element_ = drawingElement;
				GemBox.Document.Layout layout_;

				// A false flag yields an InlineLayout of the extent; a true flag yields a
				// FloatingLayout configured with the positions, wrapping, distances and flags read
				// above.
				if (!inline)
				{
					layout_ = new GemBox.Document.InlineLayout(size);
				}
				else
				{
					var fl = new GemBox.Document.FloatingLayout(horizontalPosition, verticalPosition, size);
					fl.WrappingStyle = wrapping;
					fl.SetBehindDocument(simpleMode);
					fl.SetBehindText(simpleMode);
					fl.WrapText = wrapTextType;
					// Distances are floored at zero in EMU; for example top -914400, bottom 0,
					// left 45720 and right 3,000,000,000 (already made 0 by ClampToInt32) become
					// 0, 0, 45720 and 0.
					fl.DistanceFromText = new GemBox.Document.Padding(System.Math.Max(distanceT, 0),
						System.Math.Max(distanceB, 0), System.Math.Max(distanceL, 0), System.Math.Max(distanceR, 0), GemBox.Document.LengthUnit.Emu);
					// The -1 default becomes null; any value of 0 or more is passed as is.
					fl.SetRelativeHeight(layoutInCell_ >= 0 ? layoutInCell_ : default(int?));
					fl.SetLocked(hiddenFlag);
					fl.SetHidden(hrLayout);
					fl.SetAllowOverlap(allowOverlap_);

					layout_ = fl;
				}

				// The layout has to be assigned first, because the following lines set effect
				// padding, transform, aspect lock and percentage position on drawingElement.Layout
				// itself.
				element_.Layout = layout_;
				drawingElement.Layout.EffectPadding = padding;
				drawingElement.Layout.Transform = state.Transform;
				drawingElement.Layout.LockAspectRatio = lockAspectRatio;
				drawingElement.Layout.SetPercentagePosition(srcRect);
				drawingElement.SetMetadata(metadata);

				// For preserved elements created by ReadPreservedGroup, the stored drawing data is
				// given the same layout object so both stay in step.
				preservedDrawingElement = drawingElement as GemBox.Document.Drawing.PreservedDrawingElement;
				if (preservedDrawingElement != null && preservedDrawingElement.GetDrawingData() != null)
				{
					preservedDrawingElement.GetDrawingData().DocumentLayout = preservedDrawingElement.Layout;
				}
			}

			return drawingElement;
		}
	}

	/// <summary>
	/// Both coordinates are read as int EMU values and anchored to the page; the layout built later
	/// gets these instead of the column and paragraph defaults.
	/// </summary>
	static void ReadSimplePosition(ElementReader2 element, out GemBox.Document.HorizontalPosition hPosition, out GemBox.Document.VerticalPosition vPosition)
	{
		hPosition = new GemBox.Document.HorizontalPosition((double) element.GetInt32Attribute(ResourceStrings.GetString(-1865225479)), GemBox.Document.LengthUnit.Emu,
			GemBox.Document.HorizontalPositionAnchor.Page);
		vPosition = new GemBox.Document.VerticalPosition((double) element.GetInt32Attribute(ResourceStrings.GetString(-1865225530)), GemBox.Document.LengthUnit.Emu,
			GemBox.Document.VerticalPositionAnchor.Page);
	}

	/// <summary>
	/// The anchor comes from an attribute, while the position type and the offset come from
	/// children; the offset is converted from EMU to points. A missing child leaves type Absolute
	/// or value 0.
	/// </summary>
	static GemBox.Document.HorizontalPosition ReadHorizontalPosition(ElementReader2 element)
	{
		GemBox.Document.HorizontalPositionAnchor anchor = ValueConverters.ParseHorizontalPositionAnchor(element[ResourceStrings.GetString(-1865006729)]);
		double value = 0;
		GemBox.Document.HorizontalPositionType type = GemBox.Document.HorizontalPositionType.Absolute;

		using (var children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				var e = children.Current;
				string name = e.GetName();

				if (name == ResourceStrings.GetString(-1865339493))
					type = ValueConverters.ParseHorizontalPositionType(e.ReadTextOrEmpty());
				else if (name == ResourceStrings.GetString(-1865006748))
					value = ValueConverters.EmuToPoints(e.ReadInt64Value());
			}
		}

		return new GemBox.Document.HorizontalPosition(anchor, value, type);
	}

	/// <summary>
	/// Like ReadHorizontalPosition, but the single recognized child holds a percentage parsed by
	/// ValueConverters.ParsePercentage, and the type is always Absolute.
	/// </summary>
	static GemBox.Document.HorizontalPosition ReadHorizontalRelativePosition(ElementReader2 element)
	{
		GemBox.Document.HorizontalPositionAnchor anchor = ValueConverters.ParseHorizontalPositionAnchor(element[ResourceStrings.GetString(-1865006729)]);
		double value = 0;

		using (var children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				var e = children.Current;

				if (e.GetName() == ResourceStrings.GetString(-1865006764))
					value = ValueConverters.ParsePercentage(e.ReadTextOrEmpty());
			}
		}

		return new GemBox.Document.HorizontalPosition(anchor, value, GemBox.Document.HorizontalPositionType.Absolute);
	}

	/// <summary>
	/// Vertical counterpart of ReadHorizontalPosition, using the same child names for type and
	/// offset.
	/// </summary>
	static GemBox.Document.VerticalPosition ReadVerticalPosition(ElementReader2 element)
	{
		GemBox.Document.VerticalPositionAnchor anchor = ValueConverters.ParseVerticalPositionAnchor(element[ResourceStrings.GetString(-1865006729)]);
		double value = 0;
		GemBox.Document.VerticalPositionType type = GemBox.Document.VerticalPositionType.Absolute;

		using (var children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				var e = children.Current;
				string name = e.GetName();

				if (name == ResourceStrings.GetString(-1865339493))
					type = ValueConverters.ParseVerticalPositionType(e.ReadTextOrEmpty());
				else if (name == ResourceStrings.GetString(-1865006748))
					value = ValueConverters.EmuToPoints(e.ReadInt64Value());
			}
		}

		return new GemBox.Document.VerticalPosition(anchor, value, type);
	}

	/// <summary>
	/// Vertical counterpart of ReadHorizontalRelativePosition; the percentage child has its own
	/// name here.
	/// </summary>
	static GemBox.Document.VerticalPosition ReadVerticalRelativePosition(ElementReader2 element)
	{
		GemBox.Document.VerticalPositionAnchor anchor = ValueConverters.ParseVerticalPositionAnchor(element[ResourceStrings.GetString(-1865006729)]);
		double value = 0;

		using (var children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				var e = children.Current;

				if (e.GetName() == ResourceStrings.GetString(-1865006779))
					value = ValueConverters.ParsePercentage(e.ReadTextOrEmpty());
			}
		}

		return new GemBox.Document.VerticalPosition(anchor, value, GemBox.Document.VerticalPositionType.Absolute);
	}

	/// <summary>
	/// Both dimensions are read as int EMU values; 914400 by 914400 EMU, for example, is one inch
	/// square, or 72 by 72 points.
	/// </summary>
	static GemBox.Document.Size ReadExtent(ElementReader2 element)
	{
		return new GemBox.Document.Size((double) element.GetInt32Attribute(ResourceStrings.GetString(-1865292228)),
			(double) element.GetInt32Attribute(ResourceStrings.GetString(-1865286419)),
			GemBox.Document.LengthUnit.Emu);
	}

	/// <summary>
	/// The four int attributes go into the Padding constructor in the order read; the same reader
	/// also serves the effect extent child found inside wrap elements.
	/// </summary>
	static GemBox.Document.Padding ReadEffectExtent(ElementReader2 element)
	{
		return new GemBox.Document.Padding((double) element.GetInt32Attribute(ResourceStrings.GetString(-1865225443)),
			(double) element.GetInt32Attribute(ResourceStrings.GetString(-1865225611)),
			(double) element.GetInt32Attribute(ResourceStrings.GetString(-1865225269)),
			(double) element.GetInt32Attribute(ResourceStrings.GetString(-1865222661)),
			GemBox.Document.LengthUnit.Emu);
	}

	/// <summary>
	/// Reads one wrap element: the text-wrap side comes from an attribute, the four distances fall
	/// back to their current values when absent, and the children can replace the padding and
	/// supply an href captured as raw XML text.
	/// </summary>
	static void ReadWrap(ElementReader2 element, out GemBox.Document.WrapTextType wrapText, ref int distanceT, ref int distanceB,
		ref int distanceL, ref int distanceR, ref GemBox.Document.Padding padding, out string href)
	{
		wrapText = ValueConverters.ParseWrapTextType(element[ResourceStrings.GetString(-1865006667)]);

		distanceT = element.GetInt32Attribute(ResourceStrings.GetString(-1865006092), distanceT);
		distanceB = element.GetInt32Attribute(ResourceStrings.GetString(-1865006088), distanceB);
		distanceL = element.GetInt32Attribute(ResourceStrings.GetString(-1865006100), distanceL);
		distanceR = element.GetInt32Attribute(ResourceStrings.GetString(-1865006128), distanceR);

		// href is reset on every call, so a wrap element without the href child clears one found
		// by an earlier wrap element.
		href = null;
		using (var children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				var e = children.Current;
				string name = e.GetName();

				if (name == ResourceStrings.GetString(-1865006404))
					padding = ReadEffectExtent(e);
				else if (name == ResourceStrings.GetString(-1865006682))
					href = e.ReadAllText();
			}
		}
	}

	/// <summary>
	/// Builds metadata from three text attributes and a hidden flag; a hyperlink child is resolved
	/// into state.Link, and any other child is stored as raw XML under a prefixed key when
	/// context.IsFinalized() is true.
	/// </summary>
	GemBox.Document.Drawing.DrawingMetadata ReadMetadata(ElementReader2 element, ShapeState state)
	{
		var metadata = new GemBox.Document.Drawing.DrawingMetadata
		{
			Name = element[ResourceStrings.GetString(-1865257806)],
			Description = element[ResourceStrings.GetString(-1865006700)],
			Title = element[ResourceStrings.GetString(-1865214050)],
		};
		metadata.SetHidden(element.GetBooleanAttribute(ResourceStrings.GetString(-1865410171), false));

		using (var children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				var e = children.Current;

				if (e.GetName() == ResourceStrings.GetString(-1865006696))
					state.Link = ReadHyperlink(e);
				else if (context.IsFinalized())
					state.Properties[ResourceStrings.GetString(-1865006601) + e.GetName()] = e.ReadAllText();
			}
		}

		// Metadata that is still at its defaults is returned as null, so callers skip SetMetadata
		// for such drawings.
		return !metadata.IsDefault() ? metadata : null;
	}

	/// <summary>
	/// Looks up the relationship whose base name equals the element's id attribute; when none
	/// matches, the result is null and the drawing is not wrapped in a link.
	/// </summary>
	GemBox.Document.Hyperlink ReadHyperlink(ElementReader2 element)
	{
		var target = new HyperlinkTargetState();
		target.Id = element[ResourceStrings.GetString(-1865399963)];
		FontKey4 rel;

		if (!CollectionHelper.TryFindFirst<FontKey4>(context.GetBlocks(), new Func<FontKey4, bool>(target.MatchRelationship), out rel))
			return null;

		bool bookmark = false;
		string href;
		// A variant starting with '#' (and not vertical) is a bookmark: "#Intro" gives href
		// "Intro" with IsBookmarkLink set. Any other variant is resolved to a part name.
		if (!rel.IsVertical() && StringExtensions.StartsWithChar(rel.GetVariant(), '#'))
		{
			bookmark = true;
			href = rel.GetVariant().Substring(1);
		}
		else
		{
			href = DocumentPartLoader.ResolvePartName(rel);
		}

		// The hyperlink starts with no inlines; ConvertDrawing adds the drawing as its display
		// inline afterwards.
		return new GemBox.Document.Hyperlink(context.GetDocument(), href, System.Array.Empty<GemBox.Document.Inline>())
		{
			IsBookmarkLink = bookmark,
			ScreenTip = element[ResourceStrings.GetString(-1864992267)],
			TargetFrame = element[ResourceStrings.GetString(-1864992281)],
		};
	}

	/// <summary>
	/// Only the recognized child is read, and its attribute falls back to the current value, so a
	/// missing attribute keeps the earlier lockAspectRatio.
	/// </summary>
	static void ReadFrameLocks(ElementReader2 element, ref bool lockAspectRatio)
	{
		using (var children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				var e = children.Current;

				if (e.GetName() == ResourceStrings.GetString(-1865006617))
					lockAspectRatio = e.GetBooleanAttribute(ResourceStrings.GetString(-1865006625), lockAspectRatio);
			}
		}
	}

	/// <summary>
	/// Returns the result for the first graphic-data child and ignores any after it; null when
	/// there is none.
	/// </summary>
	GemBox.Document.Drawing.DrawingElement ReadGraphic(ElementReader2 element, ShapeState state)
	{
		using (var children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				var e = children.Current;

				if (e.GetName() == ResourceStrings.GetString(-1865006646))
					return ReadGraphicData(e, state);
			}
		}

		return null;
	}

	/// <summary>
	/// An attribute tested by ValueConverters.IsSpecialName chooses the path: when the test fails,
	/// only a preserved group child is accepted; when it passes, the first shape, picture, group,
	/// chart or canvas child is converted.
	/// </summary>
	GemBox.Document.Drawing.DrawingElement ReadGraphicData(ElementReader2 element, ShapeState state)
	{
		if (!ValueConverters.IsSpecialName(element[ResourceStrings.GetString(-1865409593)]))
		{
			using (var children = element.ReadNext().Items())
			{
				while (children.MoveNext())
				{
					var e = children.Current;

					if (e.GetName() == ResourceStrings.GetString(-1865007048))
						return ReadPreservedGroup(e, state);
				}
			}

			return null;
		}

		// The first child with a recognized name decides the result; children after it are not
		// read.
		using (var children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				var e = children.Current;
				string name = e.GetName();

				if (name == ResourceStrings.GetString(-1865006194))
					return ReadShape(e, state);
				if (name == ResourceStrings.GetString(-1865003045))
					return ReadPicture(e, state);
				if (name == ResourceStrings.GetString(-1865007061))
					return this.ConvertGroup(e, state);
				if (name == ResourceStrings.GetString(-1864977082))
					return ReadChart(e);
				if (name == ResourceStrings.GetString(-1865003465))
					return ReadCanvas(e);
			}
		}

		return null;
	}

	/// <summary>
	/// Builds a PreservedDrawingElement that keeps the raw XML and converted content of a
	/// referenced block. It yields null when context.IsFinalized() is false, when the name
	/// attribute is missing or empty, or when ContentConverter returns null.
	/// </summary>
	GemBox.Document.Drawing.DrawingElement ReadPreservedGroup(ElementReader2 element, ShapeState state)
	{
		var containerContext = new HyperlinkLookup();

		if (!context.IsFinalized())
			return null;

		containerContext.Name = element[ResourceStrings.GetString(-1865007087)];

		if (string.IsNullOrEmpty(containerContext.Name))
			return null;

		// No preserved group is created when no block matches the name.
		FontKey4 binding;
		if (!CollectionHelper.TryFindFirst<FontKey4>(context.GetBlocks(), new Func<FontKey4, bool>(containerContext.MatchRelationshipTarget), out binding))
			return null;

		// The matched block is converted with the document's style catalog; only a non-null result
		// produces an element.
		var relationship = ContentConverter.Convert(context.GetStyleCatalog(), binding);

		if (relationship != null)
		{
			var drawingElement = new GemBox.Document.Drawing.PreservedDrawingElement(context.GetDocument());
			drawingElement.SetDrawingData(relationship);
			drawingElement.SetPreservedData(element.ReadAllText());

			return drawingElement;
		}

		return null;
	}

	/// <summary>
	/// Public entry for converting a group on its own, with a fresh ShapeState instead of one
	/// shared with an enclosing drawing.
	/// </summary>
	public static GemBox.Document.Drawing.Group ConvertGroup(ElementReader2 element, IDocumentPackage package)
		=> new DrawingConverter(package).ConvertGroup(element, new ShapeState());

	/// <summary>
	/// Converts a shape element into a Shape or, when text content is present, a TextBox.
	/// Properties and effects are written into the caller's state, which is also where the
	/// resulting shape is styled from.
	/// </summary>
	GemBox.Document.Drawing.Shape ReadShape(ElementReader2 element, ShapeState state)
	{
		var shapeContext = new ShapeBuildState();
		shapeContext.Shape = state;
		shapeContext.Converter = this;
		// The connector flag depends only on the element's own name; the same name is also routed
		// here by ChildElementState.
		shapeContext.Shape.IsConnector = element.GetName() == ResourceStrings.GetString(-1865006201);

		string name;
		GemBox.Document.TextBox shapeContent = null;
		string href = null;

		using (var children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				var e = children.Current;
				name = e.GetName();

				if (name == ResourceStrings.GetString(-1865007080))
				{
					ReadShapeProperties(e, shapeContext.Shape);
				}
				else if (name == ResourceStrings.GetString(-1865410237))
				{
					ReadImageEffects(e, shapeContext.Shape);
				}
				else if (name == ResourceStrings.GetString(-1865007091))
				{
					shapeContent = ReadTextBoxContent(e);
				}
				else if (name == ResourceStrings.GetString(-1865006990))
				{
					// This child makes the whole shape yield null at once; anything already
					// written into the state stays there.
					return null;
				}
				else if (name == ResourceStrings.GetString(-1865006254))
				{
					// The raw XML is kept in href and parsed again so that ApplyTextBoxFormat
					// stores a TextBoxFormat in the state; the callback delegate is created once
					// and reused.
					href = e.ReadAllText();
					if (shapeContext.ApplyCallback == null)
						shapeContext.ApplyCallback = shapeContext.ApplyTextBoxFormat;
					ElementReader2.ReadWith(href, shapeContext.ApplyCallback);
				}
				else if (name == ResourceStrings.GetString(-1865007007))
				{
					// The TextBox is created only when needed, and one created by an earlier child
					// is reused, so content and transform end up on the same object.
					shapeContent = shapeContent ?? new GemBox.Document.TextBox(context.GetDocument());
					ReadTextBox(e, shapeContext.Shape, shapeContent, out href);
				}
				else if (name == ResourceStrings.GetString(-1865007020))
				{
					shapeContent = shapeContent ?? new GemBox.Document.TextBox(context.GetDocument());
					ReadTextBoxTransform(e, shapeContent);
				}
			}
		}

		// With text content the parsed format is applied to the TextBox; otherwise the captured
		// raw XML, if any, is kept as a preserved property of the state.
		if (shapeContent != null)
			shapeContent.SetFormat(shapeContext.Shape.TextBoxFormat);
		else if (href != null)
			shapeContext.Shape.Properties[ResourceStrings.GetString(-1865006254)] = href;

		// Custom geometry is kept only when context.IsFinalized() is true; otherwise the shape
		// yields null.
		if (shapeContext.Shape.ShapeType.GetValueOrDefault() == GemBox.Document.Drawing.ShapeType.Custom && !context.IsFinalized())
		{
			return null;
		}

		// A TextBox is itself a Shape, so the same styling step serves both cases.
		GemBox.Document.Drawing.Shape outShape = shapeContent ?? new GemBox.Document.Drawing.Shape(context.GetDocument());
		ApplyShapeState(outShape, shapeContext.Shape);

		return outShape;
	}

	/// <summary>
	/// Parses the text box XML twice: the first pass fills the TextBox content, the second looks
	/// for the body-properties child, stores its format in the state and returns its raw XML as
	/// href, or an empty string when none is found.
	/// </summary>
	void ReadTextBox(ElementReader2 element, ShapeState state, GemBox.Document.TextBox textBox, out string href)
	{
		var shapeContext = new TextBoxState();
		shapeContext.Converter = this;
		shapeContext.TextBox = textBox;
		shapeContext.Shape = state;
		shapeContext.Href = string.Empty;
		var txbxContent = element.ReadAllText();

		ElementReader2.ReadWith(txbxContent, new Action<ElementReader2>(shapeContext.ApplyTextBoxContent));
		ElementReader2.ReadWith(txbxContent, new Action<ElementReader2>(shapeContext.ReadTextBoxLink));

		href = shapeContext.Href;
	}

	/// <summary>
	/// ReadTransform's rectangle, already in points, becomes the TextBox's inner floating layout
	/// anchored at the top left corner; its first two slots are the offsets and its last two the
	/// size.
	/// </summary>
	void ReadTextBoxTransform(ElementReader2 element, GemBox.Document.TextBox textBox)
	{
		PageMargins2 size, childSize;
		GemBox.Document.Drawing.Transform transform = ReadTransform(element, out size, out childSize);

		textBox.InnerLayout = new GemBox.Document.FloatingLayout(
			new GemBox.Document.HorizontalPosition(size.GetTop(), GemBox.Document.LengthUnit.Point, GemBox.Document.HorizontalPositionAnchor.TopLeftCorner),
			new GemBox.Document.VerticalPosition(size.GetRight(), GemBox.Document.LengthUnit.Point, GemBox.Document.VerticalPositionAnchor.TopLeftCorner),
			new GemBox.Document.Size(size.GetBottom(), size.GetLeft(), GemBox.Document.LengthUnit.Point));
		textBox.InnerLayout.Transform = transform;
	}

	/// <summary>
	/// Builds a Picture from the picture brush child; blip fill details go into a PictureContext,
	/// and shape properties go into the shared state. A missing or unreadable brush yields null.
	/// </summary>
	GemBox.Document.Picture ReadPicture(ElementReader2 element, ShapeState state)
	{
		GemBox.Document.Picture picture = null;
		var shapeContext = new PictureContext();

		using (var children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				var e = children.Current;
				string name = e.GetName();

				if (name == ResourceStrings.GetString(-1865007033))
				{
					ReadBlipFill(e, shapeContext);
				}
				else if (name == ResourceStrings.GetString(-1865007031))
				{
					var brush = ReadPictureBrush(e, shapeContext);
					// A brush that cannot be read discards the picture at once, even if other
					// children follow.
					if (brush == null)
						return null;
					picture = new GemBox.Document.Picture(context.GetDocument(), brush, false);
				}
				else if (name == ResourceStrings.GetString(-1865007080))
				{
					ReadShapeProperties(e, state);
				}
			}
		}

		// ApplyShapeState returns at once for a null shape, so a picture without a brush child
		// passes through here as null.
		ApplyShapeState(picture, state);

		// The PictureContext with the blip data is attached only when context.IsFinalized() is
		// true.
		if (picture != null && context.IsFinalized())
			picture.ExtraContext = shapeContext;

		return picture;
	}

	/// <summary>
	/// Only the blip child of a blip fill is read; each one is passed to ReadBlip.
	/// </summary>
	void ReadBlipFill(ElementReader2 element, PictureContext pictureContext)
	{
		using (var children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				var e = children.Current;

				if (e.GetName() == ResourceStrings.GetString(-1865006918))
					ReadBlip(e, pictureContext);
			}
		}
	}

	/// <summary>
	/// Each recognized child is parsed into a PropertyBag and stored under one fixed list key, so a
	/// later child replaces an earlier one.
	/// </summary>
	void ReadBlip(ElementReader2 element, PictureContext pictureContext)
	{
		using (var children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				var e = children.Current;

				if (e.GetName() == ResourceStrings.GetString(-1865006933))
				{
					PropertyBag keyword = context.ReadPropertyBag(e.ReadAllText());
					pictureContext.GetProperties().GetLists()[ResourceStrings.GetString(-1865006946)] = keyword;
				}
			}
		}
	}

	/// <summary>
	/// Fills the state from shape properties: the transform and position rectangle, preset or
	/// custom geometry, any of six fill kinds, and the line. Every other child is stored as raw XML
	/// under a prefixed key, whatever context.IsFinalized() returns.
	/// </summary>
	void ReadShapeProperties(ElementReader2 element, ShapeState state)
	{
		string name;

		using (var children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				var e = children.Current;
				name = e.GetName();

				if (name == ResourceStrings.GetString(-1865006968))
				{
					PageMargins2 position, childPosition;
					state.Transform = ReadTransform(e, out position, out childPosition);
					state.PositionRectangle = position;
				}
				else if (name == ResourceStrings.GetString(-1865006851))
				{
					ReadPresetGeometry(e, state);
				}
				else if (name == ResourceStrings.GetString(-1865006881))
				{
					ReadCustomGeometry(e, state);
				}
				else if (name == ResourceStrings.GetString(-1865006866) ||
					name == ResourceStrings.GetString(-1865006912) ||
					name == ResourceStrings.GetString(-1865007031) ||
					name == ResourceStrings.GetString(-1865005263) ||
					name == ResourceStrings.GetString(-1865005276) ||
					name == ResourceStrings.GetString(-1865005292))
				{
					state.Fill = ReadFill(e);
				}
				else if (name == ResourceStrings.GetString(-1865321555))
				{
					state.Line = this.ReadLine(e);
				}
				else
				{
					state.Properties[ResourceStrings.GetString(-1865005306) + e.GetName()] = e.ReadAllText();
				}
			}
		}
	}

	/// <summary>
	/// Same as ReadShapeProperties except that the transform's child rectangle is also kept, as
	/// ExtraRectangle, for the group's child extent.
	/// </summary>
	void ReadGroupShapeProperties(ElementReader2 element, ShapeState state)
	{
		string name;

		using (var children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				var e = children.Current;
				name = e.GetName();

				if (name == ResourceStrings.GetString(-1865006968))
				{
					PageMargins2 position, childPosition;
					state.Transform = ReadTransform(e, out position, out childPosition);
					state.PositionRectangle = position;
					state.ExtraRectangle = childPosition;
				}
				else if (name == ResourceStrings.GetString(-1865006851))
				{
					ReadPresetGeometry(e, state);
				}
				else if (name == ResourceStrings.GetString(-1865006881))
				{
					ReadCustomGeometry(e, state);
				}
				else if (name == ResourceStrings.GetString(-1865006866) ||
					name == ResourceStrings.GetString(-1865006912) ||
					name == ResourceStrings.GetString(-1865007031) ||
					name == ResourceStrings.GetString(-1865005263) ||
					name == ResourceStrings.GetString(-1865005276) ||
					name == ResourceStrings.GetString(-1865005292))
				{
					state.Fill = ReadFill(e);
				}
				else if (name == ResourceStrings.GetString(-1865321555))
				{
					state.Line = this.ReadLine(e);
				}
				else
				{
					state.Properties[ResourceStrings.GetString(-1865005306) + e.GetName()] = e.ReadAllText();
				}
			}
		}
	}

	/// <summary>
	/// The id attribute defaults to -1; only an id of 0 or more is copied onto a converted TextBox.
	/// </summary>
	GemBox.Document.TextBox ReadTextBoxContent(ElementReader2 element)
	{
		int docPrId = element.GetInt32Attribute(ResourceStrings.GetString(-1865399963), -1);

		var result = context.ToTextBox(element, null);

		if (docPrId >= 0 && result != null)
			result.SetId(docPrId);

		return result;
	}

	/// <summary>
	/// Builds a TextBoxFormat from body attributes and children: wrapping, internal margins, text
	/// direction, vertical alignment, anchor centering and autofit mode. Other attributes and
	/// children go into a miscellaneous dictionary that is kept only when context.IsFinalized() is
	/// true.
	/// </summary>
	GemBox.Document.Drawing.TextBoxFormat ReadBodyProperties(ElementReader2 element)
	{
		string name;
		GemBox.Document.Drawing.TextBoxFormat textBoxFormat;
		QueryParameters miscDict;

		// Wrapping is on when the attribute is missing or empty or equals one specific value, and
		// off for any other value.
		string wrap = element[ResourceStrings.GetString(-1865404590)];
		// Margins default to 91440 and 45720 EMU, which is 7.2 and 3.6 points, and are passed to
		// Padding in the order the four attributes are read.
		textBoxFormat = new GemBox.Document.Drawing.TextBoxFormat
		{
			WrapText = string.IsNullOrEmpty(wrap) || wrap == ResourceStrings.GetString(-1865410691),

			InternalMargin = new GemBox.Document.Padding(
				(double) element.GetInt32Attribute(ResourceStrings.GetString(-1865005302), 91440),
				(double) element.GetInt32Attribute(ResourceStrings.GetString(-1865005185), 45720),
				(double) element.GetInt32Attribute(ResourceStrings.GetString(-1865005212), 91440),
				(double) element.GetInt32Attribute(ResourceStrings.GetString(-1865005207), 45720),
				GemBox.Document.LengthUnit.Emu),
			TextDirection = ValueConverters.ParseTextDirection(element[ResourceStrings.GetString(-1865260012)]),
			VerticalAlignment = ValueConverters.ParseVerticalAlignment(element[ResourceStrings.GetString(-1864992382)]),
		};
		textBoxFormat.SetAnchorCenter(element.GetBooleanAttribute(ResourceStrings.GetString(-1865005218), false));

		// Attributes already mapped above are skipped below; every other attribute is stored under
		// a prefixed key so that it is not mistaken for a child element entry.
		miscDict = CreateMiscDictionary();

		using (var attributes = element.GetAttributes().GetEnumerator())
		{
			while (attributes.MoveNext())
			{
				var a = attributes.Current;
				name = a.Key;

				if (name == ResourceStrings.GetString(-1865404590) ||
					name == ResourceStrings.GetString(-1865005302) ||
					name == ResourceStrings.GetString(-1865005185) ||
					name == ResourceStrings.GetString(-1865005212) ||
					name == ResourceStrings.GetString(-1865005207) ||
					name == ResourceStrings.GetString(-1865260012) ||
					name == ResourceStrings.GetString(-1864992382) ||
					name == ResourceStrings.GetString(-1865005218))
					continue;

				miscDict[ResourceStrings.GetString(-1865005248) + a.Key] = a.Value;
			}
		}

		using (var children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				var e = children.Current;
				name = e.GetName();

				// Three children set the autofit mode; only the shrink variant carries attributes,
				// read by ReadAutoFit.
				if (name == ResourceStrings.GetString(-1865005121))
				{
					textBoxFormat.AutoFit = GemBox.Document.TextAutoFit.None;
				}
				else if (name == ResourceStrings.GetString(-1865005137))
				{
					textBoxFormat.AutoFit = GemBox.Document.TextAutoFit.ShrinkTextOnOverflow;
					ReadAutoFit(e, textBoxFormat);
				}
				else if (name == ResourceStrings.GetString(-1865005155))
				{
					textBoxFormat.AutoFit = GemBox.Document.TextAutoFit.ResizeShapeToFitText;
				}
				else
				{
					// Unrecognized children are stored unprefixed under their name with their raw
					// XML, so a second child with the same name replaces the first.
					miscDict[e.GetName()] = e.ReadAllText();
				}
			}
		}

		if (context.IsFinalized())
			textBoxFormat.SetPreservedData(miscDict);

		return textBoxFormat;
	}

	/// <summary>
	/// Two attributes are parsed as percentages into the font scale and the line spacing reduction;
	/// others are ignored.
	/// </summary>
	static void ReadAutoFit(ElementReader2 element, GemBox.Document.Drawing.TextBoxFormat textBoxFormat)
	{
		using (var attributes = element.GetAttributes().GetEnumerator())
		{
			while (attributes.MoveNext())
			{
				var a = attributes.Current;

				if (a.Key == ResourceStrings.GetString(-1865005171))
					textBoxFormat.SetFontScale(ValueConverters.ParsePercentage(a.Value));
				else if (a.Key == ResourceStrings.GetString(-1865005059))
					textBoxFormat.SetLineSpacingReduction(ValueConverters.ParsePercentage(a.Value));
			}
		}
	}

	/// <summary>
	/// Tries the first relationship id and then the second, returning the first non-null content;
	/// empty or missing ids are skipped, and null comes back when both fail.
	/// </summary>
	GemBox.Document.Content LoadContentPart(string rid, string otherRid)
	{
		if (!string.IsNullOrEmpty(rid))
		{
			GemBox.Document.Content content = context.LoadContent(rid);
			if (content != null)
				return content;
		}

		if (!string.IsNullOrEmpty(otherRid))
		{
			GemBox.Document.Content content = context.LoadContent(otherRid);
			if (content != null)
				return content;
		}

		return null;
	}

	/// <summary>
	/// Sorts extension children into a poster/link pair, an online video, or custom raw XML; the
	/// outputs stay null when nothing matches, and the custom list is handed to the context only
	/// when it is not empty.
	/// </summary>
	static void ReadMediaExtensions(ElementReader2 element, PictureContext exportContext, out string poster, out string link, out GemBox.Document.Drawing.OnlineVideo onlineVideo)
	{
		var customAttributes = new List<string>();
		poster = null;
		link = null;
		onlineVideo = null;
		string name, marker, value;

		using (var children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				var e = children.Current;
				name = e.GetName();
				// The marker attribute is read only for the one child name that can hold a video;
				// for other names it stays null.
				marker = name == ResourceStrings.GetString(-1865412100) ? e[ResourceStrings.GetString(-1865409593)] : null;
				value = e.ReadAllText();

				string posterValue, linkValue;
				GemBox.Document.Drawing.OnlineVideo video;

				// A poster link is tried first; the online video is tried only when that fails and
				// the marker matches. A child that fits neither is kept as custom XML.
				if (name == ResourceStrings.GetString(-1865412100) && TryReadPosterLink(value, out posterValue, out linkValue))
				{
					poster = posterValue;
					link = linkValue;
				}
				else if (name == ResourceStrings.GetString(-1865412100) && marker == ResourceStrings.GetString(-1865005619) &&
					TryReadOnlineVideo(value, out video))
				{
					onlineVideo = video;
				}
				else
				{
					customAttributes.Add(value);
				}
			}
		}

		if (customAttributes.Count > 0)
			exportContext.AddCustomElements(customAttributes);
	}

	/// <summary>
	/// Parses the XML and reports the poster and link of the first matching child; both outputs are
	/// null and the result is false when there is none.
	/// </summary>
	static bool TryReadPosterLink(string xml, out string poster, out string link)
	{
		var videoState = new OnlineVideoState();
		videoState.Found = false;
		videoState.Poster = null;
		videoState.Link = null;

		ElementReader2.ReadWith(xml, new Action<ElementReader2>(videoState.ReadVideoNode));

		poster = videoState.Poster;
		link = videoState.Link;
		return videoState.Found;
	}

	/// <summary>
	/// Success is defined only by whether the parser set a video; the XML itself is not checked
	/// further.
	/// </summary>
	static bool TryReadOnlineVideo(string xml, out GemBox.Document.Drawing.OnlineVideo onlineVideo)
	{
		var holder = new OnlineVideoHolder();
		holder.Video = null;

		ElementReader2.ReadWith(xml, new Action<ElementReader2>(holder.ReadVideo));

		onlineVideo = holder.Video;
		return onlineVideo != null;
	}

	/// <summary>
	/// Reads rotation and flips into a Transform and collects offset and size children, converted
	/// from EMU to points, into PageMargins2 rectangles. A child rectangle is created only when a
	/// child offset or size appears.
	/// </summary>
	static GemBox.Document.Drawing.Transform ReadTransform(ElementReader2 element, out PageMargins2 position, out PageMargins2 childPosition)
	{
		position = new PageMargins2();
		childPosition = null;

		// Rotation is divided as a double, so 5,400,000 becomes 90.0 degrees and 2,700,000 becomes
		// 45.0.
		var transform = new GemBox.Document.Drawing.Transform
		{
			Rotation = element.GetInt32Attribute(ResourceStrings.GetString(-1865006064), 0) / 60000d, // 60,000ths of a degree
			FlipHorizontal = element.GetBooleanAttribute(ResourceStrings.GetString(-1865006074), false),
			FlipVertical = element.GetBooleanAttribute(ResourceStrings.GetString(-1865006070), false),
		};

		string name;

		using (var children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				var e = children.Current;
				name = e.GetName();

				// The rectangle's Top and Right slots hold the horizontal and vertical offsets,
				// and Bottom and Left hold the two size values, as ReadTextBoxTransform and
				// ChildElementState read them back; 12700 EMU becomes 1 point.
				if (name == ResourceStrings.GetString(-1865167978))
				{
					position.SetTop(GemBox.Document.LengthUnitConverter.Convert(e.GetInt32Attribute(ResourceStrings.GetString(-1865225479)), GemBox.Document.LengthUnit.Emu, GemBox.Document.LengthUnit.Point));
					position.SetRight(GemBox.Document.LengthUnitConverter.Convert(e.GetInt32Attribute(ResourceStrings.GetString(-1865225530)), GemBox.Document.LengthUnit.Emu, GemBox.Document.LengthUnit.Point));
				}
				else if (name == ResourceStrings.GetString(-1865412100))
				{
					position.SetBottom(GemBox.Document.LengthUnitConverter.Convert(e.GetInt32Attribute(ResourceStrings.GetString(-1865292228)), GemBox.Document.LengthUnit.Emu, GemBox.Document.LengthUnit.Point));
					position.SetLeft(GemBox.Document.LengthUnitConverter.Convert(e.GetInt32Attribute(ResourceStrings.GetString(-1865286419)), GemBox.Document.LengthUnit.Emu, GemBox.Document.LengthUnit.Point));
				}
				else if (name == ResourceStrings.GetString(-1865005954))
				{
					if (childPosition == null)
						childPosition = new PageMargins2();
					childPosition.SetTop(GemBox.Document.LengthUnitConverter.Convert(e.GetInt32Attribute(ResourceStrings.GetString(-1865225479)), GemBox.Document.LengthUnit.Emu, GemBox.Document.LengthUnit.Point));
					childPosition.SetRight(GemBox.Document.LengthUnitConverter.Convert(e.GetInt32Attribute(ResourceStrings.GetString(-1865225530)), GemBox.Document.LengthUnit.Emu, GemBox.Document.LengthUnit.Point));
				}
				else if (name == ResourceStrings.GetString(-1865005982))
				{
					if (childPosition == null)
						childPosition = new PageMargins2();
					childPosition.SetBottom(GemBox.Document.LengthUnitConverter.Convert(e.GetInt32Attribute(ResourceStrings.GetString(-1865292228)), GemBox.Document.LengthUnit.Emu, GemBox.Document.LengthUnit.Point));
					childPosition.SetLeft(GemBox.Document.LengthUnitConverter.Convert(e.GetInt32Attribute(ResourceStrings.GetString(-1865286419)), GemBox.Document.LengthUnit.Emu, GemBox.Document.LengthUnit.Point));
				}
			}
		}

		// A child size with either dimension at zero takes both dimensions from the main
		// rectangle; for example a child size of 0 by 50 becomes the main size, while the child
		// offsets are kept.
		if (childPosition != null)
		{
			if (childPosition.GetBottom() == 0 || childPosition.GetLeft() == 0)
			{
				childPosition.SetBottom(position.GetBottom());
				childPosition.SetLeft(position.GetLeft());
			}
		}

		return transform;
	}

	/// <summary>
	/// The preset name sets the shape type; an adjustment child replaces any earlier adjustment
	/// values.
	/// </summary>
	static void ReadPresetGeometry(ElementReader2 element, ShapeState state)
	{
		var prst = element[ResourceStrings.GetString(-1865005994)];
		state.ShapeType = ValueConverters.ParseShapeType(prst);

		using (var children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				var e = children.Current;

				if (e.GetName() == ResourceStrings.GetString(-1865005989))
					state.ShapeAdjustments = ValueConverters.ReadCustomProperties(e);
			}
		}
	}

	/// <summary>
	/// Setting ShapeType.Custom is what later makes ReadShape return null when
	/// context.IsFinalized() is false.
	/// </summary>
	static void ReadCustomGeometry(ElementReader2 element, ShapeState state)
	{
		state.ShapeType = GemBox.Document.Drawing.ShapeType.Custom;
		state.CustomGeometryData = GeometryParser.Parse(element.GetNamespaces());
	}

	/// <summary>
	/// Converts one fill element. Empty and group fills map straight to a BrushKind; solid,
	/// picture, pattern and gradient fills are parsed again from their raw XML through
	/// BrushResolveState. When parsing fails, or the fill is of another kind, the raw XML is kept
	/// in a PreservedBrush if context.IsFinalized() is true; otherwise the result is null.
	/// </summary>
	GemBox.Document.Drawing.Brush ReadFill(ElementReader2 element)
	{
		var elementContext = new BrushResolveState();
		elementContext.Converter = this;

		string name = element.GetName();

		if (name == ResourceStrings.GetString(-1865005263))
			return new GemBox.Document.Drawing.Brush(BrushKind.Empty);

		if (name == ResourceStrings.GetString(-1865005292))
			return new GemBox.Document.Drawing.Brush(BrushKind.Group);

		if (name == ResourceStrings.GetString(-1865005276))
		{
			var effect = element.ReadAllText();

			// The result field is cleared before parsing so that the null check below reflects
			// only this parse.
			elementContext.SolidFill = null;
			ElementReader2.ReadWith(effect, new Action<ElementReader2>(elementContext.ResolveSolidBrush));

			if (elementContext.SolidFill == null)
			{
				if (!context.IsFinalized())
					return null;

				var miscBrush = new PreservedBrush();
				// The raw XML is stored under the string.Empty key of a new miscellaneous
				// dictionary.
				miscBrush.SetBrushData(CreateMiscDictionary(effect));

				return miscBrush;
			}
			else
			{
				return elementContext.SolidFill;
			}
		}

		if (name == ResourceStrings.GetString(-1865007031))
		{
			var imageContent = element.ReadAllText();

			elementContext.PictureFill = null;
			ElementReader2.ReadWith(imageContent, new Action<ElementReader2>(elementContext.ResolvePictureBrush));

			if (elementContext.PictureFill == null)
			{
				if (!context.IsFinalized())
					return null;

				var miscBrush = new PreservedBrush();
				miscBrush.SetBrushData(CreateMiscDictionary(imageContent));

				return miscBrush;
			}
			else
			{
				return elementContext.PictureFill;
			}
		}

		if (name == ResourceStrings.GetString(-1865006866))
		{
			var fillContent = element.ReadAllText();

			elementContext.PatternFill = null;
			ElementReader2.ReadWith(fillContent, new Action<ElementReader2>(elementContext.ResolvePatternBrush));

			if (elementContext.PatternFill == null)
			{
				if (!context.IsFinalized())
					return null;

				var miscBrush = new PreservedBrush();
				miscBrush.SetBrushData(CreateMiscDictionary(fillContent));

				return miscBrush;
			}
			else
			{
				return elementContext.PatternFill;
			}
		}

		if (name == ResourceStrings.GetString(-1865006912))
		{
			var brushText = element.ReadAllText();

			elementContext.GradientFill = null;
			ElementReader2.ReadWith(brushText, new Action<ElementReader2>(elementContext.ResolveGradientBrush));

			if (elementContext.GradientFill == null)
			{
				if (!context.IsFinalized())
					return null;

				var miscBrush = new PreservedBrush();
				miscBrush.SetBrushData(CreateMiscDictionary(brushText));

				return miscBrush;
			}
			else
			{
				return elementContext.GradientFill;
			}
		}

		// Any other fill name ends up here and is kept only as preserved raw XML.
		if (context.IsFinalized())
		{
			string value = element.ReadAllText();

			var miscBrush = new PreservedBrush();
			miscBrush.SetBrushData(CreateMiscDictionary(value));

			return miscBrush;
		}

		return null;
	}

	/// <summary>
	/// Only the first child is examined; if ParseBrush returns null for it, later children are not
	/// tried.
	/// </summary>
	public static GemBox.Document.Drawing.Brush ReadFirstBrush(ElementReader2 element, IDictionary<string, GemBox.Document.Color> themesColors)
	{
		using (var children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				return ParseBrush(children.Current, themesColors);
			}
		}

		return null;
	}

	/// <summary>
	/// Static counterpart of ReadFill that resolves colors from the given theme dictionary; picture
	/// fills and unknown names give null, and nothing is preserved.
	/// </summary>
	public static GemBox.Document.Drawing.Brush ParseBrush(ElementReader2 element, IDictionary<string, GemBox.Document.Color> themesColors)
	{
		string name = element.GetName();

		if (name == ResourceStrings.GetString(-1865005263))
			return new GemBox.Document.Drawing.Brush(BrushKind.Empty);
		if (name == ResourceStrings.GetString(-1865005292))
			return new GemBox.Document.Drawing.Brush(BrushKind.Group);
		if (name == ResourceStrings.GetString(-1865005276))
			return ParseSolidBrush(element, themesColors);
		if (name == ResourceStrings.GetString(-1865006866))
			return ParsePatternBrush(element, themesColors);
		if (name == ResourceStrings.GetString(-1865006912))
			return ParseGradientBrush(element, themesColors);

		return null;
	}

	/// <summary>
	/// Uses the first child that yields a color; null when no child does.
	/// </summary>
	static GemBox.Document.Drawing.SolidColorBrush ParseSolidBrush(ElementReader2 element, IDictionary<string, GemBox.Document.Color> themesColors)
	{
		GemBox.Document.Color? color = null;

		using (var children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				color = HtmlStyleConverter.ReadColorValue(children.Current, themesColors);
				if (color.HasValue)
					break;
			}
		}

		if (color == null)
			return null;

		return new GemBox.Document.Drawing.SolidColorBrush { Color = color.Value };
	}

	/// <summary>
	/// The pattern type comes from an attribute through EnumParser; the foreground and background
	/// come from two children, with a later child of the same name replacing the earlier one.
	/// </summary>
	static GemBox.Document.Drawing.PatternBrush ParsePatternBrush(ElementReader2 element, IDictionary<string, GemBox.Document.Color> themesColors)
	{
		ElementReader2 node;
		string name;
		GemBox.Document.Color? foregroundColor = null;
		GemBox.Document.Color? backgroundColor = null;
		var prstVal = (GemBox.Document.Drawing.PatternBrushType) EnumParser.ParsePattern(element[ResourceStrings.GetString(-1865005994)]);

		using (var children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				node = children.Current;
				name = node.GetName();

				if (name == ResourceStrings.GetString(-1865006001))
					foregroundColor = ReadColor(node, themesColors);
				else if (name == ResourceStrings.GetString(-1865005901))
					backgroundColor = ReadColor(node, themesColors);
			}
		}

		// A missing foreground becomes Color.Empty, a missing background Color.DefaultBackground.
		return new GemBox.Document.Drawing.PatternBrush(prstVal,
			foregroundColor ?? GemBox.Document.Color.Empty,
			backgroundColor ?? GemBox.Document.Color.DefaultBackground);
	}

	/// <summary>
	/// Four attributes are parsed as percentages into a RelativeRectangle; missing ones stay 0 and
	/// unknown ones are ignored.
	/// </summary>
	static GemBox.Document.RelativeRectangle ReadFillRectangle(ElementReader2 element)
	{
		string name;
		double left = 0, top = 0, right = 0, bottom = 0;

		using (var attributes = element.GetAttributes().GetEnumerator())
		{
			while (attributes.MoveNext())
			{
				var a = attributes.Current;
				name = a.Key;

				if (name == ResourceStrings.GetString(-1865225443))
					left = ValueConverters.ParsePercentage(a.Value);
				else if (name == ResourceStrings.GetString(-1865225611))
					top = ValueConverters.ParsePercentage(a.Value);
				else if (name == ResourceStrings.GetString(-1865225269))
					right = ValueConverters.ParsePercentage(a.Value);
				else if (name == ResourceStrings.GetString(-1865222661))
					bottom = ValueConverters.ParsePercentage(a.Value);
			}
		}

		return new GemBox.Document.RelativeRectangle(left, top, right, bottom);
	}

	/// <summary>
	/// Instance form: fills are read through ReadFill, and unrecognized markup is preserved when
	/// context.IsFinalized() is true.
	/// </summary>
	PenBundle ReadLine(ElementReader2 element)
		=> ReadLine(element, ReadFill, context.IsFinalized());

	/// <summary>
	/// Static form for callers outside a conversion: fills use the given theme colors through
	/// BrushLookupState, nothing is preserved, and only the pen is returned, not the line-end caps.
	/// </summary>
	public static GemBox.Document.Drawing.Pen ReadPen(ElementReader2 element, IDictionary<string, GemBox.Document.Color> themesColors)
	{
		var lookup = new BrushLookupState();
		lookup.ThemeColors = themesColors;
		return ReadLine(element, lookup.ParseBrushWithColors, false).GetPen();
	}

	/// <summary>
	/// Builds a PenBundle: attributes give width and compound type, children give fill, dash, join,
	/// miter limit and the two line-end caps. Other attributes are stored with a prefix and other
	/// children by name; they are kept on the pen only when keyWordRead is true.
	/// </summary>
	static PenBundle ReadLine(ElementReader2 element, Func<ElementReader2, GemBox.Document.Drawing.Brush> getBrush, bool keyWordRead)
	{
		var wp = new PenBundle();
		wp.SetPen(new GemBox.Document.Drawing.Pen());
		string name;

		var customAttributes = CreateMiscDictionary();
		using (var attributes = element.GetAttributes().GetEnumerator())
		{
			while (attributes.MoveNext())
			{
				var a = attributes.Current;
				name = a.Key;

				// Either of two attribute names sets the width; a value that does not parse as int
				// is skipped and the previous width stays.
				if (name == ResourceStrings.GetString(-1865225572) || name == ResourceStrings.GetString(-1865005852))
				{
					int intValue;
					if (!NumberParser2.TryParse<int>(a.Value, out intValue))
						continue;

					wp.GetPen().Width = ValueConverters.EmuToPoints(intValue);
				}
				else if (name == ResourceStrings.GetString(-1865005848) || name == ResourceStrings.GetString(-1865005859))
				{
					wp.GetPen().CompoundType = ValueConverters.ParsePenCompoundType(a.Value);
				}
				else
				{
					customAttributes[ResourceStrings.GetString(-1865005248) + a.Key] = a.Value;
				}
			}
		}

		using (var children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				var e = children.Current;
				name = e.GetName();

				if (name == ResourceStrings.GetString(-1865005263) ||
					name == ResourceStrings.GetString(-1865005276) ||
					name == ResourceStrings.GetString(-1865006866) ||
					name == ResourceStrings.GetString(-1865006912))
				{
					// A fill the callback cannot resolve is skipped, so an earlier fill stays on
					// the pen.
					var opacity = getBrush(e);
					if (opacity == null)
						continue;

					wp.GetPen().Fill = opacity;
				}
				else if (name == ResourceStrings.GetString(-1865005874))
				{
					wp.GetPen().DashType = ReadDashType(e);
				}
				else if (name == ResourceStrings.GetString(-1865008321))
				{
					wp.GetPen().JoinType = GemBox.Document.Drawing.PenJoinType.Round;
				}
				else if (name == ResourceStrings.GetString(-1865008349))
				{
					wp.GetPen().JoinType = GemBox.Document.Drawing.PenJoinType.Bevel;
				}
				else if (name == ResourceStrings.GetString(-1864986302))
				{
					// With the limit attribute present, only the miter limit is set and JoinType
					// is left alone; without it, JoinType becomes Miter.
					var miterLimit = e[ResourceStrings.GetString(-1865008373)];
					if (miterLimit != null)
						wp.GetPen().SetMiterLimit(ValueConverters.ParsePercentage(miterLimit));
					else
						wp.GetPen().JoinType = GemBox.Document.Drawing.PenJoinType.Miter;
				}
				else if (name == ResourceStrings.GetString(-1865008361))
				{
					// The two line-end caps are stored as outline and shadow; ApplyShapeState
					// passes them on as head end and tail end.
					wp.SetOutline(ReadLineEnd(e));
				}
				else if (name == ResourceStrings.GetString(-1865008359))
				{
					wp.SetShadow(ReadLineEnd(e));
				}
				else
				{
					// Unrecognized children are stored under their bare name as raw XML, so
					// repeated names keep only the last one.
					customAttributes[e.GetName()] = e.ReadAllText();
				}
			}
		}

		if (keyWordRead)
			wp.GetPen().SetPreservedData(customAttributes);

		return wp;
	}

	/// <summary>
	/// Each of the three cap values comes from its own attribute through the ValueConverters
	/// parsers.
	/// </summary>
	static ArrowCap ReadLineEnd(ElementReader2 element)
	{
		var value = new ArrowCap();
		value.SetType(ValueConverters.ParseArrowLength(element[ResourceStrings.GetString(-1865008271)]));
		value.SetWidth(ValueConverters.ParseLineEndLength(element[ResourceStrings.GetString(-1865225572)]));
		value.SetLength(ValueConverters.ParseLineEndShape(element[ResourceStrings.GetString(-1865214328)]));
		return value;
	}

	/// <summary>
	/// Maps the value attribute to a dash type by exact string comparison; a missing or unknown
	/// value falls back to Solid.
	/// </summary>
	static GemBox.Document.Drawing.PenDashType ReadDashType(ElementReader2 element)
	{
		var val = element[ResourceStrings.GetString(-1865397158)];

		if (val == ResourceStrings.GetString(-1865404965))
			return GemBox.Document.Drawing.PenDashType.Solid;
		if (val == ResourceStrings.GetString(-1864960751))
			return GemBox.Document.Drawing.PenDashType.Dash;
		if (val == ResourceStrings.GetString(-1865008281))
			return GemBox.Document.Drawing.PenDashType.DashDot;
		if (val == ResourceStrings.GetString(-1865008293))
			return GemBox.Document.Drawing.PenDashType.Dot;
		if (val == ResourceStrings.GetString(-1865008319))
			return GemBox.Document.Drawing.PenDashType.LargeDash;
		if (val == ResourceStrings.GetString(-1865008217))
			return GemBox.Document.Drawing.PenDashType.LargeDashDot;
		if (val == ResourceStrings.GetString(-1865008233))
			return GemBox.Document.Drawing.PenDashType.LargeDashDotDot;
		if (val == ResourceStrings.GetString(-1865008279))
			return GemBox.Document.Drawing.PenDashType.SystemDash;
		if (val == ResourceStrings.GetString(-1865008252))
			return GemBox.Document.Drawing.PenDashType.SystemDashDot;
		if (val == ResourceStrings.GetString(-1865008141))
			return GemBox.Document.Drawing.PenDashType.SystemDashDotDot;
		if (val == ResourceStrings.GetString(-1865008204))
			return GemBox.Document.Drawing.PenDashType.SystemDot;

		return GemBox.Document.Drawing.PenDashType.Solid;
	}

	/// <summary>
	/// Copies accumulated state onto a shape; a null shape is ignored. Shape type, fill and line
	/// are applied only when present, while adjustments, geometry and the color snapshot are always
	/// written.
	/// </summary>
	static void ApplyShapeState(GemBox.Document.Drawing.Shape shape, ShapeState state)
	{
		if (shape == null)
			return;

		if (state.ShapeType.HasValue)
			shape.SetShapeType(state.ShapeType.Value);

		// Missing adjustments become an empty dictionary, so shapes never receive null there.
		shape.SetAdjustments(state.ShapeAdjustments ?? new Dictionary<string, double>());
		// Assigned even when null, which clears any geometry the shape already had.
		shape.Geometry = state.CustomGeometryData;
		if (state.Fill != null)
			shape.SetFill(state.Fill);

		if (state.Line != null)
		{
			shape.SetOutline(state.Line.GetPen());
			shape.SetHeadEnd(state.Line.GetOutline());
			shape.SetTailEnd(state.Line.GetShadow());
		}

		shape.SetColorSnapshot(state.Formatting);
	}

	/// <summary>
	/// Builds a Group from its children: metadata, group shape properties written into the given
	/// state, and member elements, each converted through ConvertChild. The child extent and the
	/// fill come from that state afterwards.
	/// </summary>
	GemBox.Document.Drawing.Group ConvertGroup(ElementReader2 element, ShapeState state)
	{
		string name;
		var result = new GemBox.Document.Drawing.Group(context.GetDocument());
		GemBox.Document.Drawing.DrawingMetadata metadata = null;

		using (var children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				var e = children.Current;
				name = e.GetName();

				if (name == ResourceStrings.GetString(-1865008145))
				{
					metadata = ReadMetadata(e, state);
				}
				else if (name == ResourceStrings.GetString(-1865008173))
				{
					ReadGroupShapeProperties(e, state);
				}
				else if (name == ResourceStrings.GetString(-1865008187) ||
					name == ResourceStrings.GetString(-1865008590) ||
					name == ResourceStrings.GetString(-1865006201) ||
					name == ResourceStrings.GetString(-1865006189) ||
					name == ResourceStrings.GetString(-1864977082) ||
					name == ResourceStrings.GetString(-1865006194) ||
					name == ResourceStrings.GetString(-1865003045))
				{
					// Each member is converted with its own fresh state inside ConvertChild; null
					// results are left out of the group.
					var element_ = ConvertChild(e);
					if (element_ != null)
						result.GetElements().Add(element_);
				}
			}
		}

		if (metadata != null)
			result.SetMetadata(metadata);

		// ExtraRectangle stays null unless the group's transform had a child offset or size.
		result.GetElements().SetChildExtent(state.ExtraRectangle);

		if (state.Fill != null)
			result.SetFill(state.Fill);

		return result;
	}

	/// <summary>
	/// Captures the element's raw XML and parses it again, so that ChildElementState can dispatch
	/// on the element name and fall back to a preserved element built from that XML.
	/// </summary>
	GemBox.Document.Drawing.DrawingElement ConvertChild(ElementReader2 element)
	{
		var childState = new ChildElementState();
		childState.Converter = this;
		childState.Xml = element.ReadAllText();
		childState.Result = null;

		ElementReader2.ReadWith(childState.Xml, new Action<ElementReader2>(childState.ConvertChildElement));

		return childState.Result;
	}

	/// <summary>
	/// The chart is loaded by the context from the element's id attribute.
	/// </summary>
	GemBox.Document.Chart ReadChart(ElementReader2 element)
		=> context.LoadChart(element[ResourceStrings.GetString(-1865399963)]);

	/// <summary>
	/// Builds a Canvas: background and whole children feed a local state, and every other child is
	/// converted through ConvertChild and added to the drawing collection. The state is then
	/// applied to the canvas like any shape.
	/// </summary>
	GemBox.Document.Drawing.Canvas ReadCanvas(ElementReader2 element)
	{
		string name;
		var state = new ShapeState();
		// miscDict is the same object as state.Properties, so entries added by
		// ReadCanvasBackground and ReadCanvasWhole become the canvas's preserved data.
		var miscDict = state.Properties;
		var result = new GemBox.Document.Drawing.Canvas(context.GetDocument());

		using (var children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				var e = children.Current;
				name = e.GetName();

				if (name == ResourceStrings.GetString(-1865288892))
				{
					ReadCanvasBackground(e, state);
				}
				else if (name == ResourceStrings.GetString(-1865008608))
				{
					ReadCanvasWhole(e, state);
				}
				else
				{
					var element_ = ConvertChild(e);
					if (element_ != null)
						result.GetDrawingCollection().Add(element_);
					else if (context.IsFinalized())
						state.Properties[e.GetName()] = e.ReadAllText();
				}
			}
		}

		// Preserved data is attached only when context.IsFinalized() is true.
		if (context.IsFinalized())
			result.SetPreservedData(miscDict);

		ApplyShapeState(result, state);

		return result;
	}

	/// <summary>
	/// The fill kinds here are the six handled by ReadFill; other children are stored as raw XML
	/// under a prefixed key when context.IsFinalized() is true.
	/// </summary>
	void ReadCanvasBackground(ElementReader2 element, ShapeState state)
	{
		using (var children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				var e = children.Current;
				string name = e.GetName();

				if (name == ResourceStrings.GetString(-1865005263) ||
					name == ResourceStrings.GetString(-1865005276) ||
					name == ResourceStrings.GetString(-1865006912) ||
					name == ResourceStrings.GetString(-1865007031) ||
					name == ResourceStrings.GetString(-1865006866) ||
					name == ResourceStrings.GetString(-1865005292))
					state.Fill = ReadFill(e);
				else if (context.IsFinalized())
					state.Properties[ResourceStrings.GetString(-1865008620) + e.GetName()] = e.ReadAllText();
			}
		}
	}

	/// <summary>
	/// Only the line child is converted; other children are stored under a prefixed key when
	/// context.IsFinalized() is true.
	/// </summary>
	void ReadCanvasWhole(ElementReader2 element, ShapeState state)
	{
		using (var children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				var e = children.Current;

				if (e.GetName() == ResourceStrings.GetString(-1865321555))
					state.Line = this.ReadLine(e);
				else if (context.IsFinalized())
					state.Properties[ResourceStrings.GetString(-1865008614) + e.GetName()] = e.ReadAllText();
			}
		}
	}

	/// <summary>
	/// Collects up to four image effects and always stores a new ColorSnapshot in the state, with
	/// null for each effect that is absent.
	/// </summary>
	void ReadImageEffects(ElementReader2 element, ShapeState state)
	{
		ColoredIndex grayscale = null;
		ColoredIndex alphaModFix = null;
		ColoredIndex duotone = null;
		ShapeFontStyle colorChange = null;

		string name;

		using (var children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				var e = children.Current;
				name = e.GetName();

				if (name == ResourceStrings.GetString(-1865008627))
				{
					alphaModFix = ReadColoredIndex(e);
				}
				else if (name == ResourceStrings.GetString(-1865008527))
				{
					grayscale = ReadColoredIndex(e);
					// For amounts of 0 or 1000 the color is replaced with Color.Empty; any other
					// amount, say 500, keeps the ColoredIndex as read, with its color.
					if (grayscale.GetIndex() != 0 && grayscale.GetIndex() != 1000)
						continue;
					grayscale = new ColoredIndex(grayscale.GetIndex(), GemBox.Document.Color.Empty);
				}
				else if (name == ResourceStrings.GetString(-1865008541))
				{
					duotone = ReadColoredIndex(e);
				}
				else if (name == ResourceStrings.GetString(-1865008557))
				{
					colorChange = ReadFontStyle(e, state);
				}
			}
		}

		state.Formatting = new ColorSnapshot(grayscale, alphaModFix, duotone, colorChange);
	}

	/// <summary>
	/// The amount attribute and the first color child form a ColoredIndex; a missing color becomes
	/// Color.Empty.
	/// </summary>
	ColoredIndex ReadColoredIndex(ElementReader2 element)
	{
		int amount = element.GetInt32Attribute(ResourceStrings.GetString(-1865008571));

		var color = ReadColor(element, context.GetThemeColors());

		return new ColoredIndex(amount, color ?? GemBox.Document.Color.Empty);
	}

	/// <summary>
	/// Theme colors are passed through to HtmlStyleConverter.ReadColorValue; children after the
	/// first one that yields a color are not read.
	/// </summary>
	static GemBox.Document.Color? ReadColor(ElementReader2 element, IDictionary<string, GemBox.Document.Color> themesColors)
	{
		// Try to find the first matching color property.
		using (var children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				GemBox.Document.Color? value = HtmlStyleConverter.ReadColorValue(children.Current, themesColors);
				if (value.HasValue)
					return value.Value;
			}
		}

		return null;
	}

	/// <summary>
	/// Every miscellaneous dictionary is built with ValueConverters.Sentinel.
	/// </summary>
	static QueryParameters CreateMiscDictionary()
		=> new QueryParameters(ValueConverters.Sentinel);

	/// <summary>
	/// Stores the whole raw XML under the string.Empty key, as used by PreservedBrush.
	/// </summary>
	static QueryParameters CreateMiscDictionary(string xml)
		=> new QueryParameters(ValueConverters.Sentinel) { [string.Empty] = xml };

	/// <summary>
	/// Linear scan of the attributes; the first key that matches exactly wins, and null means
	/// absent.
	/// </summary>
	static string GetAttributeValue(ElementReader2 element, string attrName)
	{
		using (var attributes = element.GetAttributes().GetEnumerator())
		{
			while (attributes.MoveNext())
			{
				var attr = attributes.Current;
				if (attr.Key == attrName)
					return attr.Value;
			}
		}

		return null;
	}

	/// <summary>
	/// A missing or empty attribute gives null rather than a parsed 0.
	/// </summary>
	static double? GetPercentageAttribute(ElementReader2 element, string attrName)
	{
		string value = GetAttributeValue(element, attrName);
		if (!string.IsNullOrEmpty(value))
			return ValueConverters.ParsePercentage(value);

		return null;
	}

	/// <summary>
	/// Accepts exactly eight hex digits. int.TryParse reads them as a 32-bit pattern, so "000000FF"
	/// gives 255 and "FF000000" gives -16777216; any other length or a non-hex character gives
	/// null.
	/// </summary>
	static int? ParseHexColor(string colorValue)
	{
		if (string.IsNullOrEmpty(colorValue) || colorValue.Length != 8)
			return null;

		int result;
		if (int.TryParse(colorValue, NumberStyles.HexNumber, null, out result))
			return result;

		return null;
	}

	/// <summary>
	/// Searches solid-fill children for a specific grandchild and parses its value attribute with
	/// ParseHexColor; the first such grandchild decides the result, and null is returned when none
	/// is found.
	/// </summary>
	static int? ReadShadowAlpha(ElementReader2 element)
	{
		using (var children = element.ReadNext().Items())
		{
			while (children.MoveNext())
			{
				var e = children.Current;
				if (e.GetName() == ResourceStrings.GetString(-1865005276))
				{
					using (var grandChildren = e.ReadNext().Items())
					{
						while (grandChildren.MoveNext())
						{
							var child = grandChildren.Current;
							if (child.GetName() == ResourceStrings.GetString(-1865008565))
								return ParseHexColor(GetAttributeValue(child, ResourceStrings.GetString(-1865397158)));
						}
					}
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Result of ReadLine: the pen plus the two line-end caps, which ApplyShapeState applies to a
	/// shape separately.
	/// </summary>
	sealed class PenBundle
	{
		GemBox.Document.Drawing.Pen pen;
		public GemBox.Document.Drawing.Pen GetPen() => pen;
		public void SetPen(GemBox.Document.Drawing.Pen value) => pen = value;

		ArrowCap outline;
		public ArrowCap GetOutline() => outline;
		public void SetOutline(ArrowCap value) => outline = value;

		ArrowCap shadow;
		public ArrowCap GetShadow() => shadow;
		public void SetShadow(ArrowCap value) => shadow = value;
	}

	/// <summary>
	/// Callback holder for ReadFill: each Resolve method parses one fill kind from re-read XML and
	/// leaves the result in its field, where null means parsing failed; theme colors come from the
	/// converter's context.
	/// </summary>
	sealed class BrushResolveState
	{
		public DrawingConverter Converter;

		public GemBox.Document.Drawing.SolidColorBrush SolidFill;
		internal void ResolveSolidBrush(ElementReader2 a) => SolidFill = DrawingConverter.ParseSolidBrush(a, Converter.context.GetThemeColors());

		public GemBox.Document.Drawing.PictureBrush PictureFill;
		internal void ResolvePictureBrush(ElementReader2 a) => PictureFill = Converter.ReadPictureBrush(a, new PictureContext());

		public GemBox.Document.Drawing.PatternBrush PatternFill;
		internal void ResolvePatternBrush(ElementReader2 a) => PatternFill = DrawingConverter.ParsePatternBrush(a, Converter.context.GetThemeColors());

		public GemBox.Document.Drawing.GradientBrush GradientFill;
		internal void ResolveGradientBrush(ElementReader2 a) => GradientFill = DrawingConverter.ParseGradientBrush(a, Converter.context.GetThemeColors());
	}

	/// <summary>
	/// Predicate for ReadHyperlink: matches a block whose base name equals the hyperlink id.
	/// </summary>
	sealed class HyperlinkTargetState
	{
		public string Id;
		internal bool MatchRelationship(FontKey4 a) => a.GetBaseName() == Id;
	}

	sealed partial class TextBoxState
	{
		public DrawingConverter Converter;
		public string Href;
		public ShapeState Shape;
		public Action<ElementReader2> ResolveCallback;

		/// <summary>
		/// Fills the TextBox set on this state from the parsed XML through the converter's context.
		/// </summary>
		internal void ApplyTextBoxContent(ElementReader2 a) => Converter.context.ToTextBox(a, TextBox);

		/// <summary>
		/// Any body-properties child both sets Href to its raw XML and replaces
		/// Shape.TextBoxFormat, so the last such child wins.
		/// </summary>
		internal void ReadTextBoxLink(ElementReader2 a)
		{
			using (var children = a.ReadNext().Items())
			{
				while (children.MoveNext())
				{
					var e = children.Current;
					if (e.GetName() == ResourceStrings.GetString(-1865006254))
					{
						Href = e.ReadAllText();
						ElementReader2.ReadWith(Href, new Action<ElementReader2>(ResolveTextBoxLink));
					}
				}
			}
		}

		internal void ResolveTextBoxLink(ElementReader2 a) => Shape.TextBoxFormat = Converter.ReadBodyProperties(a);
	}

	sealed partial class ChildElementState
	{
		public DrawingConverter Converter;
		public string Xml;

		/// <summary>
		/// Dispatches on the element name with a fresh state, so a child's shape properties never
		/// reach the parent's state. A converted child gets a floating layout from its position
		/// rectangle and transform; an unconverted one becomes a preserved element holding the raw
		/// XML when context.IsFinalized() is true, and stays null otherwise.
		/// </summary>
		internal void ConvertChildElement(ElementReader2 a)
		{
			var state = new ShapeState();
			string name = a.GetName();

			if (name == ResourceStrings.GetString(-1865006189))
				Result = Converter.ConvertGroup(a, state);
			else if (name == ResourceStrings.GetString(-1865006201) || name == ResourceStrings.GetString(-1865006194))
				Result = Converter.ReadShape(a, state);
			else if (name == ResourceStrings.GetString(-1865003045))
				Result = Converter.ReadPicture(a, state);
			else if (name == ResourceStrings.GetString(-1864977082))
				Result = Converter.ReadChart(a);

			if (Result != null)
			{
				// Without a transform, an empty PageMargins2 is used, so the layout offsets and
				// size come from its default slot values.
				var rect = state.PositionRectangle ?? new PageMargins2();
				Result.Layout = new GemBox.Document.FloatingLayout(new GemBox.Document.HorizontalPosition(rect.GetTop(), GemBox.Document.LengthUnit.Point, GemBox.Document.HorizontalPositionAnchor.TopLeftCorner),
					new GemBox.Document.VerticalPosition(rect.GetRight(), GemBox.Document.LengthUnit.Point, GemBox.Document.VerticalPositionAnchor.TopLeftCorner), new GemBox.Document.Size(rect.GetBottom(), rect.GetLeft(), GemBox.Document.LengthUnit.Point));
				Result.Layout.Transform = state.Transform;

				if (Converter.context.IsFinalized())
					Result.SetPreservedData(state.Properties);
			}
			else if (Converter.context.IsFinalized())
			{
				// The raw XML is kept whole, so any name this dispatcher does not handle still
				// survives as a preserved element.
				var preserved = new GemBox.Document.Drawing.PreservedDrawingElement(Converter.context.GetDocument());
				preserved.SetPreservedData(Xml);
				Result = preserved;
			}
		}
	}

	sealed partial class ShapeState
	{
		/// <summary>
		/// Per-conversion accumulator written by the readers and read by ApplyShapeState, the
		/// layout code and ConvertGroup; a null or unset field means the matching child was not
		/// present.
		/// </summary>
		public GemBox.Document.Drawing.ShapeType? ShapeType;
		public IDictionary<string, double> ShapeAdjustments;
		public CustomGeometry CustomGeometryData;
		public GemBox.Document.Drawing.Transform Transform;
		public GemBox.Document.Drawing.Brush Fill;
		public PenBundle Line;
		public GemBox.Document.Drawing.TextBoxFormat TextBoxFormat;
		public PageMargins2 ExtraRectangle;
		public PageMargins2 PositionRectangle;
		public ColorSnapshot Formatting;
		public bool IsConnector;
		/// <summary>
		/// Created per instance and never replaced, so callers can keep a reference, as ReadCanvas
		/// does, and still see later additions.
		/// </summary>
		public readonly QueryParameters Properties = DrawingConverter.CreateMiscDictionary();
	}

	sealed class HyperlinkLookup
	{
		public string Name;
		/// <summary>
		/// Predicate for ReadPreservedGroup: matches a block whose base name equals the group's
		/// name attribute.
		/// </summary>
		internal bool MatchRelationshipTarget(FontKey4 a) => a.GetBaseName() == Name;
	}

	sealed class BrushLookupState
	{
		public IDictionary<string, GemBox.Document.Color> ThemeColors;
		/// <summary>
		/// Adapts ParseBrush with fixed theme colors to the delegate shape ReadLine expects.
		/// </summary>
		internal GemBox.Document.Drawing.Brush ParseBrushWithColors(ElementReader2 a) => DrawingConverter.ParseBrush(a, ThemeColors);
	}

	sealed class OnlineVideoState
	{
		public string Poster;
		public string Link;
		public bool Found;

		/// <summary>
		/// Stops at the first matching child and sets Found even when its poster or link attribute
		/// is missing.
		/// </summary>
		internal void ReadVideoNode(ElementReader2 a)
		{
			using (var children = a.ReadNext().Items())
			{
				while (children.MoveNext())
				{
					var e = children.Current;
					if (e.GetName() == ResourceStrings.GetString(-1865006267))
					{
						Poster = e[ResourceStrings.GetString(-1864983479)];
						Link = e[ResourceStrings.GetString(-1865410160)];
						Found = true;
						return;
					}
				}
			}
		}
	}

	sealed class ShapeBuildState
	{
		public ShapeState Shape;
		public DrawingConverter Converter;
		public Action<ElementReader2> ApplyCallback;
		/// <summary>
		/// Parses body properties into the state's TextBoxFormat; ReadShape creates this delegate
		/// once and reuses it.
		/// </summary>
		internal void ApplyTextBoxFormat(ElementReader2 a) => Shape.TextBoxFormat = Converter.ReadBodyProperties(a);
	}

	sealed partial class OnlineVideoHolder
	{
		/// <summary>
		/// Set by the parsing callback; TryReadOnlineVideo treats null as failure.
		/// </summary>
		public GemBox.Document.Drawing.OnlineVideo Video;
	}
}
