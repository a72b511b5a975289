/*
 * Holds unrelated internal helpers for a PDF library: a bit writer that stuffs a zero bit after
 * every 0xFF byte, a writer that turns a content element tree back into content stream operators,
 * path clipping shortcuts, form data exporter selection, a TIFF array value, a text operator
 * descriptor, an embedded template document, and an RGB 5-6-5 pixel view. StuffedBitWriter keeps a
 * partial byte between calls and must be flushed (FinishAndGetLength) before its count is final.
 * ContentElementWriter tracks the current transform, text matrix and marked content depth across
 * its recursive calls, so its methods rely on running in document order on one instance.
 */
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Marked;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Forms;
using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;

/// <summary>
/// Packs bits MSB first into ByteBuffer2. A completed 0xFF byte is held back in pendingOnesRun and
/// the next byte starts at bit 6, so its top bit stays zero; that next byte can reach at most 127
/// and so never becomes 0xFF itself.
/// </summary>
internal sealed class StuffedBitWriter {
	/// <summary>
	/// When set, Flush writes the held 0xFF followed by 42 if no bits came after it.
	/// </summary>
	private bool emitEndMarker;
	internal bool pendingOnesRun;
	internal ByteBuffer2 output;
	internal int currentByte;
	internal int byteCount;
	/// <summary>
	/// Next bit position to fill in currentByte: 7 for a fresh byte, 6 right after a held 0xFF.
	/// </summary>
	internal int bitIndex = 7;

	internal StuffedBitWriter(ByteBuffer2 output) {
		this.output = output;
	}

	internal void SetEmitEndMarker(bool value) {
		this.emitEndMarker = value;
	}

	/// <summary>
	/// Same packing as WriteBit, with the state kept in locals during the loop and stored back at
	/// the end. Example: eight 1 bits build 255, so nothing is written, pendingOnesRun turns on and
	/// index becomes 6; bits 1,0 then give value 64 at index 4.
	/// </summary>
	internal void WriteBits(int[] bits, int count) {
		int i;
		int value = this.currentByte;
		int index = this.bitIndex;
		for (i = 0; i < count; i++) {
			// Only the low bit of each entry is used.
			value |= (bits[i] & 1) << index--;
			if (index < 0) {
				// A byte other than 0xFF releases any held 0xFF first, keeping the output order.
				if (value != 255) {
					if (this.pendingOnesRun) {
						this.output.Append(255);
						this.byteCount++;
						this.pendingOnesRun = false;
					}
					this.output.Append(value);
					this.byteCount++;
					index = 7;
				} else {
					this.pendingOnesRun = true;
					index = 6;
				}
				value = 0;
			}
		}
		this.currentByte = value;
		this.bitIndex = index;
	}

	internal void WriteBit(int bit) {
		this.currentByte |= (bit & 1) << this.bitIndex--;
		if (this.bitIndex < 0) {
			if (this.currentByte != 255) {
				if (this.pendingOnesRun) {
					this.output.Append(255);
					this.byteCount++;
					this.pendingOnesRun = false;
				}
				this.output.Append(this.currentByte);
				this.byteCount++;
				this.bitIndex = 7;
			} else {
				this.pendingOnesRun = true;
				this.bitIndex = 6;
			}
			this.currentByte = 0;
		}
	}

	/// <summary>
	/// Writes any partial byte, padding its unused low bits with Parsing.zjy(42, 6 - bitIndex).
	/// With a held 0xFF and no bits after it, the 0xFF and 42 are written only when emitEndMarker
	/// is set.
	/// </summary>
	internal void Flush() {
		if (this.pendingOnesRun) {
			// Bits follow the held 0xFF, so it is written before the padded partial byte.
			if (this.bitIndex != 6) {
				this.output.Append(255);
				this.byteCount++;
				this.pendingOnesRun = false;
				this.currentByte |= Parsing.zjy(42, 6 - this.bitIndex);
				this.output.Append(this.currentByte);
				this.byteCount++;
				this.bitIndex = 7;
				this.currentByte = 0;
				return;
			}
			if (this.emitEndMarker) {
				this.output.Append(255);
				this.byteCount++;
				this.output.Append(42);
				this.byteCount++;
				this.bitIndex = 7;
				this.currentByte = 0;
				this.pendingOnesRun = false;
				return;
			}
		} else if (this.bitIndex != 7) {
			this.currentByte |= Parsing.zjy(42, 6 - this.bitIndex);
			this.output.Append(this.currentByte);
			this.byteCount++;
			this.bitIndex = 7;
			this.currentByte = 0;
		}
	}

