/*
 * Keeps a list of esz items backed by a PdfArray2 and turns them into a single IEvaluator.
 * FromList adapts any IList. ToAccessor returns either a lone item's evaluator or a
 * CompositeAccessor that evaluates every item into its own output slot. A composite is cached only
 * when the storage sits under an AttachmentScope, and the list then attaches itself to that scope.
 * The chb members read and replace the cached evaluator and the scope.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

internal sealed class CachedAccessorList
	: CollectionBase<esz>, chb
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly PdfArray2 storage;
	private CachedAccessorList(PdfArray2 vec) 
		: base(CachedAccessorList.classDescriptor)
	{
		this.storage = vec;
		this.storage.Parent = this;
	}
	public CachedAccessorList() 
		: this(PdfArray2.bxjh())
	{
	}
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private AttachmentScope Scope {
		get {
			// This is null when the storage has no detw or no scope is found further along, and
			// ToAccessor then skips caching.
			return ((dje_zN6LC7G2QZUU2F64UAQ77WHT2ALAQ_ejd)(object)this.storage.detw?.Parent)?.czvt;
		}
	}
	public static CachedAccessorList FromList(IList<esz> a) 
	{
		if (a == null) 
		{
			return null;
		}
		// An input that already is a CachedAccessorList is returned as the same object, not
		// copied.
		CachedAccessorList list = a as CachedAccessorList;
		if (list != null) 
		{
			return list;
		}
		PdfArray2 array = PdfArray2.bxjh(a.Count);
		for (int i = 0; i < a.Count; i++)
		{
			esz item = a[i];
			// A single null item rejects the whole list before any new list is built.
			if (item == null) 
			{
				throw new ArgumentNullException(StringTable.GetLabel(-535376828));
			}
			array.Add(item.__nb4b082ff8199f92e98f18009().arae().czfz(false));
		}
		return new CachedAccessorList(array);
	}
	internal override ObjectCollectionBase Source 
	{
		get {
			return this.storage;
		}
	}
	internal override PdfArray2 GetStorage()
	{
		return this.storage;
	}
	private protected override esz FromSource(Value2 a)
	{
		return esz.axqk(a);
	}
	private protected override Value2 ToSource(esz a)
	{
		return a.__nb4b082ff8199f92e98f18009().arae();
	}
	/// <summary>
	/// Add, insert and set all reject null items, as FromList does.
	/// </summary>
	private protected override void ValidateAdd(esz a)
	{
		ArgumentGuard.ThrowIfNull(a, StringTable.GetLabel(-535376828));
		base.ValidateAdd(a);
	}
	private protected override void ValidateInsert(int a, esz b)
	{
		ArgumentGuard.ThrowIfNull(b, StringTable.GetLabel(-535376828));
		base.ValidateInsert(a, b);
	}
	private protected override void ValidateSet(int a, esz b)
	{
		ArgumentGuard.ThrowIfNull(b, StringTable.GetLabel(-535376828));
		base.ValidateSet(a, b);
	}
	internal static IEvaluator ToAccessor(IList<esz> a) 
	{
		if (a == null) 
		{
			return null;
		}
		// With exactly one item, that item's evaluator is returned directly, with no composite and
		// no caching. An empty list takes the composite path.
		if (a.Count == 1) 
		{
			return a[0].axqs();
		}
		return CachedAccessorList.FromList(a).ToAccessor();
	}
	private IEvaluator ToAccessor() 
	{
		// A cached evaluator is reused even if items changed after it was built, until the chb
		// setter replaces it.
		if (this.evaluator != null) 
		{
			return this.evaluator;
		}
		CachedAccessorList.CompositeAccessor accessor = new CachedAccessorList.CompositeAccessor(this);
		AttachmentScope attachmentScope = this.Scope;
		// Without a scope the new composite is returned but not stored, so each call builds a
		// fresh one.
		if (attachmentScope != null) 
		{
			this.evaluator = accessor;
			attachmentScope.Attach(this);
		}
		return accessor;
	}
	IEvaluator chb.__n2227788b36a95c2f13d4db7e()
	{
		return this.evaluator;
	}
	void chb.__n1aeea4575851513222497962(IEvaluator a)
	{
		this.evaluator = a;
	}
	AttachmentScope chb.__n6c8620d172c7a8adf5419dbb()
	{
		return this.scope;
	}
	void chb.__nb714b654531975a839dc512e(AttachmentScope a)
	{
		this.scope = a;
	}
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ClassDescriptor classDescriptor;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private IEvaluator evaluator;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private AttachmentScope scope;
	static CachedAccessorList() 
	{
		CachedAccessorList.classDescriptor = new ClassDescriptor(ObjectType.FunctionArray, 105, PdfRequirement.Required, null);
		// Registers a factory that wraps an existing PdfArray2 in this list through the private
		// constructor.
		ObjectCollectionBase.RegisterHelper(ControlFactories.shy<CachedAccessorList>(storageArray => new CachedAccessorList(storageArray)));
	}
	private sealed class CompositeAccessor : IEvaluator
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IEvaluator[] evaluators;
		internal CompositeAccessor(CachedAccessorList a) 
		{
			// Captures each item's evaluator once, at construction.
			this.evaluators = new IEvaluator[a.Count];
			for (int i = 0; i < this.evaluators.Length; i++)
			{
				this.evaluators[i] = a[i].axqs();
			}
		}
		private bool HasLengthMismatch(Span<double> a, [NotNullWhen(true)] out Exception b) 
		{
			if (a.Length != this.evaluators.Length) 
			{
				b = new ArgumentException(StringTable.GetLabel(-535430161), StringTable.GetLabel(-535373271));
				return true;
			}
			b = null;
			return false;
		}
		internal override bool Evaluate(Span<double> a, Span<double> b, [NotNullWhen(true)] out Exception c) 
		{
			// Returns true on failure, with the error in c. The output span must hold exactly one
			// slot per item: three items need b.Length == 3, and item i writes only b[i] from the
			// shared input a. The first failing item stops the loop.
			if (this.HasLengthMismatch(b, out c)) 
			{
				return true;
			}
			for (int i = 0; i < this.evaluators.Length; i++)
			{
				if (this.evaluators[i].Evaluate(a, b.Slice(i, 1), out c)) 
				{
					return true;
				}
			}
			c = null;
			return false;
		}
	}
}
