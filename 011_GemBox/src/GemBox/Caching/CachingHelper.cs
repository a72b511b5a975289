/*
 * Extension helpers that read and write cached subvalues held by DependencyMember and
 * DependencyMemberHelper, and that freeze CachingElement instances. Readers take member.Data, a
 * sequence of candidate subvalues, and either pick the first non-null entry or project the entries
 * through a function. Writers assign member.Field and, when the stored value really changes and
 * member.Queue is set, enqueue the member on that queue. Before a value is stored or edited, a
 * read-only value or a value that is not the member's own Field is replaced by a clone or a new
 * instance, so the member never edits an element it does not own. The Freeze overloads make an
 * element read-only in one of three ways: freezing it in place, reusing an equal instance from a
 * dictionary, or handing it to an ICacheNormalizer.
 */
using GemBox.Collections;
using GemBox.Office.OpenXml;
using GemBox.Packaging.Preservation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace GemBox.Caching
{
    internal static class CachingHelper
    {
        /// <summary>
        /// Stores newValue straight into the referenced field, with none of the cloning or queueing
        /// that SetSubvalue performs.
        /// </summary>
        public static void SetField<TValue>(this CachingElement element, ref TValue oldValue, TValue newValue)
        {
            oldValue = newValue;
            
        }

        public static TValue GetField<TValue>(this DependencyMember<TValue> member)
            where TValue : CachingElement
        {
            return member.Field;
        }

        /// <summary>
        /// Returns the first non-null entry of member.Data, or null when Data itself is null or
        /// holds only nulls.
        /// </summary>
        public static TValue GetCachedSubvalue<TValue>(this DependencyMemberHelper<TValue> member)
            where TValue : CachingElement
        {
            IEnumerable<TValue> collection = member.Data;
            return collection == null ? null : collection.FirstOrDefault(x => x != null);
        }

        public static TParameter GetCachedSubvalue<TValue, TParameter>(this DependencyMemberHelper<TValue> member, Func<TValue, TParameter> func)
            where TValue : CachingElement
        {
            IEnumerable<TValue> collection = member.Data;
            if (collection != null)
            {
                IEnumerable<TParameter> subSource = collection.Where(x => x != null).Select(func);
                // With atomic data, the first non-null source decides the result even if func maps
                // it to null; otherwise later sources are tried until func gives a non-null
                // result. Example: sources [a, b] with func(a) == null and func(b) == x give null
                // when atomic and x when not.
                return member.IsDataAtomic ? subSource.FirstOrDefault() : subSource.FirstOrDefault(x => x != null);
            }

            return default(TParameter);
        }

        /// <summary>
        /// Lazily filters member.Data down to entries of type TDerivedValue; null entries fail the
        /// as cast and are skipped, and Data is only read once enumeration starts.
        /// </summary>
        public static IEnumerable<TDerivedValue> GetCachedSubvalues<TValue, TDerivedValue>(this DependencyMemberHelper<TValue> member)
            where TValue : CachingElement where TDerivedValue : class, TValue
        {
            IEnumerable<TValue> collection = member.Data;
            if (collection != null)
            {
                foreach (TValue value in collection)
                {
                    TDerivedValue typedValue = value as TDerivedValue;
                    if (typedValue != null)
                        yield return typedValue;
                }
            }
        }

        /// <summary>
        /// Deferred projection: each non-null entry of Data is passed to func and only non-null
        /// results are yielded, so func runs again on every enumeration.
        /// </summary>
        public static IEnumerable<TValueOut> CreateCachedSubvalues<TValueIn, TValueOut>(this DependencyMemberHelper<TValueIn> member, Func<TValueIn, TValueOut> func)
            where TValueIn : CachingElement
        { 
            IEnumerable<TValueIn> collection = member.Data;
            if (collection != null)
            {
                foreach (TValueIn parameter in collection)
                {
                    if (parameter != null)
                    {
                        TValueOut newValue = func(parameter);
                        if (newValue != null)
                            yield return newValue;
                    }
                }
            }
        }

        /// <summary>
        /// Yields the member's own Field first, then the helper's Data, then values, skipping
        /// entries that compare equal to Field with !=. values must not be null, and entries found
        /// in both Data and values are yielded twice.
        /// </summary>
        public static IEnumerable<TValue> CreateCachedSubvalues<TValue>(this DependencyMember<TValue> member,
            DependencyMemberHelper<TValue> helper, TValue[] values) where TValue : CachingElement
        {
            TValue ownValue = member.Field;
            if (ownValue != null)
                yield return ownValue;

            IEnumerable<TValue> subValues = helper.Data;
            if (subValues != null)
            {
                foreach (TValue value in subValues)
                {
                    if (value != ownValue)
                        yield return value;
                }
            }

            foreach (TValue value in values)
            {
                if(value != ownValue)
                    yield return value;
            }
        }

        /// <summary>
        /// Picks an editable subvalue, applies updater, and stores it only when it is new. Nothing
        /// cached gives a fresh TValue. A cached value that is not this member's Field becomes a
        /// clone for atomic data, or a blank TValue otherwise. A read-only own Field becomes a
        /// clone. A writable own Field is edited in place, and neither Field nor Queue is touched.
        /// </summary>
        public static void SetNewSubvalue<TValue, TParameter>(this DependencyMemberHelper<TValue> member,
            Action<TValue, TParameter> updater, TParameter parameter)
            where TValue : CachingElement, new()
        {
            TValue currentSubvalue = member.GetCachedSubvalue();
            
            bool changed = false;
            if (currentSubvalue == null)
            {
                currentSubvalue = new TValue();
                changed = true;
            }
            else if (!ReferenceEquals(currentSubvalue, member.Field))
            {
                // Clone possibly conflicting subvalue.
                currentSubvalue = member.IsDataAtomic ? 
                    (TValue)currentSubvalue.Clone() : new TValue(); 
                
                changed = true;
            }
            else if (currentSubvalue.IsReadOnly)
            {
                currentSubvalue = (TValue)currentSubvalue.Clone();
                changed = true;
            }

            // updater runs before Field is assigned, so the value is complete by the time the
            // member is enqueued.
            updater(currentSubvalue, parameter);
            if (changed)
            {
                member.Field = currentSubvalue;
                if (member.Queue != null)
                    member.Queue.Enqueue(member);
            }
        }

        public static void SetSubvalue<TValue>(this DependencyMemberHelper<TValue> member, TValue newSubvalue)
            where TValue : CachingElement
        {
            member.SetSubvalue(newSubvalue, true);
        }

        public static void SetSubvalueWithoutCloning<TValue>(this DependencyMemberHelper<TValue> member, TValue newSubvalue)
            where TValue : CachingElement
        {
            member.SetSubvalue(newSubvalue, false);
        }

        private static void SetSubvalue<TValue>(this DependencyMemberHelper<TValue> member, TValue newSubvalue, bool clone)
            where TValue : CachingElement
        {
            // A value counts as changed only when it is non-null, writable and not already the
            // Field. Null or read-only values are still assigned, but they are never cloned or
            // enqueued. Example: passing the current Field back stores it unchanged and does not
            // enqueue.
            bool changed = newSubvalue != null && !newSubvalue.IsReadOnly &&
                !ReferenceEquals(newSubvalue, member.Field);
            if (changed && clone)
                newSubvalue = (TValue)newSubvalue.Clone();
            
            member.Field = newSubvalue;
            if (changed && member.Queue != null)
                member.Queue.Enqueue(member);
        }

        /// <summary>
        /// Reuses instances. A value equal under the dictionary's comparer to one already stored is
        /// replaced by the stored instance. Otherwise the value is frozen with argument and added
        /// as its own key and value. Null and already read-only values pass through unchanged.
        /// </summary>
        public static TValue Freeze<TValue>(IDictionary<TValue, TValue> defaults, object argument, TValue value)
            where TValue : CachingElement
        {
            if (value == null || value.IsReadOnly)
                return value;
            
            TValue actualValue;
            if (defaults.TryGetValue(value, out actualValue))
                return actualValue; // Exact match, using cached element.

            // Freezing happens before Add, so every value stored in defaults has already been
            // frozen with argument.
            value.Freeze(argument);
            defaults.Add(value, value);
            
            return value;
        }

        /// <summary>
        /// Freezes the specified element.
        /// </summary>
        /// <param name="element">The caching element to be freezed.</param>
        /// <param name="freezeArgument">The freeze argument.</param>
        public static void Freeze<TValue>(ref TValue element, object freezeArgument) where TValue : CachingElement
        {
            if (element == null || element.IsReadOnly)
                return;

            // When the argument is a normalizer, it alone decides the result: element is not
            // frozen here, and the reference is replaced by whatever Normalize returns.
            ICacheNormalizer<TValue> cacheNormalizer = freezeArgument as ICacheNormalizer<TValue>;
            if (cacheNormalizer != null)
            {
                element = cacheNormalizer.Normalize(element);
                return;
            }

            element.Freeze(freezeArgument);
        }

        /// <summary>
        /// A writable element is replaced by its Clone() instead of being frozen, and the original
        /// instance is left untouched.
        /// </summary>
        public static void Freeze<TValue>(ref TValue element) where TValue : CachingElement
        {
            if (element == null || element.IsReadOnly)
                return;

            element = (TValue)element.Clone();
        }
    }
}