	/// <summary>
	/// Flushes, returns the bytes counted since the last Reset, then clears state for the next run;
	/// the buffer itself is left as is.
	/// </summary>
	public int FinishAndGetLength() {
		this.Flush();
		int result = this.byteCount;
		this.Reset();
		return result;
	}

	/// <summary>
	/// emitEndMarker and the output buffer are kept.
	/// </summary>
	internal void Reset() {
		this.pendingOnesRun = false;
		this.bitIndex = 7;
		this.currentByte = 0;
		this.byteCount = 0;
	}

	/// <summary>
	/// Bytes written so far plus what Flush would add: 2 when a 0xFF is held (the 0xFF and one more
	/// byte), 1 for a partial byte, otherwise 0.
	/// </summary>
	internal int GetLengthEstimate() {
		if (this.pendingOnesRun) {
			return this.byteCount + 2;
		}
		return this.byteCount + ((this.bitIndex != 7) ? 1 : 0);
	}
}

/// <summary>
/// Plain holder for one Equatable and four DecorationEffect values, each with a getter and a setter
/// overload.
/// </summary>
internal sealed class DecorationStyle : FontHandle {
	private Equatable primary;
	private DecorationEffect secondary;
	private DecorationEffect tertiary;
	private DecorationEffect quaternary;
	private DecorationEffect quinary;

	public Equatable Primary() {
		return this.primary;
	}

	public void Primary(Equatable value) {
		this.primary = value;
	}

	public DecorationEffect Secondary() {
		return this.secondary;
	}

	public void Secondary(DecorationEffect value) {
		this.secondary = value;
	}

	public DecorationEffect Tertiary() {
		return this.tertiary;
	}

	public void Tertiary(DecorationEffect value) {
		this.tertiary = value;
	}

	public DecorationEffect Quaternary() {
		return this.quaternary;
	}

	public void Quaternary(DecorationEffect value) {
		this.quaternary = value;
	}

	public DecorationEffect Quinary() {
		return this.quinary;
	}

	public void Quinary(DecorationEffect value) {
		this.quinary = value;
	}
}

/// <summary>
/// Writes a tree of content elements to a ContentWriter, emitting only the transform and state
/// changes between consecutive elements.
/// </summary>
internal sealed class ContentElementWriter : ContentWriterBase {
	/// <summary>
	/// Shared by every ApplyGraphicsState call on this instance, so graphics state resources are
	/// matched with DictionaryComparer across all written elements.
	/// </summary>
	private readonly System.Collections.Generic.IDictionary<GraphicsStateResource, GraphicsStateResource> resourceMap = new Dictionary<GraphicsStateResource, GraphicsStateResource>(DictionaryComparer.Instance);
	private readonly ContentWriter writer;
	private readonly bool reuseResources;
	/// <summary>
	/// Marked content sections opened and not yet closed; End marks are written only while it is
	/// positive.
	/// </summary>
	private int markDepth;
	/// <summary>
	/// Per-text-object state: qgz holds the previous text matrix and qhc the marks opened inside
	/// the current text object.
	/// </summary>
	private readonly aeo textObjectState = new aeo();

	internal ContentElementWriter(PdfDocument document, PdfContentElementCollection elements, ContentWriter writer, bool reuseResources = true, TextAppearance appearance = null)
			: base(document, appearance, elements) {
		this.writer = writer;
		this.reuseResources = reuseResources;
		// When geometry is found, its position goes to the writer, together with the bounds'
		// lower-left and upper-right corners when bounds exist.
		PdfObjectWrapper wrapper = elements.bloa.blmx.bllp.__n079ed2e60ed1c97c347a8ba0();
		if (wrapper != null) {
			PlacementInfo placement = wrapper.GetOrCreateGeometry();
			GemBox.Pdf.PdfRectangle bounds = placement.GetBounds();
			if (bounds == null) {
				this.writer.__n7ac5f332bd9dc128bd8d7939(placement.GetPosition());
				return;
			}
			this.writer.__n7ac5f332bd9dc128bd8d7939(placement.GetPosition(), new PdfPoint(bounds.Left, bounds.Bottom), new PdfPoint(bounds.Right, bounds.Top));
		}
	}

