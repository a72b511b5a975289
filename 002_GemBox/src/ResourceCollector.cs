/*
 * Keeps state for a collection of CopyResult items: a dirty flag that starts false, an int array
 * of the given length, whether any item is the aax.pjz instance, and a set of texts taken from
 * TextValue items.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class ResourceCollector
{
    private ICollection<CopyResult> _renderableItems;
    private readonly int[] _renderableItemIndices;
    private bool _global;
    private readonly bool _hasNamedItems;
    private ICollection<string> _uniqueNamedItems;

    public ResourceCollector(ICollection<CopyResult> renderableItems, int length)
    {
        SetResources(renderableItems);
        _renderableItemIndices = new int[length];
        // The comparison is by reference, so only that exact instance counts.
        _hasNamedItems = renderableItems.Any(static x => (object)x == (object)aax.pjz);
        SetDirty(false);
        SetNames(new HashSet<string>());

        // Names starts as a HashSet, so repeated texts are stored once.
        foreach (var element in renderableItems)
        {
            if ((object)element is TextValue textValue)
            {
                Names().Add(textValue.GetText());
            }
        }
    }

    public ICollection<CopyResult> Resources()
    {
        return _renderableItems;
    }

    public void SetResources(ICollection<CopyResult> value)
    {
        _renderableItems = value;
    }

    /// <summary>
    /// Returns the array itself, so callers change the counts in place.
    /// </summary>
    public int[] Counts()
    {
        return _renderableItemIndices;
    }

    public bool IsDirty()
    {
        return _global;
    }

    public void SetDirty(bool value)
    {
        _global = value;
    }

    public bool HasSpecialEntry()
    {
        return _hasNamedItems;
    }
    
    public ICollection<string> Names()
    {
        return _uniqueNamedItems;
    }
    
    public void SetNames(ICollection<string> value)
    {
        _uniqueNamedItems = value;
    }
}
