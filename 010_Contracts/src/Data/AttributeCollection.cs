/*
 * Stores attribute values keyed by attribute EntityID, built from another collection, from a list
 * of AttributeInfo, or from any sequence through selector functions. The constructors and Combine
 * assign through the indexer, so a repeated key overwrites. Add and ToAttributeValueCollection go
 * through Dictionary.Add and throw ArgumentException on a repeated key. Values are stored as the
 * same AttributeValue instances, so a copy shares them with its source.
 * AttributeMatchValueCollection keeps a list of match operations per attribute id instead of a
 * single value.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;

namespace Contracts.Data
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class AttributeValueCollection : Dictionary<EntityID, AttributeValue>
    {
        public AttributeValueCollection()
        {
        }

        public AttributeValueCollection(AttributeValueCollection copy_from)
        {
            // A null source gives an empty collection rather than an exception.
            if (copy_from == null)
                return;

            foreach (var key in copy_from.Keys)
            {
                this[key] = copy_from[key];
            }
        }

        public AttributeValueCollection(List<AttributeInfo> attribs)
        {
            if (attribs == null)
                return;

            // Attributes without an id are skipped, and when two share an id the later value wins.
            // An attribute whose value is null still gets an entry holding null.
            foreach (var a in attribs.Where(x => x.id != null))
                this[a.id] = a.value;
        }

        public void Add(KeyValuePair<EntityID, AttributeValue> item)
        {
            this.Add(item.Key, item.Value);
        }

        public void Combine(AttributeValueCollection combine_with)
        {
            // Entries from combine_with replace ours on equal keys. A null argument throws
            // NullReferenceException from the foreach.
            foreach (var kvp in combine_with)
                this[kvp.Key] = kvp.Value;
        }
    }

    static public class Extension
    {
        public static AttributeValueCollection ToAttributeValueCollection<TSource>(
            this IEnumerable<TSource> source,
            Func<TSource, EntityID> id_selector,
            Func<TSource, AttributeValue> value_selector)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            if (id_selector == null)
                throw new ArgumentNullException("id_selector");
            if (value_selector == null)
                throw new ArgumentNullException("value_selector");

            AttributeValueCollection col = new AttributeValueCollection(); 
            foreach (var item in source)
            {
                col.Add(id_selector(item), value_selector(item));
            }
            return col;
        }

        public static AttributeValueCollection Clone(this AttributeValueCollection original_collection)
        {
            // The clone and the original hold the same AttributeValue objects, so changing a
            // value's fields shows in both. A null original throws ArgumentNullException.
            return original_collection.ToAttributeValueCollection(a => a.Key, a => a.Value);
        }
    }

    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class AttributeMatchValueCollection : Dictionary<EntityID, List<AttributeOperationInfo>>
    {
    }
}
