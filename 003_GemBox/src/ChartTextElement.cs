/*
 * Turns chart label strings into laid-out text shapes, measures them and draws them. Callers first
 * lay text out through one of three paths: one string with its directional runs, a list of parts
 * joined by a separator, or one character per line. Each path fills layout blocks, applies the
 * caller's format callback and returns a shape with its size. DrawText then paints that shape,
 * unpacking composites. The host set in the constructor and the static StyleCache are shared by
 * the layout and drawing steps.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

internal abstract class ChartTextElement
{
	protected static readonly MeasureBase DefaultFontFamily = Defaults.bbxr;

	/// <summary>
	/// One cache for every instance, passed to each layout and draw call.
	/// </summary>
	protected static readonly NameRegistry StyleCache = new NameRegistry(new Dictionary<string, NameRegistry.StyleEntry>());
	/// <summary>
	/// The bound used when a caller gives no maximum size.
	/// </summary>
	protected static readonly ImageSize DefaultMaxSize = new ImageSize(1e6, 1e6);
	private static readonly char[] BreakCharacters = new[] { '\r', '\r', '\n', '\v' };

	private ChartContext2 host;

	protected ChartTextElement(ChartContext2 host)
	{
		SetHost(host);
	}

	public ChartContext2 ResolveHost()
		=> host;

	private void SetHost(ChartContext2 value)
		=> host = value;

	internal abstract void Render(DrawingContext2 context);

	internal virtual ChartElement GetLayoutInfo()
		=> null;

	internal virtual void LayoutElements()
	{
	}

	/// <summary>
	/// Because of the Conditional attribute, calls to this method are removed unless
	/// CHART_GRIDLINES is defined where they are made.
	/// </summary>
	[System.Diagnostics.Conditional("CHART_GRIDLINES")]
	internal static void DrawGridline(DrawingContext2 context, double dashLength, ClipRegion bounds)
	{
		context.DrawRectangle(Brush3.EmptyColor, new Pen(BorderColor.bzkd, 0d, LineCap3.Flat, LineJoin.Miter, 10d,
			new DashPattern(new[] { dashLength, dashLength }, 0d)), bounds);
	}

	/// <summary>
	/// Gives the axis-aligned box around a rotated rectangle. The sign of the angle is dropped, so
	/// -30 and 30 give the same box. Example: for 10 by 4 at 30 degrees, the width is 8.66+2=10.66
	/// and the height is 5+3.46=8.46. At 90 degrees the result is 4 by 10.
	/// </summary>
	protected static ImageSize GetRotatedBounds(double width, double height, double angle)
	{
		var radians = Math.Abs(angle) * Math.PI / 180;
		return new ImageSize(Math.Abs(width * Math.Cos(radians))
			+ Math.Abs(height * Math.Sin(radians)), Math.Abs(width * Math.Sin(radians))
			+ Math.Abs(height * Math.Cos(radians)));
	}

	protected Shape LayoutText(string text, TextStyle3 style, out ImageSize size)
		=> LayoutText(text, format => format.aqub(style), out size);

	protected Shape LayoutText(string text, Action<CellFormat> applyFormat, out ImageSize size)
		=> LayoutText(text, DefaultMaxSize, applyFormat, out size);

	protected Shape LayoutText(string text, ImageSize maxSize, Action<CellFormat> applyFormat, out ImageSize size)
	{
		// Null or empty text yields no shape and a zero size, which DrawText then skips.
		if (string.IsNullOrEmpty(text))
		{
			size = new ImageSize(0d, 0d);
			return null;
		}

		text = TextNormalizer2.dbme(text);
		var block = new LayoutNode2();

		foreach (var element in EnumerateRuns(text))
			block.Elements.bmig(element);

		// The flag is set from whether the first direction mark is RightToLeft. It is set before
		// applyFormat, so the caller's format can override it.
		block.GetFormat().aqvy(TextNormalizer2.dbmc(text).First().Value == TextDirection4.RightToLeft);
		applyFormat(block.GetFormat());

		return LayoutBlock(block, maxSize, out size);
	}

	/// <summary>
	/// The separator goes after every part except the last. For example, ["a","b"] with ", "
	/// becomes "a, " and "b". An empty list gives an empty block.
	/// </summary>
	protected Shape LayoutTextParts(IList<string> parts, string separator, ImageSize maxSize, Action<CellFormat> applyFormat, out ImageSize size)
	{
		var block = new LayoutNode2();

		for (int i = 0; i < parts.Count; i++)
		{
			var part = parts[i];

			if (i != parts.Count - 1)
				part += separator;

			part = TextNormalizer2.dbme(part);

			foreach (var element in EnumerateRuns(part))
				block.Elements.bmig(element);
		}

		// The block is frozen when any run is RightToLeft or ArabicLetter.
		block.SetFrozen(block.Elements.OfType<CharsetDetector>().Any(e => e.uid() == BidiClass.RightToLeft
			|| e.uid() == BidiClass.ArabicLetter));

		applyFormat(block.GetFormat());

		return LayoutBlock(block, maxSize, out size);
	}

	/// <summary>
	/// Stacks the characters so each sits on its own line. A space closes the current block, and
	/// break characters start a new group.
	/// </summary>
	protected Shape LayoutCharacters(string text, ImageSize maxSize, Action<CellFormat> applyFormat, out ImageSize size)
	{
		LayoutState state;
		state.ApplyFormat = applyFormat;
		state.Blocks = new LayoutContext(DefaultFontFamily);
		state.CurrentBlock = null;

		foreach (var character in text)
		{
			switch (character)
			{
				case ' ':
					// Forces a new block holding a line break followed by a whitespace run.
					// CurrentBlock is then cleared so the next character opens a fresh block.
					StartElement(null, true, ref state);
					state.CurrentBlock.Elements.bmig(new BreakElement(ControlCharKind.LineBreak, null));

					var space = new CharsetDetector(StringTable.GetLabel(-535622646), true, null);
					space.uie(BidiClass.WhiteSpace);
					state.CurrentBlock.Elements.bmig(space);

					state.CurrentBlock = null;
					continue;
				case char breakCharacter when StringHelper.cuzv<char>(BreakCharacters, breakCharacter):
					state.Blocks.__n15bfc476d5e70c7c838830cc().Add(new FlagBoundBrush(false, null));
					state.CurrentBlock = null;
					continue;
			}

			// Keeps the current block if there is one. A line break goes before every character
			// except the first, so each character ends up on its own line.
			StartElement(true, false, ref state);

			if (state.CurrentBlock.Elements.bmic() > 0)
				state.CurrentBlock.Elements.bmig(new BreakElement(ControlCharKind.LineBreak, null));

			var characterText = character.ToString(CultureInfo.InvariantCulture);

			var run = new CharsetDetector(characterText, true, null);
			run.uie(BidiDetector.abjj(characterText, 0));
			state.CurrentBlock.Elements.bmig(run);
		}

		var renderer = new ShapeRenderer(StyleCache, ResolveHost().agvr(), null, false);

		var firstBlock = state.Blocks.__n15bfc476d5e70c7c838830cc()
			.OfType<LayoutNode2>().First();

		var tabStop = new Point2(firstBlock.GetFormat().aqua().omm(), firstBlock.GetFormat().aqui());
		// The number of repeats is (first maxSize dimension + y) / (x + y), truncated. Example:
		// 100 with a tab stop of (20,5) gives 105/25 = 4.2, so 4.
		renderer.layers = Enumerable.Repeat(tabStop, (int)((maxSize.anzn() + tabStop.GetYCoordinate())
			/ (tabStop.GetXCoordinate() + tabStop.GetYCoordinate()))).ToArray();
		renderer.limit = maxSize.anzp();

		var shapes = renderer.bpmx(state.Blocks.__n15bfc476d5e70c7c838830cc(), maxSize, null, true, null);

		// The width comes from the last item's bounds, while the height is the largest extent over
		// all items.
		var lastBounds = shapes.OfType<LayoutItem>().Last().wtj().bpvg();

		var width = lastBounds.__n7fde14e6bc13069f581f134e() + lastBounds.__n8f46ca9a91c880aa6d72f76f();
		var height = shapes.OfType<LayoutItem>()
			.Select(e => e.wtj().bpvg())
			.Max(e => e.__n3e0d2b46ee5544d0a1c75fee() + e.__nc0b8d37c6f2aec5ff772d7c5());
		size = new ImageSize(width, height);

		return new CompositeLayout(shapes);
	}

	/// <summary>
	/// Wraps the single block in a context and lays it out in a rectangle at the origin with the
	/// size of maxSize.
	/// </summary>
	private Shape LayoutBlock(LayoutNode2 block, ImageSize maxSize, out ImageSize size)
	{
		var blocks = new LayoutContext(DefaultFontFamily);
		blocks.__n15bfc476d5e70c7c838830cc().Add(block);

		var bounds = new EditorRect(0d, 0d, maxSize.anzn(), maxSize.anzp());

		var element = ElementBase.zun(block, ResolveHost().agvr(), StyleCache, null);
		element.zul(bounds, null);
		size = MeasureLayout(element.zuj());

		return element.zuj();
	}

	/// <summary>
	/// Takes the width from the shape's state and the height from its last bounds. It also writes
	/// that width back into the last bounds, so calling it changes the shape.
	/// </summary>
	internal static ImageSize MeasureLayout(Shape shape)
	{
		var width = ((BlockState)shape.wtm()).bwen();

		var lastBounds = shape.wtj().bpvg();
		var height = lastBounds.__nc0b8d37c6f2aec5ff772d7c5();

		lastBounds.__ndbc9f62806d34596010d0ee8(width);

		return new ImageSize(width, height);
	}

	/// <summary>
	/// Each mark's key is the start index of a run, and the run ends at the next mark or at the end
	/// of the text. Example: "abc" with marks at 0 and 2 gives "ab" and "c". Runs are produced
	/// lazily.
	/// </summary>
	private static IEnumerable<DocumentElement> EnumerateRuns(string text)
	{
		BidiClass? previousDirection = null;
		var marks = TextNormalizer2.dbmc(text).ToList();

		for (int i = 0; i < marks.Count; i++)
		{
			var start = marks[i].Key;
			var end = i < marks.Count - 1 ? marks[i + 1].Key : text.Length;
			var part = text.Substring(start, end - start);
			var direction = BidiDetector.abjj(part, 0);
			var run = new CharsetDetector(part, true, null);

			// When a run repeats the previous direction, it keeps that class only if it maps to a
			// strong or separator class. Otherwise it becomes OtherNeutral.
			if (previousDirection == null || previousDirection.Value != direction)
				run.uie(direction);
			else
				run.uie(GetStrongDirection(direction) == null ? BidiClass.OtherNeutral : direction);

			yield return run;

			previousDirection = direction;
		}
	}

	/// <summary>
	/// Maps classes to LeftToRight or RightToLeft. Separators and whitespace are returned
	/// unchanged, weak neutrals give null, and any other class passes through.
	/// </summary>
	private static BidiClass? GetStrongDirection(BidiClass direction)
	{
		switch (direction)
		{
			case BidiClass.ParagraphSeparator:
			case BidiClass.SegmentSeparator:
			case BidiClass.WhiteSpace:
				return direction;

			case BidiClass.LeftToRight:
			case BidiClass.EuropeanNumber:
			case BidiClass.EuropeanSeparator:
			case BidiClass.EuropeanTerminator:
			case BidiClass.CommonSeparator:
			case BidiClass.LeftToRightEmbedding:
			case BidiClass.LeftToRightOverride:
			case BidiClass.LeftToRightIsolate:
				return BidiClass.LeftToRight;

			case BidiClass.RightToLeft:
			case BidiClass.ArabicLetter:
			case BidiClass.ArabicNumber:
			case BidiClass.RightToLeftEmbedding:
			case BidiClass.RightToLeftOverride:
			case BidiClass.RightToLeftIsolate:
				return BidiClass.RightToLeft;

			case BidiClass.NonspacingMark:
			case BidiClass.BoundaryNeutral:
			case BidiClass.OtherNeutral:
				return null;

			default:
				return direction;
		}
	}

	protected void DrawText(DrawingContext2 context, Shape shape, double x, double y)
	{
		if (shape == null)
			return;

		// A composite from LayoutCharacters is unpacked so each of its shapes is drawn at the same
		// offset.
		var shapes = shape is CompositeLayout composite
			? composite.GetLayouts() : new[] { shape };

		DrawText(context, shapes, x, y);
	}

	protected void DrawText(DrawingContext2 context, IEnumerable<Shape> shapes, double x, double y)
	{
		ElementBase.zum(context, shapes, x, y, ResolveHost().agvr(), StyleCache, null, null);
	}

	/// <summary>
	/// Reuses the current block unless force is set. The optional flag is applied before
	/// ApplyFormat, so the caller's format wins. Each new block is also appended to Blocks.
	/// </summary>
	private static void StartElement(bool? flag, bool force, ref LayoutState state)
	{
		if (state.CurrentBlock != null && !force)
			return;

		state.CurrentBlock = new LayoutNode2();

		if (flag != null)
			state.CurrentBlock.GetFormat().aquf(flag.Value);

		state.ApplyFormat(state.CurrentBlock.GetFormat());
		state.Blocks.__n15bfc476d5e70c7c838830cc().Add(state.CurrentBlock);
	}

	private sealed class CompositeLayout : Shape
	{
		private readonly Shape[] layouts;
		private readonly ContentGeometry ownerDocument;
		private readonly CapabilityBase frameSettings;

		public CompositeLayout(Shape[] layouts)
		{
			this.layouts = layouts;
		}

		public Shape[] GetLayouts()
			=> layouts;

		protected override ContentGeometry __n7d4b9f34ccf1ce9d6e4ecc69()
			=> ownerDocument;

		protected override CapabilityBase __n7ef1ab8b8f6be5f47a55b227()
			=> frameSettings;
	}

	/// <summary>
	/// Passed by ref, so changes to CurrentBlock persist across StartElement calls.
	/// </summary>
	private struct LayoutState
	{
		public LayoutNode2 CurrentBlock;
		public Action<CellFormat> ApplyFormat;
		public LayoutContext Blocks;
	}
}