	/// <summary>
	/// Dispatches each element by its type; types not listed are skipped. Called again by
	/// WriteGroup for nested groups.
	/// </summary>
	public void RewriteElements(PdfContentElementCollection elements) {
		elements.blof();
		foreach (ContentElement current in elements.blpe()) {
			switch (current.adjq()) {
			case PdfContentElementType.Text:
				this.WriteTextObject(current);
				break;
			case PdfContentElementType.Path:
				this.WritePathContent(current);
				break;
			case PdfContentElementType.Image:
				this.WriteImage((PdfImageContent)current.adjr());
				break;
			case PdfContentElementType.Form:
				this.WriteForm((PdfFormContent)current.adjr());
				break;
			case PdfContentElementType.Shading:
				this.WriteShading((PdfShadingContent)current.adjr());
				break;
			case PdfContentElementType.Group:
				this.WriteGroup((PdfContentGroup)current.adjr());
				break;
			case PdfContentElementType.Mark:
				this.WriteMark((PdfContentMark)current.adjr());
				break;
			}
		}
	}

	/// <summary>
	/// Text state is not applied here; WriteText applies it per text piece.
	/// </summary>
	private void WriteTextObject(ContentElement element) {
		this.PrepareElement(element.adjs(), false);
		this.writer.__n87e12e9abc680b93b0b198d6();
		base.albs = Type3ContentKind.TextObject;
		// Clears the per-object state so the first text piece has no previous matrix to compare
		// against.
		this.textObjectState.qhd();
		using (ContentElement.cgc enumerator = element.adjv()) {
			while (enumerator.MoveNext()) {
				PdfContentElement current = enumerator.Current;
				switch (current.ElementType) {
				case PdfContentElementType.Text: {
					PdfTextContent textContent = (PdfTextContent)current;
					this.WriteText(textContent, textContent.EncodedText);
					break;
				}
				case PdfContentElementType.Mark:
					this.WriteMark((PdfContentMark)current);
					break;
				}
			}
		}
		// Closes any marks opened inside this text object before the writer call that ends it, so
		// marked content does not stay open past the text object; markDepth is reduced to match.
		while (this.textObjectState.qhc > 0) {
			this.markDepth--;
			this.textObjectState.qhc--;
			this.writer.__nbeb1a791480e33a09dd65ae8();
		}
		base.albs = Type3ContentKind.PageDescriptionLevel;
		this.writer.__n9b773fffc58ce88cb1239e59();
	}

