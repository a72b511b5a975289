using System;

namespace GemBox.Soap.Attributes
{
	/// <summary>
	/// The XML name of an element class or property.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
	internal sealed class NameAttribute : Attribute
	{
		public NameAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; }
	}

	/// <summary>
	/// The XML namespace of an element class or property.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
	internal sealed class NamespaceAttribute : Attribute
	{
		public NamespaceAttribute(string @namespace)
		{
			Namespace = @namespace;
		}

		public string Namespace { get; }
	}

	/// <summary>
	/// The XML namespace of the properties of an element class that name none of their own.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	internal sealed class PropertiesDefaultNamespaceAttribute : Attribute
	{
		public PropertiesDefaultNamespaceAttribute(string @namespace)
		{
			Namespace = @namespace;
		}

		public string Namespace { get; }
	}

	/// <summary>
	/// The place of a property among the child elements.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	internal sealed class OrderAttribute : Attribute
	{
		public OrderAttribute(int order)
		{
			Order = order;
		}

		public int Order { get; }
	}
}
