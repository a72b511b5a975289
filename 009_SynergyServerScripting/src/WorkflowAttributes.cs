using System;

namespace SynergyServerScripting
{
    /// <summary>
    /// Allow a method to be called by the workflow engine.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ScriptableMethod : System.Attribute
    {
        /// <summary>
        /// Marker only; it carries no data.
        /// </summary>
        public ScriptableMethod()
        {

        }
    }

    /// <summary>
    /// Allow a method to be called by the workflow engine but with a custom class name
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ManualScriptableMethod : System.Attribute
    {
        /// <summary>
        /// Class name under which the workflow engine exposes the method in place of its declaring
        /// class.
        /// </summary>
        public string custom_class = "";

        public ManualScriptableMethod(string custom_class)
        {
            this.custom_class = custom_class;
        }
    }

    /// <summary>
    /// Can only be placed on properties; holds a default value as an expression string.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DefaultExpressionValue : System.Attribute
    {
        public DefaultExpressionValue(string value)
        {
            Value = value;
        }

        public string Value { get; set; }
    }
}
