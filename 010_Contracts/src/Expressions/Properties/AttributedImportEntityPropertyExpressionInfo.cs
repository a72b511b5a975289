/*
 * Property lookup for import entities that falls back to their mapped attributes. Ordinary
 * property resolution in the base class is tried first, and if it fails, the attribute whose name
 * equals the requested property exactly is wrapped by the engine as the result.
 */
using Contracts.Data;
using Contracts.Data.ImportModel;
using System.Linq;

namespace Contracts.Expressions.Properties
{
    public class AttributedImportEntityPropertyExpressionInfo<T> : ObjectPropertyExpressionInfo<T> where T : AttributedImportEntity
    {
        /// <summary>
        /// The base is built with a default value, and the entity is stored in _data afterwards;
        /// the lookups below read it from there.
        /// </summary>
        public AttributedImportEntityPropertyExpressionInfo(T t, PropertyExpressionEngine engine) : base(default(T), engine)
        {
            _data = t;
        }

        public override bool GetProperty(string property, out PropertyExpressionInfo prop)
        {
            prop = null;
            if(base.GetProperty(property, out prop))
                return true;

            if (_data != null)
            {
                var my_attribs = _data.MappedAttributes;

                if (my_attribs != null)
                {
                    var match = my_attribs.FirstOrDefault(x => x.name == property);

                    if (match == null)
                        return false;
                    // An attribute with no value, or whose value holds null, counts as not found,
                    // as does a null result from the engine.
                    if (match.value == null || match.value.Value == null)
                        return false;
                    prop = _engine.CreateFromObject(match.value);
                    return prop != null;
                }
            }

            return false;
        }
    }
}
