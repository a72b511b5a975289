/*
 * Keeps a built document of an element in step with edits by using two counters. currentVersion
 * advances on each change, and builtVersion records the version that the document reflects, so the
 * two differ while changes are pending. A change made outside a session opens one only in implicit
 * conversion mode. The AxisContext holds one active behavior, so opening a session ends the
 * previous one. Rebuild builds the document again from the element, while EndRebuild flushes and
 * resets it. The text and mark lookups are cached per version.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class ElementView : ElementContainerBase, IFontSource
{
	/// <summary>
	/// Builds while rebuilding is set, which makes IncrementVersion skip its session handling, then
	/// aligns both counters.
	/// </summary>
	internal ElementView(ISeriesOptions owner, LineData access = null, bool isCompiled = false) : base(null, LineData.Full)
	{
		this.element = owner;
		this.elementHolder = owner.GetAxis();
		this.rebuilding = true;
		ElementHelper.Build(this.element, this.GetDocument(), this.eventSink, access, isCompiled);
		this.rebuilding = false;
		this.builtVersion = this.currentVersion;
	}

	[SpecialName]
	internal override bool IsComposite()
	{
		return true;
	}

	internal ISeriesOptions GetElement()
	{
		return this.element;
	}

	internal string GetText()
	{
		return ElementHelper.GetText(this.element);
	}

	/// <summary>
	/// With a linked source and no open session, BeginRebuild does nothing, so Rebuild returns
	/// without rebuilding.
	/// </summary>
	internal void SetText(string value)
	{
		this.BeginRebuild();
		ElementHelper.SetText(this.element, value, 256);
		this.Rebuild(true);
	}

	internal BindingContext GetContext()
	{
		return this.element.GetFontData();
	}

	internal MarkItem GetMark(int id)
	{
		return this.markIndex.GetMarkAt(id, this);
	}

	/// <summary>
	/// Created on first use and dropped on every rebuild, flush or detach, so callers should not
	/// hold it across those calls.
	/// </summary>
	internal LineLayoutBuilder GetItems()
	{
		return this.layoutBuilder ?? (this.layoutBuilder = new LineLayoutBuilder(this));
	}

	internal int GetVersion()
	{
		return this.builtVersion;
	}

	internal bool IsRebuilding()
	{
		return this.rebuilding;
	}

	private bool HasPendingChanges()
	{
		return this.builtVersion != this.currentVersion;
	}

	/// <summary>
	/// Returns silently if a session is already open or the element is linked; only conversion mode
	/// None is refused.
	/// </summary>
	public void BeginRebuild()
	{
		if (this.rebuilding || this.element.GetLinkedSource() != null)
		{
			return;
		}
		if (this.element.GetConversionMode() == ConversionMode.None)
		{
			throw new InvalidOperationException("FormulaReference not set.");
		}
		this.rebuilding = true;
	}

	/// <summary>
	/// Flush resets the element and aligns the counters when changes are pending or discard is set.
	/// In implicit mode the holder's active behavior is cleared only if it is this element. With
	/// recompile, TryDetach runs even when no session was open.
	/// </summary>
	public void EndRebuild(bool discard, bool recompile)
	{
		if (this.rebuilding)
		{
			this.rebuilding = false;
			this.Flush(discard);
			if (this.element.GetConversionMode() == ConversionMode.Implicit && object.ReferenceEquals(this.element, this.elementHolder.GetActiveBehavior()))
			{
				this.elementHolder.SetActiveBehavior(null);
			}
		}
		if (recompile)
		{
			this.TryDetach();
		}
	}

	/// <summary>
	/// Removes this view from the element's behavior, or from the page's annotations when the
	/// element is a page. On success the view is marked failed, after which IncrementVersion always
	/// throws, and its layout and caches are dropped.
	/// </summary>
	private void TryDetach()
	{
		if (this.element.GetLinkedSource() != null)
		{
			return;
		}
		bool flag;
		ElementBehavior behavior = this.element.GetBehavior();
		if (behavior != null)
		{
			flag = behavior.TryRemove(this);
		}
		else
		{
			PdfPage page = this.element as PdfPage;
			if (page != null)
			{
				flag = page.RemoveAnnotation(this);
			}
			else
			{
				flag = false;
			}
		}
		if (flag)
		{
			this.failed = true;
			this.layoutBuilder = null;
			this.textCache = default(ElementView.TextCache);
			this.markIndex = default(ElementView.MarkIndex);
		}
	}

	/// <summary>
	/// The measurer is reset before the builder is dropped, and builtVersion takes currentVersion
	/// so nothing is pending afterwards.
	/// </summary>
	internal void Flush(bool discard)
	{
		if (this.HasPendingChanges() | discard)
		{
			this.CancelPending();
			this.layoutBuilder = null;
			if (this.element.GetLinkedSource() == null)
			{
				ElementHelper.Reset(this.element, this.GetDocument(), null);
			}
			SeriesFormat format = this.element.GetFormat();
			if (format != null)
			{
				format.Reset();
			}
			this.builtVersion = this.currentVersion;
		}
	}

	public void Rebuild()
	{
		this.Rebuild(false);
	}

	internal void Rebuild(bool force)
	{
		if (!this.rebuilding)
		{
			return;
		}
		this.RebuildCore(force);
		if (this.element.GetConversionMode() == ConversionMode.Implicit && object.ReferenceEquals(this.element, this.elementHolder.GetActiveBehavior()))
		{
			this.elementHolder.SetActiveBehavior(null);
		}
	}

	/// <summary>
	/// Clears the document and builds it again, taking line data from the linked source when there
	/// is one. Both counters end equal and the caches return to default, so ToString and GetMark
	/// recompute. Without changes or force, this only ends the session.
	/// </summary>
	internal void RebuildCore(bool force)
	{
		if (this.HasPendingChanges() | force)
		{
			this.layoutBuilder = null;
			this.rebuilding = true;
			this.GetDocument().Clear();
			SeriesFormat format = this.element.GetFormat();
			if (format != null)
			{
				format.BeginUpdate();
			}
			ElementHelper.Build(this.element, this.GetDocument(), this.eventSink, this.element.GetLinkedSource()?.GetLineData(), false);
			this.rebuilding = false;
			this.currentVersion = this.builtVersion;
			this.textCache = default(ElementView.TextCache);
			this.markIndex = default(ElementView.MarkIndex);
		}
		else
		{
			this.rebuilding = false;
		}
	}

	internal void CancelPending()
	{
		if (this.layoutBuilder != null)
		{
			this.layoutBuilder.ResetMeasurer();
		}
	}

	/// <summary>
	/// When the document is in step and no session is open, mode None or Explicit throws. Implicit
	/// mode ends the holder's other active session without discarding it, opens one here and
	/// notifies the linked source. Example: when two implicit elements are edited in turn, the
	/// second edit closes the first element's session.
	/// </summary>
	internal void IncrementVersion()
	{
		if (this.failed)
		{
			throw new InvalidOperationException("Reference of a non existent name FormulaCompileForNameFailed");
		}
		if (this.builtVersion == this.currentVersion && !this.rebuilding)
		{
			switch (this.element.GetConversionMode())
			{
			case ConversionMode.None:
				throw new InvalidOperationException("FormulaCompileReferenceIsNotSet");
			case ConversionMode.Explicit:
				throw new InvalidOperationException("Reference to a non compiled name FormulaCompileOnNotCompiledName");
			case ConversionMode.Implicit:
			{
				ElementBehavior behavior = this.element.GetBehavior();
				if (behavior != null)
				{
					ElementBehavior active = this.elementHolder.GetActiveBehavior();
					if (active != null)
					{
						active.GetView().EndRebuild(false, false);
					}
					this.rebuilding = true;
					this.elementHolder.SetActiveBehavior(behavior);
				}
				break;
			}
			}
			this.element.GetLinkedSource()?.NotifyChanged();
		}
		this.currentVersion++;
	}

	public override string ToString()
	{
		return this.textCache.Render(this);
	}

	BindingContext IFontSource.GetFontData()
	{
		return this.GetContext();
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly ISeriesOptions element;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly AxisContext elementHolder;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly EncodingOptions eventSink = new EncodingOptions();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private LineLayoutBuilder layoutBuilder;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool rebuilding;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool failed;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int currentVersion;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int builtVersion;

	/// <summary>
	/// Mutable struct used in place through this field; copying it to a local would lose the cached
	/// text and version.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ElementView.TextCache textCache;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ElementView.MarkIndex markIndex;

	internal GraphicsState.ElementOwner owner;

	private struct TextCache
	{
		public string Render(ElementView view)
		{
			// While the document holds a Form element, every scan sets hasForm again, so the text
			// is rendered on every call.
			if (this.text == null || this.version != view.currentVersion || this.hasForm)
			{
				this.version = view.currentVersion;
				this.hasForm = false;
				using (Document.ElementEnumerator enumerator = view.GetDocument().GetElementEnumerator())
				{
					while (enumerator.MoveNext())
					{
						if (enumerator.Current.GetKind() == ElementKind.Form)
						{
							this.hasForm = true;
							break;
						}
					}
				}
				// Formats the whole element list with the identity transform, the view's text
				// style and the default format.
				this.text = new ElementFormatter(view.elementHolder, view.GetDocument().GetElementList(false), AffineTransform.GetIdentity(), view.GetTextStyle(), TextFormat2.Default()).ToString();
			}
			return this.text;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int version;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool hasForm;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string text;
	}

	/// <summary>
	/// Maps mark ids to marks for one version and reuses a single dictionary across rebuilds.
	/// </summary>
	private struct MarkIndex
	{
		public MarkItem GetMarkAt(int id, ElementView view)
		{
			if (this.marks == null || this.version != view.currentVersion)
			{
				this.version = view.currentVersion;
				if (this.marks == null)
				{
					this.marks = new Dictionary<int, MarkItem>();
				}
				else
				{
					this.marks.Clear();
				}
				using (Document.ElementEnumerator enumerator = view.GetDocument().GetElementEnumerator())
				{
					while (enumerator.MoveNext())
					{
						Element3 current = enumerator.Current;
						if (current.GetKind() == ElementKind.Mark)
						{
							MarkItem mark = (MarkItem)current;
							// End-anchored marks, marks without data and marks without an id are
							// skipped; a dictionary-typed value is resolved before its id is read.
							if (mark.GetAnchor() != AnchorPoint.End)
							{
								MarkData data = mark.Data;
								if (data != null)
								{
									if (data.Value.GetUnderlying() == PdfObjectType.Dictionary)
									{
										data.Value.Resolve();
									}
									int? num = data.GetId();
									if (num != null)
									{
										int value = num.GetValueOrDefault();
										StringHelper.SetItem<int, MarkItem>(this.marks, value, mark);
									}
								}
							}
						}
					}
				}
			}
			// An id that is not in the index gives null instead of throwing.
			MarkItem result;
			if (this.marks.TryGetValue(id, out result))
			{
				return result;
			}
			return null;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int version;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Dictionary<int, MarkItem> marks;
	}
}
