/*
 * Applies an action to the ViewOptions of the first layout, master or notes-master slide the
 * traversal reaches, creating the options if absent, and sets to null the options of every such
 * slide reached after it. A layout slide's new options copy the enabled, header and page-number
 * settings of its parent template. Apply creates a fresh visitor per call, so the applied flag
 * starts false each time.
 */
using System;
using GemBox.Presentation;

sealed class SlideBackgroundVisitor : SlideTraversalVisitor
{
    readonly Action<ViewOptions> action;
    /// <summary>
    /// Set once the action has run; from then on each layout, master and notes-master slide visited
    /// has its options cleared.
    /// </summary>
    bool applied;

    SlideBackgroundVisitor(Action<ViewOptions> action)
    {
        this.action = action;
    }

    /// <summary>
    /// Reaching an ordinary slide throws NotSupportedException.
    /// </summary>
    protected override bool ShouldVisit(Slide slide) => throw new NotSupportedException();

    protected override bool ShouldVisit(LayoutSlide slide)
    {
        ObservableBase<ViewOptions> options = GetOptions(slide);
        if (applied)
        {
            options.Self(null);
        }
        else
        {
            if (options.Self() == null)
            {
                ViewOptions newOptions = new ViewOptions();
                // Without a parent template, or without options on it, the new options keep their
                // defaults.
                var master = slide.ParentTemplate;
                if (master != null)
                {
                    var masterOptions = GetOptions(master).Self();
                    if (masterOptions != null)
                    {
                        newOptions.SetEnabled(masterOptions.GetEnabled());
                        newOptions.SetShowHeader(masterOptions.GetShowHeader());
                        newOptions.SetShowPageNumbers(masterOptions.GetShowPageNumbers());
                    }
                }
                options.Self(newOptions);
            }
            options.Self().Apply(action);
            applied = true;
        }
        // Layout slides return false, while master and notes-master slides return true; notes
        // slides also return false.
        return false;
    }

    protected override bool ShouldVisit(MasterSlide slide)
    {
        ObservableBase<ViewOptions> options = GetOptions(slide);
        if (applied)
        {
            options.Self(null);
        }
        else
        {
            if (options.Self() == null)
                options.Self(new ViewOptions());
            options.Self().Apply(action);
            applied = true;
        }
        return true;
    }

    protected override bool ShouldVisit(NotesSlide slide) => false;

    protected override bool ShouldVisit(MasterNotesSlide slide)
    {
        ObservableBase<ViewOptions> options = GetOptions(slide);
        if (applied)
        {
            options.Self(null);
        }
        else
        {
            if (options.Self() == null)
                options.Self(new ViewOptions());
            options.Self().Apply(action);
            applied = true;
        }
        return true;
    }

    public static void Apply(SlideObject slideObject, Action<ViewOptions> action)
    {
        SlideBackgroundVisitor visitor = new SlideBackgroundVisitor(action);
        slideObject.__nf5649e565b7a5f1c64352252(visitor);
    }

    /// <summary>
    /// Only an upcast, checked at compile time, letting each slide type be read as
    /// ObservableBase&lt;ViewOptions&gt;.
    /// </summary>
    static ObservableBase<ViewOptions> GetOptions<U>(U source) where U : ObservableBase<ViewOptions> => source;
}
