/*
 * Finds concrete types in this assembly that derive from or are assignable to T and instantiates
 * them with Activator. Failures while creating instances are swallowed and yield default(T).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Linq.Expressions;

    internal static class PluginLocator
    {
        internal static T CreateSingleInstance<T>()
        {
            try
            {
                // Single throws unless exactly one type matches. Zero or several matches, or a
                // failing constructor, all end in the catch and return default.
                return (T)Activator.CreateInstance(AssemblyTypes.GetLoadableTypes(GetAssembly()).Single(t =>
                    (t.IsSubclassOf(typeof (T)) || typeof (T).IsAssignableFrom(t)) && !t.IsAbstract));
            }
            catch (Exception)
            {
                return default (T);
            }
        }

        static Assembly GetAssembly()
        { return typeof (PluginLocator).Assembly; }

        static IEnumerable<Type> FindImplementations<T>(Assembly asm)
        {
            return AssemblyTypes.GetLoadableTypes(asm).Where(t =>
            {
                try
                {
                    // A type whose check throws is treated as not matching.
                    return (t.IsSubclassOf(typeof (T)) || typeof (T).IsAssignableFrom(t)) && !t.IsAbstract;
                }
                catch { return false; }
            });
        }

        static T CreateFlaggedInstance<T>(IEnumerable<Type> types) where T : IFlaggable
        {
            var instances = types.Select(t =>
            {
                try { return (T)Activator.CreateInstance(t); }
                catch { return default (T); }
            }).ToList();
            // With more than one instance, exactly one must report IsFlagged; otherwise Single
            // throws.
            if (instances.Count <= 1)
                return instances.SingleOrDefault();
            else
                return instances.Single(p => p.IsFlagged());
        }
    }
