/*
 * Wraps an entity for property expressions, keyed by its id and loaded through the engine only
 * when data is first needed. A lookup of "id" is answered from the stored id without loading.
 * Other names go first to the marked members and injected properties handled by the base class,
 * then to the entity's named attributes, re-fetching the entity once when its attribute list is
 * empty.
 */
using System.Linq;
using Contracts.Data;

namespace Contracts.Expressions.Properties
{
    public class EntityPropertyExpressionInfo<T> : ObjectPropertyExpressionInfo<T>
        where T : class, ISynergyEntity
    {
        protected EntityID _id;


        public EntityPropertyExpressionInfo(EntityID id, PropertyExpressionEngine engine)
            : base(default(T), engine)
        {
            _id = id;
        }
        /// <summary>
        /// Passes a null base value and stores the entity itself, so no load is needed later; a
        /// null entity leaves _id null and the wrapper null.
        /// </summary>
        public EntityPropertyExpressionInfo(T t, PropertyExpressionEngine engine)
            : base(default(T), engine) // grab by OID
        {
            _id = t?.id;
            _data = t;
        }
        public override object BaseData
        {
            get
            {
                if (_data == null) _data = _engine.GetEntity<T>(_id) as T;
                return _data;
            }
        }
        /// <summary>
        /// Depends on the id alone, so a wrapper whose entity fails to load still counts as
        /// non-null.
        /// </summary>
        public override bool IsNull { get { return _id == null; } }

        public override bool GetProperty(string property, out PropertyExpressionInfo prop)
        {
            prop = null;

            if (string.Compare(property, "id", true) == 0)
            {
                prop = new SimplePropertyExpressionInfo<EntityID>(_id, _engine);
                return true;
            }

            if (_data == null)
            {
                _data = _engine.GetEntity<T>(_id) as T;
                if (_data == null) return false;
            }

            if (base.GetProperty(property, out prop)) return true;

            if (_data is IHasAttributes)
            {
                var o = _data as IHasAttributes;
                // A failed or throwing re-fetch is ignored and the lookup carries on with whatever
                // attribute list is already there.
                if (o.attributes == null || !o.attributes.Any())
                {
                    // reload with attributes
                    try
                    {
                        var s = _engine.GetEntity<T>(_id) as T;
                        if (s != null && s is IHasAttributes)
                        {
                            var dest_prop = s as IHasAttributes;
                            o.attributes = dest_prop.attributes;
                        }
                    }
                    catch
                    {

                    }
                }

                var attributes = o.attributes;
                if (attributes != null)
                {
                    // Matched by exact, case-sensitive name, unlike the base-class member lookup,
                    // which ignores case.
                    var attr = attributes.FirstOrDefault(x => x.name == property);
                    if (attr == null) return false;
                    if (attr.value == null || attr.value.Value == null) return false;
                    prop = _engine.CreateFromObject(attr.value);
                    return prop != null;
                }
            }

            return false;
        }

        public EntityID GetID()
        {
            PropertyExpressionInfo pei;
            // Always resolves through the "id" branch of GetProperty, so the result equals the
            // stored id, or null when none was given.
            if (!GetProperty("id",out pei)) return null;
            SimplePropertyExpressionInfo<EntityID> idpei = pei as SimplePropertyExpressionInfo<EntityID>;
            if (idpei == null) return null;
            return idpei.data;
        }

        public override string ToString()
        {
            return _engine.GetEntityAsString(this);
        }

    }
}
