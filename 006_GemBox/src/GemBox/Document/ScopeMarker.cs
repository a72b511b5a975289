/*
 * Marks a position among sibling nodes and keeps the scope node that owns it. It searches the
 * sibling links in either direction for the nearest Binding. Any sibling that is not a Binding is
 * cast to ScopeNode, and the walk continues from the sibling of that scope's node. The search ends
 * at the first Binding found or, with null, when it runs out of siblings.
 */
namespace GemBox.Document
{
    using System.Runtime.CompilerServices;

    internal sealed class ScopeMarker : NodeBase<Visitor>
    {
        private readonly ScopeNode owner;

        internal ScopeMarker(ScopeNode owner)
        {
            this.owner = owner;
        }

        public ScopeNode GetOwner()
        {
            return this.owner;
        }

        #region NodeBase overrides

        private protected override Result GetOwnerAsResult()
        {
            // Cast through object so the compiler accepts converting ScopeNode to Result; at run
            // time it succeeds only if the owner is a Result or null.
            return (Result)(object)this.GetOwner();
        }

        private protected override void AcceptVisitor(Visitor visitor)
        {
            visitor.Visit(this);
        }

        private protected override void AcceptNullVisitor(Visitor visitor)
        {
            // Passes a typed null so the visitor's ScopeMarker overload is chosen without handing
            // it this instance.
            visitor.Visit((ScopeMarker)null);
        }

        #endregion

        #region Binding lookup

        public Binding FindBindingFromBevy()
        {
            // Starts at the marker's own next sibling; if there is none, the loop is skipped and
            // null is returned.
            Visitor sibling = this.NextSibling;
            Binding result = sibling as Binding;

            while (sibling != null && result == null)
            {
                // Steps past the non-binding sibling by way of its scope's node. Example: for
                // marker, scope S, binding B, one iteration yields B.
                sibling = ((ScopeNode)(object)sibling).GetNode().NextSibling;
                result = sibling as Binding;
            }

            return result;
        }

        public Binding FindBindingFromBewa()
        {
            // Mirrors the forward search but follows previous siblings.
            Visitor sibling = this.PreviousSibling;
            Binding result = sibling as Binding;

            while (sibling != null && result == null)
            {
                sibling = ((ScopeNode)(object)sibling).GetNode().PreviousSibling;
                result = sibling as Binding;
            }

            return result;
        }

        #endregion
    }
}
