/*
 * Presents a string-keyed dictionary to the property expression engine, so each key reads as a
 * property whose value the engine wraps.
 */
using System;
using System.Collections.Generic;

namespace Contracts.Expressions.Properties
{
    internal class DictionaryPropertyExpressionInfo : ObjectPropertyExpressionInfo<Dictionary<string, object>>
    {
        public DictionaryPropertyExpressionInfo(Dictionary<string, object> data, PropertyExpressionEngine engine) 
            : base(new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase), engine)
        {
            _data = data;
        }

        public override Type BaseType => typeof(Dictionary<string, object>);

        /// <summary>
        /// Succeeds whenever the key is present in the stored dictionary, matched with that
        /// dictionary's own comparer, and returns true even if the engine wraps the value as null.
        /// A null dictionary or a missing key fails.
        /// </summary>
        public override bool GetProperty(string property, out PropertyExpressionInfo prop)
        {
            if(_data == null || _data.TryGetValue(property, out var val) == false)
            {
                prop = null;
                return false;
            }

            prop = _engine.CreateFromObject(val);
            return true;
        }
    }
}
