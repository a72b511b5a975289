/*
 * Extension methods that read a typed value or find an import entity, using the text of the
 * element that a relative XPath selects. Each returns default(T) when nothing is selected, and
 * conversion goes through GenericParse.
 */
using System;
using System.Xml.XPath;
using System.Xml.Linq;
using Contracts;
using Contracts.Data;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;
using Contracts.Data.ImportModel;
using System.Reflection;

namespace SynergyServerScripting.Connectors
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public static class XElementExtensions
    {
        public static T GetValue<T>(this XElement elem, string element_path)
        {
            XElement found_item = elem.XPathSelectElement(element_path);
            if (found_item == null)
            {
                return default(T);
            }
            return GenericParse<T>(found_item.Value);
        }

        /// <summary>
        /// SingleOrDefault throws if several entities carry the attribute with that text. Values
        /// are compared by ToString with ordinal equality.
        /// </summary>
        public static T GetEntityByAttribute<T>(this XElement elem, string entity_id_path, IList<T> entity_list, EntityID attrib_id) where T: AttributedImportEntity
        {
            XElement entity_unique_id_elem = elem.XPathSelectElement(entity_id_path);
            if (entity_unique_id_elem == null)
            {
                return default(T);
            }
            string value = entity_unique_id_elem.Value;
            return entity_list.SingleOrDefault(e => e.Attributes.Any(a => a.AttributeID == attrib_id && a.Value.ToString() == value));
        }

        /// <summary>
        /// Uses the dictionary's own key comparer; an unknown id gives default(T).
        /// </summary>
        public static T GetEntityFromDict<T>(this XElement elem, string entity_id_path, IDictionary<string, T> entity_dict) where T : AttributedImportEntity
        {
            XElement entity_unique_id_elem = elem.XPathSelectElement(entity_id_path);
            if (entity_unique_id_elem == null)
            {
                return default(T);
            }
            string id = entity_unique_id_elem.Value;
            if (entity_dict.ContainsKey(id))
            {
                return entity_dict[id];
            }
            return default(T);
        }


        /// <summary>
        /// Returns the first entity whose field, read through the compiled expression, equals the
        /// element text case-sensitively.
        /// </summary>
        public static T GetEntityByExpression<T>(this XElement elem, string entity_id_path, IList<T> entity_list, Expression<Func<T, string>> match_field) where T : ImportEntity
        {
            XElement entity_element = elem.XPathSelectElement(entity_id_path);
            if (entity_element == null)
            {
                return default(T);
            }
            string matching_field = entity_element.Value;
            return entity_list.FirstOrDefault(e => match_field.Compile().Invoke(e) == matching_field);
        }

        private static T GenericParse<T>(string value)
        {
            if (typeof(T) == typeof(DateTime))
            {
                // DateTime text is parsed with the current culture's formats and taken as local
                // time when it has no zone. DateTime? does not take this branch.
                return (T)(object)DateTime.Parse(value, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat, System.Globalization.DateTimeStyles.AssumeLocal);
            }
            else if (typeof(T) == typeof(bool) || typeof(T) == typeof(bool?))
            {
                // Only exact "Yes" and "No" become "True" and "False", so "Yes" gives true. Other
                // text, such as "yes", reaches the converter unchanged.
                if (value == "Yes")
                {
                    value = true.ToString();
                }
                if (value == "No")
                {
                    value = false.ToString();
                }
            }
            // Every other type, including bool?, is converted from the string by its
            // TypeDescriptor converter.
            return (T)System.ComponentModel.TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(value);
        }
    }
}
