/*
 * Hands out names that are unique under case-insensitive comparison. A taken name gets an
 * increasing invariant-culture number appended, and the last number used for each base name is
 * remembered so later requests resume after it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

internal sealed class NameRegistry2
{
    private readonly HashSet<string> usedNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, int> counters = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
    
    public NameRegistry2()
    {
    }
    
    public bool Contains(string name)
    {
        return this.usedNames.Contains(name);
    }
    
    public void Release(string name)
    {
        this.usedNames.Remove(name);
    }
    
    public string MakeUnique(string name)
    {
        // A null or empty name is replaced by a label and then always gets a number; it is never
        // returned bare.
        if (string.IsNullOrEmpty(name))
        {
            name = StringTable.GetLabel(-535506637);
        }
        else if (this.usedNames.Add(name))
        {
            return name;
        }
        
        // Example: with "Data" and "Data1" taken, MakeUnique("data") tries "data1", which collides
        // ignoring case, then "data2". The counter stays at 2 even after Release, so the next
        // request starts at 3.
        this.counters.TryGetValue(name, out var counter);
        string candidate;
        do
        {
            counter = counter + 1;
            var baseName = name;
            candidate = baseName + counter.ToString(CultureInfo.InvariantCulture);
        }
        while (!this.usedNames.Add(candidate));
        
        this.counters[name] = counter;
        return candidate;
    }
}
