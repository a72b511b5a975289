/*
 * Evaluates dotted property expressions, such as "{job.site.name}", against named inputs. The
 * public Process strips the tokens, finds an input key the expression starts with, wraps that
 * input through CreateFromObject, and hands it to the protected Process, which walks each later
 * segment with GetProperty on the wrapper reached so far. CreateFromObject and CreateFromType
 * choose the wrapper for a value or type: simple values, entities, attributed import entities,
 * dictionaries or reflected objects. Derived engines supply Setup and GetEntityByType, which
 * GetEntity calls with GetDatabase() when entity wrappers load by id. InjectProperty adds extra
 * properties per type name, consulted by object wrappers when no marked member matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Contracts.Data.ImportModel;
using Contracts.Data.WebForms;
using Contracts.Data;
using Contracts.Data.Inspections;
using Contracts.Databases;
using System.Runtime.InteropServices.WindowsRuntime;
using System.CodeDom;
using Contracts.Data.Events;

namespace Contracts.Expressions.Properties
{
    public abstract class PropertyExpressionEngine
    {
        public abstract void Setup();
        public abstract ISynergyEntity GetEntityByType(EntityID id, Type t, IDatabase db);
        /// <summary>
        /// Gates wrapping of ElementDict and Dictionary&lt;string, object&gt; in CreateFromObject;
        /// PropertyDictionary values are wrapped as dictionaries whatever this is set to.
        /// </summary>
        public bool EnableDictionaryPropertyExpressionInfo { get; set; }= false; // security issues with this when used for wb expressions

        public bool Process(Dictionary<string, object> inputs, string property_expression, out PropertyExpressionInfo value, bool return_blank_on_no_match = false, bool return_unmodified_tag_if_no_match = false, 
            bool require_terminators = false)
        {
            value = null;

            if (require_terminators && !property_expression.StartsWith(start_token) && !property_expression.EndsWith(end_token))
            {
                return false;
            }

            // Tokens are removed wherever they occur, so "{job.name}" becomes "job.name" before
            // matching.
            var exp = property_expression.Replace(start_token, "").Replace(end_token, "");

            // Keys are tried in dictionary order and a key only has to prefix the expression: with
            // inputs "job" and "jobsite", "jobsite.name" is prefixed by "job", fails the
            // first-segment check in the protected Process, and the loop moves on to "jobsite".
            // With return_blank_on_no_match set, the first prefixing key that fails ends the
            // search with an empty string instead.
            foreach (var key in inputs.Keys)
            {
                if (exp.StartsWith(key, StringComparison.CurrentCultureIgnoreCase))
                {
                    PropertyExpressionInfo pei = CreateFromObject(inputs[key]);

                    // An expression that is just the key, ignoring case, returns the wrapped input
                    // itself without walking any property.
                    if (string.Compare(exp, key, true) == 0)
                    {
                        value = pei;
                        return true;
                    }

                    if (Process(key, pei, exp, out value))
                    {
                        // The protected Process succeeds with a null value when a link in the path
                        // is null-valued.
                        if (value == null && return_unmodified_tag_if_no_match)
                        {
                            // use the property expression to return back whatever was used to make it
                            value = new SimplePropertyExpressionInfo<String>(property_expression, this);
                        }

                        return true;
                    }
                    else
                    {
                        if (return_blank_on_no_match)
                        {
                            value = new SimplePropertyExpressionInfo<String>("", this);
                            return true;
                        }
                    }
                }
            }
            // Reached when no key prefixes the expression, or every prefixing key failed without
            // the blank option.
            return false;
        }

        /// <summary>
        /// Creates an empty pei for the given type
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public PropertyExpressionInfo CreateFromType(Type t)
        {
            // Primitives, string, EntityID and DateTime get a simple wrapper holding an initial
            // value: string.Empty for strings, otherwise the type's default from Activator, such
            // as 0 or false.
            bool isprim = false;
            if (t.IsPrimitive) isprim = true;
            else if (t == typeof(string)) isprim = true;
            else if (t == typeof(EntityID)) isprim = true;
            else if (t == typeof(DateTime)) isprim = true;

            if (isprim)
            {
                var z = typeof(SimplePropertyExpressionInfo<>).MakeGenericType(t);
                var constructor = z.GetConstructor(new Type[] { t, typeof(PropertyExpressionEngine) });
                var initial = t == typeof(string) ? string.Empty : Activator.CreateInstance(t);
                return (PropertyExpressionInfo)constructor.Invoke(new object[] { initial, this });
            }
            else if (t.GetInterfaces().Contains(typeof(ISynergyEntity)))
            {
                // Entity and other types are built with a null value, so the resulting wrapper
                // reports IsNull.
                var ep = typeof(EntityPropertyExpressionInfo<>).MakeGenericType(t);
                return (PropertyExpressionInfo)ep.GetConstructor(new Type[] { t, typeof(PropertyExpressionEngine) })
                    .Invoke(new object[] { null, this });
            }
            else
            {
                var ep = typeof(ObjectPropertyExpressionInfo<>).MakeGenericType(t);
                return (PropertyExpressionInfo)ep.GetConstructor(new Type[] { t, typeof(PropertyExpressionEngine) })
                    .Invoke(new object[] { null, this });
            }
        }

        public PropertyExpressionInfo CreateFromObject(object o)
        {
            // Null input becomes an empty-string wrapper, so callers never get null back from
            // here.
            if (o == null) return new SimplePropertyExpressionInfo<string>("", this);

            if (o is AttributeValue)
            {
                // AttributeValue is unwrapped so the wrapper is chosen by the inner value's type.
                o = ((AttributeValue)o).Value;
            }

            // The runtime type closes the generic wrapper, so the wrapper's constructor must
            // accept exactly that type.
            var t = o.GetType();

            Type pei_type;
            if (t.IsPrimitive || o is string || o is EntityID || o is DateTime)
            {
                pei_type = typeof(SimplePropertyExpressionInfo<>);
            }
            else if (o is ISynergyEntity)
            {
                pei_type = typeof(EntityPropertyExpressionInfo<>);
            }
            else if (o is AttributedImportEntity)
            {
                pei_type = typeof(AttributedImportEntityPropertyExpressionInfo<>);
            }
            else
            {
                if (this.EnableDictionaryPropertyExpressionInfo)
                {
                    if (o is ElementDict)
                        return new DictionaryPropertyExpressionInfo((ElementDict)o, this);
                }

                if (this.EnableDictionaryPropertyExpressionInfo)
                {
                    if (o is Dictionary<string, object>)
                        return new DictionaryPropertyExpressionInfo((Dictionary<string, object>)o, this);
                }

                if (o is PropertyDictionary<string, object>)
                    return new DictionaryPropertyExpressionInfo((PropertyDictionary<string, object>)o, this);

                pei_type = typeof(ObjectPropertyExpressionInfo<>);
            }

            // special case to simplify evaluating yes_no. May need more.  This just converts it to a string.
            if (o is AttributeYesNo)
            {
                // Checked after the wrapper type is chosen, so it overrides that choice.
                return new ObjectPropertyExpressionInfo<string>(o.ToString(), this);
            }

            var z = pei_type.MakeGenericType(t);
            var constructor = z.GetConstructor(new Type[] { t, typeof(PropertyExpressionEngine) });
            return (PropertyExpressionInfo)constructor.Invoke(new object[] { o, this });
        }

        /// <summary>
        /// Heart of Processing processing a single level (new as input, or a chained output from recursion
        /// </summary>
        /// <param name="name"></param>
        /// <param name="input"></param>
        /// <param name="property_expression"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        protected bool Process(string name, PropertyExpressionInfo input, string property_expression, out PropertyExpressionInfo value)
        {
            value = null;

            // The first segment must name the input; the rest are walked one GetProperty call at a
            // time.
            String[] pe_parses = property_expression.Split('.');
            if (pe_parses.Length == 0) return false;

            if (!pe_parses[0].Equals(name, StringComparison.CurrentCultureIgnoreCase)) return false;

            // we've matched after walking the loop
            PropertyExpressionInfo ev = input;
            var input_to_next_level = input;
            var last = input_to_next_level;
            for (var n = 1; n < pe_parses.Length; n++)
            {
                var prop_name = pe_parses[n];
                
                var status = last.GetProperty(prop_name, out ev);
                // Falls back to a dotted member name made from this and the next segment: for
                // "job.site.name", if "site" fails then "site.name" is tried on the job wrapper,
                // and success skips the consumed segment. Only pairs are joined, and never for the
                // last segment.
                if (!status && n != pe_parses.Length - 1)
                {
                    // maybe we've matched a "x.y" style propert, esp in a complex object
                    prop_name = pe_parses[n] + "." + pe_parses[n + 1];
                    status = last.GetProperty(prop_name, out ev);
                    if (!status) return false;
                    else n++;
                    
                }

                if (!status) return false;

                // A simple wrapper holding its type's default, such as int 0, counts as null here,
                // so the walk ends successfully with no value.
                if (ev == null || ev.IsNull)
                {
                    // Don't throw an error message if the expression is valid but there's nothing there
                    value = null;
                    return true;
                }

                last = ev;
            }
            
            // With a single segment the loop never runs and the input wrapper itself is returned.
            value = ev;
            return true;
        }

        /// <summary>
        /// Passes GetDatabase(), which is null unless a derived engine overrides it.
        /// </summary>
        public virtual ISynergyEntity GetEntity<T>(EntityID id)
            where T : class, ISynergyEntity
        {
            return GetEntityByType(id, typeof(T), GetDatabase()) as T;
        }

        /// <summary>
        /// Keyed by a type's short Name plus "." plus the property, compared case-sensitively;
        /// types sharing a short name in different namespaces share entries, and a subclass
        /// instance does not match its base type's entry.
        /// </summary>
        private readonly Dictionary<string, Delegate> _injected_properties = new Dictionary<string, Delegate>();

        public bool HandleInjectedProperty(object data, string property, out PropertyExpressionInfo prop)
        {
            prop = null;
            if (data == null) return false;

            var key = data.GetType().Name + "." + property;
            if (!_injected_properties.ContainsKey(key)) return false;

            var del = _injected_properties[key];
            // The delegate receives the data object and the database from GetDatabase(), matching
            // the Func signature stored by InjectProperty.
            var output = del.DynamicInvoke(new object[] {data, GetDatabase()});

            // A null result becomes an empty-string wrapper rather than a failed lookup.
            prop = CreateFromObject(output);

            return prop != null;
        }

        protected virtual Databases.IDatabase GetDatabase()
        {
            return null;
        }

        public void InjectProperty<DataType, OutputType>(string property, Func<DataType, Databases.IDatabase, OutputType> functor)
        {
            var del =functor as Delegate;
            // A later registration for the same type name and property replaces the earlier one.
            var name = typeof(DataType).Name + "." + property;

            _injected_properties[name] = del;
        }

        public string GetEntityAsString<T>(EntityPropertyExpressionInfo<T> entity_info) where T : class, ISynergyEntity
        {
            if (entity_info.BaseData == null)
            {
                return "";
            }

            PropertyExpressionInfo pei;
            // An injected "ToString" property for the entity's type overrides the entity's own
            // ToString; reading BaseData first may load the entity.
            if (HandleInjectedProperty(entity_info.BaseData, "ToString", out pei))
            {
                return pei.BaseData.ToString();
            }

            return entity_info.BaseData.ToString();
        }

        /// <summary>
        /// Public and mutable; Process strips and checks whatever these hold at call time.
        /// </summary>
        public string start_token = "{";
        public string end_token = "}";

        /// <summary>
        /// Derived engines that support boolean expressions must override this.
        /// </summary>
        public virtual bool IsExpressionTrue(string expression, Dictionary<string,object> placeholders)
        {
            throw new NotImplementedException("Not currently implemented for this expression engine");
        }
    }
}
