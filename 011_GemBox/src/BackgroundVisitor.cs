/*
 * Walks a slide's hierarchy and attaches a callback to the hpk of the first layout, master or
 * notes-master slide it reaches. It then passes null to the holder of each such slide visited
 * after that. The applied flag is shared by the Visit overloads, so the order in which the base
 * visitor reaches these slides decides which one gets the callback. Plain slides throw
 * NotSupportedException, and notes slides are returned from without any change.
 */
using System;
using GemBox.Presentation;

internal sealed class BackgroundVisitor : ggr {
    private readonly Action<hpk> callback;
    private bool applied;
    private BackgroundVisitor(Action<hpk> action) {
        callback = action;
    }
    protected override bool Visit(Slide slide) {
        throw new NotSupportedException();
    }
    protected override bool Visit(LayoutSlide slide) {
        // A layout slide with no hpk of its own gets a new one before the callback is attached.
        // When its parent master has an hpk, three values are copied from it.
        arx<hpk> holder = AsBackgroundHolder(slide);
        if (applied) {
            holder.__n518da708e5978daf4c63fbdb(null);
        } else {
            if (holder.__nd396a014f6d4d1b9805e48bf() == null) {
                hpk background = new hpk();
                GemBox.Presentation.MasterSlide parentTemplate = slide.ParentTemplate;
                if (parentTemplate != null) {
                    hpk parentBackground = AsBackgroundHolder(parentTemplate).__nd396a014f6d4d1b9805e48bf();
                    if (parentBackground != null) {
                        background.bnvf(parentBackground.bnve());
                        background.bnvp(parentBackground.bnvo());
                        background.bnvn(parentBackground.bnvm());
                    }
                }
                holder.__n518da708e5978daf4c63fbdb(background);
            }
            holder.__nd396a014f6d4d1b9805e48bf().__n8b39e9e682fd5f62133f6831(callback);
            applied = true;
        }
        return false;
    }
    protected override bool Visit(GemBox.Presentation.MasterSlide slide) {
        arx<hpk> holder = AsBackgroundHolder(slide);
        if (applied) {
            holder.__n518da708e5978daf4c63fbdb(null);
        } else {
            if (holder.__nd396a014f6d4d1b9805e48bf() == null) {
                holder.__n518da708e5978daf4c63fbdb(new hpk());
            }
            holder.__nd396a014f6d4d1b9805e48bf().__n8b39e9e682fd5f62133f6831(callback);
            applied = true;
        }
        return true;
    }
    protected override bool Visit(NotesSlide slide) {
        return false;
    }
    protected override bool Visit(MasterNotesSlide slide) {
        arx<hpk> holder = AsBackgroundHolder(slide);
        if (applied) {
            holder.__n518da708e5978daf4c63fbdb(null);
        } else {
            if (holder.__nd396a014f6d4d1b9805e48bf() == null) {
                holder.__n518da708e5978daf4c63fbdb(new hpk());
            }
            holder.__nd396a014f6d4d1b9805e48bf().__n8b39e9e682fd5f62133f6831(callback);
            applied = true;
        }
        return true;
    }
    /// <summary>
    /// Each call uses a fresh visitor, so applied starts false for every target.
    /// </summary>
    public static void AttachCallback(SlideObject target, Action<hpk> action) {
        BackgroundVisitor visitor = new BackgroundVisitor(action);
        target.__n002d9d8640b16c9d439c7f07(visitor);
    }
    /// <summary>
    /// The cast lets every slide type that implements arx&lt;hpk&gt; share the same code.
    /// </summary>
    private static arx<hpk> AsBackgroundHolder<U>(U item) where U : arx<hpk> {
        return (arx<hpk>)item;
    }
}
