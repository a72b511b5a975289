using System;

namespace External.Svg
{
    /// <summary>
    /// Event arguments for events that are triggered upon change of an XML attribute.
    /// </summary>
    internal class AttributeEventArgs : SVGArg
    {
        /// <summary>
        /// Gets the attribute which triggered the event.
        /// </summary>
        public string Attribute;

        /// <summary>
        /// Gets the value that the attribute has.
        /// </summary>
        public object Value;
    }
}
