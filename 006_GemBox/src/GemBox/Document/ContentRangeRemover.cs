/*
 * Deletes the content a ContentRange covers by supplying the callbacks of the ElementVisitor2
 * walk. The callbacks compute indices, trim boundary runs, drop index spans and empty or detach
 * whole elements. 2147483647 (int.MaxValue) marks "up to the end" and is resolved to a text length
 * or last index only where it is used. Every removal goes through OnElementRemoving first.
 */
namespace GemBox.Document
{
    using System;

    internal class ContentRangeRemover : ElementVisitor2
    {
        /// <summary>
        /// Removes characters from start up to but not including end. For "Hello" with start 2 and
        /// the end marker, end becomes 5 and the text becomes "He".
        /// </summary>
        protected override void TrimText(Run run, int start, int end)
        {
            if (end == 2147483647)
            {
                end = run.Text.Length;
            }
            run.Text = run.Text.Remove(start, end - start);
        }

        protected override void ProcessElement(Element element)
        {
            // Because && binds tighter than ||, this reads as: no parent collection, or both range
            // ends satisfying cjrg. Either way the element stays and only its content is emptied.
            if (element.ParentCollection == null || this.bjuv().Start.cjrg() && this.bjuv().End.cjrg())
            {
                this.ClearContent(element);
                return;
            }
            // Only a visitor built with detach set takes the element out of its parent; otherwise
            // it is emptied in place.
            if (this.IsDetaching())
            {
                // Detaching runs the removal hook before taking the element out of its parent.
                this.OnElementRemoving(element);
                element.ParentCollection.ckrr(element);
                return;
            }
            this.ClearContent(element);
        }

        /// <summary>
        /// A container has the hook run for each child before its collection is cleared, a Run gets
        /// null text, and any other leaf is left unchanged.
        /// </summary>
        private void ClearContent(Element element)
        {
            ElementCollection children = ElementVisitor2.bjvg(element);
            if (children != null)
            {
                foreach (Element child in children)
                {
                    this.OnElementRemoving(child);
                }
                children.Clear();
                return;
            }
            Run run = element as Run;
            if (run != null)
            {
                run.Text = null;
            }
        }

        /// <summary>
        /// Trims the boundary run as a side effect and reports whether nothing is left. At the
        /// start the run keeps text before offset, so "abc" at 2 becomes "ab" and gives false. At
        /// the end it keeps text from offset on, so "abc" at 1 becomes "bc".
        /// </summary>
        protected override bool IsEmptyRange(Element element, int? offset, bool atStart)
        {
            if (offset == null)
            {
                return false;
            }
            if (atStart)
            {
                if (offset == 0)
                {
                    return true;
                }
                if (offset.Value != 2147483647)
                {
                    Run run = (Run)element;
                    this.TrimText(run, offset.Value, 2147483647);
                    return string.IsNullOrEmpty(run.Text);
                }
                return false;
            }
            else
            {
                if (offset == 0)
                {
                    return false;
                }
                if (offset.Value != 2147483647)
                {
                    Run run2 = (Run)element;
                    this.TrimText(run2, 0, offset.Value);
                    return string.IsNullOrEmpty(run2.Text);
                }
                return true;
            }
        }

        protected override int ComputeStart(int index, bool hasOffset, int offset, bool inclusive)
        {
            if (hasOffset)
            {
                return offset + (inclusive ? 0 : 1);
            }
            // When bjur is exactly [0], the first index starts at 0 instead of at bjut()[0].
            if (index == 0 && this.bjur().Count == 1 && this.bjur()[0] == 0)
            {
                return 0;
            }
            if (index != 0 || this.bjut().Count <= 1)
            {
                return 0;
            }
            return this.bjut()[0];
        }

        protected override int ComputeEnd(int index, bool hasOffset, int offset, bool inclusive)
        {
            if (!hasOffset)
            {
                // With no offset, the first index ends just before bjut()[0] when bjut has more
                // than one entry.
                if (index == 0 && this.bjut().Count > 1)
                {
                    return this.bjut()[0] - 1;
                }
                return 2147483647;
            }
            else
            {
                return offset + (inclusive ? 0 : -1);
            }
        }

        protected override void RemoveRange(ElementCollection elements, int start, int end)
        {
            if (end == 2147483647)
            {
                end = elements.Count - 1;
            }
            // Walks backwards so each removal leaves the indices still to visit unshifted. Start 1
            // and the end marker over four elements remove 3, 2 and 1.
            for (int j = end; j >= start; j--)
            {
                Element e = elements[j];
                this.OnElementRemoving(e);
                elements.RemoveAt(j);
            }
        }

        protected virtual void OnElementRemoving(Element element)
        {
        }

        protected bool IsDetaching()
        {
            return this.detaching;
        }

        private void SetDetaching(bool value)
        {
            this.detaching = value;
        }

        public ContentRangeRemover(ContentRange range, bool detach) : base(range)
        {
            this.SetDetaching(detach);
        }

        private bool detaching;
    }
}
