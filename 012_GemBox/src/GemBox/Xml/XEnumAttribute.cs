/*
 * Attaches one or more string values to a field, each with an optional fallback flag.
 */
using System;

namespace GemBox.Xml
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    internal sealed class XEnumAttribute : Attribute
    {
        public XEnumAttribute(string value)
        {
            Value = value;
        }

        public string Value { get; }

        public bool IsFallback { get; set; }
    }
}
