/*
 * Models a group of content elements: it owns a child collection, reports bounds built from its
 * visual children, and pushes each formatting change it receives down to those children. Each
 * formatting setter first stores the value on the group through base, then calls SetForEachVisual
 * to apply the same value to every direct visual child. The whole-block setters instead pass the
 * group's cached data from PdfFormatHelper. The drawing methods insert new subgroups or elements
 * after a chosen previous element, so drawing order follows that insertion point. Bounds helpers
 * walk all descendants and map each element's bounds through the accumulated transform.
 */
using GemBox.Drawing;
using GemBox.Drawing.Text.Formatting;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Content.Matrices;
using GemBox.Pdf.Content.Rendering;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Pdf.Content
{
	internal class PdfContentGroup : PdfVisualContentElement
	{
		internal PdfContentGroup(PdfContentElementCollection collection, PdfContentFormatData formatData)
			: base(collection, formatData)
		{
			// The collection is created with this group as its owner, so elements added later
			// through Elements become children of this group.
			Elements = new PdfContentElementCollection(this);
		}

		public override PdfContentElementType ElementType => PdfContentElementType.Group;

		/// <summary>
		/// Gives an axis-aligned box in the space outside this group. Each visual child's bounds
		/// are mapped through this group's transform, then the smallest Left and Bottom and the
		/// largest Right and Top are kept. Non-visual children are skipped. Example: transformed
		/// children spanning (0,0)-(10,5) and (4,2)-(20,8) give the box (0,0)-(20,8).
		/// </summary>
		public override PdfQuad Bounds
		{
			get
			{
				var left = double.MaxValue;
				var bottom = double.MaxValue;
				var right = double.MinValue;
				var top = double.MinValue;

				foreach (var element in Elements)
				{
					if (element.IsVisual)
					{
						var visual = (PdfVisualContentElement)element;
						var bounds = visual.Bounds;
						transform.Transform(ref bounds);

						var l = bounds.Left;
						var b = bounds.Bottom;
						var r = bounds.Right;
						var t = bounds.Top;

						if (l < left)
							left = l;
						if (b < bottom)
							bottom = b;
						if (r > right)
							right = r;
						if (t > top)
							top = t;
					}
				}

				// If no child was visual, left is still double.MaxValue, so a default quad is
				// returned instead of an inverted box built from the sentinel values.
				if (left == double.MaxValue)
					return default;
				return new PdfQuad(new PdfPoint(left, bottom), new PdfPoint(right, bottom), new PdfPoint(right, top), new PdfPoint(left, top));
			}
		}

		public PdfContentElementCollection Elements { get; }

		#region Text

		public PdfText Text => GetText(null);

		/// <summary>
		/// Extracts the text from the first child through the last, read through this group's
		/// transform. When options is null, PdfTextOptions.Default is used.
		/// </summary>
		public PdfText GetText(PdfTextOptions? options) =>
			new PdfText(Elements.First, Elements.Last, transform, options ?? PdfTextOptions.Default);

		#endregion Text

		#region Had to suppress element attributes because their updates need to be propagated to child elements

		#region Formatting

		/// <summary>
		/// The group reports no format types of its own. What it is given through the setters below
		/// is handed on to its children.
		/// </summary>
		internal override PdfContentFormatTypes FormatTypes => PdfContentFormatTypes.None;

		/// <summary>
		/// Order matters here: the value is stored on base, the group's format data is cached, and
		/// only then is the group's formatData field handed to each visual child. The children
		/// therefore receive the updated data.
		/// </summary>
		internal override PdfContentFormatData ContentFormatData
		{
			set
			{
				base.ContentFormatData = value;

				PdfFormatHelper.CacheFormatData(this);

				SetForEachVisual(static (visual, val) => visual.ContentFormatData = val, formatData);
			}
		}

		/// <summary>
		/// Children do not receive value itself. They get the group's fill data as cached by
		/// PdfFormatHelper after the base setter has run. StrokeData, TextData,
		/// DeviceIndependentData and DeviceDependentData below follow the same order.
		/// </summary>
		internal override PdfFillFormatData FillData
		{
			set
			{
				base.FillData = value;

				SetForEachVisual(static (visual, val) => visual.FillData = val, PdfFormatHelper.GetCachedFillFormatData(this));
			}
		}

		/// <summary>
		/// The single-value properties below all share one shape. The getter reads the group's own
		/// value, and the setter stores it on base before copying the same value to every direct
		/// visual child.
		/// </summary>
		internal override bool FillIsApplied
		{
			get => base.FillIsApplied;
			set
			{
				base.FillIsApplied = value;

				SetForEachVisual(static (visual, val) => visual.FillIsApplied = val, value);
			}
		}

		internal override PdfColor FillColor
		{
			get => base.FillColor;
			set
			{
				base.FillColor = value;

				SetForEachVisual(static (visual, val) => visual.FillColor = val, value);
			}
		}

		internal override double FillOpacity
		{
			get => base.FillOpacity;
			set
			{
				base.FillOpacity = value;

				SetForEachVisual(static (visual, val) => visual.FillOpacity = val, value);
			}
		}

		internal override PdfFillRule FillRule
		{
			get => base.FillRule;
			set
			{
				base.FillRule = value;

				SetForEachVisual(static (visual, val) => visual.FillRule = val, value);
			}
		}

#pragma warning disable CS0420 // A reference to a volatile field will not be treated as volatile

		/// <summary>
		/// As with FillData, the children receive the group's cached stroke data, read after the
		/// base setter has stored the new value.
		/// </summary>
		internal override PdfStrokeFormatData StrokeData
		{
			set
			{
				base.StrokeData = value;

				SetForEachVisual(static (visual, val) => visual.StrokeData = val, PdfFormatHelper.GetCachedStrokeFormatData(this));
			}
		}

		internal override bool StrokeIsApplied
		{
			get => base.StrokeIsApplied;
			set
			{
				base.StrokeIsApplied = value;

				SetForEachVisual(static (visual, val) => visual.StrokeIsApplied = val, value);
			}
		}

		internal override PdfColor StrokeColor
		{
			get => base.StrokeColor;
			set
			{
				base.StrokeColor = value;

				SetForEachVisual(static (visual, val) => visual.StrokeColor = val, value);
			}
		}

		internal override double StrokeOpacity
		{
			get => base.StrokeOpacity;
			set
			{
				base.StrokeOpacity = value;

				SetForEachVisual(static (visual, val) => visual.StrokeOpacity = val, value);
			}
		}

		internal override double StrokeWidth
		{
			get => base.StrokeWidth;
			set
			{
				base.StrokeWidth = value;

				SetForEachVisual(static (visual, val) => visual.StrokeWidth = val, value);
			}
		}

		internal override PdfLineCap StrokeLineCap
		{
			get => base.StrokeLineCap;
			set
			{
				base.StrokeLineCap = value;

				SetForEachVisual(static (visual, val) => visual.StrokeLineCap = val, value);
			}
		}

		internal override PdfLineJoin StrokeLineJoin
		{
			get => base.StrokeLineJoin;
			set
			{
				base.StrokeLineJoin = value;

				SetForEachVisual(static (visual, val) => visual.StrokeLineJoin = val, value);
			}
		}

		internal override double StrokeMiterLimit
		{
			get => base.StrokeMiterLimit;
			set
			{
				base.StrokeMiterLimit = value;

				SetForEachVisual(static (visual, val) => visual.StrokeMiterLimit = val, value);
			}
		}

		internal override PdfLineDashPattern StrokeDashPattern
		{
			get => base.StrokeDashPattern;
			set
			{
				base.StrokeDashPattern = value;

				SetForEachVisual(static (visual, val) => visual.StrokeDashPattern = val, value);
			}
		}

		internal override bool StrokeIsAdjusted
		{
			get => base.StrokeIsAdjusted;
			set
			{
				base.StrokeIsAdjusted = value;

				SetForEachVisual(static (visual, val) => visual.StrokeIsAdjusted = val, value);
			}
		}

#pragma warning restore CS0420 // A reference to a volatile field will not be treated as volatile

		internal override PdfTextFormatData TextData
		{
			set
			{
				base.TextData = value;

				SetForEachVisual(static (visual, val) => visual.TextData = val, PdfFormatHelper.GetCachedTextFormatData(this));
			}
		}

		internal override bool TextIsFilled
		{
			get => base.TextIsFilled;
			set
			{
				base.TextIsFilled = value;

				SetForEachVisual(static (visual, val) => visual.TextIsFilled = val, value);
			}
		}

		internal override bool TextIsStroked
		{
			get => base.TextIsStroked;
			set
			{
				base.TextIsStroked = value;

				SetForEachVisual(static (visual, val) => visual.TextIsStroked = val, value);
			}
		}

		internal override bool TextIsClipped
		{
			get => base.TextIsClipped;
			set
			{
				base.TextIsClipped = value;

				SetForEachVisual(static (visual, val) => visual.TextIsClipped = val, value);
			}
		}

		/// <summary>
		/// Font and size travel together in a KeyValuePair, so one value argument can carry both to
		/// each child through the non-capturing static lambda.
		/// </summary>
		internal override void TextSetFont(PdfBasicFont font, double size)
		{
			base.TextSetFont(font, size);

			SetForEachVisual(static (visual, kv) => visual.TextSetFont(kv.Key, kv.Value), new KeyValuePair<PdfBasicFont, double>(font, size));
		}


		internal override double TextCharacterSpacing
		{
			get => base.TextCharacterSpacing;
			set
			{
				base.TextCharacterSpacing = value;

				SetForEachVisual(static (visual, val) => visual.TextCharacterSpacing = val, value);
			}
		}

		internal override double TextWordSpacing
		{
			get => base.TextWordSpacing;
			set
			{
				base.TextWordSpacing = value;

				SetForEachVisual(static (visual, val) => visual.TextWordSpacing = val, value);
			}
		}

		internal override double TextHorizontalScaling
		{
			get => base.TextHorizontalScaling;
			set
			{
				base.TextHorizontalScaling = value;

				SetForEachVisual(static (visual, val) => visual.TextHorizontalScaling = val, value);
			}
		}

		internal override double TextLeading
		{
			get => base.TextLeading;
			set
			{
				base.TextLeading = value;

				SetForEachVisual(static (visual, val) => visual.TextLeading = val, value);
			}
		}

		internal override double TextRise
		{
			get => base.TextRise;
			set
			{
				base.TextRise = value;

				SetForEachVisual(static (visual, val) => visual.TextRise = val, value);
			}
		}

		internal override bool TextKnockout
		{
			get => base.TextKnockout;
			set
			{
				base.TextKnockout = value;

				SetForEachVisual(static (visual, val) => visual.TextKnockout = val, value);
			}
		}

		internal override bool ClipIsApplied
		{
			get => base.ClipIsApplied;
			set
			{
				base.ClipIsApplied = value;

				SetForEachVisual(static (visual, val) => visual.ClipIsApplied = val, value);
			}
		}

		internal override PdfFillRule ClipRule
		{
			get => base.ClipRule;
			set
			{
				base.ClipRule = value;

				SetForEachVisual(static (visual, val) => visual.ClipRule = val, value);
			}
		}

		internal override PdfDeviceIndependentFormatData DeviceIndependentData
		{
			set
			{
				base.DeviceIndependentData = value;

				SetForEachVisual(static (visual, val) => visual.DeviceIndependentData = val, PdfFormatHelper.GetCachedDeviceIndependentFormatData(this));
			}
		}

		internal override PdfColorRenderingIntent DeviceIndependentRenderingIntent
		{
			get => base.DeviceIndependentRenderingIntent;
			set
			{
				base.DeviceIndependentRenderingIntent = value;

				SetForEachVisual(static (visual, val) => visual.DeviceIndependentRenderingIntent = val, value);
			}
		}

		internal override PdfBasicObject DeviceIndependentBlendMode
		{
			get => base.DeviceIndependentBlendMode;
			set
			{
				base.DeviceIndependentBlendMode = value;

				SetForEachVisual(static (visual, val) => visual.DeviceIndependentBlendMode = val, value);
			}
		}

		internal override PdfBasicObject DeviceIndependentSoftMask
		{
			get => base.DeviceIndependentSoftMask;
			set
			{
				base.DeviceIndependentSoftMask = value;

				SetForEachVisual(static (visual, val) => visual.DeviceIndependentSoftMask = val, value);
			}
		}

		internal override bool DeviceIndependentAlphaSource
		{
			get => base.DeviceIndependentAlphaSource;
			set
			{
				base.DeviceIndependentAlphaSource = value;

				SetForEachVisual(static (visual, val) => visual.DeviceIndependentAlphaSource = val, value);
			}
		}

		internal override PdfName DeviceIndependentBlackPointCompensation
		{
			get => base.DeviceIndependentBlackPointCompensation;
			set
			{
				base.DeviceIndependentBlackPointCompensation = value;

				SetForEachVisual(static (visual, val) => visual.DeviceIndependentBlackPointCompensation = val, value);
			}
		}

		internal override PdfDeviceDependentFormatData DeviceDependentData
		{
			set
			{
				base.DeviceDependentData = value;

				SetForEachVisual(static (visual, val) => visual.DeviceDependentData = val, PdfFormatHelper.GetCachedDeviceDependentFormatData(this));
			}
		}

		internal override bool DeviceDependentOverprintFill
		{
			get => base.DeviceDependentOverprintFill;
			set
			{
				base.DeviceDependentOverprintFill = value;

				SetForEachVisual(static (visual, val) => visual.DeviceDependentOverprintFill = val, value);
			}
		}

		internal override bool DeviceDependentOverprintStroke
		{
			get => base.DeviceDependentOverprintStroke;
			set
			{
				base.DeviceDependentOverprintStroke = value;

				SetForEachVisual(static (visual, val) => visual.DeviceDependentOverprintStroke = val, value);
			}
		}

		internal override int DeviceDependentOverprintMode
		{
			get => base.DeviceDependentOverprintMode;
			set
			{
				base.DeviceDependentOverprintMode = value;

				SetForEachVisual(static (visual, val) => visual.DeviceDependentOverprintMode = val, value);
			}
		}

		internal override PdfBasicObject DeviceDependentBlackGeneration
		{
			get => base.DeviceDependentBlackGeneration;
			set
			{
				base.DeviceDependentBlackGeneration = value;

				SetForEachVisual(static (visual, val) => visual.DeviceDependentBlackGeneration = val, value);
			}
		}

		internal override PdfBasicObject DeviceDependentUndercolorRemoval
		{
			get => base.DeviceDependentUndercolorRemoval;
			set
			{
				base.DeviceDependentUndercolorRemoval = value;

				SetForEachVisual(static (visual, val) => visual.DeviceDependentUndercolorRemoval = val, value);
			}
		}

		internal override PdfBasicObject DeviceDependentTransfer
		{
			get => base.DeviceDependentTransfer;
			set
			{
				base.DeviceDependentTransfer = value;

				SetForEachVisual(static (visual, val) => visual.DeviceDependentTransfer = val, value);
			}
		}

		internal override PdfBasicObject DeviceDependentHalftone
		{
			get => base.DeviceDependentHalftone;
			set
			{
				base.DeviceDependentHalftone = value;

				SetForEachVisual(static (visual, val) => visual.DeviceDependentHalftone = val, value);
			}
		}

		internal override PdfPoint? DeviceDependentHalftoneOrigin
		{
			get => base.DeviceDependentHalftoneOrigin;
			set
			{
				base.DeviceDependentHalftoneOrigin = value;

				SetForEachVisual(static (visual, val) => visual.DeviceDependentHalftoneOrigin = val, value);
			}
		}

		internal override double DeviceDependentFlatness
		{
			get => base.DeviceDependentFlatness;
			set
			{
				base.DeviceDependentFlatness = value;

				SetForEachVisual(static (visual, val) => visual.DeviceDependentFlatness = val, value);
			}
		}

		internal override double DeviceDependentSmoothness
		{
			get => base.DeviceDependentSmoothness;
			set
			{
				base.DeviceDependentSmoothness = value;

				SetForEachVisual(static (visual, val) => visual.DeviceDependentSmoothness = val, value);
			}
		}

		#endregion Formatting

		/// <summary>
		/// Lazily yields every descendant of type TVisualElement, with its bounds mapped into the
		/// coordinates given by transform. A null or empty filter accepts every element type. When
		/// flattenForms is passed, it is forwarded to Elements.All.
		/// </summary>
		internal IEnumerable<(TVisualElement element, PdfQuad bounds)> GetVisualElementsAndBounds<TVisualElement>(
			PdfMatrix transform = default, bool flattenForms = true, params PdfContentElementType[] filterElementTypes)
			where TVisualElement : PdfVisualContentElement
		{
			// The enumerator is used directly, not through foreach, because its Transform property
			// is needed alongside Current.
			var allElementsEnumerator = Elements.All(transform, flattenForms).GetEnumerator();

			while (allElementsEnumerator.MoveNext())
				if (allElementsEnumerator.Current is TVisualElement element)
					if (filterElementTypes == null || filterElementTypes.Length == 0 || Array.IndexOf(filterElementTypes, element.ElementType) >= 0)
					{
						var bounds = element.Bounds;

						// The enumerator's Transform is read while it is positioned on this
						// element, so the bounds are mapped with the matrix that belongs to that
						// element's own nesting.
						allElementsEnumerator.Transform.Transform(ref bounds);

						yield return (element, bounds);
					}
		}

		/// <summary>
		/// Draws dashed outlines around descendants, using one colour per element type. With no
		/// filter, the six listed types are used.
		/// </summary>
		internal void DrawBounds(PdfMatrix transform = default, bool flattenForms = true, params PdfContentElementType[] filterElementTypes)
		{
			if (filterElementTypes == null || filterElementTypes.Length == 0)
				filterElementTypes = new[] {
					PdfContentElementType.Text, PdfContentElementType.Path, PdfContentElementType.Image,
					PdfContentElementType.Form, PdfContentElementType.Shading, PdfContentElementType.Group
				};

			// There is one list per filter entry, and the index of each list matches the type's
			// position in filterElementTypes.
			var boundsByElementType = new List<PdfQuad>[filterElementTypes.Length];

			for (int i = 0; i < boundsByElementType.Length; i++)
				boundsByElementType[i] = new List<PdfQuad>();

			// The enumeration finishes before any outline is drawn, so the outline paths added
			// afterwards are not picked up as elements to outline.
			foreach (var (element, bounds) in GetVisualElementsAndBounds<PdfVisualContentElement>(transform, flattenForms, filterElementTypes))
				boundsByElementType[Array.IndexOf(filterElementTypes, element.ElementType)].Add(bounds);

			// The colour is chosen by the element type's integer value, not by its position i in
			// the filter.
			var colors = new PdfColor[] { PdfColors.Red, PdfColors.Green, PdfColors.Blue, PdfColor.FromRgb(1, 1, 0), PdfColor.FromRgb(1, 0, 1), PdfColor.FromRgb(0, 1, 1) };

			for (int i = 0; i < boundsByElementType.Length; i++)
			{
				var boundsList = boundsByElementType[i];

				if (boundsList.Count > 0)
				{
					// Each non-empty list becomes one stroked path, whose stroke is then set to
					// dashed and coloured.
					var boundsGroup = DrawQuads(boundsList);
					var boundsStrokeFormat = boundsGroup.Format.Stroke;
					boundsStrokeFormat.DashPattern = PdfLineDashPatterns.Dash;
					boundsStrokeFormat.Color = colors[(int)filterElementTypes[i]];
				}
			}
		}

		/// <summary>
		/// Returns the mapped bounds of each text element in the group and its descendants, with
		/// forms flattened by default.
		/// </summary>
		[System.Reflection.Obfuscation]
		internal IEnumerable<PdfQuad> GetTextBounds(PdfMatrix transform = default) =>
			GetVisualElementsAndBounds<PdfTextContent>(transform).Select(static entry => entry.bounds);

		/// <summary>
		/// Turns each quad into a closed subpath, point0 → point1 → point2 → point3 → back to
		/// point0. All of them go into a single stroked path inside a new group appended at the end
		/// of Elements, and that path is returned so the caller can style it.
		/// </summary>
		[System.Reflection.Obfuscation]
		internal PdfPathContent DrawQuads(IEnumerable<PdfQuad> quads)
		{
			var subpaths = new List<PdfSubpath>();

			foreach (var quad in quads)
			{
				subpaths.Add(new PdfSubpath()
				{
					IsClosed = true,
					StartPoint = quad.point0,
					Segments =
					{
						new PdfLineSegment(quad.point1),
						new PdfLineSegment(quad.point2),
						new PdfLineSegment(quad.point3)
					}
				});
			}
			return Elements.AddGroup().Elements.AddPath(subpaths, PdfRenderingModes.Stroke);
		}

		/// <summary>
		/// A pure translation matrix (1,0,0,1,x,y) places the text at origin, and the text is
		/// inserted after the current last element.
		/// </summary>
		public void DrawText(PdfFormattedText formattedText, PdfPoint origin) =>
			DrawText(formattedText, new PdfMatrix(1, 0, 0, 1, origin.X, origin.Y), Elements.Last);

		public void DrawText(PdfFormattedText formattedText, PdfMatrix transform) =>
			DrawText(formattedText, transform, Elements.Last);

		/// <summary>
		/// zIndex may range from 0 to Elements.Count. It is mapped to the element the text goes
		/// after: Count maps to Last, 0 maps to First, and any other value maps to Elements[zIndex
		/// - 1]. For example, zIndex 3 with 5 elements gives Elements[2].
		/// </summary>
		internal void DrawText(PdfFormattedText formattedText, PdfMatrix transform, int zIndex)
		{
			if (formattedText == null)
				throw new ArgumentNullException(nameof(formattedText));
			if (zIndex < 0 || zIndex > Elements.Count)
				throw new ArgumentOutOfRangeException(nameof(zIndex), Messages.ArgumentOutOfRange(0, nameof(PdfContentGroup) + "." + nameof(Elements) + ".Count (" + Elements.Count + ")"));

			DrawText(formattedText, transform, zIndex == Elements.Count ?
				Elements.Last : zIndex == 0 ? Elements.First : Elements[zIndex - 1]);
		}

		/// <summary>
		/// The start point is shifted up by formattedText.Height so the text block sits with its
		/// lower edge at the origin. Identity and translation matrices are folded into that point
		/// and the text goes straight into Elements. Example: a translation of (50,100) with a
		/// height of 20 gives the point (50,120).
		/// </summary>
		internal void DrawText(PdfFormattedText formattedText, PdfMatrix transform, PdfContentElement previousElement)
		{
			PdfPoint point;
			PdfContentElementCollection elements;

			switch (transform.type)
			{
				case PdfMatrixTypes.Identity:
					point = new PdfPoint(0, formattedText.Height);
					elements = Elements;
					break;

				case PdfMatrixTypes.Translation:
					point = new PdfPoint(transform.offsetX, transform.offsetY + formattedText.Height);
					elements = Elements;
					break;

				// Any other matrix cannot be folded into a point. A subgroup carries the whole
				// transform instead, and the text is laid out at (0, Height) in the subgroup's own
				// space.
				default:
					point = new PdfPoint(0, formattedText.Height);

					PdfContentGroup subgroup;

					if (previousElement != null)
					{
						subgroup = Elements.AddGroupAfter(previousElement);
						// The previous element belongs to the outer collection, so it is cleared.
						// The text is then appended inside the new subgroup rather than positioned
						// relative to an element it does not contain.
						previousElement = null;
					}
					else
					{
						subgroup = Elements.AddGroup();
					}

					subgroup.transform = transform;
					elements = subgroup.Elements;
					break;
			}
			content.TextBuilder.Append(formattedText, point, elements, previousElement);
		}

		/// <summary>
		/// Places a single line with its lower edge at origin by adding the line height to Y.
		/// previousElement is passed by ref, so the builder can move it forward as it inserts
		/// elements.
		/// </summary>
		public void DrawText(PdfFormattedTextLine formattedTextLine, PdfPoint origin)
		{
			if (formattedTextLine == null)
				throw new ArgumentNullException(nameof(formattedTextLine));

			var textLine = formattedTextLine.line;
			var previousElement = Elements.Last;
			content.TextBuilder.Append(textLine, new GemBox.Drawing.Point(origin.X, origin.Y + textLine.Height), Elements, ref previousElement);
		}

		/// <summary>
		/// When image is null, the size falls back to default, and the null check further down
		/// still throws ArgumentNullException.
		/// </summary>
		public void DrawImage(PdfImage image, PdfPoint origin) =>
			DrawImage(image, origin, image?.Size ?? default);

		/// <summary>
		/// An image is drawn into the unit square. The matrix (w,0,0,h,x,y) scales that square to
		/// size and moves it to origin. Example: a 200×100 image at (10,20) covers
		/// (10,20)-(210,120).
		/// </summary>
		public void DrawImage(PdfImage image, PdfPoint origin, PdfSize size) =>
			DrawImage(image, new PdfMatrix(size.Width, 0, 0, size.Height, origin.X, origin.Y), Elements.Last);

		public void DrawImage(PdfImage image, PdfMatrix transform) =>
			DrawImage(image, transform, Elements.Last);

		internal void DrawImage(PdfImage image, PdfMatrix transform, PdfContentElement previousElement)
		{
			if (image == null)
				throw new ArgumentNullException(nameof(image));

			// Each image gets its own subgroup after previousElement, or at the end when that is
			// null. The image is passed through CloneIfNeeded with this content's document before
			// being added with the initial format and the given transform.
			var subgroup = previousElement == null ? Elements.AddGroup() : Elements.AddGroupAfter(previousElement);
			var image2 = (PdfImage)image.CloneIfNeeded(content.document);
			subgroup.Elements.AddImage(image2, PdfContentFormatData.Initial).transform = transform;
		}

		public void DrawAnnotation(PdfAnnotation annotation) =>
			DrawAnnotation(annotation, PdfMatrix.Identity);

		public void DrawAnnotation(PdfAnnotation annotation, PdfMatrix transform) =>
			DrawAnnotation(annotation, transform, PdfOutputDeviceType.Screen, Elements.Last);

		/// <summary>
		/// When no form is supplied, the annotation's appearance is updated first. IsVisible
		/// decides whether anything is drawn, and it outputs the appearance form, the target rect,
		/// its bounding box, and whether page rotation must be reflected.
		/// </summary>
		internal void DrawAnnotation(PdfAnnotation annotation, PdfMatrix transform, PdfOutputDeviceType outputDevice, PdfContentElement previousElement, PdfForm form = null)
		{
			if (annotation == null)
				throw new ArgumentNullException(nameof(annotation));

			if (form == null)
				annotation.Appearance.Update();

			if (annotation.IsVisible(outputDevice, form, out bool reflectRotate, out form, out var rect, out var bBox))
			{
				// For annotations that follow page rotation, the normalized page rotation is
				// applied around the rect's top-left corner. A rotation of 0 leaves transform
				// unchanged.
				if (reflectRotate && annotation.Page != null)
				{
					int rotation = PdfMatrix.GetNormalizedRotate(annotation.Page.Rotate);

					if (rotation != 0)
						transform.Rotate(rotation, rect.Left, rect.Top);
				}

				// ComputeTransform fits the form's bounding box, taken through the form's own
				// matrix, into rect. Prepend joins that fitting with the caller's transform into
				// the single matrix set on the form element.
				var matrix = form.Transform;
				var transformMatrix = PdfAppearance.ComputeTransform(rect, bBox, ref matrix);
				transform.Prepend(ref transformMatrix);

				// As with images, the form goes into its own subgroup after previousElement and is
				// first passed through CloneIfNeeded for this content's document.
				var subgroup = previousElement == null ? Elements.AddGroup() : Elements.AddGroupAfter(previousElement);
				var form2 = (PdfForm)form.CloneIfNeeded(content.document);
				subgroup.Elements.AddForm(form2, PdfContentFormatData.Initial).transform = transform;
			}
		}

		internal void DrawPage(PdfPage page, PdfMatrix transform, PdfOutputDeviceType outputDevice = PdfOutputDeviceType.Screen) =>
			DrawPage(page, transform, outputDevice, null);

		/// <summary>
		/// Converts the page into a form for this content's document and adds it in a new subgroup
		/// with the given transform. The internal overload passes null, so that subgroup is
		/// appended at the end.
		/// </summary>
		private void DrawPage(PdfPage page, PdfMatrix transform, PdfOutputDeviceType outputDevice, PdfContentElement previousElement)
		{
			if (page == null)
				throw new ArgumentNullException(nameof(page));

			var subgroup = previousElement == null ? Elements.AddGroup() : Elements.AddGroupAfter(previousElement);
			var form = (PdfForm)page.ConvertToForm(content.document);
			subgroup.Elements.AddForm(form, (PdfContentElement)null).transform = transform;
		}

		/// <summary>
		/// Returns the group's text in logical reading order rather than in content-stream order.
		/// </summary>
		public override string ToString() =>
			new PdfLogicalOrderTextExtractor(Elements).GetText();

		#endregion Had to suppress element attributes because their updates need to be propagated to child elements

		/// <summary>
		/// Only direct children are visited. A child that is itself a group runs its own overriding
		/// setter, which repeats this step, so a change reaches every depth. The value is passed as
		/// an argument so the static lambdas capture nothing.
		/// </summary>
		private void SetForEachVisual<T>(Action<PdfVisualContentElement, T> action, T value)
		{
			foreach (var element in Elements)
				if (element.IsVisual)
					action(((PdfVisualContentElement)element), value);
		}

		/// <summary>
		/// Routes the base class's cloning to Clone, so every copy of a group is built as a new
		/// group with copied children.
		/// </summary>
		private protected sealed override PdfContentElement CloneCore(PdfContentElementCollection collection, PdfCloneContext context) =>
			Clone(collection, context);

		/// <summary>
		/// Builds an empty group with the initial format, adds a clone of each child in the
		/// original order, and then copies the group's own members through CloneMembers.
		/// </summary>
		internal PdfContentGroup Clone(PdfContentElementCollection collection, PdfCloneContext context)
		{
			var result = new PdfContentGroup(collection, PdfContentFormatData.Initial);

			foreach (var item in Elements)
				result.Elements.AddNewClone(item, context);

			result.CloneMembers(this, context);
			return result;
		}
	}
}
