/*
 * Lets the data contract serializer name and find types from the assembly that holds
 * Data.EntityID, including types the built-in resolver does not know. Each method first asks the
 * built-in known-type resolver and only falls back when that fails. TryResolveType writes such a
 * type as its simple name under one fixed namespace ending in a slash. ResolveName reverses that
 * mapping, so the two methods must stay in step.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;

namespace Contracts
{
    public class CustomDataContractResolver : DataContractResolver
    {
        public CustomDataContractResolver()
        {
        }

        public override bool TryResolveType(Type type, Type declared_type, DataContractResolver known_type_resolver, 
            out XmlDictionaryString type_name,  out XmlDictionaryString type_namespace)
        {
            bool v = known_type_resolver.TryResolveType(type, declared_type, null, out type_name, out type_namespace);
            if (v == false)
            {
                // Only types from that one assembly get the fallback name; any other unknown type
                // still fails. The fixed namespace ends in '/', which ResolveName depends on.
                if (type.Assembly == typeof(Data.EntityID).Assembly)
                {
                    XmlDictionary dictionary = new XmlDictionary();
                    type_name = dictionary.Add(type.Name);
                    type_namespace = dictionary.Add("http://www.datacontracts.example/");
                    return true;
                }
            }
            return v;
        }

        public override Type ResolveName(string type_name, string type_namespace, Type declared_type, DataContractResolver known_type_resolver)
        {
            Type val = known_type_resolver.ResolveName(type_name, type_namespace, declared_type, known_type_resolver);
            if (val == null)
            {
                // Everything after the last '/' is treated as a CLR namespace. A namespace ending
                // in "/Ns" with type name "T" looks up "Ns.T" and returns null if it is absent.
                int last_slash = type_namespace.LastIndexOf("/");
                string ns_without_http = type_namespace.Substring(last_slash + 1);
                // An empty last segment is what TryResolveType's fixed namespace produces. In that
                // case the assembly is searched by simple name, and the first type with that name
                // wins if several share it.
                if (ns_without_http.Length == 0)
                    return Array.Find(typeof(Data.EntityID).Assembly.GetTypes(), t => t.Name == type_name);
                var v = typeof(Data.EntityID).Assembly.GetType(ns_without_http + "." + type_name);
                return v;
            }
            return val;
        }
    }
}
