/*
 * Finds a ViewOptions-derived value by visiting slide types. TryFind builds a finder, passes it to
 * the slide object, then reads result and found. Normal slides and notes slides throw
 * NotSupportedException. Layout slides record a value only when the selector yields one. Master
 * types always record something.
 */
using System;

internal sealed class SlideValueFinder<T> : hnl
{
    private readonly Func<ViewOptions, T> selector;

    private T result = default!;
    private bool found;

    private SlideValueFinder(Func<ViewOptions, T> selector) => this.selector = selector;

    protected override bool Visit(GemBox.Presentation.Slide slide)
        => throw new NotSupportedException();

    protected override bool Visit(GemBox.Presentation.NotesSlide slide)
        => throw new NotSupportedException();

    protected override bool Visit(GemBox.Presentation.LayoutSlide slide)
    {
        // Self() must be non-null and a ViewOptions, and the selector must succeed. On a match the
        // value is stored, found is set and false is returned; otherwise true is returned and
        // found stays false.
        if (AsObservable(slide).Self() is { } and ViewOptions options && options.__naf97115dbd74a4d96abde81f(selector, out var value))
        {
            result = value!;
            found = true;
            return false;
        }
        return true;
    }

    protected override bool Visit(GemBox.Presentation.MasterSlide slide)
    {
        // Unlike the layout case, found is set even when no value is available, so TryFind reports
        // success with a default value.
        result = AsObservable(slide).Self() is { } and ViewOptions options && options.__naf97115dbd74a4d96abde81f(selector, out var value)
            ? value
            : default!;
        found = true;
        return false;
    }

    protected override bool Visit(GemBox.Presentation.MasterNotesSlide slide)
    {
        result = AsObservable(slide).Self() is { } and ViewOptions options && options.__naf97115dbd74a4d96abde81f(selector, out var value)
            ? value
            : default!;
        found = true;
        return false;
    }

    public static bool TryFind<U>(GemBox.Presentation.SlideObject slideObject, Func<ViewOptions, U> selector, out U value)
    {
        var finder = new SlideValueFinder<U>(selector);

        slideObject.__nf5649e565b7a5f1c64352252(finder);
        value = finder.result;
        return finder.found;
    }

    /// <summary>
    /// Upcasts so that Self() binds through ObservableBase&lt;ViewOptions&gt;.
    /// </summary>
    private static ObservableBase<ViewOptions> AsObservable<U>(U item) where U : ObservableBase<ViewOptions>
        => item;
}
