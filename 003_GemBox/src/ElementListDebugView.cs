/*
 * Gives the debugger a flat view: the constructor stores the object, and Array enumerates it
 * afresh on every read, returning the items as an array.
 */
using System;
using System.Linq;
using System.Data.Common;
using System.Collections;
using System.Collections.Generic;

public class ElementListDebugView
{
    private object value;

    public ElementListDebugView(object obj)
    {
        value = obj;
    }

    public object[] Array
    {
        get
        {
            // The cast throws if the stored object is not enumerable.
            IEnumerator enumerator = ((IEnumerable)value).GetEnumerator();
            List<object> list = new List<object>();
            while (enumerator.MoveNext())
            {
                object current = enumerator.Current;
                list.Add(current);
            }
            return list.ToArray();
        }
    }
}