	/// <summary>
	/// Tries to express the move from the previous text matrix as an offset and choose the shortest
	/// writer call; otherwise writes the full matrix. The current matrix is saved at the end as the
	/// base for the next call.
	/// </summary>
	private void WriteText(PdfTextContent text, PdfEncodedContentString content) {
		// The offset is used only when TryGetRatio succeeds and each component equals its
		// Comparer2.wrq value.
		if (this.textObjectState.qgz.TryGetRatio(ref text.TextMatrix, out PdfPoint offset) && offset.X == Comparers.Comparer2.wrq(offset.X) && offset.Y == Comparers.Comparer2.wrq(offset.Y)) {
			TextState textState = text.GraphicsState.GetGlyphs();
			double leading = textState.GetLeading();
			switch (content.GetContent().ObjectType) {
			case PdfBasicObjectType.String:
				// An offset of (0, -leading) is a plain move to the next line, which the shorter
				// forms can express.
				if (Comparers.Comparer2.Equals(offset.Y, -leading)) {
					if (Comparers.Comparer2.Equals(offset.X, 0.0)) {
						double previousCharacterSpacing = settings.GetGlyphs().GetCharacterSpacing();
						double previousWordSpacing = settings.GetGlyphs().GetWordSpacing();
						double characterSpacing = textState.GetCharacterSpacing();
						double wordSpacing = textState.GetWordSpacing();
						bool characterSpacingChanged = GraphicsStateExtensions.SetCharacterSpacing(this, characterSpacing, textState.IsSet(TextState.TextStateFlags.CharacterSpacing));
						bool wordSpacingChanged = GraphicsStateExtensions.SetWordSpacing(this, wordSpacing, textState.IsSet(TextState.TextStateFlags.WordSpacing));
						// When both spacings changed, one call writes both with the text.
						if (characterSpacingChanged && wordSpacingChanged) {
							this.ApplyGraphicsState(text);
							this.writer.__n1e18da783e8050dc4b8fe920(wordSpacing, characterSpacing, content);
						} else {
							// Only one changed: its tracked value is put back to the previous one,
							// since the spacing-free overload that follows carries no spacing.
							if (characterSpacingChanged) {
								settings.GetGlyphs().SetCharacterSpacing(previousCharacterSpacing);
							} else if (wordSpacingChanged) {
								settings.GetGlyphs().SetWordSpacing(previousWordSpacing);
							}
							this.ApplyGraphicsState(text);
							this.writer.__n1e18da783e8050dc4b8fe920(content);
						}
					} else if (GraphicsStateExtensions.SetLeading(this, leading, textState.IsSet(TextState.TextStateFlags.Leading))) {
						this.ApplyGraphicsState(text);
						this.writer.__n5c69dac2f48a800ff1b8af80(offset);
						this.writer.__n990c05b5c4368eed8b5286fa(content);
					} else {
						this.ApplyGraphicsState(text);
						this.writer.__n6e97c81bc2ba77e2b571b97e(offset);
						this.writer.__n990c05b5c4368eed8b5286fa(content);
					}
				} else {
					this.ApplyGraphicsState(text);
					this.writer.__n6e97c81bc2ba77e2b571b97e(offset);
					this.writer.__n990c05b5c4368eed8b5286fa(content);
				}
				break;
			case PdfBasicObjectType.Array:
				if (Comparers.Comparer2.Equals(offset.Y, -leading)) {
					if (Comparers.Comparer2.Equals(offset.X, 0.0)) {
						this.ApplyGraphicsState(text);
						// For array content the next-line move uses the parameterless call
						// followed by a separate array write.
						this.writer.__n6e97c81bc2ba77e2b571b97e();
						this.writer.__n02111fc99eae5c177136fca4(content);
					} else if (GraphicsStateExtensions.SetLeading(this, leading, textState.IsSet(TextState.TextStateFlags.Leading))) {
						this.ApplyGraphicsState(text);
						this.writer.__n5c69dac2f48a800ff1b8af80(offset);
						this.writer.__n02111fc99eae5c177136fca4(content);
					} else {
						this.ApplyGraphicsState(text);
						this.writer.__n6e97c81bc2ba77e2b571b97e(offset);
						this.writer.__n02111fc99eae5c177136fca4(content);
					}
				} else {
					this.ApplyGraphicsState(text);
					this.writer.__n6e97c81bc2ba77e2b571b97e(offset);
					this.writer.__n02111fc99eae5c177136fca4(content);
				}
				break;
			}
		} else {
			this.ApplyGraphicsState(text);
			this.WriteTextMatrix(text.TextMatrix);
			content.Accept(this.writer);
		}
		this.textObjectState.qgz = text.TextMatrix;
	}

	/// <summary>
	/// Passes the six matrix components in order.
	/// </summary>
	private void WriteTextMatrix(in PdfMatrix matrix) {
		PdfMatrix copy = matrix;
		this.writer.__n03dc3a87c8027e35c0fdb97e(copy.scaleX, copy.skewY, copy.bmik, copy.bmil, copy.bmim, copy.bmin);
	}

