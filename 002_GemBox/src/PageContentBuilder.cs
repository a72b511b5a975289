/*
 * Turns a sequence of PDF content operators into a tree of content elements: save and restore open
 * and close nested groups, painting operators turn accumulated subpaths into path elements, and
 * text-showing operators add text elements that carry both the current transform and the text
 * matrix. Path operators collect subpaths in subpaths and currentSubpath until a painting or end
 * operator calls EndPath, which either merges them into the previous path element with matching
 * state or adds a new one, and then resets all path state. Text positioning updates textLineMatrix
 * and textMatrix, and textMatrixUpdated tells AddTextContent whether to first advance past the
 * previous text run. formState tracks form frames so GetAdjustedSettings can compensate the
 * captured matrix. Dispose closes any groups still open, completes the element collection and
 * raises the disposed handlers.
 */
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Content.Marked;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using TextStateFlags = TextState.TextStateFlags;

internal sealed class PageContentBuilder : ContentWriterBase, ContentWriter, IDisposable, IPdfGraphicsObject
{
	/// <summary>
	/// Current text matrix; shifted by single-number adjustments and advanced past the previous run
	/// when text follows text without repositioning.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfMatrix textMatrix;
	/// <summary>
	/// Matrix at the start of the current line; line moves translate it and then copy it into
	/// textMatrix.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfMatrix textLineMatrix;
	/// <summary>
	/// True when textMatrix was positioned explicitly since the last run; when false,
	/// AddTextContent first advances textMatrix past the last text element.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool textMatrixUpdated;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool disposed;
	/// <summary>
	/// Set by MoveTo and cleared after ClosePath or AddRectangle; CommitSubpath only keeps
	/// currentSubpath while this is true, so a subpath that was already committed or added is not
	/// added a second time.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool subpathStarted;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private List<PdfSubpath> subpaths;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfSubpath currentSubpath;
	/// <summary>
	/// Pending clip fill rule, recorded by ClipPathEvenOdd and reset to nonzero winding by every
	/// EndPath.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfFillRule clipFillRule;
	/// <summary>
	/// Pending clip flag; ORed into the paint mode by the next EndPath and then cleared.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PathPaintMode clipMode;
	/// <summary>
	/// Stack of form frames, pushed and popped together with graphics state save and restore; null
	/// when no form context is active.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private FormState formState;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private EventHandler<ContentEventArgs> resultRequested;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private EventHandler disposedHandlers;
	/// <summary>
	/// When true, EndPath appends subpaths to the previous path element if its state matches; read
	/// and written through IPdfGraphicsObject.IsClosed and SetClosed.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool mergeWithPrevious = true;

	internal PageContentBuilder(PdfDocument document, TextAppearance appearance, PdfContentElementCollection contentElements) :
		base(document, appearance, contentElements)
	{
		// Starts at page description level unless the source supplies a Type 3 glyph, in which
		// case the content is a glyph description.
		ContentKind = contentElements.Group.Context.Source.GetType3Glyph() == null ? Type3ContentKind.PageDescriptionLevel : Type3ContentKind.GlyphDescription;
		contentElements.Group.Context.RequiredTextState = TextStateFlags.None;
	}

	// Graphics State Control.
	public void SetLineWidth(double value) =>
		GraphicsStateExtensions.SetLineWidth(this, value, true);

	public void SetLineCap(PdfLineCap value) =>
		GraphicsStateExtensions.SetLineCap(this, value, true);

	public void SetLineJoin(PdfLineJoin value) =>
		GraphicsStateExtensions.SetLineJoin(this, value, true);

	public void SetMiterLimit(double value) =>
		GraphicsStateExtensions.SetMiterLimit(this, value, true);

	public void SetLineDashPattern(PdfLineDashPattern value) =>
		GraphicsStateExtensions.SetDashPattern(this, value, true);

