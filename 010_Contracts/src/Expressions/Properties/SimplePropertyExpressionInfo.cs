/*
 * Defines two wrappers. SimplePropertyExpressionInfo holds a leaf value with no child properties
 * and formats dates through DateTimeHelper. ObjectPropertyExpressionInfo reads the members of T
 * marked with PropertyExpressionAttribute, found by reflection on the first lookup and held in
 * case-insensitive maps, and otherwise asks the engine for an injected property. Each member value
 * goes to CreateProperty, which picks its wrapper: simple or object wrappers for plain values, and
 * EntityPropertyExpressionInfo for entities and EntityIDs so they can be loaded by id.
 */
using Contracts.Data;
using Contracts.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Contracts.Expressions.Properties
{
    public class SimplePropertyExpressionInfo<T> : PropertyExpressionInfo
    {
        public T data;

        public SimplePropertyExpressionInfo(T t, PropertyExpressionEngine engine)
            : base(engine)
        {
            data = t;
        }

        public override bool GetProperty(string property, out PropertyExpressionInfo prop)
        {
            prop = null;
            // A leaf: every name fails, so a path that continues past a simple value fails in
            // Process.
            return false;
        }

        public override bool IsNull
        {
            get
            {
                // Enums and bool never count as null, so false or the first enum value still
                // prints. Other types are null at their default: int 0 and default DateTime are
                // null, but an empty string is not, since only a null string equals default.
                if (typeof(T).IsEnum || typeof(T) == typeof(bool)) return false; // always has a value
                return EqualityComparer<T>.Default.Equals(data, default(T));
            }
        }

        public override object BaseData
        {
            get { return data; }
        }

        public override string ToString()
        {
            // Uses preferences without a UTC offset and turns a null result into an empty string.
            return this.ToString(new PrintPreferences { IncludeUtcOffsetForDatetime = false }) ?? String.Empty;
        }
        public override string ToString(PrintPreferences preferences)
        {
            if (data == null) return String.Empty;

            // Dates go through DateTimeHelper for local-time text; every other value uses its own
            // ToString.
            if (BaseData is DateTime)
            {
                var dt = (DateTime)BaseData;
                return DateTimeHelper.GetLocalDateTimeText(dt, preferences?.IncludeUtcOffsetForDatetime ?? false) ?? String.Empty;
            }

            return data.ToString();
        }

        public override Type BaseType
        {
            get { return typeof(T); }
        }
    }



    public class ObjectPropertyExpressionInfo<T> : PropertyExpressionInfo
        where T : class
    {
        private class SAPIProperty
        {
            public PropertyExpressionAttribute attrib;

            public PropertyInfo prop;
        }

        private class SAPIField
        {
            public PropertyExpressionAttribute attrib;

            public FieldInfo field;
        }

        protected T _data;
        /// <summary>
        /// Set after the first reflection scan; the scan is per instance, so each new wrapper
        /// repeats it.
        /// </summary>
        private bool _is_init;

        /// <summary>
        /// Keyed by attribute name, ignoring case; a name found in both maps resolves to the field,
        /// since DoGetProperty checks fields first.
        /// </summary>
        private readonly Dictionary<String, SAPIField> _fields = new Dictionary<string, SAPIField>(StringComparer.InvariantCultureIgnoreCase);
        private readonly Dictionary<String, SAPIProperty> _props = new Dictionary<string, SAPIProperty>(StringComparer.InvariantCultureIgnoreCase);

        public ObjectPropertyExpressionInfo(T data, PropertyExpressionEngine engine)
            : base(engine)
        {
            _data = data;
        }

        public override bool IsNull => EqualityComparer<T>.Default.Equals(_data, default(T));
        public override object BaseData => _data;

        public override Type BaseType => typeof(T);

        public override bool GetProperty(string property, out PropertyExpressionInfo prop)
        {
            prop = null;

            if (!_is_init)
            {
                Type t = typeof(T);

                // GetFields and GetProperties with no flags return public members only, so marked
                // non-public members are never found.
                FieldInfo[] fld = t.GetFields();
                PropertyInfo[] p = t.GetProperties();

                foreach (var f in fld)
                {
                    var attributes = f.GetCustomAttributes(typeof(PropertyExpressionAttribute), true);
                    foreach (PropertyExpressionAttribute a in attributes.OfType<PropertyExpressionAttribute>())
                    {
                        // A repeated name overwrites the earlier entry, so the last member scanned
                        // with that name wins.
                        _fields[a.Name] = new SAPIField { field = f, attrib = a };
                    }
                }

                foreach (var f in p)
                {
                    var attributes = f.GetCustomAttributes(typeof(PropertyExpressionAttribute), true);
                    foreach (PropertyExpressionAttribute a in attributes.OfType<PropertyExpressionAttribute>())
                    {
                        _props[a.Name] = new SAPIProperty { prop = f, attrib = a };
                    }
                }

                _is_init = true;
            }
            return DoGetProperty(property, out prop);
        }

        protected bool DoGetProperty(string property, out PropertyExpressionInfo prop)
        {
            prop = null;
            if (_fields.ContainsKey(property))
            {
                var df = _fields[property];
                var val = df.field.GetValue(_data);
                return CreateProperty(val, df.field.FieldType, df.attrib.ReturnAs, out prop);
            }
            else if (_props.ContainsKey(property))
            {
                var pf = _props[property];
                var val = pf.prop.GetGetMethod().Invoke(_data, null);
                return CreateProperty(val, pf.prop.PropertyType, pf.attrib.ReturnAs, out prop);
            }
            else
            {
                // Injected properties are consulted only when no marked member has the name, so
                // marked members take precedence.
                if (this._engine.HandleInjectedProperty(_data, property, out prop))
                    return true;
            }

            return false;
        }


        protected bool CreateProperty(Object value, Type field_type, Type return_as, out PropertyExpressionInfo prop)
        {
            prop = null;
            // A null member value is a failed lookup, not a null wrapper, so a path through it
            // fails in Process and EntityPropertyExpressionInfo goes on to its named attributes.
            if (value == null) return false;

            // Access the property to iterate over
            var x = return_as;
            // Without ReturnAs, a non-entity value is wrapped by its declared member type: a type
            // with marked members gets an object wrapper, while one without, such as DateTime or
            // int, gets a simple wrapper.
            if (x == null)
            {
                if (!(value is ISynergyEntity))
                {
                    x = field_type;
                    // iterate over all sub fields
                    var fields = x.GetFields().Where(xx => { return xx.GetCustomAttributes(typeof(PropertyExpressionAttribute), true).Any(); });
                    var props = x.GetProperties().Where(xx => { return xx.GetCustomAttributes(typeof(PropertyExpressionAttribute), true).Any(); });

                    Type pei_type = null;
                    if (!fields.Any() && !props.Any())
                    {
                        pei_type = typeof(SimplePropertyExpressionInfo<>);
                    }
                    else
                    {
                        pei_type = typeof(ObjectPropertyExpressionInfo<>);
                    }
                    var np_constructor = pei_type.MakeGenericType(x).GetConstructor(new Type[] { x, typeof(PropertyExpressionEngine) });

                    if (np_constructor == null)
                    {
                        throw new Exception("Unable to get constructor for prop_type " + pei_type);
                    }

                    prop = np_constructor.Invoke(new object[] { value, _engine }) as PropertyExpressionInfo;

                    return true;
                }
            }
            else
            {
                // ReturnAs only applies to entity or EntityID values; anything else throws.
                if ((!(value is ISynergyEntity)) && (value.GetType() != typeof(EntityID)))
                {
                    throw new Exception("Invalid configuration - ReturnAs can't be used when not the value is not EntityID");
                }
            }

            // An entity value without ReturnAs is wrapped by its declared member type.
            if (x == null)
            {
                x = field_type;
            }

            // Asserts that the value is an entity. 
            var np = typeof(EntityPropertyExpressionInfo<>).MakeGenericType(x);
            // x must be a class implementing ISynergyEntity to meet the wrapper's constraints, or
            // MakeGenericType throws; this constructor builds a wrapper that loads by id.
            ConstructorInfo np_constructor_entity = np.GetConstructor(new Type[] { typeof(EntityID), typeof(PropertyExpressionEngine) });

            if (np_constructor_entity == null)
            {
                throw new Exception("Unable to get constructor for EntityPropertyExpressionInfo<" + x + ">");
            }

            // An EntityID is wrapped for loading on first access; an entity whose attribute list
            // is null is replaced by its id, so lookups on it load a full copy through the engine.
            if (value is EntityID)
            {
                prop = np_constructor_entity.Invoke(new object[] { value, _engine }) as PropertyExpressionInfo;
            }
            else if (value is IHasAttributes)
            {
                var dest_prop = value as IHasAttributes;
                if (dest_prop.attributes == null)
                {
                    // the objecet has been instantiated, but held in a light state (no loaded properties). Fall trhough
                    var dest_entity = value as ISynergyEntity;
                    prop = np_constructor_entity.Invoke(new object[] { dest_entity.id, _engine }) as PropertyExpressionInfo;
                }
            }

            // Any other entity, including one with attributes loaded, is wrapped as it is through
            // the (T, engine) constructor.
            if (prop == null)
            {
                np_constructor_entity = np.GetConstructor(new Type[] { x, typeof(PropertyExpressionEngine) });
                if (np_constructor_entity == null)
                {
                    throw new Exception("Unable to get constructor for EntityPropertyExpressionInfo<" + x + ">");
                }

                prop = np_constructor_entity.Invoke(new object[] { value, _engine }) as PropertyExpressionInfo;
            }


            return true;
        }

        /// <summary>
        /// Names appear only after the first GetProperty call fills the maps; before that the list
        /// is empty. Field names come before property names.
        /// </summary>
        public List<String> GetProperties()
        {
            var output = new List<string>();
            output.AddRange(_fields.Keys.ToList());
            output.AddRange(_props.Keys.ToList());

            return output;
        }


        public override string ToString()
        {
            // A null wrapped object prints as an empty string.
            if (_data == null) return "";
            return _data.ToString();
        }
    }
}
