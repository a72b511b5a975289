// Copied from 002_GemBox/src/GemBox/Xml/XEnumAttribute.cs: the XML token an enum field is written as (the same attribute the enums here name).
using System;

namespace GemBox.Xml {

	/// <exclude/>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	internal sealed class XEnumAttribute : Attribute {

		/// <summary>
		/// Several values may map to one enum field; IsFallback marks one of them.
		/// </summary>
		public XEnumAttribute(string value) {
			this.Value = value;
		}

		public string Value { get; }

		public bool IsFallback { get; set; }
	}
}