	/// <summary>
	/// Writes nothing when the element has no subpaths.
	/// </summary>
	private void WritePathContent(ContentElement element) {
		using (IEnumerator<PdfSubpath> enumerator = element.adju().GetEnumerator()) {
			if (enumerator.MoveNext()) {
				PdfPathContent pathContent = (PdfPathContent)element.adjo();
				this.PrepareElement(pathContent, true);
				PathPaintMode paintMode = pathContent.PaintOperation;
				bool hasMore;
				bool stroke = PaintOperatorExtensions.HasPaint(paintMode, PathPaintMode.Stroke);
				hasMore = true;
				bool closedByPath = false;
				PdfSubpath subpath = null;
				// Looks one subpath ahead so each WritePath call knows whether another subpath
				// follows; for a path that is not stroked the flag is always true. closedByPath
				// ends up as the last subpath's return value.
				while (hasMore) {
					subpath = enumerator.Current;
					hasMore = enumerator.MoveNext();
					closedByPath = subpath.WritePath(this.writer, hasMore || !stroke);
				}
				// Clipping follows the path geometry, with its own fill rule, before the painting
				// call.
				if (PaintOperatorExtensions.HasPaint(paintMode, PathPaintMode.Clip)) {
					PdfFillRule clipFillRule = pathContent.ClipFillRule;
					if (clipFillRule != PdfFillRule.NonzeroWindingNumber) {
						if (clipFillRule == PdfFillRule.EvenOdd) {
							this.writer.__ncd19412688ec2eef8cb9ebd5();
						}
					} else {
						this.writer.__ne469f5f5d20888019002de9c();
					}
				}
				if (PaintOperatorExtensions.HasPaint(paintMode, PathPaintMode.FillAndStroke)) {
					PdfFillRule fillRule = pathContent.FillRule;
					if (fillRule == PdfFillRule.NonzeroWindingNumber) {
						// The closing variant is chosen only when the last subpath is closed and
						// its own WritePath did not already close it.
						if (subpath.IsClosed && !closedByPath) {
							this.writer.__n909912cf17544dbc8cbfc73b();
						} else {
							this.writer.__nef6e7ed645ff5b010784a0db();
						}
					} else if (fillRule == PdfFillRule.EvenOdd) {
						if (subpath.IsClosed && !closedByPath) {
							this.writer.__n03ec56fe4ca270b1f60acd90();
						} else {
							this.writer.__nf9a6437575594d5468e16861();
						}
					}
				} else if (stroke) {
					if (subpath.IsClosed && !closedByPath) {
						this.writer.__n0eb311e4b00680ccad5a7da1();
					} else {
						this.writer.__n0758195a3358b90920ca623f();
					}
				} else if (PaintOperatorExtensions.HasPaint(paintMode, PathPaintMode.Fill)) {
					PdfFillRule fillRule = pathContent.FillRule;
					if (fillRule == PdfFillRule.NonzeroWindingNumber) {
						this.writer.__n67dfe1c366a8ce690f900bdc();
					} else if (fillRule == PdfFillRule.EvenOdd) {
						this.writer.__n0aa7726031fe5214d608a57e();
					}
				} else {
					this.writer.__n05764a38534de77e3287da1e();
				}
			}
		}
	}

	private void WriteImage(PdfImageContent image) {
		this.PrepareElement(image, true);
		// With bmgo set bmgn goes to the writer directly; otherwise it is written as an external
		// object.
		if (image.bmgo) {
			this.writer.__n9cbcea1b79cb9cb75220205b(image.bmgn);
			return;
		}
		this.writer.__na587172dfe710082d88c8187((PdfExternalObject)image.bmgn);
	}

	private void WriteForm(PdfFormContent form) {
		PdfExternalObject externalObject = form.GetExternalObject();
		this.PrepareElement(form, true);
		this.writer.__na587172dfe710082d88c8187(externalObject);
	}

	private void WriteShading(PdfShadingContent shading) {
		this.PrepareElement(shading, true);
		this.writer.__na587172dfe710082d88c8187(shading.bmlo);
	}

	/// <summary>
	/// The group's elements are written between two writer calls, and the tracked settings are
	/// restored afterwards so changes made inside the group do not carry into the tracking for the
	/// elements after it.
	/// </summary>
	private void WriteGroup(PdfContentGroup group) {
		this.SetTransform(ref group.TransformMatrix);
		this.writer.__n8790f08cd17c3f43d99819fe();
		TextAppearance savedSettings = base.GetSettings();
		this.Enter(group);
		this.RewriteElements(group.Elements);
		this.Leave();
		base.settings = savedSettings;
		this.writer.__n1ee269bfd95e6eaa3479d727();
	}

	/// <summary>
	/// Only Point, Start and End marks are written; without properties, or when bkxi() is true, the
	/// tag is written alone.
	/// </summary>
	private void WriteMark(PdfContentMark mark) {
		switch (mark.MarkType) {
		default:
			return;
		case PdfContentMarkType.Point:
			if (mark.properties == null || mark.properties.bkxi()) {
				this.writer.__n3b09d567436ffa67412082b7(mark.blwi);
				return;
			}
			this.writer.__n3b09d567436ffa67412082b7(mark.blwi, mark.properties);
			return;
		case PdfContentMarkType.Start:
			if (mark.properties == null || mark.properties.bkxi()) {
				this.writer.__nceddbfb6f843a8e850ad5136(mark.blwi);
			} else {
				this.writer.__nceddbfb6f843a8e850ad5136(mark.blwi, mark.properties);
			}
			// Inside a text object the mark is also counted in qhc so WriteTextObject can close
			// it.
			this.markDepth++;
			if (base.albs == Type3ContentKind.TextObject) {
				this.textObjectState.qhc++;
				return;
			}
			break;
		case PdfContentMarkType.End:
			// An End with no open mark is dropped.
			if (this.markDepth > 0) {
				this.markDepth--;
				if (base.albs == Type3ContentKind.TextObject) {
					this.textObjectState.qhc--;
				}
				this.writer.__nbeb1a791480e33a09dd65ae8();
			}
			break;
		}
	}

