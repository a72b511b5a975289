/*
 * Walks the elements of an ElementRange by index and lets the caller remove, replace or wrap the
 * current element in place. Any edit or jump sets an invalidated flag, so reading Current throws
 * until the next MoveNext. EnterCollection builds a child enumerator for a nested collection that
 * keeps a link to this one. MoveTo climbs that chain first, so every enumerator from the outermost
 * inward is moved to the same content position.
 */
using GemBox.Document;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

#pragma warning disable 0436

internal sealed class ElementEnumerator2 : IEnumerator<Element>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  readonly ElementEnumerator2 parent;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  ElementRange range;
  /// <summary>
  /// Set by every edit and by MoveTo, and cleared only by MoveNext.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  bool invalidated;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  int index = -1;
  public ElementEnumerator2(ElementRange range, ElementEnumerator2 parent)
  {
    this.range = range;
    this.parent = parent;
  }

  public bool MoveNext()
  {
    this.index++;
    this.invalidated = false;
    return this.index < this.range.GetLength();
  }

  public void Reset()
  {
    this.index = -1;
  }

  public Element Current
  {
    get
    {
      this.EnsureValid();
      return this.range[this.index];
    }
  }

  void EnsureValid()
  {
    if(this.invalidated)
    {
      throw new 
      InvalidOperationException
      ("Invalid iterator state.");
    }
  }

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  object IEnumerator.Current
  {
    get
    {
      return this.Current;
    }
  }

  /// <summary>
  /// Index steps back one so the next MoveNext lands on the element that slid into the removed
  /// slot.
  /// </summary>
  public void RemoveCurrent()
  {
    this.EnsureValid();
    this.range.RemoveAt(this.index);
    this.index--;
    this.invalidated = true;
  }

  public void ReplaceCurrent
  (IList<Inline> inlines)
  {
    this.EnsureValid();
    this.range.ReplaceAt(this.index, 
    inlines);
    // Advances over the inserted inlines so the next MoveNext continues after them. For example,
    // index 3 with two inlines becomes 4 and the next call reads 5. With an empty list the index
    // falls by one, as on removal.
    this.index+=(inlines.Count-1);
    this.invalidated = true;
  }

  /// <summary>
  /// Current must be a Field, because the cast fails otherwise. The range end is widened to the new
  /// span's end before MoveTo, so the enumerator resumes after the wrapped content.
  /// </summary>
  public ContentSpan WrapInField
  (IList<Element> elements)
  {
    this.EnsureValid();
    ContentSpan span = 
    FieldUtilities.ReplaceFieldWithElements((Field)this.Current, 
    elements);
    this.invalidated = true;
    this.range.UpdateEndOffset
    (span.End());
    this.MoveTo
    (span.End());
    return span;
  }

  /// <summary>
  /// Sets index to the target minus one, because MoveNext increments first. When the position lies
  /// at or below this range's level, the range can be replaced by the ancestor's own collection.
  /// The target is then that ancestor, or the element after it when the position is nested deeper
  /// or cjre() holds. A shallower position that comes after the current element sends the
  /// enumerator to the end.
  /// </summary>
  public void MoveTo
  (ContentPosition position)
  {
    if(this.parent != null)
    {
      this.parent.MoveTo
      (position);
    }
    int rangeDepth = 
    dje_z75WV94Z7VG572ACHW9SE5_ejd.GetDepth
    (this.range.GetFirstElement())+
    1;
    int positionDepth = 
    dje_z75WV94Z7VG572ACHW9SE5_ejd.GetDepth
    (position.Parent);
    int? newIndex;
    newIndex = default;
    if(positionDepth >= rangeDepth)
    {
      Element ancestor = 
      dje_z75WV94Z7VG572ACHW9SE5_ejd.GetAncestorAt
      (position.Parent, positionDepth-rangeDepth);
      if(!this.range.ContainsElement(ancestor))
      {
        this.range = 
        new ElementRange
        (ancestor.ParentCollection, 
        this.parent?.range);
      }
      newIndex = this.range.IndexOfElement
      (ancestor);
      if(rangeDepth < positionDepth||position.cjre())
      {
        newIndex++;
      }
    }
    else if(this.index < 
    this.range.GetLength()&&
    dje_z75WV94Z7VG572ACHW9SE5_ejd.IsAfter
    (position.Parent, 
    this.range[this.index]))
    {
      newIndex = 
      new int?
      (this.range.GetLength());
    }
    // Changes state only when the target differs, so a move to the current place leaves Current
    // readable.
    if(newIndex.HasValue&&this.index != 
    newIndex.Value-
    1)
    {
      this.index = 
      newIndex.Value-1;
      this.invalidated = true;
    }
  }

  /// <summary>
  /// The child range is built over the collection with this range as its parent, and this
  /// enumerator becomes the child's parent for MoveTo.
  /// </summary>
  public ElementEnumerator2 EnterCollection
  (ElementCollection collection)
  {
    return new ElementEnumerator2
    (new ElementRange(collection, this.range), this);
  }

  public void Dispose()
  {
  }
}