	public void SetRenderingIntent(PdfObjectKey intent) =>
		GraphicsStateExtensions.SetRenderingIntent(this, intent, true);

	public void SetFlatness(double value) =>
		GraphicsStateExtensions.SetFlatness(this, value, true);

	public void SetGraphicsState(GraphicsStateResource saveState)
	{
		GraphicsStateExtensions.ApplyHandlers(this, saveState);
	}

	/// <summary>
	/// Opens a nested group holding the adjusted settings and the current matrix, so later elements
	/// go into it until RestoreGraphicsState; the form frame is pushed here so its depth stays in
	/// step with the group nesting.
	/// </summary>
	public void SaveGraphicsState()
	{
		PdfContentGroup group = CurrentElements.AddGroup(GetAdjustedSettings());
		group.TransformMatrix = CurrentMatrix;
		Enter(group);

		if (formState != null)
			formState = formState.PushFrame();
	}

	/// <summary>
	/// Pops the form frame, leaves the group and restores settings from the group's saved graphics
	/// state; a group that ends up with no elements is removed, so empty save and restore pairs
	/// leave nothing behind.
	/// </summary>
	public void RestoreGraphicsState()
	{
		if (formState != null)
			formState = formState.PopFrame();

		PdfContentGroup group = Leave();
		settings = group.GraphicsState;
		group.Elements.Complete();

		if (group.Elements.Count == 0)
			CurrentElements.Remove(group);
	}

	public void ConcatenateMatrix(double a, double b, double c, double d, double e, double f)
	{
		var matrix = new PdfMatrix(a, b, c, d, e, f);
		// Appends in place to CurrentMatrix; elements added afterwards copy CurrentMatrix as their
		// transform.
		CurrentMatrix.Append(in matrix);
	}

	/// <summary>
	/// The first call of a path switches ContentKind to a path object and creates the list; later
	/// calls commit the pending subpath before a new one is opened.
	/// </summary>
	private void BeginPath()
	{
		if (subpaths == null)
		{
			ContentKind = Type3ContentKind.PathObject;
			subpaths = new List<PdfSubpath>();
		}
		else
			CommitSubpath();
	}

	/// <summary>
	/// Adds currentSubpath only if MoveTo started it and it either has content or a clip is
	/// pending, so a bare start point survives only when clipping; currentSubpath itself is left in
	/// place for callers to replace.
	/// </summary>
	private void CommitSubpath()
	{
		var subpath = currentSubpath;

		if (subpath != null)
		{
			if (subpath.HasContent() || clipMode == PathPaintMode.Clip)
			{
				if (subpathStarted)
					(subpaths ?? (subpaths = new List<PdfSubpath>())).Add(currentSubpath);
			}
		}
	}

	/// <summary>
	/// A move on a subpath that has no segments only shifts its start point, so consecutive moves
	/// collapse into one subpath; otherwise the pending subpath is committed and a new one is
	/// opened.
	/// </summary>
	public void MoveTo(PdfPoint point)
	{
		if (currentSubpath != null && currentSubpath.Segments.Count == 0)
		{
			currentSubpath.StartPoint = point;
		}
		else
		{
			BeginPath();
			currentSubpath = new PdfSubpath(point, false);
		}

		subpathStarted = true;
	}

	public void LineTo(PdfPoint point)
	{
		// Needs a current subpath from MoveTo, ClosePath or AddRectangle; the same holds for every
		// curve operator below.
		currentSubpath.Segments.Add(new PdfLineSegment(point));
	}

	public void CurveTo(PdfPoint point1, PdfPoint point2, PdfPoint point3)
	{
		// A cubic Bézier segment is stored as a PdfLineSegment built from three points.
		currentSubpath.Segments.Add(new PdfLineSegment(point1, point2, point3));
	}

	public void CurveToV(PdfPoint point2, PdfPoint point3)
	{
		var subpath = currentSubpath;

		// The first control point is the subpath's end point, read before this segment is added.
		subpath.Segments.Add(new PdfLineSegment(subpath.GetEndPoint(), point2, point3));
	}