	/// <summary>
	/// When the line state holds a non-identity abxl matrix and the clip context has the
	/// DeviceIndependent flag, the soft mask is reset and state is applied under abxl combined with
	/// the element transform, then the transform goes back to the element's own; here state is
	/// applied whatever applyState says.
	/// </summary>
	private void PrepareElement(PdfVisualContentElement element, bool applyState) {
		if (element.GraphicsState.GetLine().abxl.IsIdentity || !GraphicsStateExtensions.HasFlag(element.GetClipContext(), ApplyScope.DeviceIndependent)) {
			this.SetTransform(ref element.TransformMatrix);
			if (applyState) {
				this.ApplyGraphicsState(element);
			}
		} else {
			GraphicsStateExtensions.SetSoftMask(this, SoftMask.abeg, false);
			PdfMatrix matrix = element.GraphicsState.GetLine().abxl;
			matrix.Prepend(element.TransformMatrix);
			this.SetTransform(ref matrix);
			this.ApplyGraphicsState(element);
			this.SetTransform(ref element.TransformMatrix);
		}
	}

	/// <summary>
	/// Content stream transforms add to the current one, so the written matrix is the inverse of
	/// the tracked matrix appended with the target. From identity, the written matrix is simply the
	/// target. albt then tracks the target.
	/// </summary>
	private void SetTransform(ref PdfMatrix matrix) {
		if (!base.albt.IsApproximatelyEqual(ref matrix)) {
			if (base.albt.Invert()) {
				base.albt.Append(matrix);
				this.writer.__n939951408c6934e3540cf6ae(base.albt.scaleX, base.albt.skewY, base.albt.bmik, base.albt.bmil, base.albt.bmim, base.albt.bmin);
			}
			base.albt = matrix;
		}
	}

	private void ApplyGraphicsState(PdfVisualContentElement element) {
		GraphicsStateExtensions.ApplyChanges(this, element.GetClipContext(), ref element.GraphicsState, this.writer, this.reuseResources, this.resourceMap);
	}
}

/// <summary>
/// Every overload funnels into Combine(subject, dnf, IEnumerable).
/// </summary>
internal static class DrawingHelper {
	public static DrawOptions Combine(this DrawOptions subject, DrawOptions[] clips) {
		return DrawingHelper.Combine(subject, (IEnumerable<DrawOptions>)clips);
	}

	public static DrawOptions Intersect(this DrawOptions subject, DrawOptions[] clips) {
		return DrawingHelper.Intersect(subject, (IEnumerable<DrawOptions>)clips);
	}

	public static DrawOptions Combine(this DrawOptions subject, dnf options, DrawOptions[] clips) {
		return DrawingHelper.Combine(subject, options, (IEnumerable<DrawOptions>)clips);
	}

	public static DrawOptions Combine(this DrawOptions subject, IEnumerable<DrawOptions> clips) {
		return DrawingHelper.Combine(subject, new dnf(), clips);
	}

	/// <summary>
	/// Intersection with the NonZero fill rule.
	/// </summary>
	public static DrawOptions Intersect(this DrawOptions subject, IEnumerable<DrawOptions> clips) {
		DrawOptions source = subject;
		dnf options = new dnf();
		options.alep(CombineMode.Intersection);
		options.aler(fac.NonZero);
		return DrawingHelper.Combine(source, options, clips);
	}

	public static DrawOptions Combine(this DrawOptions subject, dnf options, IEnumerable<DrawOptions> clips) {
		// An array is reused as is; any other sequence is copied once.
		DrawOptions[] clipArray = (clips as DrawOptions[]) ?? new List<DrawOptions>(clips).ToArray();
		// Intersections first try TryIntersectTrivially to skip the clipper.
		if (options.aleo() == CombineMode.Intersection && DrawingHelper.TryIntersectTrivially(subject, options.aleq(), clipArray, out DrawOptions result)) {
			return result;
		}
		// Adds the subject and the clips with their roles, runs the clipper with the mode and fill
		// rule, and wraps the result in a CompositePath.
		dkt clipper = new dkt();
		clipper.akqz(subject, dkv.Subject);
		clipper.akqy(clipArray, dkv.Clip);
		return new CompositePath(clipper.akqx(options.aleo(), options.aleq()));
	}

