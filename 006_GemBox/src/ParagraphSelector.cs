/*
 * Runs a selector on paragraphs met while visiting an element tree; TrySelect does one visit and
 * reports whether the visitor holds a result.
 */
using System;
using System.Resources;
using GemBox.Document;
using GemBox.Document.Tables;

internal sealed class ParagraphSelector<TResult> : ElementVisitorBase<TResult> {

    public ParagraphSelector(Func<VisitContext2, TResult> selector)
        : base(selector) {
    }

    protected override bool VisitParagraph(Paragraph paragraph) {
        // Because && short-circuits, base.VisitParagraph runs only when Evaluate returns true.
        return this.Evaluate(ElementVisitorBase<TResult>.GetContext<Paragraph>(paragraph).Build()) && base.VisitParagraph(paragraph);
    }

    public static bool TrySelect<TValue>(Element element, System.Func<VisitContext2, TValue> selector, out TValue result) {
        ParagraphSelector<TValue> visitor = new ParagraphSelector<TValue>(selector);
        element.Accept(visitor);
        // Result is read before checking HasResult, so check the returned flag before using it.
        result = visitor.GetResult();
        return visitor.HasResult();
    }

}
