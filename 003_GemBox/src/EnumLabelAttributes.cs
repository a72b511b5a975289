// Enum-field attributes in the shape the enums use: the label a field is written as, and the embedded asset a field stands for.
using System;

[AttributeUsage(AttributeTargets.Field)]
internal sealed class ValueLabelAttribute : Attribute
{
	public ValueLabelAttribute(string value, bool flag)
	{
		Value = value;
		Flag = flag;
	}

	public string Value { get; }

	public bool Flag { get; }
}

[AttributeUsage(AttributeTargets.Field)]
internal sealed class InternalAssetHandleAttribute : Attribute
{
	public InternalAssetHandleAttribute(string resourceName, string entryName)
	{
		ResourceName = resourceName;
		EntryName = entryName;
	}

	public string ResourceName { get; }

	public string EntryName { get; }
}