	/// <summary>
	/// Decides intersections from bounds alone. No clips, or no clip whose bounds pass akxk against
	/// the subject's bounds, gives ax.ida(). A single clip passing akxj that is a ConversionContext
	/// or passes aitr with the subject gives the subject itself. Otherwise returns false and full
	/// clipping runs.
	/// </summary>
	private static bool TryIntersectTrivially(DrawOptions subject, fac fillRule, DrawOptions[] clips, out DrawOptions result) {
		result = null;
		if (clips.Length == 0) {
			result = ax.ida();
			return true;
		}
		BoundsF subjectBounds = subject.Bounds();
		bool overlaps = false;
		for (int i = 0; i < clips.Length; i++) {
			DrawOptions clip = clips[i];
			BoundsF clipBounds = clip.Bounds();
			if (clipBounds.akxk(subjectBounds)) {
				overlaps = true;
				if (clips.Length == 1 && clipBounds.akxj(subjectBounds) && (clip is ConversionContext || ReferenceComparer.aitr(clip, subject))) {
					result = subject;
					return true;
				}
			}
		}
		if (!overlaps) {
			result = ax.ida();
			return true;
		}
		return false;
	}
}

/// <summary>
/// Base for FDF and XFDF form data writers, holding the form and target stream.
/// </summary>
internal abstract class FormDataExporter {
	protected readonly PdfInteractiveForm form;

	protected readonly System.IO.Stream stream;

	internal FormDataExporter(PdfInteractiveForm form, System.IO.Stream stream) {
		this.form = form;
		this.stream = stream;
	}

	public abstract void Import();

	/// <summary>
	/// Any format other than FDF or XFDF throws ArgumentException.
	/// </summary>
	internal static FormDataExporter Create(PdfInteractiveForm form, System.IO.Stream stream, PdfFormDataFormat dataFormat) {
		switch (dataFormat) {
		case PdfFormDataFormat.FDF:
			return new PdfFormFieldsWriter(form, stream);
		case PdfFormDataFormat.XFDF:
			return new FormFieldsXmlWriter(form, stream);
		default:
			throw new ArgumentException("Form data format is not supported.", "dataFormat");
		}
	}

	/// <summary>
	/// A state passing __n4dcd70000d5d41acad5f9db2 is used as the field itself. Otherwise it is
	/// treated as a form field, and its first kid is used when HasOnlyUnnamedKids holds. The field
	/// may be set even when the result is false.
	/// </summary>
	internal static bool TryGetRootField(IOperationState state, out PdfField field) {
		PdfField pdfField;
		if (state.__n4dcd70000d5d41acad5f9db2()) {
			field = (pdfField = (PdfField)state);
			return FormDataExporter.IsExportable(pdfField);
		}
		PdfFormField formField = (PdfFormField)state;
		if (FormDataExporter.HasOnlyUnnamedKids(formField)) {
			field = (pdfField = (PdfField)formField.GetKids()[0]);
			return FormDataExporter.IsExportable(pdfField);
		}
		field = null;
		return false;
	}

