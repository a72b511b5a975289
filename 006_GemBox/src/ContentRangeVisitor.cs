/*
 * Walks a document's element tree from the element returned by range.cjsr() and reports, through
 * OnElementEntered and OnElementLeft, the elements that fall between the range's start and end
 * positions. Every Visit overload forwards to VisitElement. VisitElement asks EnterElement whether
 * the element counts as entered, then recurses into each content collection, and into field
 * instruction elements when searchBehindFields is set. LeaveElement then advances the state. The
 * state moves from Before, optionally through BeforeWaitForEndElement, to Iterating and End, and
 * reaching End stops every enclosing collection loop.
 */
using System;
using GemBox.Document;
using GemBox.Document.Tables;

/// <summary>
/// Visits the elements that lie within a content range.
/// </summary>
internal abstract class ContentRangeVisitor : ElementVisitor
{
    /// <summary>
    /// States of the walk. The state field starts at Before, the enum's default value, and nothing
    /// in this class moves it back.
    /// </summary>
    private enum WalkState
    {
        Before,
        /// <summary>
        /// Used when the start's parent matches but start.cjre() holds. Descendants of that element
        /// are visited without being reported, and iteration begins once LeaveElement sees that
        /// element.
        /// </summary>
        BeforeWaitForEndElement,
        Iterating,
        End
    }

    /// <summary>
    /// Start and End are matched against each visited element by comparing their Parent with the
    /// element itself.
    /// </summary>
    protected readonly ContentRange range;

    /// <summary>
    /// When true, a Field's InstructionElements are visited after its content, so range positions
    /// inside them can be matched as well.
    /// </summary>
    private readonly bool searchBehindFields;

    /// <summary>
    /// Set by Walk to the element the walk starts from.
    /// </summary>
    protected Element current;

    private WalkState state;

