/*
 * Holds state in plain fields behind getter and setter pairs: hidden, locked, expanded and dirty
 * flags, a timestamp, a parent SignatureLevel and a list of certificates. It also keeps a set of
 * certificates passed to MarkSeen. The setters apply no checks, and setting one field never
 * changes another.
 */
#pragma warning disable IDE0130 // Namespace does not match folder structure.
namespace GemBox.Document
{
    /// <exclude />
    internal sealed class RenderState
    {
        private readonly System.Collections.Generic.IList<Certificate> items;
        private bool isHidden;
        private bool isLocked;
        private bool isExpanded;
        private bool isDirty;
        /// <summary>
        /// Holds DateTime.MinValue until SetTimestamp is called.
        /// </summary>
        private System.DateTime timestamp;
        private SignatureLevel parent;

        public RenderState()
        {
        }

        internal System.Collections.Generic.IList<Certificate> GetItems()
        {
            return items;
        }

        internal bool GetIsHidden()
        {
            return isHidden;
        }

        internal void SetIsHidden(bool value)
        {
            isHidden = value;
        }

        internal bool GetIsLocked()
        {
            return isLocked;
        }

        internal void SetIsLocked(bool value)
        {
            isLocked = value;
        }

        internal bool GetIsExpanded()
        {
            return isExpanded;
        }

        internal void SetIsExpanded(bool value)
        {
            isExpanded = value;
        }

        internal bool GetIsDirty()
        {
            return isDirty;
        }

        internal void SetIsDirty(bool value)
        {
            isDirty = value;
        }

        internal System.DateTime GetTimestamp()
        {
            return timestamp;
        }

        internal void SetTimestamp(System.DateTime value)
        {
            timestamp = value;
        }

        internal SignatureLevel GetParent()
        {
            return parent;
        }

        internal void SetParent(SignatureLevel value)
        {
            parent = value;
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly System.Collections.Generic.HashSet<Certificate> seen = new();

        internal void MarkSeen(Certificate certificate)
        {
            seen.Add(certificate);
        }
    }
}
