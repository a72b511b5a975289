/*
 * Reads and writes a PDF dictionary stored under one key in a target's dictionary, or wraps a
 * fixed dictionary. GetValue returns the inheritable value for the key, converting stream objects
 * through cwbu; SetValue stores the value through ConvertValue and creates the target's dictionary
 * only when needed. The first Create overload binds to a target, and the second returns a
 * read-only wrapper.
 */
using System;

internal abstract class StreamAccessor : ElementNode
{
	private readonly PdfKeyDescriptor key;

	protected abstract CidSystemInfoBase GetTarget();

	protected StreamAccessor(PdfKeyDescriptor key)
	{
		this.key = key;
	}

	public static ElementNode Create(CidSystemInfoBase target, PdfKeyDescriptor key)
	{
		return new OwnedAccessor(target, key);
	}

	public static ElementNode Create(PdfDictionary dictionary)
	{
		return new FixedAccessor(dictionary);
	}

	protected virtual PdfDictionary GetInnerValue()
	{
		return GetTarget().GetValue();
	}

	protected virtual PdfDictionary GetOrCreateValue()
	{
		PdfDictionary value = GetInnerValue();
		if (value == null)
		{
			// The target's dictionary is created only on write, when none exists.
			value = AnnotationExtensions.CreateDictionary(GetTarget());
		}

		return value;
	}

	protected virtual ContainerObject ConvertValue(PdfDictionary value)
	{
		// A null value stays null, so SetValue can store null for the key.
		return value?.ResolveStream();
	}

	public PdfDictionary GetValue()
	{
		Operand value = GetInnerValue()?.GetInheritableValue(key);
		// Null and non-stream values are returned by a direct cast; only stream objects go through
		// cwbu.
		if (value == null || value.GetObjectType() != PdfObjectType.Stream)
		{
			return (PdfDictionary)value;
		}

		return ((DecodeContext2)value).cwbu();
	}

	public void SetValue(PdfDictionary value)
	{
		// Clearing when there is no dictionary does nothing, so clearing never creates one.
		if (value == null && GetInnerValue() == null)
		{
			return;
		}

		GetOrCreateValue().SetInheritableValue(key, ConvertValue(value));
	}

	public bool IsStream()
	{
		return ArrayAccessor.cxwa(key.rcb(), PdfObjectType.Stream);
	}

	private sealed class OwnedAccessor : StreamAccessor
	{
		private readonly CidSystemInfoBase target;

		public OwnedAccessor(CidSystemInfoBase target, PdfKeyDescriptor key) : base(key)
		{
			this.target = target;
		}

		protected override CidSystemInfoBase GetTarget()
		{
			return target;
		}
	}

	private sealed class FixedAccessor : ElementNode
	{
		private readonly PdfDictionary dictionary;

		public FixedAccessor(PdfDictionary dictionary)
		{
			this.dictionary = dictionary;
		}

		public PdfDictionary GetValue()
		{
			return dictionary;
		}

		public void SetValue(PdfDictionary value)
		{
			// The fixed wrapper is read-only.
			throw new NotSupportedException();
		}

		public bool IsStream()
		{
			return dictionary.IsStream();
		}
	}
}