    /// <summary>
    /// Visits the elements in order and returns true as soon as the walk has reached End, which
    /// lets VisitElement skip its remaining collections.
    /// </summary>
    private bool VisitCollection(ElementCollection collection)
    {
        foreach (Element element in collection)
        {
            element.Accept(this);
            if (state == WalkState.End)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Initializes new <see cref="ContentRangeVisitor"/> instance.
    /// </summary>
    protected ContentRangeVisitor(ContentRange range, bool searchBehindFields = false)
    {
        // A null range fails here, so no later member checks it.
        this.range = range ?? throw new ArgumentNullException(ResourceStrings.GetString(-1864915605));
        this.searchBehindFields = searchBehindFields;
    }

    public void Walk()
    {
        // If no visited element moves the state to End, the end position was never matched within
        // this subtree, and the walk fails with InvalidOperationException.
        current = range.cjsr();
        current.Accept(this);
        if (state != WalkState.End)
        {
            throw new InvalidOperationException(ResourceStrings.GetString(-1864915632));
        }
    }

    /// <summary>
    /// Decides whether the element is reported as entered, and moves the state forward. In Before,
    /// only the start's parent can begin iteration. In Iterating, the end's parent is still entered
    /// when end.cjre() holds or end.cjrf() is above zero; otherwise the walk ends before that
    /// element and it is not reported.
    /// </summary>
    protected bool EnterElement(Element element)
    {
        switch (state)
        {
            case WalkState.Before:
            {
                ContentPosition start = range.Start;
                if (start.Parent == element)
                {
                    if (start.cjre())
                    {
                        state = WalkState.BeforeWaitForEndElement;
                        return false;
                    }

                    // Falls through so that the same element is also tested against the end
                    // position, which handles a start and end that share one parent in a single
                    // call.
                    state = WalkState.Iterating;
                    goto case WalkState.Iterating;
                }

                return false;
            }
            case WalkState.Iterating:
            {
                ContentPosition end = range.End;
                if (end.Parent == element)
                {
                    if (end.cjre() || end.cjrf() > 0)
                    {
                        return true;
                    }

                    state = WalkState.End;
                    return false;
                }

                return true;
            }
            default:
                return false;
        }
    }

    /// <summary>
    /// Advances the state as elements are left. It returns true exactly when the state is End
    /// afterwards.
    /// </summary>
    protected bool LeaveElement(Element element)
    {
        switch (state)
        {
            case WalkState.BeforeWaitForEndElement:
                // Leaving the start's parent begins iteration. The goto lets that same element
                // also end the walk when it is the end's parent too.
                if (range.Start.Parent == element)
                {
                    state = WalkState.Iterating;
                    goto case WalkState.Iterating;
                }

                // The end's parent can be left before iteration has begun, which ends the walk
                // with nothing reported.
                if (range.End.Parent == element)
                {
                    state = WalkState.End;
                    return true;
                }

                return false;
            case WalkState.Iterating:
                if (range.End.Parent == element)
                {
                    state = WalkState.End;
                    return true;
                }

                return false;
            case WalkState.Before:
                return false;
            default:
                return true;
        }
    }

    /// <summary>
    /// Children are visited even when the element itself is not entered, because the start or end
    /// position may lie deeper in the tree. OnElementLeft runs only if OnElementEntered did,
    /// keeping the hooks paired. LeaveElement runs last, so the element's whole subtree is finished
    /// before the state changes.
    /// </summary>
    private void VisitElement(Element element)
    {
        bool entered = EnterElement(element);
        if (entered)
        {
            OnElementEntered(element);
        }

        if (element is IContentElement contentElement)
        {
            foreach (ElementCollection collection in contentElement.Content)
            {
                if (VisitCollection(collection))
                {
                    break;
                }
            }
        }

        // Instruction elements are skipped once the walk has ended, so nothing past the end
        // position is visited.
        if (element is Field field && searchBehindFields && state != WalkState.End)
        {
            VisitCollection(field.InstructionElements);
        }

        if (entered)
        {
            OnElementLeft(element);
        }

        LeaveElement(element);
    }

    /// <summary>
    /// Subclass hook, called for each entered element before its children are visited.
    /// </summary>
    protected virtual void OnElementEntered(Element element)
    {
    }

    protected virtual void OnElementLeft(Element element)
    {
    }

    /// <summary>
    /// Each overload only forwards to VisitElement, so every element kind takes part in the same
    /// state machine unless a subclass overrides it.
    /// </summary>
    public virtual void Visit(DocumentModel element)
    {
        VisitElement(element);
    }

    public virtual void Visit(Section element)
    {
        VisitElement(element);
    }

    public virtual void Visit(HeaderFooter element)
    {
        VisitElement(element);
    }

    public virtual void Visit(Paragraph element)
    {
        VisitElement(element);
    }

    public virtual void Visit(Table element)
    {
        VisitElement(element);
    }

    public virtual void Visit(TableRow element)
    {
        VisitElement(element);
    }

    public virtual void Visit(TableCell element)
    {
        VisitElement(element);
    }

    public virtual void Visit(BookmarkStart element)
    {
        VisitElement(element);
    }

    public virtual void Visit(BookmarkEnd element)
    {
        VisitElement(element);
    }

    public virtual void Visit(Field element)
    {
        VisitElement(element);
    }

    public virtual void Visit(Hyperlink element)
    {
        VisitElement(element);
    }

    public virtual void Visit(GemBox.Document.Drawing.PreservedDrawingElement element)
    {
        VisitElement(element);
    }

    public virtual void Visit(GemBox.Document.Drawing.Group element)
    {
        VisitElement(element);
    }

    public virtual void Visit(GemBox.Document.Drawing.Shape element)
    {
        VisitElement(element);
    }

    public virtual void Visit(OleObject element)
    {
        VisitElement(element);
    }

    public virtual void Visit(TextBox element)
    {
        VisitElement(element);
    }

    public virtual void Visit(Picture element)
    {
        VisitElement(element);
    }

    public virtual void Visit(Run element)
    {
        VisitElement(element);
    }

    public virtual void Visit(SpecialCharacter element)
    {
        VisitElement(element);
    }

    public virtual void Visit(PreservedInline element)
    {
        VisitElement(element);
    }

    public virtual void Visit(TableOfEntries element)
    {
        VisitElement(element);
    }

    public virtual void Visit(Note element)
    {
        VisitElement(element);
    }

    public virtual void Visit(GemBox.Document.CustomMarkups.BlockContentControl element)
    {
        VisitElement(element);
    }

    public virtual void Visit(GemBox.Document.CustomMarkups.InlineContentControl element)
    {
        VisitElement(element);
    }

    public virtual void Visit(Chart element)
    {
        VisitElement(element);
    }

    public virtual void Visit(CommentStart element)
    {
        VisitElement(element);
    }

    public virtual void Visit(CommentEnd element)
    {
        VisitElement(element);
    }

    public virtual void Visit(Comment element)
    {
        VisitElement(element);
    }

    /// <summary>
    /// This overload and the AlignmentTab one are not virtual, so a subclass cannot override them.
    /// </summary>
    public void Visit(GemBox.Document.Tracking.MoveRangeSeparator element)
    {
        VisitElement(element);
    }

    public void Visit(AlignmentTab element)
    {
        VisitElement(element);
    }

    public virtual void Visit(EditableRangeStart element)
    {
        VisitElement(element);
    }

    public virtual void Visit(EditableRangeEnd element)
    {
        VisitElement(element);
    }
}
