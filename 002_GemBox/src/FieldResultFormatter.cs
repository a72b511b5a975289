/*
 * Produces the formatted result for a field run by looking up a numeric value in layout items
 * reachable from the run. ResolveFieldValue first checks the base offset. Then, when image state
 * with a creator name is present, it calls FindFormattedValue. That method walks the items
 * produced by FieldEnumerator and formats the matching frame value with the run's number format.
 */
using System;
using System.Collections;
using System.Collections.Generic;


internal sealed partial class FieldResultFormatter : SpecialRun {
    
    public FieldResultFormatter() {
        
    }
    
    protected override string ResolveFieldValue(bool isUpdate, NameTable3 names, ContentPaginator paginator, ref ImageState state, ref string text, ref string formattedValue, ref int offset) {
        // A negative base offset yields an error text and leaves formattedValue unchanged. Every
        // other path returns null and may only set formattedValue.
        offset = names.baseOffset;
        if ((offset < 0)) {
            return "{ref:error}";
        }
        if (((state != null) 
                    && (state.GetCreatorName() != null))) {
            formattedValue = FieldResultFormatter.FindFormattedValue(this, state.GetBitsPerSample(), this.GetNumberFormat());
        }
        return null;
    }
    
    internal static string FindFormattedValue(Component component, int index, string format) {
        if ((index == -1)) {
            return null;
        }
        // Searches for an exact index match first, then for items one below, two below, and so on
        // down to 0, re-enumerating all items for each distance. For index 3 it tries 3, 2, 1 and
        // 0, and the first item with a frame wins.
        for (int distance = 0; (distance <= index); distance = (distance + 1)) {
            foreach (LayoutItem item in FieldResultFormatter.EnumerateItems(component)) {
                if (((item.GetFrame() != null) 
                            && (index == (item.GetSpacing().GetIndex() + distance)))) {
                    // The value is the frame's value at its own value index, formatted with the
                    // frame's format and the caller's format.
                    return NumberFormatter.FormatNumber(item.GetFrame().GetValues()[item.GetFrame().GetValueIndex()], item.GetFrame().GetFormat(), format);
                }
            }
        }
        return null;
    }
    
    private static System.Collections.Generic.IEnumerable<LayoutItem> EnumerateItems(Component component) {
        // The enumerator starts in state -2, so the first GetEnumerator call on the creating
        // thread reuses this instance.
        FieldResultFormatter.FieldEnumerator enumerator = new FieldResultFormatter.FieldEnumerator(-2);
        enumerator.root = component;
        return enumerator;
    }
    
    private static ElementListAdapter FindElementList(Component component, out int index) {
        // Climbs container by container. A container that is the element list of its enumerated
        // PageSection ends the search, giving the list and the component's position in it; the
        // component at that level is cast to ContentNode2. If no such list is found, the index is
        // -1 and null is returned.
        for (WrappedCollection container = component.GetContainer(); (container != null); container = component.GetContainer()) {
            PageSection section = (container.Enumerate() as PageSection);
            if (((object)container == section?.GetElements())) {
                index = section.GetElements().IndexOf(((ContentNode2)(component)));
                return section.GetElements();
            }
            component = container.Enumerate();
        }
        index = -1;
        return null;
    }
    
    private sealed partial class FieldEnumerator : System.Collections.Generic.IEnumerable<LayoutItem>, System.Collections.IEnumerable, System.Collections.Generic.IEnumerator<LayoutItem>, System.Collections.IEnumerator, System.IDisposable {
        
        [System.Diagnostics.DebuggerHidden()]
        public FieldEnumerator(int initialState) {
            this.state = initialState;
            this.initialThreadId = System.Environment.CurrentManagedThreadId;
        }
        
        [System.Diagnostics.DebuggerHidden()]
        void System.IDisposable.Dispose() {
            this.cursor = null;
            this.state = -2;
        }
        
        LayoutItem System.Collections.Generic.IEnumerator<LayoutItem>.Current {
            [System.Diagnostics.DebuggerHidden()]
            get {
                return this.current;
            }
        }
        
        [System.Diagnostics.DebuggerHidden()]
        void System.Collections.IEnumerator.Reset() {
            // Restarting is not supported; a new pass needs a new GetEnumerator call.
            throw new System.NotSupportedException();
        }
        
        object System.Collections.IEnumerator.Current {
            [System.Diagnostics.DebuggerHidden()]
            get {
                return this.current;
            }
        }
        
        [System.Diagnostics.DebuggerHidden()]
        System.Collections.Generic.IEnumerator<LayoutItem> System.Collections.Generic.IEnumerable<LayoutItem>.GetEnumerator() {
            FieldResultFormatter.FieldEnumerator enumerator;
            // Hands out this instance only on first use from the creating thread. Any other call
            // gets a fresh enumerator in state 0, and either one takes the root.
            if (((this.state == -2) 
                        && (this.initialThreadId == System.Environment.CurrentManagedThreadId))) {
                this.state = 0;
                enumerator = this;
            }
            else {
                enumerator = new FieldResultFormatter.FieldEnumerator(0);
            }
            enumerator.sourceRoot = this.root;
            return enumerator;
        }
        
        [System.Diagnostics.DebuggerHidden()]
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return ((System.Collections.Generic.IEnumerable<LayoutItem>)(this)).GetEnumerator();
        }
    }
}
