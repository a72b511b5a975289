using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;


internal sealed class Interner<T> {
    private readonly System.Collections.Generic.Dictionary<T, T> items = new System.Collections.Generic.Dictionary<T, T>();

    public Interner() { }

    /// <summary>
    /// Returns the first stored instance equal to the value, so equal values share one instance. A
    /// new value is stored and returned as is. Equality follows the default comparer of T.
    /// </summary>
    public T Intern(T value) {
        T existing;
        if (!items.TryGetValue(value, out existing)) {
            items.Add(value, existing = value);
        }
        return existing;
    }
}
