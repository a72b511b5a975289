/*
 * Base for all wrappers: each keeps the engine that made it, exposes its wrapped value and type,
 * reports whether it counts as null, and resolves a named child into another wrapper. The base
 * ToString(preferences) ignores the preferences.
 */
using System;
using Contracts.Data;

namespace Contracts.Expressions.Properties
{
    public abstract class PropertyExpressionInfo
    {
        protected PropertyExpressionEngine _engine;
        public abstract bool GetProperty(string property, out PropertyExpressionInfo prop);
        public abstract bool IsNull { get; }

        public abstract object BaseData { get; }
        public abstract Type BaseType { get; }

        public PropertyExpressionInfo(PropertyExpressionEngine e) { _engine = e; }

        public virtual string ToString(PrintPreferences preferences)
        {
            return ToString();
        }
    }

    public class PrintPreferences
    {
        public bool IncludeUtcOffsetForDatetime { get; set; } = false;
    }

    
}