	public void CurveToY(PdfPoint point1, PdfPoint point3)
	{
		// The second control point repeats the end point.
		currentSubpath.Segments.Add(new PdfLineSegment(point1, point3, point3));
	}

	public void ClosePath()
	{
		if (currentSubpath == null)
			return;

		// Marks the subpath closed and commits it, then starts an empty subpath at the same start
		// point; subpathStarted is cleared, so CommitSubpath ignores the new subpath until a
		// MoveTo sets the flag again.
		currentSubpath.IsClosed = true;
		CommitSubpath();
		currentSubpath = new PdfSubpath(currentSubpath.StartPoint, false);

		subpathStarted = false;
	}

	public void AddRectangle(PdfPoint center, double startAngle, double sweepAngle)
	{
		// The subpath built from center, startAngle and sweepAngle goes straight into the list
		// without passing through CommitSubpath, and an unstarted subpath is then left at center.
		BeginPath();

		subpaths.Add(new PdfSubpath(center, startAngle, sweepAngle, true));

		currentSubpath = new PdfSubpath(center, false);
		subpathStarted = false;
	}

	public void StrokePath() =>
		EndPath(PathPaintMode.Stroke, PdfFillRule.NonzeroWindingNumber);

	public void CloseAndStrokePath()
	{
		// Only marks the subpath closed; EndPath then commits it, unlike ClosePath, which commits
		// and replaces it immediately.
		currentSubpath.IsClosed = true;
		StrokePath();
	}

	public void FillPath() =>
		EndPath(PathPaintMode.Fill, PdfFillRule.NonzeroWindingNumber);

	[Obsolete("Use FillPath instead.")]
	public void FillPathLegacy() =>
		FillPath();

	public void FillPathEvenOdd() =>
		EndPath(PathPaintMode.Fill, PdfFillRule.EvenOdd);

	public void FillAndStrokePath() =>
		EndPath(PathPaintMode.Fill | PathPaintMode.Stroke, PdfFillRule.NonzeroWindingNumber);

	public void FillAndStrokePathEvenOdd() =>
		EndPath(PathPaintMode.Fill | PathPaintMode.Stroke, PdfFillRule.EvenOdd);

	public void CloseFillAndStrokePath()
	{
		currentSubpath.IsClosed = true;
		FillAndStrokePath();
	}

	public void CloseFillAndStrokePathEvenOdd()
	{
		currentSubpath.IsClosed = true;
		FillAndStrokePathEvenOdd();
	}

	/// <summary>
	/// Paints nothing: the subpaths are kept only if a clip is pending or they merge into the
	/// previous path element; otherwise they are discarded.
	/// </summary>
	public void EndPath() =>
		EndPath(PathPaintMode.None, PdfFillRule.NonzeroWindingNumber);

	/// <summary>
	/// Commits the last subpath, then merges or adds it. All path state, including the pending
	/// clip, is reset afterwards whether or not anything was added.
	/// </summary>
	private void EndPath(PathPaintMode paintMode, PdfFillRule fillRule)
	{
		CommitSubpath();

		if (subpaths?.Count > 0)
		{
			TextAppearance drawingContext = GetAdjustedSettings();

			// A clip recorded by ClipPath joins the painting mode; for example, ClipPath followed
			// by FillPath gives Fill | Clip.
			paintMode |= clipMode;

			var closedContent = CurrentElements.LastPathContent;

			// A merge requires a previous path element that matches the drawing state, matrix,
			// paint mode and both fill rules, and mergeWithPrevious must be true; a missing
			// previous element counts as no match.
			if (closedContent?.MatchesState(drawingContext, ref CurrentMatrix, paintMode, fillRule, clipFillRule) == true && mergeWithPrevious)
			{
				closedContent.Subpaths.AddRange(subpaths);
			}
			else if (paintMode != PathPaintMode.None)
			{
				CurrentElements.AddPath(subpaths, drawingContext, paintMode, fillRule, clipFillRule).TransformMatrix = CurrentMatrix;
			}
		}

		subpaths = null;
		currentSubpath = null;
		subpathStarted = false;
		clipFillRule = PdfFillRule.NonzeroWindingNumber;
		clipMode = PathPaintMode.None;
		ContentKind = Type3ContentKind.PageDescriptionLevel;
	}

