/*
 * Collects the text formatting that a parsed content stream sets, such as the font, spacing,
 * colors, line style and the first text matrix, and ignores every other operator. The format
 * setters pass this object to PdfFormatHelper as the format data provider, so each value read from
 * the stream is recorded here. Operators that draw, build paths, change nesting or show text go to
 * OnInvalidOperation, which does nothing, so they leave no trace. The first Tm is kept and exposed
 * through TextMatrix. A Tf that names a font the document cannot resolve is retried against
 * standard and system fonts; any other invalid operation throws.
 */
using System;
using System.Collections.Generic;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Content.Marked;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO.Serialization;

namespace GemBox.Pdf.Annotations
{
	internal sealed class PdfTextAppearanceFromContentContext :
		PdfContentFormatDataProvider, IPdfContentContext, IDisposable
	{
		/// <summary>
		/// Set by the first Dispose call so that DisposeRequested is raised at most once.
		/// </summary>
		private bool isDisposed;
		
		/// <summary>
		/// Stays undefined until the first SetTextTransform call, and no later call replaces it.
		/// </summary>
		private Defined<PdfMatrix> textMatrix;
		
		internal PdfTextAppearanceFromContentContext(PdfDocument document)
			: base(document, null)
		{
		}
		
		
		/// <summary>
		/// Falls back to the identity matrix when the content had no Tm, so callers always get a
		/// usable matrix.
		/// </summary>
		public PdfMatrix TextMatrix
		{
			get
			{
				if (!textMatrix.IsDefined)
					return PdfMatrix.Identity;
				
				return textMatrix.Value;
			}
		}
		


		#region Graphics

		public void SetLineWidth(double lineWidth)
		{
			// Each graphics and text state setter records its value on this provider through
			// PdfFormatHelper instead of writing any output.
			PdfFormatHelper.SetStrokeWidth(this, lineWidth, true);
		}

		public void SetLineCap(PdfLineCap lineCap)
		{
			PdfFormatHelper.SetStrokeLineCap(this, lineCap, true);
		}

		public void SetLineJoin(PdfLineJoin lineJoin)
		{
			PdfFormatHelper.SetStrokeLineJoin(this, lineJoin, true);
		}

		public void SetLineMiterLimit(double miterLimit)
		{
			PdfFormatHelper.SetStrokeMiterLimit(this, miterLimit, true);
		}

		public void SetLineDashPattern(PdfLineDashPattern dashPattern)
		{
			PdfFormatHelper.SetStrokeDashPattern(this, dashPattern, true);
		}

		public void SetColorRenderingIntent(PdfColorRenderingIntent intent)
		{
			PdfFormatHelper.SetDeviceIndependentRenderingIntent(this, intent, true);
		}

		public void SetLineFlatness(double flatness)
		{
			PdfFormatHelper.SetDeviceDependentFlatness(this, flatness, true);
		}

		public void SetGraphicsState(PdfGraphicsState state)
		{
			PdfFormatHelper.SetGraphicsStateEntries(this, state);
		}

		/// <summary>
		/// The q, Q and cm operators are dropped, so save and restore nesting and transforms in the
		/// source content do not change the recorded format.
		/// </summary>
		public void SaveGraphicsState()
		{
			OnInvalidOperation(PdfContentOperator.q);
		}

		public void RestoreGraphicsState()
		{
			OnInvalidOperation(PdfContentOperator.Q);
		}

		public void ConcatTransform(double m11, double m12, double m21, double m22,
			double offsetX, double offsetY)
		{
			OnInvalidOperation(PdfContentOperator.cm);
		}

		#endregion


		#region Path Construction

		/// <summary>
		/// Path construction has no formatting value here, so each of these operators is discarded.
		/// </summary>
		public void BeginSubpath(PdfPoint startPoint)
		{
			OnInvalidOperation(PdfContentOperator.m);
		}

		public void AppendLine(PdfPoint endPoint)
		{
			OnInvalidOperation(PdfContentOperator.l);
		}

		public void AppendBezier(PdfPoint controlPoint1, PdfPoint controlPoint2, PdfPoint endPoint)
		{
			OnInvalidOperation(PdfContentOperator.c);
		}

		public void AppendBezier1(PdfPoint controlPoint2, PdfPoint endPoint)
		{
			OnInvalidOperation(PdfContentOperator.v);
		}

		public void AppendBezier2(PdfPoint controlPoint1, PdfPoint endPoint)
		{
			OnInvalidOperation(PdfContentOperator.y);
		}

		public void CloseSubpath()
		{
			OnInvalidOperation(PdfContentOperator.h);
		}

		public void AppendRectangle(PdfPoint startPoint, double horizontalOffset, double verticalOffset)
		{
			OnInvalidOperation(PdfContentOperator.re);
		}

		#endregion


		#region Path Painting

		/// <summary>
		/// Painting operators are discarded, so the recorded line style and colors describe the
		/// state set in the stream, not anything that was actually drawn.
		/// </summary>
		public void StrokePath()
		{
			OnInvalidOperation(PdfContentOperator.S);
		}

		public void CloseStrokePath()
		{
			OnInvalidOperation(PdfContentOperator.s);
		}

		public void FillPath()
		{
			OnInvalidOperation(PdfContentOperator.f);
		}

		[Obsolete("Use FillPath instead.")]
		public void FillPathObsolete()
		{
			OnInvalidOperation(PdfContentOperator.F);
		}

		public void FillPathEvenOdd()
		{
			OnInvalidOperation(PdfContentOperator.f_star);
		}

		public void FillStrokePath()
		{
			OnInvalidOperation(PdfContentOperator.B);
		}

		public void FillStrokePathEvenOdd()
		{
			OnInvalidOperation(PdfContentOperator.B_star);
		}

		public void CloseFillStrokePath()
		{
			OnInvalidOperation(PdfContentOperator.b);
		}

		public void CloseFillStrokePathEvenOdd()
		{
			OnInvalidOperation(PdfContentOperator.b_star);
		}

		public void EndPath()
		{
			OnInvalidOperation(PdfContentOperator.n);
		}

		#endregion


		#region Clipping Path

		public void IntersectClippingPath()
		{
			OnInvalidOperation(PdfContentOperator.W);
		}

		public void IntersectClippingPathEvenOdd()
		{
			OnInvalidOperation(PdfContentOperator.W_star);
		}

		#endregion


		#region Text Objects

		/// <summary>
		/// BT and ET are discarded. The state set between them is still recorded, because the
		/// setters work whether or not a text object is open.
		/// </summary>
		public void BeginText()
		{
			OnInvalidOperation(PdfContentOperator.BT);
		}

		public void EndText()
		{
			OnInvalidOperation(PdfContentOperator.ET);
		}

		#endregion


		#region Text State

		public void SetTextCharacterSpacing(double charSpace)
		{
			PdfFormatHelper.SetTextCharacterSpacing(this, charSpace, true);
		}

		public void SetTextWordSpacing(double wordSpace)
		{
			PdfFormatHelper.SetTextWordSpacing(this, wordSpace, true);
		}

		public void SetTextHorizontalScaling(double scale)
		{
			// Content gives horizontal scaling as a percentage, and the helper receives a ratio.
			// For example, Tz 150 is stored as 1.5 and Tz 100 as 1.
			PdfFormatHelper.SetTextHorizontalScaling(this, scale / 100, true);
		}

		public void SetTextLeading(double leading)
		{
			PdfFormatHelper.SetTextLeading(this, leading, true);
		}

		public void SetTextFont(PdfBasicFont font, double size)
		{
			PdfFormatHelper.SetTextFont(this, font, size, true);
		}

		public void SetTextRenderingMode(PdfRenderingMode render)
		{
			PdfFormatHelper.SetTextRenderingMode(this, render, true);
		}

		public void SetTextRise(double rise)
		{
			PdfFormatHelper.SetTextRise(this, rise, true);
		}

		#endregion


		#region Text Positioning

		/// <summary>
		/// Relative line moves are dropped. Only an absolute Tm contributes a position.
		/// </summary>
		public void BeginTextLine(PdfPoint currentLineOffset)
		{
			OnInvalidOperation(PdfContentOperator.Td);
		}

		public void BeginTextLineSetLeading(PdfPoint currentLineOffset)
		{
			OnInvalidOperation(PdfContentOperator.TD);
		}

		public void SetTextTransform(double m11, double m12, double m21, double m22,
			double offsetX, double offsetY)
		{
			// Only the first Tm is kept. For example, "1 0 0 1 5 10 Tm" followed by "2 0 0 2 0 0
			// Tm" leaves TextMatrix as (1, 0, 0, 1, 5, 10).
			if (textMatrix.IsDefined)
				OnInvalidOperation(PdfContentOperator.Tm);
			else
				textMatrix = new PdfMatrix(m11, m12, m21, m22, offsetX, offsetY);
		}

		public void BeginTextLine()
		{
			OnInvalidOperation(PdfContentOperator.T_star);
		}

		#endregion


		#region Text Showing

		/// <summary>
		/// Text showing operators are discarded, so no string content is taken from the stream.
		/// Only the formatting in effect around it is kept.
		/// </summary>
		public void ShowText(PdfEncodedContentString @string)
		{
			OnInvalidOperation(PdfContentOperator.Tj);
		}

		public void ShowTextLine(PdfEncodedContentString @string)
		{
			OnInvalidOperation(PdfContentOperator._apos);
		}

		public void ShowTextLine(double wordSpace, double charSpace, PdfEncodedContentString @string)
		{
			OnInvalidOperation(PdfContentOperator._quot);
		}

		public void ShowKernedText(PdfEncodedContentString @string)
		{
			OnInvalidOperation(PdfContentOperator.TJ);
		}

		#endregion


		#region Special Graphics State

		/// <summary>
		/// The glyph width operators are discarded.
		/// </summary>
		public void SetGlyphWidth(PdfPoint displacement)
		{
			OnInvalidOperation(PdfContentOperator.d0);
		}

		public void SetGlyphWidth(PdfPoint displacement, PdfPoint lowerLeft, PdfPoint upperRight)
		{
			OnInvalidOperation(PdfContentOperator.d1);
		}

		#endregion
		
		
		#region Color

		public void SetLineColorSpace(PdfColorSpace colorSpace)
		{
			PdfFormatHelper.SetStrokeColorSpace(this, colorSpace, true);
		}

		public void SetFillColorSpace(PdfColorSpace colorSpace)
		{
			PdfFormatHelper.SetFillColorSpace(this, colorSpace, true);
		}

		/// <summary>
		/// Component lists go through PdfColorValue.Create. The pattern is null unless the overload
		/// that takes a pattern is used.
		/// </summary>
		public void SetLineColor(IList<double> value)
		{
			PdfFormatHelper.SetStrokeColorValue(this,
				PdfColorValue.Create(value, null, false), true);
		}

		public void SetLineColor(IList<double> value, PdfPattern pattern)
		{
			PdfFormatHelper.SetStrokeColorValue(this,
				PdfColorValue.Create(value, pattern, false), true);
		}

		public void SetFillColor(IList<double> value)
		{
			PdfFormatHelper.SetFillColorValue(this,
				PdfColorValue.Create(value, null, false), true);
		}

		public void SetFillColor(IList<double> value, PdfPattern pattern)
		{
			PdfFormatHelper.SetFillColorValue(this,
				PdfColorValue.Create(value, pattern, false), true);
		}

		public void SetLineColor(double gray)
		{
			// The gray, RGB and CMYK shorthands pair the values with the matching device color
			// space, so the color space is set together with the color.
			PdfFormatHelper.SetStrokeColor(this,
				new PdfColor(PdfDeviceGrayColorSpace.Instance, new PdfColorValue1(gray)), true);
		}

		public void SetFillColor(double gray)
		{
			PdfFormatHelper.SetFillColor(this,
				new PdfColor(PdfDeviceGrayColorSpace.Instance, new PdfColorValue1(gray)), true);
		}

		public void SetLineColor(double r, double g, double b)
		{
			PdfFormatHelper.SetStrokeColor(this,
				new PdfColor(PdfDeviceRGBColorSpace.Instance, new PdfColorValue3(r, g, b)), true);
		}

		public void SetFillColor(double r, double g, double b)
		{
			PdfFormatHelper.SetFillColor(this,
				new PdfColor(PdfDeviceRGBColorSpace.Instance, new PdfColorValue3(r, g, b)), true);
		}

		public void SetLineColor(double c, double m, double y, double k)
		{
			PdfFormatHelper.SetStrokeColor(this,
				new PdfColor(PdfDeviceCMYKColorSpace.Instance,
					new PdfColorValue4(c, m, y, k)), true);
		}

		public void SetFillColor(double c, double m, double y, double k)
		{
			PdfFormatHelper.SetFillColor(this,
				new PdfColor(PdfDeviceCMYKColorSpace.Instance,
					new PdfColorValue4(c, m, y, k)), true);
		}

		#endregion


		#region External and Inline Objects

		/// <summary>
		/// Shadings, inline images and external objects are discarded.
		/// </summary>
		public void Paint(PdfShading shading)
		{
			OnInvalidOperation(PdfContentOperator.sh);
		}

		public void PaintInline(PdfImage image)
		{
			OnInvalidOperation(PdfContentOperator.BI);
		}

		public void Paint(PdfExternalObject externalObject)
		{
			OnInvalidOperation(PdfContentOperator.Do);
		}

		#endregion


		#region Marked Content

		/// <summary>
		/// Marked content points and sequences are discarded.
		/// </summary>
		public void MarkContentPoint(PdfContentMarkTag tag)
		{
			OnInvalidOperation(PdfContentOperator.MP);
		}

		public void MarkContentPoint(PdfContentMarkTag tag, PdfContentMarkProperties properties)
		{
			OnInvalidOperation(PdfContentOperator.DP);
		}
		
		public void BeginMarkedContent(PdfContentMarkTag tag)
		{
			OnInvalidOperation(PdfContentOperator.BMC);
		}

		public void BeginMarkedContent(PdfContentMarkTag tag, PdfContentMarkProperties properties)
		{
			OnInvalidOperation(PdfContentOperator.BDC);
		}

		public void EndMarkedContent()
		{
			OnInvalidOperation(PdfContentOperator.EMC);
		}

		#endregion


		#region Compatiblity Section

		public void BeginCompatibilitySection()
		{
			// Compatibility sections are discarded.
			OnInvalidOperation(PdfContentOperator.BX);
		}

		public void EndCompatibilitySection()
		{
			OnInvalidOperation(PdfContentOperator.EX);
		}

		#endregion


		#region LineInfo
		
		/// <summary>
		/// Asks subscribers for the current stream position. When no handler is attached, the
		/// null-conditional Invoke skips the argument, so args stays null and the property returns
		/// null. With several handlers, they share one args object, and the last value each one
		/// sets is the value returned.
		/// </summary>
		public PdfStreamLineInfo LineInfo
		{
			get
			{
				PdfStreamLineInfoRequestedEventArgs args = null;
				
				LineInfoRequested?.Invoke(this,
					args = new PdfStreamLineInfoRequestedEventArgs());
				
				return args?.LineInfo;
			}
		}
		
		public event EventHandler<PdfStreamLineInfoRequestedEventArgs> LineInfoRequested;

		#endregion


		#region Internals
		
		/// <summary>
		/// Raised once by Dispose.
		/// </summary>
		public event EventHandler DisposeRequested;
		
		/// <summary>
		/// Handles operations the parser rejected. It recovers only when the font name operand of
		/// Tf cannot be resolved, and throws for everything else.
		/// </summary>
		public void InvalidOperation(PdfBasicContentOperation operation,
			PdfInvalidContentOperationInfo details)
		{
			if (operation.Operator == PdfContentOperator.Tf &&
				details.Code == PdfInvalidContentOperationCode.InvalidOperandValue &&
				details.OperandIndex == 0)
			{
				// The operand kind is not checked here. The casts assume the Tf shape: a name at
				// index 0 and a number at index 1, which becomes the font size.
				string fontName = ((PdfName) operation.Operands[0]).ToString();
				
				// A standard font name is tried first, and a system font with that name only if no
				// standard font matches.
				PdfBasicFont systemFont = document.GetNotSubsetStandardFont(fontName) ??
					document.GetNotSubsetSystemFont(fontName);
				
				// The name "Helv" is mapped to the standard Helvetica font when neither lookup
				// found it.
				if (systemFont == null && fontName == "Helv")
					systemFont = document.GetNotSubsetStandardFont(
						PdfEnum.GetName(PdfStandardFontName.Helvetica).ToString());
				
				// When no font is found, the Tf is dropped without an exception, and the
				// previously recorded font stays in effect.
				if (systemFont != null)
					SetTextFont(systemFont, ((PdfNumber) operation.Operands[1]).Value);
				
				return;
			}
			
			throw new PdfInvalidContentOperationException(operation, details);
		}
		
		/// <summary>
		/// Unknown operators, stream breaks and comments are ignored, so they neither fail the
		/// parse nor change the format.
		/// </summary>
		public void UnknownOperation(string @operator, PdfBasicContentOperandList operands)
		{
		}
		
		public void BreakStream()
		{
		}
		
		public void Comment(string comment)
		{
		}
		
		/// <summary>
		/// Calling Dispose again does nothing, and DisposeRequested is raised only on the first
		/// call.
		/// </summary>
		public void Dispose()
		{
			if (isDisposed)
				return;
			
			isDisposed = true;
			
			DisposeRequested?.Invoke(this, EventArgs.Empty);
		}
		
		/// <summary>
		/// Every operator this context does not record ends up here and is discarded.
		/// </summary>
		private void OnInvalidOperation(PdfContentOperator @operator)
		{
		}
		
		#endregion
	}
}
