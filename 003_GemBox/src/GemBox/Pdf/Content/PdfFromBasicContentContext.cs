/*
 * Takes content-stream operators one call at a time, each with its operands already parsed, and
 * forwards each as a typed call on a wrapped IPdfContentContext. On the way it checks operand
 * ranges and looks up named operands (fonts, color spaces, patterns, shadings, external objects,
 * graphics states, marked-content properties) in the PdfContentResources it was built with. When a
 * value is bad, the chosen PdfInvalidContentOperationAction decides what happens. TryFix clamps or
 * replaces the value where a rule for that exists. ReportInvalid hands the operation to the
 * wrapped context and skips it. Otherwise an exception is thrown. Stream-level members (line info,
 * events, comments, disposal) are passed straight through to the same wrapped context.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Content.Marked;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO.Serialization;

namespace GemBox.Pdf.Content
{
    /// <summary>
    /// Every operator method either forwards to the wrapped context or routes the operator and its
    /// operands to the private InvalidOperation helper and returns. So a rejected operator never
    /// reaches the context as a normal call.
    /// </summary>
    [SuppressMessage("ReSharper", "InvocationIsSkipped")]
    [SuppressMessage("ReSharper", "NotResolvedInText")]
    internal sealed class PdfFromBasicContentContext : IPdfBasicContentContext
    {
        /// <summary>
        /// Receives every accepted operator as a typed call, plus all invalid-operation reports and
        /// pass-through members; Dispose disposes it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IPdfContentContext context;

        /// <summary>
        /// Source for every name lookup; Tf also reads its Document to find fallback fonts.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfContentResources resources;

        /// <summary>
        /// Read both by the operator methods, where TryFix turns a bad value into a fixed one, and
        /// by the private InvalidOperation helper, where ReportInvalid means report and any other
        /// value means throw.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfInvalidContentOperationAction invalidOperationAction;

        /// <summary>
        /// Set on the first Dispose call so that later calls return at once and the wrapped context
        /// is disposed only once.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isDisposed;


        /// <summary>
        /// The arguments are stored as given; nothing is checked or copied, so the caller keeps
        /// sharing the context and resources with this instance.
        /// </summary>
        internal PdfFromBasicContentContext(IPdfContentContext context, PdfContentResources resources, PdfInvalidContentOperationAction invalidOperationAction)
        {
            this.context = context;
            this.resources = resources;
            this.invalidOperationAction = invalidOperationAction;
        }


        /// <summary>
        /// A negative width becomes 0 under TryFix, so -2 sets width 0; in any other mode the
        /// operator goes to InvalidOperation and no width is set. Zero and positive widths pass
        /// through unchanged.
        /// </summary>
        public void w(double lineWidth)
        {
            if (lineWidth < 0)
            {
                if (this.invalidOperationAction == PdfInvalidContentOperationAction.TryFix)
                {
                    lineWidth = 0;
                }
                else
                {
                    this.InvalidOperation(PdfContentOperator.w, Messages.OperandLessThan(0, 0), 0, PdfNumber.Create(lineWidth));
                    return;
                }
            }

            this.context.SetLineWidth(lineWidth);
        }

        /// <summary>
        /// Only 0, 1 and 2 map onto PdfLineCap. TryFix clamps into that range, so -3 becomes 0 and
        /// 5 becomes 2, before the cast.
        /// </summary>
        public void J(int lineCap)
        {
            if (lineCap < 0 || lineCap > 2)
            {
                if (this.invalidOperationAction == PdfInvalidContentOperationAction.TryFix)
                {
                    lineCap = Math.Min(Math.Max(lineCap, 0), 2);
                }
                else
                {
                    this.InvalidOperation(PdfContentOperator.J, Messages.OperandOutOfRange(0, 0, 2), 0, PdfInteger.Create(lineCap));
                    return;
                }
            }

            this.context.SetLineCap((PdfLineCap)lineCap);
        }

        /// <summary>
        /// Same 0..2 clamp as J, here applied to PdfLineJoin, e.g. 7 becomes 2 under TryFix.
        /// </summary>
        public void j(int lineJoin)
        {
            if (lineJoin < 0 || lineJoin > 2)
            {
                if (this.invalidOperationAction == PdfInvalidContentOperationAction.TryFix)
                {
                    lineJoin = Math.Min(Math.Max(lineJoin, 0), 2);
                }
                else
                {
                    this.InvalidOperation(PdfContentOperator.j, Messages.OperandOutOfRange(0, 0, 2), 0, PdfInteger.Create(lineJoin));
                    return;
                }
            }

            this.context.SetLineJoin((PdfLineJoin)lineJoin);
        }

        /// <summary>
        /// The limit must be at least 1; under TryFix 0.5 is raised to 1, while values of 1 or more
        /// pass unchanged.
        /// </summary>
        public void M(double miterLimit)
        {
            if (miterLimit < 1)
            {
                if (this.invalidOperationAction == PdfInvalidContentOperationAction.TryFix)
                {
                    miterLimit = 1;
                }
                else
                {
                    this.InvalidOperation(PdfContentOperator.M, Messages.OperandLessThan(0, 1), 0, PdfNumber.Create(miterLimit));
                    return;
                }
            }

            this.context.SetLineMiterLimit(miterLimit);
        }

        /// <summary>
        /// Checks run in a fixed order: each array item's type and sign, then the all-zero case,
        /// then the phase. The first failure that cannot be fixed ends the call without setting any
        /// pattern. Example under TryFix: [3 -1] with phase 2 becomes dashes [3 0] with phase 2.
        /// </summary>
        public void d(PdfArray dashArray, double dashPhase)
        {
            var isZero = true;
            // An empty dash array reuses the shared empty array; an empty array with phase 0
            // passes every check and sets a solid-line pattern.
            var dashes = dashArray.Count > 0 ? new double[dashArray.Count] : Empty<double>.Array;

            for (var i = 0; i < dashArray.Count; i++)
            {
                var arrayItem = dashArray[i];

                // A non-number item cannot be fixed, so even under TryFix it goes to
                // InvalidOperation, which throws unless the mode is ReportInvalid.
                if (arrayItem.ObjectType != PdfBasicObjectType.Number)
                {
                    this.InvalidOperation(PdfContentOperator.d, Messages.OperandArrayItemInvalidType(0, i, arrayItem.ObjectType.ToPdfString(), PdfBasicObjectType.Number.ToPdfString()), 0, dashArray, PdfNumber.Create(dashPhase));
                    return;
                }

                var dash = ((PdfNumber)arrayItem).Value;

                // A negative item is fixed to 0 under TryFix before it is stored, so it also
                // counts toward the all-zero check below.
                if (dash < 0)
                {
                    if (this.invalidOperationAction == PdfInvalidContentOperationAction.TryFix)
                    {
                        dash = 0;
                    }
                    else
                    {
                        this.InvalidOperation(PdfContentOperator.d, Messages.OperandArrayItemLessThan(0, i, 0), 0, dashArray, PdfNumber.Create(dashPhase));
                        return;
                    }
                }

                dashes[i] = dash;
                // Stays true only while every stored dash so far is 0; for an empty array it stays
                // true, which the Length check below excludes.
                isZero &= dash == 0;
            }

            // A non-empty array of zeros, such as [0 0] or [-1 0] after the fix above, is replaced
            // by the empty array under TryFix, which turns the pattern into a solid line.
            if (dashes.Length > 0 && isZero)
            {
                if (this.invalidOperationAction == PdfInvalidContentOperationAction.TryFix)
                {
                    dashes = Empty<double>.Array;
                }
                else
                {
                    this.InvalidOperation(PdfContentOperator.d, Messages.OperandArrayItemsAllEqualTo(0, 0), 0, dashArray, PdfNumber.Create(dashPhase));
                    return;
                }
            }

            // The phase is reported as operand 1, after the array; under TryFix a negative phase
            // becomes 0.
            if (dashPhase < 0)
            {
                if (this.invalidOperationAction == PdfInvalidContentOperationAction.TryFix)
                {
                    dashPhase = 0;
                }
                else
                {
                    this.InvalidOperation(PdfContentOperator.d, Messages.OperandLessThan(1, 0), 1, dashArray, PdfNumber.Create(dashPhase));
                    return;
                }
            }
            else if (dashPhase > 0 && dashes.Length == 0)
            {
                // A positive phase with no dashes is fixed to 0 under TryFix. This case also
                // covers an all-zero array that was emptied above: [0 0] with phase 3 ends as an
                // empty pattern with phase 0.
                if (this.invalidOperationAction == PdfInvalidContentOperationAction.TryFix)
                {
                    dashPhase = 0;
                }
                else
                {
                    this.InvalidOperation(PdfContentOperator.d, Messages.OperandIsNot(1, 0), 1, dashArray, PdfNumber.Create(dashPhase));
                    return;
                }
            }

            // Built from the possibly fixed copies; dashArray itself is never changed, and the
            // unfixed operands are what any report above carries.
            this.context.SetLineDashPattern(new PdfLineDashPattern(dashes, dashPhase));
        }

        /// <summary>
        /// The intent name is not checked here; it is wrapped as given.
        /// </summary>
        public void ri(PdfName intent)
        {
            this.context.SetColorRenderingIntent(new PdfColorRenderingIntent(intent));
        }

        /// <summary>
        /// Flatness is clamped to 0..100 under TryFix, so 150 becomes 100 and -1 becomes 0.
        /// </summary>
        public void i(double flatness)
        {
            if (flatness < 0 || flatness > 100)
            {
                if (this.invalidOperationAction == PdfInvalidContentOperationAction.TryFix)
                {
                    flatness = Math.Min(Math.Max(flatness, 0), 100);
                }
                else
                {
                    this.InvalidOperation(PdfContentOperator.i, Messages.OperandOutOfRange(0, 0, 100), 0, PdfNumber.Create(flatness));
                    return;
                }
            }

            this.context.SetLineFlatness(flatness);
        }

        /// <summary>
        /// A name missing from the graphics-state resources cannot be fixed, so every mode goes
        /// through InvalidOperation with the lookup's own message.
        /// </summary>
        public void gs(PdfName dictName)
        {
            var value = this.resources.GraphicsStates.Get(dictName, 0, out var message);
            if (value == null)
            {
                this.InvalidOperation(PdfContentOperator.gs, message, 0, dictName);
                return;
            }

            this.context.SetGraphicsState(value);
        }


        /// <summary>
        /// q and Q are forwarded without any pairing check here; balancing saves and restores is
        /// left to the wrapped context.
        /// </summary>
        public void q() => this.context.SaveGraphicsState();

        public void Q() => this.context.RestoreGraphicsState();

        /// <summary>
        /// The six matrix operands are forwarded in operand order a through f without validation.
        /// </summary>
        public void cm(double a, double b, double c, double d, double e, double f) => this.context.ConcatTransform(a, b, c, d, e, f);

        public void m(double x, double y) => this.context.BeginSubpath(new PdfPoint(x, y));

        public void l(double x, double y) => this.context.AppendLine(new PdfPoint(x, y));

        public void c(double x1, double y1, double x2, double y2, double x3, double y3) =>
            this.context.AppendBezier(new PdfPoint(x1, y1), new PdfPoint(x2, y2), new PdfPoint(x3, y3));

        /// <summary>
        /// Only the second control point and end point are passed; the variant method on the
        /// context supplies the missing first control point.
        /// </summary>
        public void v(double x2, double y2, double x3, double y3) =>
            this.context.AppendBezier1(new PdfPoint(x2, y2), new PdfPoint(x3, y3));

        /// <summary>
        /// Only the first control point and end point are passed, using the other Bezier variant on
        /// the context.
        /// </summary>
        public void y(double x1, double y1, double x3, double y3) =>
            this.context.AppendBezier2(new PdfPoint(x1, y1), new PdfPoint(x3, y3));

        public void h() => this.context.CloseSubpath();

        /// <summary>
        /// The rectangle is passed as corner point plus width and height; negative sizes are not
        /// checked.
        /// </summary>
        public void re(double x, double y, double width, double height) =>
            this.context.AppendRectangle(new PdfPoint(x, y), width, height);

        public void S() => this.context.StrokePath();

        public void s() => this.context.CloseStrokePath();

        public void f() => this.context.FillPath();

        /// <summary>
        /// F gets its own context call rather than being merged with f, so the context can tell the
        /// two operators apart.
        /// </summary>
        public void F() => this.context.FillPathObsolete();

        public void f_star() => this.context.FillPathEvenOdd();

        public void B() => this.context.FillStrokePath();

        public void B_star() => this.context.FillStrokePathEvenOdd();

        public void b() => this.context.CloseFillStrokePath();

        public void b_star() => this.context.CloseFillStrokePathEvenOdd();

        public void n() => this.context.EndPath();

        public void W() => this.context.IntersectClippingPath();

        public void W_star() => this.context.IntersectClippingPathEvenOdd();


        public void BT() => this.context.BeginText();

        public void ET() => this.context.EndText();

        public void Tc(double charSpace) => this.context.SetTextCharacterSpacing(charSpace);

        public void Tw(double wordSpace) => this.context.SetTextWordSpacing(wordSpace);

        public void Tz(double scale) => this.context.SetTextHorizontalScaling(scale);

        public void TL(double leading) => this.context.SetTextLeading(leading);

        /// <summary>
        /// Resolves the font name through the font resources; under TryFix a failed lookup falls
        /// back to a font from the document. In any other mode, or when every fallback fails, the
        /// operator goes to InvalidOperation.
        /// </summary>
        public void Tf(PdfName font, double size)
        {
            var textFont = this.resources.Fonts.Get(font, 0, out var message);
            // Fallbacks need the document, so with no document the font stays null and the
            // lookup's message is reported.
            if (textFont == null && this.invalidOperationAction == PdfInvalidContentOperationAction.TryFix)
            {
                var document = this.resources.Document;
                if (document != null)
                {
                    // If the resource name matches a standard font name, that standard font is
                    // loaded by its enum name first.
                    var standardFont = new PdfFontName(font).Standard;
                    if (standardFont != PdfStandardFontName.Unknown)
                        textFont = document.GetNotSubsetStandardFont(PdfEnum.GetName<PdfStandardFontName>(standardFont).ToString());
                    if (textFont == null)
                    {
                        // Exceptions from loading the null font are swallowed so the chain can go
                        // on to the last fallback.
                        try { textFont = document.GetNotSubsetNullFont(); }
                        catch
                        {
                            // ignored
                        }
                    }
                    // Last fallback is Helvetica; reached only when both the standard-name match
                    // and the null font produced nothing.
                    if (textFont == null)
                        textFont = document.GetNotSubsetStandardFont(PdfEnum.GetName<PdfStandardFontName>(PdfStandardFontName.Helvetica).ToString());
                }
            }

            // The message reported is always the one from the original resource lookup, even after
            // the fallbacks have run.
            if (textFont == null)
            {
                this.InvalidOperation(PdfContentOperator.Tf, message, 0, font, PdfNumber.Create(size));
                return;
            }

            this.context.SetTextFont(textFont, size);
        }

        /// <summary>
        /// Only 0..7 map onto PdfRenderingMode; under TryFix 9 becomes 7 and -1 becomes 0.
        /// </summary>
        public void Tr(int render)
        {
            if (render < 0 || render > 7)
            {
                if (this.invalidOperationAction == PdfInvalidContentOperationAction.TryFix)
                {
                    render = Math.Min(Math.Max(render, 0), 7);
                }
                else
                {
                    this.InvalidOperation(PdfContentOperator.Tr, Messages.OperandOutOfRange(0, 0, 7), 0, PdfInteger.Create(render));
                    return;
                }
            }

            this.context.SetTextRenderingMode((PdfRenderingMode)render);
        }

        public void Ts(double rise) => this.context.SetTextRise(rise);

        /// <summary>
        /// Td and TD both start a new line at the given offset; TD uses the context method that
        /// also sets leading.
        /// </summary>
        public void Td(double tx, double ty) => this.context.BeginTextLine(new PdfPoint(tx, ty));

        public void TD(double tx, double ty) => this.context.BeginTextLineSetLeading(new PdfPoint(tx, ty));

        public void Tm(double a, double b, double c, double d, double e, double f) =>
            this.context.SetTextTransform(a, b, c, d, e, f);

        public void T_star() => this.context.BeginTextLine();

        /// <summary>
        /// The raw string is wrapped undecoded; decoding against the current font is left to the
        /// context.
        /// </summary>
        public void Tj(PdfString @string) => this.context.ShowText(new PdfEncodedContentString(@string));

        public void _apos(PdfString @string) => this.context.ShowTextLine(new PdfEncodedContentString(@string));

        public void _quot(double aw, double ac, PdfString @string) =>
            this.context.ShowTextLine(aw, ac, new PdfEncodedContentString(@string));

        /// <summary>
        /// Every item must be a number or a string; the scan finishes before anything is shown, so
        /// one bad item rejects the whole array and nothing is drawn.
        /// </summary>
        public void TJ(PdfArray array)
        {
            for (var i = 0; i < array.Count; i++)
            {
                var arrayItem = array[i];

                switch (arrayItem.ObjectType)
                {
                    case PdfBasicObjectType.Number:
                    case PdfBasicObjectType.String:
                        continue;
                    default:
                        this.InvalidOperation(PdfContentOperator.TJ, Messages.OperandArrayItemInvalidType(0, i, arrayItem.ObjectType.ToPdfString(), (PdfValueTypes.Number | PdfValueTypes.String).ToPdfString()), 0, array);
                        return;
                }
            }
            // The whole validated array, with kerning numbers and strings mixed, is wrapped in one
            // encoded content string.
            this.context.ShowKernedText(new PdfEncodedContentString(array));
        }

        /// <summary>
        /// Under TryFix a negative wx becomes 0 and any non-zero wy becomes 0, so (-5, 3) is set as
        /// (0, 0).
        /// </summary>
        public void d0(double wx, double wy)
        {
            if (wx < 0)
            {
                if (this.invalidOperationAction == PdfInvalidContentOperationAction.TryFix)
                {
                    wx = 0;
                }
                else
                {
                    this.InvalidOperation(PdfContentOperator.d0, Messages.OperandLessThan(0, 0), 0, PdfNumber.Create(wx), PdfNumber.Create(wy));
                    return;
                }
            }
            // wy is reported as operand 1; checked only after wx has passed or been fixed.
            if (wy != 0)
            {
                if (this.invalidOperationAction == PdfInvalidContentOperationAction.TryFix)
                {
                    wy = 0;
                }
                else
                {
                    this.InvalidOperation(PdfContentOperator.d0, Messages.OperandIsNot(1, 0), 1, PdfNumber.Create(wx), PdfNumber.Create(wy));
                    return;
                }
            }

            this.context.SetGlyphWidth(new PdfPoint(wx, wy));
        }

        /// <summary>
        /// Same wx and wy rules as d0, then the bounding box is made well ordered. The lower corner
        /// may not exceed the upper corner on either axis.
        /// </summary>
        public void d1(double wx, double wy, double llx, double lly, double urx, double ury)
        {
            if (wx < 0)
            {
                if (this.invalidOperationAction == PdfInvalidContentOperationAction.TryFix)
                {
                    wx = 0;
                }
                else
                {
                    this.InvalidOperation(PdfContentOperator.d1, Messages.OperandLessThan(0, 0), 0, PdfNumber.Create(wx), PdfNumber.Create(wy), PdfNumber.Create(llx), PdfNumber.Create(lly), PdfNumber.Create(urx), PdfNumber.Create(ury));
                    return;
                }
            }
            if (wy != 0)
            {
                if (this.invalidOperationAction == PdfInvalidContentOperationAction.TryFix)
                {
                    wy = 0;
                }
                else
                {
                    this.InvalidOperation(PdfContentOperator.d1, Messages.OperandIsNot(1, 0), 1, PdfNumber.Create(wx), PdfNumber.Create(wy), PdfNumber.Create(llx), PdfNumber.Create(lly), PdfNumber.Create(urx), PdfNumber.Create(ury));
                    return;
                }
            }

            // Under TryFix the lower-left x is pulled to the upper-right x, so llx 10 with urx 5
            // gives a zero-width box at x 5.
            if (llx > urx)
            {
                if (this.invalidOperationAction == PdfInvalidContentOperationAction.TryFix)
                {
                    llx = urx;
                }
                else
                {
                    this.InvalidOperation(PdfContentOperator.d1, Messages.OperandLessThan(4, llx), 2, PdfNumber.Create(wx), PdfNumber.Create(wy), PdfNumber.Create(llx), PdfNumber.Create(lly), PdfNumber.Create(urx), PdfNumber.Create(ury));
                    return;
                }
            }
            if (lly > ury)
            {
                if (this.invalidOperationAction == PdfInvalidContentOperationAction.TryFix)
                {
                    lly = ury;
                }
                else
                {
                    this.InvalidOperation(PdfContentOperator.d1, Messages.OperandLessThan(5, lly), 3, PdfNumber.Create(wx), PdfNumber.Create(wy), PdfNumber.Create(llx), PdfNumber.Create(lly), PdfNumber.Create(urx), PdfNumber.Create(ury));
                    return;
                }
            }

            this.context.SetGlyphWidth(new PdfPoint(wx, wy), new PdfPoint(llx, lly), new PdfPoint(urx, ury));
        }

        /// <summary>
        /// CS sets the stroking color space and cs the filling one; both fail through
        /// InvalidOperation when the name is not among the color-space resources.
        /// </summary>
        public void CS(PdfName name)
        {
            var colorSpace = this.resources.ColorSpaces.Get(name, 0, out var message);
            if (colorSpace == null)
            {
                this.InvalidOperation(PdfContentOperator.CS, message, 0, name);
                return;
            }

            this.context.SetLineColorSpace(colorSpace);
        }

        /// <summary>
        /// Same lookup as CS, forwarded to the fill side.
        /// </summary>
        public void cs(PdfName name)
        {
            var colorSpace = this.resources.ColorSpaces.Get(name, 0, out var message);
            if (colorSpace == null)
            {
                this.InvalidOperation(PdfContentOperator.cs, message, 0, name);
                return;
            }

            this.context.SetFillColorSpace(colorSpace);
        }

        /// <summary>
        /// Colorants are forwarded unchecked; their count and range are not compared with the
        /// current color space here.
        /// </summary>
        public void SC(IList<double> c) => this.context.SetLineColor(c);

        /// <summary>
        /// A pattern is looked up only when a name follows the colorants; with no name a null
        /// pattern is forwarded along with the colorants.
        /// </summary>
        public void SCN(IList<double> c, PdfName name)
        {
            PdfPattern pattern = null;

            if (name != null)
            {
                pattern = this.resources.Patterns.Get(name, 0, out var message);
                if (pattern == null)
                {
                    // The name sits after the colorants, so its operand index equals the colorant
                    // count: three colorants plus a name gives index 3, and a null list gives 0.
                    this.InvalidOperation(PdfContentOperator.SCN, message, c?.Count ?? 0, PdfBasicContentOperandList.CreateArrayFromColorantsAndName(c, name));
                    return;
                }
            }

            this.context.SetLineColor(c, pattern);
        }

        public void sc(IList<double> c) => this.context.SetFillColor(c);

        public void scn(IList<double> c, PdfName name)
        {
            PdfPattern pattern = null;

            if (name != null)
            {
                pattern = this.resources.Patterns.Get(name, 0, out var message);
                if (pattern == null)
                {
                    this.InvalidOperation(PdfContentOperator.scn, message, c?.Count ?? 0, PdfBasicContentOperandList.CreateArrayFromColorantsAndName(c, name));
                    return;
                }
            }

            this.context.SetFillColor(c, pattern);
        }

        /// <summary>
        /// Clamps the value into 0..1 in place, e.g. 1.4 becomes 1 and -0.2 becomes 0, and returns
        /// true for every input.
        /// </summary>
        private bool TryGetColorValue(ref double value)
        {
            if (value < 0 || value > 1)
            {
                value = Math.Min(Math.Max(value, 0), 1);
            }
            return true;
        }

        /// <summary>
        /// The gray value is clamped by TryGetColorValue and then forwarded, independent of
        /// invalidOperationAction.
        /// </summary>
        public void G(double gray)
        {
            if (this.TryGetColorValue(ref gray))
            {
                this.context.SetLineColor(gray);
                return;
            }

            this.InvalidOperation(PdfContentOperator.G, Messages.OperandOutOfRange(0, 0, 1), 0, PdfNumber.Create(gray));
        }

        public void g(double gray)
        {
            if (this.TryGetColorValue(ref gray))
            {
                this.context.SetFillColor(gray);
                return;
            }

            this.InvalidOperation(PdfContentOperator.g, Messages.OperandOutOfRange(0, 0, 1), 0, PdfNumber.Create(gray));
        }

        /// <summary>
        /// Each component is clamped in turn in r, g, b order, so (1.2, 0.5, -1) is set as (1, 0.5,
        /// 0).
        /// </summary>
        public void RG(double r, double g, double b)
        {
            if (!this.TryGetColorValue(ref r))
            {
                this.InvalidOperation(PdfContentOperator.RG, Messages.OperandOutOfRange(0, 0, 1), 0, PdfNumber.Create(r), PdfNumber.Create(g), PdfNumber.Create(b));
                return;
            }
            if (!this.TryGetColorValue(ref g))
            {
                this.InvalidOperation(PdfContentOperator.RG, Messages.OperandOutOfRange(1, 0, 1), 1, PdfNumber.Create(r), PdfNumber.Create(g), PdfNumber.Create(b));
                return;
            }
            if (!this.TryGetColorValue(ref b))
            {
                this.InvalidOperation(PdfContentOperator.RG, Messages.OperandOutOfRange(2, 0, 1), 2, PdfNumber.Create(r), PdfNumber.Create(g), PdfNumber.Create(b));
                return;
            }

            this.context.SetLineColor(r, g, b);
        }

        public void rg(double r, double g, double b)
        {
            if (!this.TryGetColorValue(ref r))
            {
                this.InvalidOperation(PdfContentOperator.rg, Messages.OperandOutOfRange(0, 0, 1), 0, PdfNumber.Create(r), PdfNumber.Create(g), PdfNumber.Create(b));
                return;
            }
            if (!this.TryGetColorValue(ref g))
            {
                this.InvalidOperation(PdfContentOperator.rg, Messages.OperandOutOfRange(1, 0, 1), 1, PdfNumber.Create(r), PdfNumber.Create(g), PdfNumber.Create(b));
                return;
            }
            if (!this.TryGetColorValue(ref b))
            {
                this.InvalidOperation(PdfContentOperator.rg, Messages.OperandOutOfRange(2, 0, 1), 2, PdfNumber.Create(r), PdfNumber.Create(g), PdfNumber.Create(b));
                return;
            }

            this.context.SetFillColor(r, g, b);
        }

        /// <summary>
        /// CMYK components are clamped the same way in c, m, y, k order before the stroking color
        /// is set.
        /// </summary>
        public void K(double c, double m, double y, double k)
        {
            if (!this.TryGetColorValue(ref c))
            {
                this.InvalidOperation(PdfContentOperator.K, Messages.OperandOutOfRange(0, 0, 1), 0, PdfNumber.Create(c), PdfNumber.Create(m), PdfNumber.Create(y), PdfNumber.Create(k));
                return;
            }
            if (!this.TryGetColorValue(ref m))
            {
                this.InvalidOperation(PdfContentOperator.K, Messages.OperandOutOfRange(1, 0, 1), 1, PdfNumber.Create(c), PdfNumber.Create(m), PdfNumber.Create(y), PdfNumber.Create(k));
                return;
            }
            if (!this.TryGetColorValue(ref y))
            {
                this.InvalidOperation(PdfContentOperator.K, Messages.OperandOutOfRange(2, 0, 1), 2, PdfNumber.Create(c), PdfNumber.Create(m), PdfNumber.Create(y), PdfNumber.Create(k));
                return;
            }
            if (!this.TryGetColorValue(ref k))
            {
                this.InvalidOperation(PdfContentOperator.K, Messages.OperandOutOfRange(3, 0, 1), 3, PdfNumber.Create(c), PdfNumber.Create(m), PdfNumber.Create(y), PdfNumber.Create(k));
                return;
            }

            this.context.SetLineColor(c, m, y, k);
        }

        public void k(double c, double m, double y, double k)
        {
            if (!this.TryGetColorValue(ref c))
            {
                this.InvalidOperation(PdfContentOperator.k, Messages.OperandOutOfRange(0, 0, 1), 0, PdfNumber.Create(c), PdfNumber.Create(m), PdfNumber.Create(y), PdfNumber.Create(k));
                return;
            }
            if (!this.TryGetColorValue(ref m))
            {
                this.InvalidOperation(PdfContentOperator.k, Messages.OperandOutOfRange(1, 0, 1), 1, PdfNumber.Create(c), PdfNumber.Create(m), PdfNumber.Create(y), PdfNumber.Create(k));
                return;
            }
            if (!this.TryGetColorValue(ref y))
            {
                this.InvalidOperation(PdfContentOperator.k, Messages.OperandOutOfRange(2, 0, 1), 2, PdfNumber.Create(c), PdfNumber.Create(m), PdfNumber.Create(y), PdfNumber.Create(k));
                return;
            }
            if (!this.TryGetColorValue(ref k))
            {
                this.InvalidOperation(PdfContentOperator.k, Messages.OperandOutOfRange(3, 0, 1), 3, PdfNumber.Create(c), PdfNumber.Create(m), PdfNumber.Create(y), PdfNumber.Create(k));
                return;
            }

            this.context.SetFillColor(c, m, y, k);
        }

        /// <summary>
        /// A shading name missing from the resources is reported through InvalidOperation;
        /// otherwise the shading is painted straight away.
        /// </summary>
        public void sh(PdfName name)
        {
            var shading = this.resources.Shadings.Get(name, 0, out var message);
            if (shading == null)
            {
                this.InvalidOperation(PdfContentOperator.sh, message, 0, name);
                return;
            }

            this.context.Paint(shading);
        }

        /// <summary>
        /// The image object is attached to the inline stream's dictionary. Only a named color space
        /// is resolved through the resources; any other color-space entry is left as it is.
        /// </summary>
        public void InlineImage(PdfStream inlineImageStream)
        {
            var image = inlineImageStream.Dictionary.GetOrCreateAttachedObject<PdfImage>();

            // Only a Name entry is looked up, since an array entry already describes the color
            // space itself.
            if (image.dictionary.TryGetValue(PdfImage.ColorSpaceEntryInfo.Key, out var colorSpaceObj) && colorSpaceObj.ObjectType == PdfBasicObjectType.Name)
            {
                var colorSpaceName = (PdfName)colorSpaceObj;
                var colorSpace = this.resources.ColorSpaces.Get(colorSpaceName, 0, out var message);
                if (colorSpace == null)
                {
                    this.InvalidOperation(PdfContentOperator.BI, message, 0, inlineImageStream);
                    return;
                }

                // The color space is assigned only when the resolved object's NameOrArray differs
                // from the name in the dictionary. The assignment runs inside the disposable scope
                // from SetTemporaryTransparent, which ends right after it.
                if (!colorSpaceName.Equals(colorSpace.NameOrArray))
                {
                    using (image.dictionary.SetTemporaryTransparent())
                    {
                        image.ColorSpace = colorSpace;
                    }
                }
            }

            this.context.PaintInline(image);
        }

        /// <summary>
        /// External objects are resolved by name and painted; a missing name goes to
        /// InvalidOperation as operand 0.
        /// </summary>
        public void Do(PdfName name)
        {
            var obj = this.resources.ExternalObjects.Get(name, 0, out var message);
            if (obj == null)
            {
                this.InvalidOperation(PdfContentOperator.Do, message, 0, name);
                return;
            }

            this.context.Paint(obj);
        }

        public void MP(PdfName tag) => this.context.MarkContentPoint(new PdfContentMarkTag(tag));

        /// <summary>
        /// The properties operand may be a name or an inline object; the lookup is given index 1
        /// because properties is the second operand, matching the index reported on failure.
        /// </summary>
        public void DP(PdfName tag, PdfBasicObject properties)
        {
            var p = this.resources.ContentMarkProperties.Get(properties, 1, out var message);
            if (p == null)
            {
                this.InvalidOperation(PdfContentOperator.DP, message, 1, tag, properties);
                return;
            }

            this.context.MarkContentPoint(new PdfContentMarkTag(tag), p);
        }

        public void BMC(PdfName tag) => this.context.BeginMarkedContent(new PdfContentMarkTag(tag));

        /// <summary>
        /// Same properties resolution as DP, but opens a marked-content sequence; EMC closes it
        /// without any pairing check here.
        /// </summary>
        public void BDC(PdfName tag, PdfBasicObject properties)
        {
            var p = this.resources.ContentMarkProperties.Get(properties, 1, out var message);
            if (p == null)
            {
                this.InvalidOperation(PdfContentOperator.BDC, message, 1, tag, properties);
                return;
            }

            this.context.BeginMarkedContent(new PdfContentMarkTag(tag), p);
        }

        public void EMC() => this.context.EndMarkedContent();

        public void BX() => this.context.BeginCompatibilitySection();

        public void EX() => this.context.EndCompatibilitySection();


        /// <summary>
        /// The line info and both events belong to the wrapped context, so handlers added here are
        /// attached there directly.
        /// </summary>
        public PdfStreamLineInfo LineInfo => this.context.LineInfo;

        public event EventHandler<PdfStreamLineInfoRequestedEventArgs> LineInfoRequested
        {
            add => this.context.LineInfoRequested += value;
            remove => this.context.LineInfoRequested -= value;
        }

        public event EventHandler DisposeRequested
        {
            add => this.context.DisposeRequested += value;
            remove => this.context.DisposeRequested -= value;
        }

        /// <summary>
        /// Reports that come from elsewhere skip this class's own mode handling and go straight to
        /// the context.
        /// </summary>
        public void InvalidOperation(PdfBasicContentOperation operation, PdfInvalidContentOperationInfo details) =>
            this.context.InvalidOperation(operation, details);

        public void UnknownOperation(string @operator, PdfBasicContentOperandList operands) =>
            this.context.UnknownOperation(@operator, operands);

        public void BreakStream() => this.context.BreakStream();

        public void Comment(string comment) => this.context.Comment(comment);

        /// <summary>
        /// Repeat calls return early, so the wrapped context is disposed at most once through this
        /// instance.
        /// </summary>
        public void Dispose()
        {
            if (this.isDisposed) return;
            this.isDisposed = true;

            this.context.Dispose();
        }


        /// <summary>
        /// Rebuilds the operation from the original operands, so a report shows what the stream
        /// contained. Under ReportInvalid it reports through the wrapped context and returns; under
        /// any other mode, TryFix included, it throws. That is why cases TryFix cannot fix still
        /// end in an exception.
        /// </summary>
        private void InvalidOperation(PdfContentOperator @operator, string message, int operandIndex, params PdfBasicObject[] operands)
        {
            var operation = new PdfBasicContentOperation(@operator, PdfBasicContentOperandList.Create(operands));
            // The code is always InvalidOperandValue; operandIndex marks which operand failed, and
            // the page comes from the operator's info.
            var info = new PdfInvalidContentOperationInfo(PdfInvalidContentOperationCode.InvalidOperandValue, message, operandIndex, PdfContentOperationInfoHelper.GetInfo(@operator).Page);

            if (this.invalidOperationAction == PdfInvalidContentOperationAction.ReportInvalid)
            {
                this.InvalidOperation(operation, info);
            }
            else
            {
                throw new PdfInvalidContentOperationException(operation, info);
            }
        }
    }
}