	/// <summary>
	/// Only records the clip; it takes effect when the following painting operator reaches EndPath.
	/// </summary>
	public void ClipPath()
	{
		ContentKind = Type3ContentKind.ClippingPathObject;
		clipMode = PathPaintMode.Clip;
	}

	public void ClipPathEvenOdd()
	{
		ContentKind = Type3ContentKind.ClippingPathObject;
		clipFillRule = PdfFillRule.EvenOdd;
		clipMode = PathPaintMode.Clip;
	}

	// Text Object.
	public void BeginText()
	{
		// Both text matrices start at identity and are marked updated, so the first run is placed
		// at the text origin rather than after an earlier run.
		ContentKind = Type3ContentKind.TextObject;
		textMatrix = textLineMatrix = PdfMatrix.Identity;
		textMatrixUpdated = true;
	}

	public void EndText()
	{
		textLineMatrix = textMatrix = default(PdfMatrix);
		ContentKind = Type3ContentKind.PageDescriptionLevel;
	}

	// Text State.
	public void SetCharacterSpacing(double value) =>
		GraphicsStateExtensions.SetCharacterSpacing(this, value, true);

	public void SetWordSpacing(double value) =>
		GraphicsStateExtensions.SetWordSpacing(this, value, true);

	/// <summary>
	/// The operand is a percentage; for example, 80 is stored as 0.8.
	/// </summary>
	public void SetHorizontalScaling(double value) =>
		GraphicsStateExtensions.SetHorizontalScaling(this, value / 100d, true);

	public void SetLeading(double value) =>
		GraphicsStateExtensions.SetLeading(this, value, true);

	public void SetFontAndSize(PdfBasicFont font, double fontSize) =>
		GraphicsStateExtensions.SetFont(this, font, fontSize, true);

	public void SetTextRenderingMode(PaintMode textRenderingMode) =>
		GraphicsStateExtensions.SetRenderingMode(this, textRenderingMode, true);

	public void SetTextRise(double value) =>
		GraphicsStateExtensions.SetRise(this, value, true);

	public void MoveText(PdfPoint point)
	{
		textLineMatrix.TranslateBy(in point);

		textMatrix = textLineMatrix;
		textMatrixUpdated = true;
	}

	public void MoveTextAndSetLeading(PdfPoint point)
	{
		// Leading becomes the negated Y offset, so a move of (0, -14) sets leading 14, which
		// NextLine later uses.
		GraphicsStateExtensions.SetLeading(this, -point.Y, true);

		textLineMatrix.TranslateBy(in point);

		textMatrix = textLineMatrix;
		textMatrixUpdated = true;
	}

	public void SetTextMatrix(double a, double b, double c, double d, double e, double f)
	{
		textLineMatrix = textMatrix = new PdfMatrix(a, b, c, d, e, f);
		textMatrixUpdated = true;
	}

	private double GetLeading()
	{
		return settings.GetGlyphs().GetLeading();
	}

	public void NextLine()
	{
		// If the current text state never set leading, Leading is marked as a required text state
		// flag in the context before the default value is used.
		if (settings.GetGlyphs().IsNotSet(TextStateFlags.Leading))
			CurrentElements.Group.Context.RequiredTextState |= TextStateFlags.Leading;

		textLineMatrix.TranslateY(-GetLeading());

		textMatrix = textLineMatrix;
		textMatrixUpdated = true;
	}

