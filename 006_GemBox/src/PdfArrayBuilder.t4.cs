/*
 * Exposes a PdfArray of CachedNumber operands as a list of ints, converting values on each read
 * and write. The static constructor registers a factory with DataSource2 so that a builder can be
 * made from an existing array. Every constructor marks the wrapped array as owned by the new
 * builder.
 */
using System;

internal sealed class PdfArrayBuilder : EntryCollectionBase<int>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]

	internal readonly PdfArray items;

	static PdfArrayBuilder()
	{
		// This runs once, before the type is first used.
		DataSource2.Register(TypeFactory.Create<PdfArrayBuilder>(new Func<PdfArray, PdfArrayBuilder>(PdfArrayBuilder.ItemFactory.Instance.Create2)));
	}

	/// <summary>
	/// makes this instance represent the wrapped list.
	/// </summary>
	public PdfArrayBuilder(PdfArray array, RequirementWrapper requirement = null) : base(requirement ?? DoubleVector.Requirement)
	{
		this.items = array;
		// If the same array is wrapped twice, the most recent builder becomes its owner.
		this.items.Owner = this;
	}

	/// <summary>
	/// makes new list to wrap.
	/// </summary>
	public PdfArrayBuilder() : this(PdfArray.Create(), null)
	{

	}

	/// <summary>
	/// A null list gives null, and an existing builder is returned as is. Any other list is copied
	/// element by element into a new array.
	/// </summary>
	public static PdfArrayBuilder FromList(System.Collections.Generic.IList<int> list)
	{
		if (list == null)
		{
			return null;
		}

		if (list is PdfArrayBuilder builder)
		{
			return builder;
		}

		PdfArray array = PdfArray.Create(list.Count);

		for (int index = 0; index < list.Count; index++)
		{
			array.Add(CachedNumber.FromInt32(list[index]));
		}

		return new PdfArrayBuilder(array);
	}

	internal override sealed DataSource2 Source
	{
		get
		{
			return this.items;
		}
	}

	internal override sealed PdfArray GetItemList()
	{
		return this.items;
	}

	private protected override sealed int UnwrapValue(Operand value)
	{
		// Each stored operand must be a CachedNumber, because any other type makes this cast
		// throw.
		return ((CachedNumber)value).GetInt32();
	}

	private protected override sealed Operand WrapValue(int value)
	{
		return CachedNumber.FromInt32(value);
	}

	[Serializable]
	private sealed class ItemFactory
	{
		public static readonly PdfArrayBuilder.ItemFactory Instance = new ItemFactory();

		public ItemFactory()
		{

		}

		/// <summary>
		/// The factory wraps the array with the default requirement.
		/// </summary>
		internal PdfArrayBuilder Create2(PdfArray array)
		{
			return new PdfArrayBuilder(array: array);
		}
	}
}
