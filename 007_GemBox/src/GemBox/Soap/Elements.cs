using System.Collections.Generic;

namespace GemBox.Soap
{
	/// <summary>
	/// An element of a SOAP message; its XML attributes are written as they stand in Attributes.
	/// </summary>
	internal abstract class Element
	{
		public Dictionary<string, string> Attributes { get; } = new Dictionary<string, string>();
	}

	/// <summary>
	/// An element whose child elements are its properties, written in their declaration order.
	/// </summary>
	internal abstract class ComplexElement : Element
	{
	}

	/// <summary>
	/// An element that holds one value.
	/// </summary>
	internal class SimpleElement<T> : Element
	{
		public SimpleElement()
		{
		}

		public SimpleElement(T value)
		{
			Value = value;
		}

		public T Value { get; set; }

		public static explicit operator SimpleElement<T>(T value) => new SimpleElement<T>(value);
	}

	/// <summary>
	/// An element whose value is written as raw XML text.
	/// </summary>
	internal class RawTextElement : Element
	{
		public RawTextElement()
		{
		}

		public RawTextElement(string value)
		{
			Value = value;
		}

		public string Value { get; set; }

		public static explicit operator RawTextElement(string value) => new RawTextElement(value);
	}

	/// <summary>
	/// The header of a SOAP envelope.
	/// </summary>
	internal abstract class SoapHeader : ComplexElement
	{
	}

	/// <summary>
	/// The body of a SOAP envelope.
	/// </summary>
	internal abstract class SoapBody : ComplexElement
	{
	}
}
