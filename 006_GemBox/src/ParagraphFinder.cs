/*
 * Searches an element's tree through a visitor that tests each paragraph, with TryFind creating
 * the finder, running it over the element, and returning the finder's result and flag.
 */
using System;
using GemBox.Document;

internal sealed class ParagraphFinder<T> : FindVisitor<T>
{
    public ParagraphFinder(Func<DocumentContext, T> selector) : base(selector)
    {
    }

    protected override bool VisitParagraph(Paragraph paragraph)
    {
        // Because && short-circuits, base.VisitParagraph runs only when avio returns true for the
        // value derived from this paragraph.
        return avio(FindVisitor<T>.avip<Paragraph>(paragraph).__n6449c2ec1d9a578c31e0ece3()) && base.VisitParagraph(paragraph);
    }

    public static bool TryFind<U>(Element element, Func<DocumentContext, U> selector, out U result)
    {
        ParagraphFinder<U> finder = new ParagraphFinder<U>(selector);
        element.__n2d3e6bdd2698f789ac7bc2f1((ElementVisitor)finder);
        result = finder.avij();
        return finder.avil();
    }
}