	public void ShowText(PdfEncodedContentString textString)
	{
		AddTextContent(textString);
	}

	public void NextLineShowText(PdfEncodedContentString textString)
	{
		if (settings.GetGlyphs().IsNotSet(TextStateFlags.Leading))
			CurrentElements.Group.Context.RequiredTextState |= TextStateFlags.Leading;

		textLineMatrix.TranslateY(-GetLeading());

		textMatrix = textLineMatrix;
		textMatrixUpdated = true;

		AddTextContent(textString);
	}

	public void MoveTextAndShowText(double wordSpacing, double characterSpacing, PdfEncodedContentString textString)
	{
		if (settings.GetGlyphs().IsNotSet(TextStateFlags.Leading))
			CurrentElements.Group.Context.RequiredTextState |= TextStateFlags.Leading;

		// Spacing is set before the line move and before the text is added, so the new text
		// element's settings include both values.
		GraphicsStateExtensions.SetWordSpacing(this, wordSpacing, true);
		GraphicsStateExtensions.SetCharacterSpacing(this, characterSpacing, true);

		textLineMatrix.TranslateY(-GetLeading());

		textMatrix = textLineMatrix;
		textMatrixUpdated = true;

		AddTextContent(textString);
	}

	/// <summary>
	/// A plain string is shown as is; an array holding exactly one number only moves the text
	/// position, and any other array is shown as text.
	/// </summary>
	public void ShowAdjustedText(PdfEncodedContentString textString)
	{
		PdfBasicObject textAdjustment = textString.GetContent();

		if (textAdjustment.ObjectType == PdfBasicObjectType.String)
		{
			AddTextContent(textString);
		}
		else if (textAdjustment.ObjectType == PdfBasicObjectType.Array)
		{
			var array = (PdfArray)textAdjustment;

			if (array.Count == 1 && array[0] is PdfNumber number)
			{
				var textState = settings.GetGlyphs();
				// The adjustment is in thousandths of text space, scaled by font size and negated;
				// with size 10, an entry of -250 gives tx = 2.5. Fonts with vertical metrics move
				// along Y, and other fonts move along X after horizontal scaling.
				double tx = -number.Value * textState.GetFontSize() * 0.001;

				if (textState.GetFont().HasVerticalMetrics())
				{
					textMatrix.TranslateY(tx);
				}
				else
				{
					tx *= textState.GetHorizontalScaling();
					textMatrix.TranslateX(tx);
				}

				// Counts as explicit positioning, so the next run is not also advanced past the
				// previous one.
				textMatrixUpdated = true;
			}
			else
			{
				AddTextContent(textString);
			}
		}
	}

	/// <summary>
	/// Empty strings add nothing and leave the matrix state untouched.
	/// </summary>
	private void AddTextContent(PdfEncodedContentString textString)
	{
		if (textString.IsEmpty())
			return;

		// Without explicit positioning since the last run, textMatrix is advanced over the
		// previous element's encoded text using that element's text state, and any flags that
		// state left unset are marked as required.
		if (!textMatrixUpdated)
		{
			var textContent = CurrentElements.LastTextContent;

			if (textContent != null)
			{
				CurrentElements.Group.Context.RequiredTextState |= textContent.GraphicsState.GetGlyphs().GetUnsetFlags();
				textContent.EncodedText.TransformMatrix(ref textMatrix, textContent.GraphicsState.GetGlyphs());
				textMatrixUpdated = true;
			}
		}

		// The element captures both CurrentMatrix and textMatrix; clearing the flag afterwards
		// lets consecutive runs chain one after another.
		var textElement = CurrentElements.AddText(textString, GetAdjustedSettings(), false);

		textElement.TransformMatrix = CurrentMatrix;
		textElement.TextMatrix = textMatrix;

		textMatrixUpdated = false;
	}

