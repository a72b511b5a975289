/*
 * Names a field or property readable by property expressions; a member may carry several names.
 * ReturnAs sets the entity type used to wrap an entity or EntityID value.
 */
using System;

namespace Contracts.Expressions.Properties
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
    public class PropertyExpressionAttribute : Attribute
    {
        private string _name;
        private bool _deprecated;

        public PropertyExpressionAttribute(string name, bool deprecated = false)
        {
            _name = name;
            _deprecated = deprecated;
        }

        public string Name => _name;

        public bool Deprecated => _deprecated;


        public Type ReturnAs { get; set; }
    }
}