	/// <summary>
	/// True only for two or more kids, each passing the same check and having a null or empty key;
	/// one kid returns false.
	/// </summary>
	private static bool HasOnlyUnnamedKids(PdfFormField formField) {
		FormFieldCollection kids = formField.GetKids();
		if (kids.Count < 2) {
			return false;
		}
		foreach (IOperationState kid in kids) {
			if (!kid.__n4dcd70000d5d41acad5f9db2()) {
				return false;
			}
			if (!string.IsNullOrEmpty(kid.GetKey())) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Button and List fields are never exportable; Text, Choice and Signature fields only when
	/// Value is null; other types always.
	/// </summary>
	private static bool IsExportable(PdfField field) {
		PdfFieldType fieldType = field.FieldType;
		switch (fieldType) {
		case PdfFieldType.Button:
		case PdfFieldType.List:
			return false;
		default:
			switch (fieldType) {
			case PdfFieldType.Text:
			case PdfFieldType.Choice:
			case PdfFieldType.Signature:
				return field.Value == null;
			default:
				return true;
			}
		}
	}
}

/// <summary>
/// TIFF array of 64-bit signed values; cloning copies via the private constructor.
/// </summary>
internal sealed class SignedLongArrayValue : ArrayValue<long> {
	public SignedLongArrayValue(TagKind kind)
        : base(kind){
	}

	private SignedLongArrayValue(SignedLongArrayValue other)
        : base(other){
	}

	public override TiffFieldType2 DataType {
		get {
			return TiffFieldType2.SignedLong8;
		}
	}

    public override Cloneable __nb2332646ceda3a97f383f964() {
		return new SignedLongArrayValue(this);
	}
}

/// <summary>
/// Descriptor for the next-line show-text-with-spacing operator.
/// </summary>
internal sealed class DoubleQuoteOperator : IDocumentSource2 {
	public PdfOperator GetMetadata() {
		return PdfOperator.NextLineShowTextWithSpacing;
	}

	public CompatibilityLevel GetColorSpace() {
		return CompatibilityLevel.TextShowing;
	}

	public int GetObjectCount() {
		return 259;
	}

	/// <summary>
	/// Casts assume GetObject's checks passed: two numbers, then a string.
	/// </summary>
	public void __nea8dcac322bcebc51ac1b747(PdfOperandList operands, IPdfContentWriter writer) {
		writer.ShowTextNextLineWithSpacing(((PdfNumber)operands[0]).Value, ((PdfNumber)operands[1]).Value, (PdfString)operands[2]);
	}

	public NamedReference GetObject(PdfOperandList operands) {
		return OperatorDispatch.ValidateOperands(this, operands, PdfBasicObjectType.Number, PdfBasicObjectType.Number, PdfBasicObjectType.String);
	}
}

internal static class EmbeddedDocuments {
	/// <summary>
	/// Loaded once from an assembly manifest resource when the class is first used.
	/// </summary>
	public static readonly PdfDocument Template = PdfDocument.Load(typeof(EmbeddedDocuments).Assembly.GetManifestResourceStream("Files.nbhr"));
}

/// <summary>
/// Mutable view of one 16-bit little-endian pixel at offset in a byte array: red in bits 0-4, green
/// in bits 5-10, blue in bits 11-15. Bytes [0xE0, 0x07] read as red 0, green 63, blue 0. Copies
/// share the array but each has its own offset.
/// </summary>
internal struct Rgb565Pixel {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly byte[] data;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int offset;

	internal Rgb565Pixel(byte[] data, int offset) {
		this.data = data;
		this.offset = offset;
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public byte this[int index] {
		get {
			return this.data[this.offset + index];
		}
		set {
			this.data[this.offset + index] = value;
		}
	}

	private int ReadUInt16(int index) {
		return this[index + 1] << 8 | this[index];
	}

	private void WriteUInt16(int index, int value) {
		this[index] = (byte)value;
		this[index + 1] = (byte)(value >> 8);
	}

	public int Red() {
		return this[0] & 31;
	}

	/// <summary>
	/// Keeps the top 3 bits, which belong to green; value is not masked, so it must fit in 5 bits.
	/// </summary>
	public void Red(int value) {
		this[0] = (byte)(this[0] & 224 | value);
	}

	public int Green() {
		return this.ReadUInt16(0) >> 5 & 63;
	}

	public void Green(int value) {
		// 63519 clears bits 5-10 before the new green goes in.
		this.WriteUInt16(0, (this.ReadUInt16(0) & 63519) | value << 5);
	}

	public int Blue() {
		return this[1] >> 3 & 31;
	}

	public void Blue(int value) {
		// Keeps the low 3 bits, which hold green's upper bits.
		this[1] = (byte)((this[1] & 7) | value << 3);
	}

	/// <summary>
	/// Moves to the next 2-byte pixel.
	/// </summary>
	public void Advance() {
		this.offset += 2;
	}

	/// <summary>
	/// Decimal values followed by binary forms padded to 5, 6 and 5 digits.
	/// </summary>
	public override string ToString() {
		return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}-{1}-{2} ({3}-{4}-{5})", new object[] {
			this.Red(),
			this.Green(),
			this.Blue(),
			BinaryFormat.ToBinaryString(this.Red(), 5),
			BinaryFormat.ToBinaryString(this.Green(), 6),
			BinaryFormat.ToBinaryString(this.Blue(), 5)
		});
	}
}