	// Type 3 Fonts
	public void AddPointMarker(PdfPoint point)
	{
		ContentKind = Type3ContentKind.PageDescriptionLevel;

		var type3Font = CurrentElements.Group.Context.Source.GetType3Glyph();

		if (type3Font == null)
			return;

		var d0Operator = new PlacementInfo();
		d0Operator.SetPosition(point);

		type3Font.SetGeometry(d0Operator);
	}

	/// <summary>
	/// Works like AddPointMarker, and also records bounds spanned by secondPoint and thirdPoint.
	/// </summary>
	public void AddRectangleMarker(PdfPoint point, PdfPoint secondPoint, PdfPoint thirdPoint)
	{
		ContentKind = Type3ContentKind.PageDescriptionLevel;

		var type3Font = CurrentElements.Group.Context.Source.GetType3Glyph();

		if (type3Font == null)
			return;

		var d1Operator = new PlacementInfo();
		d1Operator.SetPosition(point);
		d1Operator.SetBounds(PdfRectangle.Create(secondPoint.X, secondPoint.Y, thirdPoint.X, thirdPoint.Y));

		type3Font.SetGeometry(d1Operator);
	}

	// Colors.
	public void SetStrokeColorSpace(PdfColorSpace colorSpace) =>
		GraphicsStateExtensions.SetStrokeColorSpace(this, colorSpace, true);

	public void SetFillColorSpace(PdfColorSpace colorSpace) =>
		GraphicsStateExtensions.SetFillColorSpace(this, colorSpace, true);

	/// <summary>
	/// ColorValue4.Create receives the optional pattern, which is null for plain components.
	/// </summary>
	public void SetStrokeColor(IList<double> components) =>
		GraphicsStateExtensions.SetStrokeColorValue(this, ColorValue4.Create(components, null, false), true);

	public void SetStrokeColor(IList<double> components, PdfPattern pattern) =>
		GraphicsStateExtensions.SetStrokeColorValue(this, ColorValue4.Create(components, pattern, false), true);

	public void SetFillColor(IList<double> components) =>
		GraphicsStateExtensions.SetFillColorValue(this, ColorValue4.Create(components, null, false), true);

	public void SetFillColor(IList<double> components, PdfPattern pattern) =>
		GraphicsStateExtensions.SetFillColorValue(this, ColorValue4.Create(components, pattern, false), true);

	/// <summary>
	/// The single-, three- and four-component overloads fix the colour space to device gray, RGB
	/// and CMYK.
	/// </summary>
	public void SetStrokeColor(double gray) =>
		GraphicsStateExtensions.SetStrokeColor(this, new PdfColor(DeviceGrayColorSpace.Instance, new UnitValue(gray)), true);

	public void SetFillColor(double gray) =>
		GraphicsStateExtensions.SetFillColor(this, new PdfColor(DeviceGrayColorSpace.Instance, new UnitValue(gray)), true);

	public void SetStrokeColor(double red, double green, double blue) =>
		GraphicsStateExtensions.SetStrokeColor(this, new PdfColor(DeviceRgbColorSpace.Instance, new DoubleVector3(red, green, blue)), true);

	public void SetFillColor(double red, double green, double blue) =>
		GraphicsStateExtensions.SetFillColor(this, new PdfColor(DeviceRgbColorSpace.Instance, new DoubleVector3(red, green, blue)), true);

	public void SetStrokeColor(double cyan, double magenta, double yellow, double black) =>
		GraphicsStateExtensions.SetStrokeColor(this, new PdfColor(DeviceCmykColorSpace.Instance, new CmykColorValues(cyan, magenta, yellow, black)), true);

	public void SetFillColor(double cyan, double magenta, double yellow, double black) =>
		GraphicsStateExtensions.SetFillColor(this, new PdfColor(DeviceCmykColorSpace.Instance, new CmykColorValues(cyan, magenta, yellow, black)), true);

