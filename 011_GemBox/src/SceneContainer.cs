/// <summary>
/// Text element that searches the element tree for other containers. FindNextContainer and
/// FindPreviousContainer start at this element and take a sibling at each level. If that sibling is
/// not a SceneContainer, they descend through its Elements until they reach one. When a level has
/// no sibling, they climb to the parent through amhz().anie(). FindAncestor climbs the same parent
/// chain and returns the first ancestor of the requested type.
/// </summary>
abstract class SceneContainer : TextElement3 {

    protected SceneContainer() {
    }

    /// <summary>
    /// Defaults to false; derived containers can override it.
    /// </summary>
    public virtual bool __n89f6162cadbb6463300c76ee() {
        return false;
    }

    public SceneContainer FindNextContainer() {
        TextElement3 parent = this;

        while (parent != null) {
            var prevSibling = parent.ajux();
            var prevSiblingNode = prevSibling as SceneContainer;
            // Each step down follows Elements.cfiv of the current node and stops at the first
            // SceneContainer, or at null if the chain runs out.
            while (prevSibling != null && prevSiblingNode == null)
                prevSiblingNode = (prevSibling = ((ElementContent)prevSibling).Elements.cfiv) as SceneContainer;

            if (prevSiblingNode != null)
                return prevSiblingNode;

            // The search ends with null once the parent is not a TextElement3.
            parent = parent.amhz().anie() as TextElement3;
        }

        return null;
    }

    public SceneContainer FindPreviousContainer() {
        TextElement3 parent = this;

        while (parent != null) {
            var nextSibling = parent.ajuw();
            // The first level that has an ajuw sibling always decides the result; higher levels
            // are not tried.
            if (nextSibling != null) {
                var nextSiblingNode = nextSibling as SceneContainer;
                while (nextSiblingNode == null)
                    nextSiblingNode = (nextSibling = ((ElementContent)nextSibling).Elements.cfix) as SceneContainer;

                return nextSiblingNode;
            }

            parent = parent.amhz().anie() as TextElement3;
        }

        return null;
    }

    public T FindAncestor<T>() where T : TextElement3, ElementContent {
        // The search starts at the parent, so this element itself is never returned.
        var parent = amhz().anie();
        var parentNode = parent as TextElement3;

        while (parentNode != null) {
            var parentT = parent as T;
            if (parentT != null)
                return parentT;

            parent = parentNode.amhz().anie();
            parentNode = parent as TextElement3;
        }

        return null;
    }
}
