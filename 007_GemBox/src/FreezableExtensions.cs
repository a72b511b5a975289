/*
 * Extension helpers that sit between holders of Freezable values and the code that reads or
 * replaces those values. Single-value holders (ValueHolder) are read through GetValue, and lists
 * (FreezableList) through GetNodes. Depending on IsFrozen, each helper returns the value as is,
 * calls Unfreeze with an owner, or stores a Clone back in place of the original. Some writes that
 * change a value are followed by Fixate on a listener or parent. The enumeration helpers skip null
 * entries and are lazy, so nothing is read until they are enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal static class FreezableExtensions
{
    public static void Assign<TValue>(this Freezable freezable, ref TValue value, TValue freezableValue)
    {
        value = freezableValue;
    }

    public static TValue Resolve<TValue>(this ValueHolder<TValue> fixableAssignment)
        where TValue : Freezable
    {
        return fixableAssignment.GetValue();
    }

    /// <summary>
    /// A null value, or one for which IsFrozen is true, comes back untouched. Otherwise, with no
    /// copier the held value gets Unfreeze(null) in place. With a copier, the copier's Clone is
    /// written back into the holder, so later reads see the copy.
    /// </summary>
    public static TValue ResolveAndReplace<TValue>(this ValueHolder<TValue> fixableAssignment, ValueCopier<TValue> setter)
        where TValue : Freezable
    {
        var value = fixableAssignment.GetValue();

        if (value == null || value.IsFrozen())
            return value;

        if (setter == null)
        {
            value.Unfreeze(null);
        }
        else
        {
            fixableAssignment.SetValue(value = setter.Clone(value));
        }

        return value;
    }

    /// <summary>
    /// This works on the opposite case to ResolveAndReplace. Only when the held value reports
    /// IsFrozen does it put a Clone into the holder and then call Fixate on the listener with that
    /// holder. A null or not-frozen value comes back unchanged, and no listener is called.
    /// </summary>
    public static TValue ResolveAndNotify<TValue>(this ValueHolder<TValue> fixableAssignment, ChangeListener<TValue> setter)
        where TValue : Freezable
    {
        var value = fixableAssignment.GetValue();

        if (value == null || !value.IsFrozen())
            return value;

        fixableAssignment.SetValue(value = (TValue)value.Clone());

        if (setter != null)
            setter.Fixate(fixableAssignment);

        return value;
    }

    /// <summary>
    /// Returns the first non-null node, or default when GetNodes yields null or holds only nulls.
    /// </summary>
    public static TValue FirstNonNull<TValue>(this FreezableList<TValue> fixableList)
        where TValue : Freezable
    {
        var enumerable = fixableList.GetNodes();
        if (enumerable == null)
            return default;

        return enumerable.FirstOrDefault(x => x != null);
    }

    /// <summary>
    /// Null nodes are skipped. When UseFirstValueForParameter is true, the selector's result for
    /// the first non-null node is returned even if that result is null. Otherwise scanning goes on
    /// to the first non-null result. For nodes [null, a, b] where a maps to null and b to "x", the
    /// first mode returns null and the second returns "x".
    /// </summary>
    public static TParameter FirstSelected<TValue, TParameter>(this FreezableList<TValue> fixableList, Func<TValue, TParameter> valueAndParameterSelector)
        where TValue : Freezable
    {
        var enumerable = fixableList.GetNodes();
        if (enumerable == null)
            return default;

        foreach (var value in enumerable)
        {
            if (value == null)
                continue;

            var parameter = valueAndParameterSelector(value);
            if (fixableList.UseFirstValueForParameter())
                return parameter;
            else if (parameter != null)
                return parameter;
        }

        return default;
    }

    /// <summary>
    /// The is-test keeps only nodes whose runtime type is TDerivedValue, and it also drops nulls.
    /// </summary>
    public static IEnumerable<TDerivedValue> OfTypeNonNull<TValue, TDerivedValue>(this FreezableList<TValue> fixableList)
        where TValue : Freezable
        where TDerivedValue : class, TValue
    {
        var enumerable = fixableList.GetNodes();
        if (enumerable == null)
            yield break;

        foreach (var value in enumerable)
            if (value is TDerivedValue derivedValue)
                yield return derivedValue;
    }

    public static IEnumerable<TValueOut> SelectNonNull<TValueIn, TValueOut>(this FreezableList<TValueIn> fixableList, Func<TValueIn, TValueOut> valueSelector)
        where TValueIn : Freezable
    {
        var enumerable = fixableList.GetNodes();
        if (enumerable == null)
            yield break;

        foreach (var value in enumerable)
            if (value != null)
            {
                // Both null nodes and null selector results are dropped, so the output can be
                // shorter than the list.
                var result = valueSelector(value);
                if (result != null)
                    yield return result;
            }
    }

    /// <summary>
    /// Yields the holder's value first, then the list's nodes, then the array entries, skipping
    /// nulls in each. fixableList may be null. GetValue is not called until enumeration starts.
    /// </summary>
    public static IEnumerable<TValue> ConcatSources<TValue>(this ValueHolder<TValue> fixableAssignment, FreezableList<TValue> fixableList, TValue[] assignmentValues)
        where TValue : Freezable
    {
        var value = fixableAssignment.GetValue();
        if (value != null)
            yield return value;

        var enumerable = fixableList?.GetNodes();
        if (enumerable != null)
            foreach (var listItemValue in enumerable)
                if (listItemValue != null)
                    yield return listItemValue;

        foreach (var assignmentValue in assignmentValues)
            if (assignmentValue != null)
                yield return assignmentValue;
    }

    public static void SetItemWithCopy<TValue>(this FreezableList<TValue> fixableList, TValue value)
        where TValue : class, Freezable
    {
        fixableList.SetItemCore(value, true);
    }

    public static void SetItem<TValue>(this FreezableList<TValue> fixableList, TValue value)
        where TValue : class, Freezable
    {
        fixableList.SetItemCore(value, false);
    }

    public static void SetValue<TValue>(this ValueHolder<TValue> fixableAssignment, TValue value)
        where TValue : class, Freezable
    {
        fixableAssignment.SetValue(value);
    }

    /// <summary>
    /// parentChanged is true only for a non-null, not-frozen value that is a different reference
    /// from the list's current value. Reassigning the same instance, or a frozen one, neither
    /// clones nor notifies. When it is true and shouldClone is set, the list stores a Clone instead
    /// of the caller's instance.
    /// </summary>
    private static void SetItemCore<TValue>(this FreezableList<TValue> fixableList, TValue value, bool shouldClone)
        where TValue : class, Freezable
    {
        var parentChanged = value != null
                         && !value.IsFrozen()
                         && value != fixableList.GetValue();

        if (parentChanged && shouldClone)
            value = (TValue)value.Clone();

        fixableList.SetValue(value);

        // Fixate reaches the parent, if any, only after the list already holds the new value.
        if (parentChanged)
            fixableList.GetParent()?.Fixate(fixableList);
    }

    /// <summary>
    /// Deduplicates unfrozen values by the dictionary's key equality. An equal entry already cached
    /// is returned in place of the candidate. Otherwise the candidate gets Unfreeze(parent) and
    /// becomes its own cache entry. Null and frozen candidates bypass the cache entirely.
    /// </summary>
    public static TValue GetOrAddCached<TValue>(Dictionary<TValue, TValue> freezableCache, TValue candidate, object parent)
        where TValue : Freezable
    {
        if (candidate == null || candidate.IsFrozen())
            return candidate;

        if (freezableCache.TryGetValue(candidate, out var existingItem))
            return existingItem;

        candidate.Unfreeze(parent);
        freezableCache.Add(candidate, candidate);

        return candidate;
    }

    /// <summary>
    /// If parent also implements ValueCopier for this type, the variable is replaced by the
    /// copier's Clone. Otherwise Unfreeze(parent) is called on the value in place. Null or frozen
    /// values are left alone.
    /// </summary>
    public static void ResolveOwnership<TValue>(ref TValue value, object parent)
        where TValue : Freezable
    {
        if (value == null || value.IsFrozen())
            return;

        var copier = parent as ValueCopier<TValue>;
        if (copier != null)
        {
            value = copier.Clone(value);
        }
        else
        {
            value.Unfreeze(parent);
        }
    }

    /// <summary>
    /// Replaces the variable with a Clone only when the value is non-null and IsFrozen returns
    /// false.
    /// </summary>
    public static void CloneIfFrozen<TValue>(ref TValue value)
        where TValue : Freezable
    {
        if (value == null || value.IsFrozen())
            return;

        value = (TValue)value.Clone();
    }

    /// <summary>
    /// Calls Unfreeze(parent) and returns the same instance so the call can be chained inside an
    /// expression.
    /// </summary>
    public static TFreezable WithOwner<TFreezable>(this TFreezable freezable, object parent)
        where TFreezable : Freezable
    {
        freezable.Unfreeze(parent);
        return freezable;
    }
}