	// XObject Operators.
	public void PaintShading(PdfShading shading)
	{
		CurrentElements.AddShading(shading, GetAdjustedSettings(), false).TransformMatrix = CurrentMatrix;
	}

	public void PaintInlineImage(PdfImage image)
	{
		// The inline image is locked before it becomes an element.
		image.Lock();
		CurrentElements.AddImage(image, GetAdjustedSettings(), true, false).TransformMatrix = CurrentMatrix;
	}

	public void PaintExternalObject(PdfExternalObject externalObject)
	{
		// Objects whose flags report Image become image elements, and every other external object
		// is added as a form.
		if (externalObject.GetFlags() == PdfObjectType.Image)
			CurrentElements.AddImage((PdfImage)externalObject, GetAdjustedSettings(), false, false).TransformMatrix = CurrentMatrix;
		else
			CurrentElements.AddForm(externalObject, GetAdjustedSettings()).TransformMatrix = CurrentMatrix;
	}

	// Marked Content Operators.
	public void AddMarkedPoint(PdfContentMarkTag tag)
	{
		var markItem = CurrentElements.AddMark(PdfContentMarkType.Point);
		markItem.Tag = tag;
	}

	public void AddMarkedPointWithProperties(PdfContentMarkTag tag, PdfContentMarkProperties properties)
	{
		var markItem = CurrentElements.AddMark(PdfContentMarkType.Point);
		markItem.Tag = tag;
		markItem.properties = LockProperties(properties);
	}

	public void BeginMarkedContent(PdfContentMarkTag tag)
	{
		var markItem = CurrentElements.AddMark(PdfContentMarkType.Start);
		markItem.Tag = tag;
	}

	public void BeginMarkedContentWithProperties(PdfContentMarkTag tag, PdfContentMarkProperties properties)
	{
		var markItem = CurrentElements.AddMark(PdfContentMarkType.Start);
		markItem.Tag = tag;
		markItem.properties = LockProperties(properties);
	}

	public void EndMarkedContent()
	{
		CurrentElements.AddMark(PdfContentMarkType.End);
	}

	/// <summary>
	/// Only a dictionary without indirect references is locked; any other properties are returned
	/// unchanged.
	/// </summary>
	private static PdfContentMarkProperties LockProperties(PdfContentMarkProperties properties)
	{
		if (properties.BasicObject.ObjectType == PdfBasicObjectType.Dictionary && !properties.BasicObject.HasIndirect())
			properties.Lock();

		return properties;
	}

	// Compatibility Operators.
	public void NoOpStart()
	{
	}

