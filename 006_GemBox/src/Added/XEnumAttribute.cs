// Copied from 002_GemBox/src/GemBox/Xml/XEnumAttribute.cs: the same attribute that maps enum fields to their XML values.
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
