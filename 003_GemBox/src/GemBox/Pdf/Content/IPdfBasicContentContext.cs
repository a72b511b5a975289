/*
 * Receives PDF content stream operators one call at a time. Each method is named after the
 * operator it stands for and takes that operator's operands, for example re takes x, y, width and
 * height. The interface also has hooks for line info, disposal requests, comments, and operations
 * it cannot process.
 */
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO.Serialization;

namespace GemBox.Pdf.Content;

internal interface IPdfBasicContentContext : IDisposable
{
    #region Basic content operators

    void w(double lineWidth);

    void J(int lineCap);

    void j(int lineJoin);

    void M(double miterLimit);

    void d(PdfArray dashArray, double dashPhase);

    void ri(PdfName intent);

    void i(double flatness);

    void gs(PdfName dictName);

    /// <summary>
    /// q saves the graphics state and Q restores it; under the PDF standard the two calls must pair
    /// up.
    /// </summary>
    void q();

    void Q();

    void cm(double a, double b, double c, double d, double e, double f);

    void m(double x, double y);

    void l(double x, double y);

    void c(double x1, double y1, double x2, double y2, double x3, double y3);

    void v(double x2, double y2, double x3, double y3);

    void y(double x1, double y1, double x3, double y3);

    void h();

    void re(double x, double y, double width, double height);

    void S();

    void s();

    void f();

    [Obsolete("Use f instead.")]
    void F();

    /// <summary>
    /// Operators whose characters are not allowed in C# names are spelled out: _star stands for the
    /// asterisk, as in f_star for f* and T_star for T*, and _apos and _quot stand for the two quote
    /// operators.
    /// </summary>
    void f_star();

    void B();

    void B_star();

    void b();

    void b_star();

    void n();

    void W();

    void W_star();

    /// <summary>
    /// BT opens a text object and ET closes it; text operators such as Tf and Tj belong between
    /// them.
    /// </summary>
    void BT();

    void ET();

    void Tc(double charSpace);

    void Tw(double wordSpace);

    void Tz(double scale);

    void TL(double leading);

    void Tf(PdfName font, double size);

    void Tr(int render);

    void Ts(double rise);

    void Td(double tx, double ty);

    void TD(double tx, double ty);

    void Tm(double a, double b, double c, double d, double e, double f);

    void T_star();

    void Tj(PdfString @string);

    void _apos(PdfString @string);

    void _quot(double aw, double ac, PdfString @string);

    void TJ(PdfArray array);

    void d0(double wx, double wy);

    void d1(double wx, double wy, double llx, double lly, double urx, double ury);

    void CS(PdfName name);

    void cs(PdfName name);

    void SC(IList<double> c);

    void SCN(IList<double> c, PdfName name);

    void sc(IList<double> c);

    void scn(IList<double> c, PdfName name);

    void G(double gray);

    void g(double gray);

    void RG(double r, double g, double b);

    void rg(double r, double g, double b);

    void K(double c, double m, double y, double k);

    void k(double c, double m, double y, double k);

    void sh(PdfName name);

    void InlineImage(PdfStream inlineImageStream);

    void Do(PdfName name);

    void MP(PdfName tag);

    void DP(PdfName tag, PdfBasicObject? properties);

    /// <summary>
    /// BMC or BDC opens marked content that EMC closes; BX and EX bracket a compatibility section.
    /// </summary>
    void BMC(PdfName tag);

    void BDC(PdfName tag, PdfBasicObject? properties);

    void EMC();

    void BX();

    void EX();

    #endregion

    #region Misc

    PdfStreamLineInfo? LineInfo { get; }

    event EventHandler<PdfStreamLineInfoRequestedEventArgs>? LineInfoRequested;

    event EventHandler? DisposeRequested;

    /// <summary>
    /// InvalidOperation receives an operation together with details of the problem, and
    /// UnknownOperation receives an unrecognized operator with its operands.
    /// </summary>
    void InvalidOperation(PdfBasicContentOperation operation, PdfInvalidContentOperationInfo details);

    void UnknownOperation(string @operator, PdfBasicContentOperandList operands);

    void BreakStream();

    void Comment(string comment);

    #endregion
}