	/// <summary>
	/// Compatibility section markers add nothing to the element tree, and neither do the reference
	/// and notification callbacks below.
	/// </summary>
	public void NoOpEnd()
	{
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public PdfStreamSegment ContentResult
	{
		// Raises resultRequested with fresh args and returns what the handlers stored; with no
		// handlers the invocation and assignment are skipped, args stays null, and the result is
		// null.
		get
		{
			var args = default(ContentEventArgs);

			resultRequested?.Invoke(this, args = new ContentEventArgs());

			return args?.GetResult();
		}
	}

	public void AddResultRequested(EventHandler<ContentEventArgs> handler) =>
		resultRequested += handler;

	public void RemoveResultRequested(EventHandler<ContentEventArgs> handler) =>
		resultRequested -= handler;

	public void AddDisposed(EventHandler handler) =>
		disposedHandlers += handler;

	public void RemoveDisposed(EventHandler handler) =>
		disposedHandlers -= handler;

	public void HandleReference(TypedValueChain textAlign, NamedReference textAlignVertical)
	{
	}

	public void HandleNamedNotification(string format, PdfOperandList operands)
	{
	}

	public void HandleNotification()
	{
	}

	public void HandleNamedNotification(string format)
	{
	}

	/// <summary>
	/// Runs only once. It restores every group still open until the root collection is current, so
	/// unbalanced saves are closed, then completes the root and notifies the disposed handlers.
	/// </summary>
	public void Dispose()
	{
		if (disposed)
			return;

		disposed = true;

		while (CurrentElements.Group.ParentElements != null)
		{
			RestoreGraphicsState();
		}

		CurrentElements.Complete();

		disposedHandlers?.Invoke(this, EventArgs.Empty);
	}

	/// <summary>
	/// A dictionary argument starts or reinitialises the form frame with the current matrix and
	/// elements. Otherwise a nested frame is reset to identity, while a frame with no parent is
	/// dropped.
	/// </summary>
	internal void UpdateFormContext(PdfBasicObject onApplicationControlStream)
	{
		if (onApplicationControlStream.ObjectType == PdfBasicObjectType.Dictionary)
		{
			(formState ?? (formState = new FormState())).Initialize(CurrentMatrix, CurrentElements);
		}
		else if (formState != null)
		{
			if (formState.Previous != null)
			{
				formState.Initialize(PdfMatrix.Identity, CurrentElements);
			}
			else
			{
				formState = null;
			}
		}
	}

	private TextAppearance GetAdjustedSettings()
	{
		bool transformFixApplied = false;

		// With an active form frame and a dictionary line setting, the matrix relative to the
		// frame's elements is computed. If it differs from the frame's matrix and can be inverted,
		// its inverse times the frame matrix is set before the settings are captured.
		if (formState != null && settings.GetLine().GetBasicObject().ObjectType == PdfBasicObjectType.Dictionary)
		{
			var revertedCtm = formState.ComputeRelativeMatrix(CurrentMatrix, CurrentElements);

			if (!revertedCtm.IsApproximatelyEqual(ref formState.Matrix) && revertedCtm.Invert())
			{
				revertedCtm.Append(in formState.Matrix);
				GraphicsStateExtensions.SetMatrix(this, revertedCtm);
				transformFixApplied = true;
			}
		}

		TextAppearance drawingContext = GetSettings();

		if (transformFixApplied)
			GraphicsStateExtensions.SetMatrix(this, PdfMatrix.Identity);

		return drawingContext;
	}

	/// <summary>
	/// The graphics object's matrix is the text matrix, and IsClosed and SetClosed map to
	/// mergeWithPrevious.
	/// </summary>
	PdfMatrix IPdfGraphicsObject.GetMatrix() => textMatrix;

	bool IPdfGraphicsObject.IsClosed() => mergeWithPrevious;

	void IPdfGraphicsObject.SetClosed(bool value) => mergeWithPrevious = value;

	PdfPathContent IPdfGraphicsObject.GetPathContent() => CurrentElements.LastPathContent;

	TextAppearance IPdfGraphicsObject.GetPathStyle() => GetAdjustedSettings();

	/// <summary>
	/// A frame in a linked stack: Previous is the enclosing frame, and PushFrame copies Matrix and
	/// Elements so an inner frame starts with its outer frame's values.
	/// </summary>
	private sealed class FormState
	{
		public FormState Previous;
		public PdfMatrix Matrix;
		public PdfContentElementCollection Elements;

		public void Initialize(PdfMatrix matrix, PdfContentElementCollection content)
		{
			Matrix = matrix;
			Elements = content;
		}

		public FormState PushFrame()
		{
			return new FormState { Matrix = Matrix, Elements = Elements, Previous = this };
		}

		public FormState PopFrame()
		{
			return Previous;
		}

		/// <summary>
		/// Walks upward from content through the parent groups until it reaches Elements,
		/// prepending each group's transform; Elements must be content itself or one of its
		/// ancestors.
		/// </summary>
		public PdfMatrix ComputeRelativeMatrix(PdfMatrix matrix, PdfContentElementCollection content)
		{
			while (!ReferenceEquals(content, Elements))
			{
				matrix.Prepend(in content.Group.TransformMatrix);
				content = content.Group.ParentElements;
			}
			return matrix;
		}
	}
}
