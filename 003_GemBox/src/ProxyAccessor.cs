/*
 * Gives IValueReference access to an array value. SourceAccessor stores the array under a
 * descriptor in a dictionary taken from a source object, and WrappedAccessor holds one fixed
 * array. The Create overloads choose which one. Reading never creates the dictionary; writing
 * creates it only when a value actually has to be stored.
 */
using System;
using System.Runtime.CompilerServices;

internal abstract class ProxyAccessor : IValueReference
{
	private readonly ValueDescriptor descriptor;

	protected abstract EncodingBase CreateSource();

	public static IValueReference Create(EncodingBase source, ValueDescriptor descriptor)
	{
		return new SourceAccessor(source, descriptor);
	}

	public static IValueReference Create(PdfArray2 items)
	{
		return new WrappedAccessor(items);
	}

	protected ProxyAccessor(ValueDescriptor descriptor)
	{
		this.descriptor = descriptor;
	}

	protected virtual PdfDictionary2 GetRawValue()
	{
		return CreateSource().GetDictionary();
	}

	protected virtual PdfDictionary2 GetOrCreateValue()
	{
		var dictionary = GetRawValue();
		if(dictionary == null)
		{
			// There is no dictionary yet, so EnsureDictionary is asked for one on the source.
			dictionary = PdfObjectExtensions.EnsureDictionary(CreateSource());
		}

		return dictionary;
	}

	[SpecialName]
	public PdfArray2 GetItems()
	{
		return (PdfArray2)(GetRawValue()?.Get(descriptor));
	}

	[SpecialName]
	public void SetItems(PdfArray2 value)
	{
		// Clearing a value where no dictionary exists does nothing, which avoids creating an empty
		// dictionary.
		if(value == null && GetRawValue() == null)
		{
			return;
		}

		// For a descriptor marked Required, null empties the existing array instead of passing
		// null to Set.
		if(value == null && (descriptor.GetRequirements() & PdfRequirement.Required) != 0)
		{
			GetItems()?.Clear();
		}
		else
		{
			GetOrCreateValue().Set(descriptor, value);
		}
	}

	private sealed class WrappedAccessor : IValueReference
	{
		private readonly PdfArray2 items;

		public WrappedAccessor(PdfArray2 items)
		{
			this.items = items;
		}

		[SpecialName]
		public PdfArray2 GetItems()
		{
			return items;
		}

		[SpecialName]
		public void SetItems(PdfArray2 value)
		{
			// Null empties the wrapped array in place. Any replacement array throws, because this
			// wrapper always hands out the same array.
			if(value == null)
			{
				items.Clear();
				return;
			}

			throw new NotSupportedException();
		}
	}

	private sealed class SourceAccessor : ProxyAccessor
	{
		private readonly EncodingBase source;

		public SourceAccessor(EncodingBase source, ValueDescriptor descriptor)
			: base(descriptor)
		{
			this.source = source;
		}

		[SpecialName]
		protected override EncodingBase CreateSource()
		{
			return source;
		}
	}
}
