/*
 * Lazily enumerates shape elements of a given kind together with their transform and a completion
 * action, and pairs them with candidate Bounds4 regions. EnumerateItems and EnumerateMatches do no
 * work when called; they return iterator objects whose public fields hold the arguments until
 * enumeration begins. TryMatch projects an item's inflated outline through its binding and keeps
 * the candidates whose points pass Matrix3x2Factory.avnr against it. ContentItem and ContentMatch
 * are small carriers for these results, the match adding the surviving candidate list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Numerics;

internal static partial class ContentQueries
{
	/// <summary>
	/// Nothing is read from group until the result is enumerated, so later changes to the group
	/// before enumeration are seen by the iterator.
	/// </summary>
	public static IEnumerable<ContentItem<TContentElement>> EnumerateItems<TContentElement>(ChildGroup group, PageElementKind kind, AffineTransform2 transform) where TContentElement : ShapeElement
	{
		return new ContentItemIterator<TContentElement>(-2)
		{
			Source = group,
			Binder = kind,
			Binding = transform
		};
	}

	/// <summary>
	/// candidates is kept by reference and read during enumeration, not copied, so it must stay
	/// valid until enumeration ends.
	/// </summary>
	public static IEnumerable<ContentMatch<TContentElement>> EnumerateMatches<TContentElement>(ImageContext context, PageElementKind kind, IList<Bounds4> candidates) where TContentElement : ShapeElement
	{
		return new ContentMatchIterator<TContentElement>(-2)
		{
			Source = context,
			Binder = kind,
			Matches = candidates
		};
	}

	public static bool TryMatch<TContentElement>(ContentItem<TContentElement> item, IList<Bounds4> candidates, out ContentMatch<TContentElement> match) where TContentElement : ShapeElement
	{
		// The outline is inflated first and then transformed in place by the item's binding, so
		// the comparison happens in the binding's coordinate space rather than the element's own.
		Bounds4 bounds = item.GetElement().InflateOutline();
		item.GetBinding().TransformQuad(ref bounds);
		Vector2[] points = bounds.mlt().ToArray();
		// Every candidate is tested against the same point array; the resulting list keeps the
		// candidates' original order.
		List<Bounds4> list = candidates.Where((Bounds4 candidate) => Matrix3x2Factory.avnr(candidate.mlt().ToArray(), points)).ToList();
		// With no passing candidate the out value is the default struct, whose element, binding,
		// completion and match list are all unset, so callers must check the return value first.
		if (list.Count == 0)
		{
			match = default(ContentMatch<TContentElement>);
			return false;
		}
		// The match reuses the item's element, binding and completion unchanged and adds only the
		// filtered list.
		match = new ContentMatch<TContentElement>(item.GetElement(), item.GetBinding(), item.GetCompletion(), list);
		return true;
	}

	/// <summary>
	/// Immutable carrier; completion may be null, because nothing here checks it.
	/// </summary>
	public readonly struct ContentItem<TContentElement> where TContentElement : ShapeElement
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TContentElement element;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly AffineTransform2 binding;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Action completion;

		public ContentItem(TContentElement element, AffineTransform2 binding, Action completion)
		{
			this.element = element;
			this.binding = binding;
			this.completion = completion;
		}

		public TContentElement GetElement()
		{
			return element;
		}

		public AffineTransform2 GetBinding()
		{
			return binding;
		}

		public Action GetCompletion()
		{
			return completion;
		}
	}

	/// <summary>
	/// Like ContentItem but with the list of candidates that passed TryMatch; the list is the one
	/// built there, not a copy.
	/// </summary>
	public struct ContentMatch<TContentElement> where TContentElement : ShapeElement
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TContentElement element;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly AffineTransform2 binding;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Action completion;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IList<Bounds4> matches;

		public ContentMatch(TContentElement element, AffineTransform2 binding, Action completion, IList<Bounds4> matches)
		{
			this.element = element;
			this.binding = binding;
			this.completion = completion;
			this.matches = matches;
		}

		public readonly TContentElement GetElement()
		{
			return element;
		}

		public readonly AffineTransform2 GetBinding()
		{
			return binding;
		}

		public readonly Action GetCompletion()
		{
			return completion;
		}

		public readonly IList<Bounds4> GetMatches()
		{
			return matches;
		}
	}

	private sealed partial class ContentItemIterator<TContentElement> : IEnumerable<ContentItem<TContentElement>>, IEnumerable, IEnumerator<ContentItem<TContentElement>>, IEnumerator, IDisposable where TContentElement : ShapeElement
	{
		/// <summary>
		/// -2 means created but not yet handed out as an enumerator, 0 means handed out and ready
		/// to start; Dispose treats -3 and 1 as states where nestedItems may still be open.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int state;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ContentItem<TContentElement> current;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int initialThreadId;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ChildGroup source;

		/// <summary>
		/// The public fields hold the caller's arguments; GetEnumerator copies them into the
		/// private fields so each enumerator starts from the original settings.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public ChildGroup Source;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PageElementKind binder;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public PageElementKind Binder;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private AffineTransform2 binding;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public AffineTransform2 Binding;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ContentElementCollection.DescendantEnumerator descendants;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ChildGroup currentGroup;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IEnumerator<ContentItem<TContentElement>> nestedItems;

		ContentItem<TContentElement> IEnumerator<ContentItem<TContentElement>>.Current
		{
			[DebuggerHidden]
			get
			{
				return current;
			}
		}

		object IEnumerator.Current
		{
			[DebuggerHidden]
			get
			{
				return current;
			}
		}

		[DebuggerHidden]
		public ContentItemIterator(int state)
		{
			this.state = state;
			// The creating thread is recorded so GetEnumerator reuses this object only when called
			// on that same thread.
			initialThreadId = Environment.CurrentManagedThreadId;
		}

		[DebuggerHidden]
		void IDisposable.Dispose()
		{
			int currentState = state;
			// Only in states -3 and 1 can a nested enumerator be live, so only then is
			// DisposeNestedItems run; the finally block makes it run even if the empty try were
			// interrupted.
			if (currentState == -3 || currentState == 1)
			{
				try
				{
				}
				finally
				{
					DisposeNestedItems();
				}
			}
			// Clearing the walk state and resetting to -2 lets GetEnumerator on the same thread
			// reuse this object after disposal.
			descendants = default(ContentElementCollection.DescendantEnumerator);
			currentGroup = null;
			nestedItems = null;
			state = -2;
		}

		private void DisposeNestedItems()
		{
			// State -1 is set before disposing the nested enumerator, so a re-entrant Dispose sees
			// a state that skips this branch.
			state = -1;
			if (nestedItems != null)
			{
				nestedItems.Dispose();
			}
		}

		[DebuggerHidden]
		void IEnumerator.Reset()
		{
			// Restarting is not supported; call GetEnumerator again for a fresh pass.
			throw new NotSupportedException();
		}

		[DebuggerHidden]
		IEnumerator<ContentItem<TContentElement>> IEnumerable<ContentItem<TContentElement>>.GetEnumerator()
		{
			ContentItemIterator<TContentElement> iterator;
			// The first GetEnumerator call on the creating thread reuses this object; any later or
			// cross-thread call builds a new iterator in state 0, so concurrent enumerations never
			// share walk state.
			if (state == -2 && initialThreadId == Environment.CurrentManagedThreadId)
			{
				state = 0;
				iterator = this;
			}
			else
			{
				iterator = new ContentItemIterator<TContentElement>(0);
			}
			// Arguments are copied in both branches, so a new iterator gets the same source, kind
			// and transform as this one.
			iterator.source = Source;
			iterator.binder = Binder;
			iterator.binding = Binding;
			return iterator;
		}

		[DebuggerHidden]
		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<ContentItem<TContentElement>>)this).GetEnumerator();
		}
	}

	private sealed partial class ContentMatchIterator<TContentElement> : IEnumerable<ContentMatch<TContentElement>>, IEnumerable, IEnumerator<ContentMatch<TContentElement>>, IEnumerator, IDisposable where TContentElement : ShapeElement
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int state;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ContentMatch<TContentElement> current;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int initialThreadId;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ImageContext source;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public ImageContext Source;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PageElementKind binder;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public PageElementKind Binder;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IList<Bounds4> matches;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public IList<Bounds4> Matches;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IEnumerator<ContentItem<TContentElement>> items;

		ContentMatch<TContentElement> IEnumerator<ContentMatch<TContentElement>>.Current
		{
			[DebuggerHidden]
			get
			{
				return current;
			}
		}

		object IEnumerator.Current
		{
			[DebuggerHidden]
			get
			{
				return current;
			}
		}

		[DebuggerHidden]
		public ContentMatchIterator(int state)
		{
			this.state = state;
			initialThreadId = Environment.CurrentManagedThreadId;
		}

		[DebuggerHidden]
		void IDisposable.Dispose()
		{
			int currentState = state;
			// Same rule as the item iterator: only states -3 and 1 can leave the inner items
			// enumerator open.
			if (currentState == -3 || currentState == 1)
			{
				try
				{
				}
				finally
				{
					DisposeItems();
				}
			}
			// The matches list is left in place; only the inner enumerator is dropped before
			// returning to state -2.
			items = null;
			state = -2;
		}

		private void DisposeItems()
		{
			state = -1;
			if (items != null)
			{
				items.Dispose();
			}
		}

		[DebuggerHidden]
		void IEnumerator.Reset()
		{
			throw new NotSupportedException();
		}

		[DebuggerHidden]
		IEnumerator<ContentMatch<TContentElement>> IEnumerable<ContentMatch<TContentElement>>.GetEnumerator()
		{
			ContentMatchIterator<TContentElement> iterator;
			// Reuse follows the same thread-and-state check as the item iterator, and Matches is
			// copied in both branches.
			if (state == -2 && initialThreadId == Environment.CurrentManagedThreadId)
			{
				state = 0;
				iterator = this;
			}
			else
			{
				iterator = new ContentMatchIterator<TContentElement>(0);
			}
			iterator.source = Source;
			iterator.binder = Binder;
			iterator.matches = Matches;
			return iterator;
		}

		[DebuggerHidden]
		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<ContentMatch<TContentElement>>)this).GetEnumerator();
		}
	}
}
