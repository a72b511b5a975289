/*
 * Base for PDF container objects that tracks a parent link, a read-only depth, a change counter
 * and an update flag, and walks child containers through the subclass's EnumerateChildren. Adding
 * a child validates it and hands the owning dictionary down to the nearest nested indirect
 * objects, while subclasses link and unlink direct children with the parent helpers. Read-only
 * depth spreads down the tree, and BeginUpdate suspends write checks and counter increments until
 * its scope is disposed. Traversal helpers visit each indirect object once, and cloning copies
 * direct containers while a function decides how indirect ones are copied.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace GemBox.Pdf.Objects
{
	public abstract class PdfBasicContainer : PdfBasicObject
	{
		/// <summary>
		/// Set by BeginUpdate and cleared when its scope is disposed; while set, CheckWritable
		/// passes and IncrementRefCount does nothing.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		bool isUpdating;

		/// <summary>
		/// None means writable; any other depth makes IsReadOnly true.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		CopyDepth readOnlyDepth;

		/// <summary>
		/// Any nonzero value makes IsDirty report true.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		int refCount;

		/// <summary>
		/// Holds the container that holds this one, or the owning dictionary once
		/// PropagateDictionary sets it.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfBasicContainer parent;

		internal int GetRefCount() => refCount;

		void SetRefCount(int value) => refCount = value;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal virtual PdfBasicContainer Parent { get => parent; private protected set => parent = value; }

		internal sealed override bool IsValue() => false;

		internal sealed override bool IsContainer() => true;

		private protected abstract IEnumerator<PdfBasicObject> EnumerateChildren(bool includeAll);

		private protected abstract PdfBasicContainer CloneCore(
			Func<PdfIndirectObject, PdfBasicObject>? indirectObjectClone);

		private protected PdfBasicContainer()
		{
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool IsReadOnly => readOnlyDepth != CopyDepth.None;

		/// <summary>
		/// Non-null only when the parent is an indirect object, that is, when this container is the
		/// value of one.
		/// </summary>
		public PdfIndirectObject? Indirect
		{
			get
			{
				var parent = Parent;

				return parent is not null && parent.IsIndirect()
					? (PdfIndirectObject)parent
					: null;
			}
		}

		// in many cases we know for sure that Parent is PdfIndirectObject
		internal PdfIndirectObject GetIndirect() => (PdfIndirectObject)Parent!;

		internal bool HasIndirect()
		{
			var parent = Parent;
			return parent is not null && parent.IsIndirect();
		}

		/// <summary>
		/// Walks up parents and returns the first dictionary whose State reports ownership. On
		/// reaching an indirect object it stops and returns that object's parent if it is a
		/// dictionary, else null.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfDictionary? ContainingDictionary
		{
			get
			{
				for (PdfBasicContainer? container = this; container is not null; container = container.Parent)
				{
					switch (container.ObjectType)
					{
						case PdfBasicObjectType.Dictionary:
							var dict = (PdfDictionary)container;

							if (dict.State?.IsOwner() is true)
								return dict;

							break;

						case PdfBasicObjectType.IndirectObject:
							var parentOfDict = container.Parent;

							return parentOfDict is not null && parentOfDict.ObjectType == PdfBasicObjectType.Dictionary
								? (PdfDictionary)parentOfDict
								: null;
					}
				}

				return null;
			}
		}

		internal PdfIndirectObject? FindIndirectObject()
		{
			for (PdfBasicContainer? container = this; container is not null; container = container.Parent)
				if (container.ObjectType == PdfBasicObjectType.IndirectObject)
					return (PdfIndirectObject)container;

			return null;
		}

		/// <summary>
		/// Dirty when the own counter is nonzero, or this is a stream whose dictionary state is
		/// modified, or a child indirect object has no xref, or a direct child container is dirty.
		/// Indirect children are checked but not descended into.
		/// </summary>
		internal bool IsDirty()
		{
			if (GetRefCount() != 0 || ObjectType == PdfBasicObjectType.Stream && ((PdfStream)this).Dictionary.State?.IsModified() is true)
				return true;

			foreach (var item in Descendants(includeAll: false))
			{
				if (item.IsIndirect())
				{
					if (((PdfIndirectObject)item).HasNoXref())
						return true;
				}
				else
					if (item.IsDirty())
					return true;
			}

			return false;
		}

		private protected void IncrementRefCount()
		{
			if (!isUpdating)
				SetRefCount(GetRefCount() + 1);
		}

		/// <summary>
		/// Dispose the returned scope to clear the flag; scopes do not nest, so the first disposal
		/// ends any outer scope too.
		/// </summary>
		internal UpdateScope BeginUpdate()
		{
			isUpdating = true;

			return new(this);
		}

		internal void ResetRefCount() => SetRefCount(0);

		private protected void CheckWritable()
		{
			if (!isUpdating && readOnlyDepth != CopyDepth.None)
				throw new InvalidOperationException(ResourceStrings.ResolveString(1898128248));
		}

		/// <summary>
		/// Rejects null, this container itself, and a direct container that already has a parent,
		/// so a direct container has at most one parent while indirect objects may be shared.
		/// </summary>
		private protected virtual void AddChild([NotNull] PdfBasicObject? child)
		{
			if (child is null)
				throw new ArgumentNullException(ResourceStrings.ResolveString(1898128292), ResourceStrings.ResolveString(1898128351));

			if (child == this)
				throw new ArgumentException(ResourceStrings.ResolveString(1898127385), ResourceStrings.ResolveString(1898127408));

			if (child.IsContainer())
			{
				var container = (PdfBasicContainer)child;

				if (child.IsDirect())
				{
					if (container.Parent is not null)
						throw new ArgumentException(ResourceStrings.ResolveString(1898127403), ResourceStrings.ResolveString(1898127465));
				}

				PropagateDictionary(container);
			}
		}

		/// <summary>
		/// Does nothing when there is no containing dictionary. Otherwise each nearest indirect
		/// object under the child takes that dictionary as parent if it has none; one tied to
		/// another dictionary throws.
		/// </summary>
		internal void PropagateDictionary(PdfBasicContainer child)
		{
			var dictOfParent = ContainingDictionary;

			if (dictOfParent is not null)
				foreach (var container in child.EnumerateElements())
					if (container.Parent is null)
						container.Parent = dictOfParent;
					else
						if (container.Parent != dictOfParent)
						throw new ArgumentException(ResourceStrings.ResolveString(1898127516), ResourceStrings.ResolveString(1898127610));
		}

		private protected void SetParentIfContainer(PdfBasicObject? child)
		{
			if (child.IsContainer() && child.IsDirect())
				SetParentIfContainer((PdfBasicContainer)child);
		}

		void SetParentIfContainer(PdfBasicContainer child) => child.Parent = this;

		private protected void ClearParentIfContainer(PdfBasicObject? child)
		{
			if (child.IsContainer() && child.IsDirect())
				ClearParentIfContainer((PdfBasicContainer)child);
		}

		void ClearParentIfContainer(PdfBasicContainer child) => child.Parent = default;

		/// <summary>
		/// Depth only rises, except that None clears Shallow. Example: Shallow then None gives
		/// None; Deep then None stays Deep; Shallow then Deep gives Deep.
		/// </summary>
		void SetReadOnlyDepth(CopyDepth depth)
		{

			switch (depth)
			{
				case CopyDepth.None:
					if (readOnlyDepth == CopyDepth.Shallow)
						readOnlyDepth = depth;

					break;

				case CopyDepth.Shallow:
					if (readOnlyDepth != CopyDepth.Deep)
						readOnlyDepth = depth;

					break;

				case CopyDepth.Deep:
					// An already Deep container is skipped, which ends the recursion and stops
					// cycles through indirect objects.
					if (readOnlyDepth != CopyDepth.Deep)
					{
						readOnlyDepth = depth;

						// Each recursive call here is passing `CopyDepth.Deep`, which is very important to us.
						foreach (var child in Descendants(includeAll: true))
							child.SetReadOnlyDepth(depth);
					}

					break;
			}
		}

		internal void MakeDeep() => SetReadOnlyDepth(CopyDepth.Deep);

		internal void MakeShallow() => SetReadOnlyDepth(CopyDepth.Shallow);

		/// <summary>
		/// DescendantContainers yields this container too, so it is changed as well.
		/// </summary>
		internal void SetChildrenShallow()
		{
			foreach (var child in DescendantContainers())
				child.SetReadOnlyDepth(CopyDepth.Shallow);
		}

		internal void ClearChildrenState()
		{
			foreach (var child in DescendantContainers())
				child.SetReadOnlyDepth(CopyDepth.None);
		}

		internal void ResetChildrenState()
		{
			foreach (var child in DescendantContainers())
				child.SetReadOnlyDepth(CopyDepth.None);
		}

		internal void ResetChildrenRefCount()
		{
			foreach (var child in DescendantContainers())
				child.ResetRefCount();
		}

		/// <summary>
		/// Yields only immediate child containers; value children are skipped.
		/// </summary>
		private protected IEnumerable<PdfBasicContainer> Descendants(bool includeAll)
		{
			using var children = EnumerateChildren(includeAll);

			while (children.MoveNext())
				if (children.Current.IsContainer())
					yield return (PdfBasicContainer)children.Current;
		}

		/// <summary>
		/// Yields this container, then direct child containers recursively; indirect objects are
		/// yielded but not entered, so shared objects stay untouched.
		/// </summary>
		private IEnumerable<PdfBasicContainer> DescendantContainers()
		{
			yield return this;

			foreach (var child in Descendants(includeAll: false))
				if (child.IsDirect())
					foreach (var descendant in child.DescendantContainers())
						yield return descendant;
		}

		/// <summary>
		/// Searches direct children and direct nested containers only; strings inside indirect
		/// objects are not found.
		/// </summary>
		internal bool ContainsStringObject()
		{
			using var items = EnumerateChildren(false);

			while (items.MoveNext())
			{
				var item = items.Current;

				if (item.IsDirect())
				{
					if (item.IsContainer())
					{
						if (((PdfBasicContainer)item).ContainsStringObject())
							return true;
					}
					else if (item.ObjectType == PdfBasicObjectType.String)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Collects every reachable indirect object breadth first, with a fresh queue for pending
		/// containers.
		/// </summary>
		internal IndirectObjectCollection CreateTraversalContext(bool includeAll)
		{
			IndirectObjectCollection objects = new()
			{
				PendingContainers = new()
			};

			TraverseInto(objects, includeAll);
			return objects;
		}

		internal void TraverseInto(IndirectObjectCollection objects, bool includeAll)
		{
			// Direct containers are always queued; an indirect one only when TryAdd first accepts
			// it, so each is expanded once even with cycles.
			if (IsDirect() || objects.TryAdd((PdfIndirectObject)this))
				objects.PendingContainers.Enqueue(this);

			DrainQueue(objects, includeAll, objects.PendingContainers);
		}

		static void DrainQueue(IndirectObjectCollection objects, bool includeAll, Queue<PdfBasicContainer> queue)
		{
			while (queue.Count > 0)
				foreach (var container in queue.Dequeue().Descendants(includeAll))
					if (container.IsDirect() || objects.TryAdd((PdfIndirectObject)container))
						queue.Enqueue(container);
		}

		/// <summary>
		/// Post-order: a child's descendants come before the child, and this container itself is
		/// not yielded. Indirect objects already in the collection are skipped.
		/// </summary>
		internal IEnumerable<PdfBasicContainer> EnumerateQueued(IndirectObjectCollection objects, bool includeAll)
		{
			foreach (var child in Descendants(includeAll))
			{
				if (child.IsDirect() || objects.TryAdd((PdfIndirectObject)child))
				{
					foreach (var descendant in child.EnumerateQueued(objects, includeAll))
						yield return descendant;

					yield return child;
				}
			}
		}

		/// <summary>
		/// For an indirect object yields only itself; for a direct container yields the nearest
		/// indirect objects beneath it.
		/// </summary>
		private protected IEnumerable<PdfBasicContainer> EnumerateElements()
		{
			if (IsIndirect())
			{
				yield return this;
				yield break;
			}

			foreach (var child in Descendants(includeAll: false))
				foreach (var element in child.EnumerateElements())
					yield return element;
		}

		/// <summary>
		/// Indirect and parentless containers are written in place; a direct value of an indirect
		/// object is written through that object. A container nested in a direct collection is
		/// cloned with its indirect objects shared when the parent is read-only or a clone is
		/// forced, and otherwise wrapped by the parent in a new indirect object.
		/// </summary>
		internal PdfBasicContainer GetWritable(bool forceClone)
		{
			if (IsIndirect())
				return this;

			var parent = Parent;

			if (parent is null)
				return this;

			if (parent.IsIndirect())
				return parent;

			return parent.IsReadOnly || forceClone
				? Clone(true)
				: ((PdfBasicCollection)parent).WrapInIndirectObject(this);
		}

		private protected static Func<PdfIndirectObject, PdfBasicObject> CreateIndirectCloneFunc()
		{
			// Each source maps to its clone before CloneInto runs, so a cycle back to the source
			// returns the clone in progress and an object reached twice is cloned once.
			Dictionary<PdfIndirectObject, PdfBasicObject> cache = new();
			return CloneIndirectObject;

			PdfBasicObject CloneIndirectObject(PdfIndirectObject source)
			{
				if (!cache.TryGetValue(source, out PdfBasicObject? result))
				{
					PdfIndirectObject clone = new();
					cache.Add(source, clone);
					clone.CloneInto(source, CloneIndirectObject);
					result = clone;
				}

				return result;
			}
		}

		/// <summary>
		/// Values come back unchanged and direct containers are cloned. Indirect objects are kept
		/// or mapped by the function, then passed to AddChild so the owning dictionary reaches
		/// them.
		/// </summary>
		private protected PdfBasicObject CloneObject(PdfBasicObject obj, Func<PdfIndirectObject, PdfBasicObject>? indirectObjectClone)
		{
			PdfBasicObject result = obj;

			if (obj.IsContainer())
			{
				if (obj.IsDirect())
					result = ((PdfBasicContainer)obj).Clone(indirectObjectClone);
				else
				{
					result = indirectObjectClone is null ? obj : indirectObjectClone((PdfIndirectObject)obj);
					AddChild(result);
				}
			}

			return result;
		}

		public PdfBasicContainer Clone(Func<PdfIndirectObject, PdfBasicObject>? indirectObjectClone) =>
			CloneCore(indirectObjectClone);

		/// <summary>
		/// Returns a basic object that is a deep copy of the current basic object.
		/// </summary>
		/// <returns>A basic object that is a deep copy of the current basic object.</returns>
		public PdfBasicContainer Clone(bool shallowIndirect)
		{
			// True keeps referencing the same indirect objects; false clones each reachable
			// indirect object once through a shared cache.
			Func<PdfIndirectObject, PdfBasicObject>? indirectObjectClone = shallowIndirect
				? static indirectObject => indirectObject
				: CreateIndirectCloneFunc();

			return Clone(indirectObjectClone);
		}

		/// <summary>
		/// Containers compare by reference, so two containers with equal contents are still
		/// different keys.
		/// </summary>
		public sealed override bool Equals(object? obj) => ReferenceEquals(this, obj);

		public sealed override int GetHashCode() => base.GetHashCode();

		/// <summary>
		/// Returned by BeginUpdate; disposing it clears the update flag of its container.
		/// </summary>
		internal readonly struct UpdateScope : IDisposable
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			readonly PdfBasicContainer container;

			public UpdateScope(PdfBasicContainer container) => this.container = container;

			public void Dispose() => container.isUpdating = false;
		}
	}
}
