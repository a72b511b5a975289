/*
 * Abstract base for PDF collection objects that gives a non-generic ICollection view and lazily
 * attached per-instance state. Derived types supply counting, copying, enumeration, matching and
 * conversion, and Count, CopyTo and enumeration forward to them. State objects come from factories
 * held in a static map keyed by state type. GetOrCreateState looks a factory up there and, if it
 * is missing, runs that type's static constructor first. CountMatchingRecursive adds up matches
 * across descendant collections and this one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

namespace GemBox.Pdf.Objects;

public abstract class PdfBasicCollection : PdfBasicContainer, System.Collections.ICollection
{
	#region Static

	/// <summary>
	/// Volatile so that lock-free readers see each newly published copy; a published dictionary is
	/// never changed afterwards.
	/// </summary>
	[DebuggerBrowsable( DebuggerBrowsableState.Never )]
	static volatile IDictionary<Type, CollectionStateFactory> factories = new Dictionary<Type, CollectionStateFactory>();

	/// <summary>
	/// Copy-on-write: readers use the current dictionary without locking, and each registration
	/// publishes a new copy, retrying if another registration published first.
	/// </summary>
	static internal void RegisterFactory
	(
		CollectionStateFactory factory
	)
	{
		IDictionary<Type, CollectionStateFactory> current, updated;
		do
		{
			current = factories;
			// The initializer calls Add, so registering the same state type twice throws
			// ArgumentException.
			updated = new Dictionary<Type, CollectionStateFactory>(current)
			{
				{ factory.GetStateType(), factory }
			};
		}
		while (Interlocked.CompareExchange( ref factories, updated, current ) != current);
	}

	#endregion

	#region Instance

	/// <summary>
	/// Set lazily by GetOrCreateState or directly through State.
	/// </summary>
	[DebuggerBrowsable( DebuggerBrowsableState.Never )]
	CollectionState state;
	[DebuggerBrowsable( DebuggerBrowsableState.Never )]
	object syncRoot;

	private protected abstract int CountItems();

	private protected abstract void CopyItemsTo
	(
		Array array,
		int index
	);

	private protected abstract IEnumerator GetItemEnumerator();

	internal abstract PdfIndirectObject WrapInIndirectObject
	(
		PdfBasicContainer value
	);

	private protected abstract int CountMatching
	(
		Predicate<PdfBasicObject> match
	);

	internal abstract int ConvertItems
	(
		Func<PdfBasicObject, PdfBasicObject> converter,
		bool skipIndirect
	);

	private protected PdfBasicCollection()
	{
	}

	#endregion

	#region API

	[DebuggerBrowsable( DebuggerBrowsableState.Never )]
	public int Count { get => CountItems(); }

	#endregion

	#region LowLevel

	[DebuggerBrowsable( DebuggerBrowsableState.Never )]
	internal CollectionState State
	{
		get => state;
		[param: DisallowNull]
		set => state = value;
	}

	/// <summary>
	/// An existing state of another type makes the cast to T throw InvalidCastException.
	/// </summary>
	internal T GetOrCreateState<T>()
	where T : CollectionState
	{
		var property = state;
		if (property == null)
		{
			var type = typeof( T );
			if (!factories.TryGetValue( type, out CollectionStateFactory factory ))
			{
				// Runs T's static constructor so that any factory it registers is present; if none
				// is registered, the indexer throws KeyNotFoundException.
				RuntimeHelpers.RunClassConstructor( type.TypeHandle );
				factory = factories[type];
			}

			property = factory.CreateState( this );
			state = property;
		}

		return (T)property;
	}

	internal int CountMatchingRecursive
	(
		Predicate<PdfBasicObject> match
	)
	{
		var sum = 0;
		using var traversal = new TraversalState();
		PdfBasicCollection collection;
		foreach (var containter in EnumerateQueued( traversal, false ))
		{
			var type = containter.ObjectType;
			// Unsigned range test: it is true only for Dictionary through Array inclusive, because
			// a type below Dictionary wraps to a huge unsigned value.
			if ((uint)type - (uint)PdfBasicObjectType.Dictionary <= (uint)PdfBasicObjectType.Array - (uint)PdfBasicObjectType.Dictionary)
			{
				collection = (PdfBasicCollection)containter;
				using var scope = collection.BeginUpdate();
				sum += collection.CountMatching( match );
			}
		}

		{
			// This collection's own items are counted after its descendants, in a separate update
			// scope.
			using var scope = BeginUpdate();
			sum += CountMatching( match );
		}

		return sum;
	}

	internal bool HasItems()
	{
		return EnumerateElements().Any();
	}

	/// <summary>
	/// Returns true at the first descendant that is indirect.
	/// </summary>
	internal bool HasDirtyChild()
	{
		foreach (var containter in Descendants( false ))
		{
			if (containter.IsIndirect())
				return true;
		}

		return false;
	}

	internal PdfBasicContainer FirstChild()
	{
		return EnumerateElements().FirstOrDefault();
	}

	#endregion

	#region Non-API

	[DebuggerBrowsable( DebuggerBrowsableState.Never )]
	bool ICollection.IsSynchronized
	{
		get => false;
	}

	[DebuggerBrowsable( DebuggerBrowsableState.Never )]
	object ICollection.SyncRoot
	{
		// CompareExchange returns null on the first call after storing the new object, so the ??
		// falls back to reading the stored object.
		get => Interlocked.CompareExchange( ref syncRoot, new(), null ) ?? syncRoot;
	}

	void ICollection.CopyTo
	(
		Array array,
		int arrayIndex
	)
	{
		CopyItemsTo( array, arrayIndex );
	}

	IEnumerator IEnumerable.GetEnumerator() => GetItemEnumerator();

	#endregion
}
