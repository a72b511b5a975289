/*
 * Exposes one dictionary-valued entry, chosen by a ValueDescriptor, as an IEditable: the
 * expression binding reads and writes that entry inside its source node's dictionary, while the
 * constant binding wraps a fixed dictionary that cannot be replaced. Create picks the binding from
 * its arguments.
 */
using System;

internal abstract class ValueBinding : IEditable
{
	private readonly ValueDescriptor descriptor;

	protected abstract EncodingBase GetSourceNode();

	protected ValueBinding(ValueDescriptor descriptor)
	{
		this.descriptor = descriptor;
	}

	public static IEditable Create(EncodingBase source, ValueDescriptor descriptor)
	{
		return new ExpressionValueBinding(source, descriptor);
	}

	public static IEditable Create(PdfDictionary2 value)
	{
		return new ConstantValueBinding(value);
	}

	protected virtual PdfDictionary2 GetRawValue()
	{
		return GetSourceNode().GetDictionary();
	}

	/// <summary>
	/// Creates the source's dictionary through EnsureDictionary when it has none yet, so SetValue
	/// always has a place to store.
	/// </summary>
	protected virtual PdfDictionary2 ResolveValue()
	{
		PdfDictionary2 value = GetRawValue();
		if (value == null)
			value = PdfObjectExtensions.EnsureDictionary(GetSourceNode());
		return value;
	}

	protected virtual ICollectionItem ToEncoded(PdfDictionary2 value)
	{
		return value?.AsCollectionItem();
	}

	public PdfDictionary2 GetValue()
	{
		Value2 value = GetRawValue()?.GetItem(descriptor);
		// A stream value yields its own dictionary; anything else is cast directly, and null
		// passes through.
		if (value == null || value.GetUnderlying() != PdfObjectType.Stream)
			return (PdfDictionary2)value;
		return ((ExpressionBase)value).GetDictionary();
	}

	public void SetValue(PdfDictionary2 value)
	{
		// Clearing an entry on a source without a dictionary does nothing, so no empty dictionary
		// is created just to hold null.
		if (value == null && GetRawValue() == null)
			return;
		ResolveValue().SetItem(descriptor, ToEncoded(value));
	}

	public bool IsReadOnly()
	{
		// Entries whose descriptor allows a stream type count as read-only.
		return EnumNames.Contains(descriptor.GetAllowedTypes(), PdfObjectType.Stream);
	}

	private sealed class ConstantValueBinding : IEditable
	{
		private readonly PdfDictionary2 dictionary;

		public ConstantValueBinding(PdfDictionary2 dictionary)
		{
			this.dictionary = dictionary;
		}

		public PdfDictionary2 GetValue()
		{
			return dictionary;
		}

		public void SetValue(PdfDictionary2 value)
		{
			// The wrapped dictionary is fixed, so replacing it always throws.
			throw new NotSupportedException();
		}

		public bool IsReadOnly()
		{
			return dictionary.IsReadOnly();
		}
	}

	private sealed class ExpressionValueBinding : ValueBinding
	{
		private readonly EncodingBase source;

		public ExpressionValueBinding(EncodingBase source, ValueDescriptor descriptor)
			: base(descriptor)
		{
			this.source = source;
		}

		protected override EncodingBase GetSourceNode()
		{
			return source;
		}
	}
}
