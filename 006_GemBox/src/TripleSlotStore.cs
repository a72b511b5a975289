/*
 * Holds a fixed array of three ResourceSlot objects, each created up front so no entry starts
 * null.
 */
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Diagnostics.Tracing;

internal sealed class TripleSlotStore
{
    private readonly ResourceSlot[] slots;

    public TripleSlotStore()
    {
        this.slots = new ResourceSlot[3];
        for (var i = 0; i < 3; i++)
        {
            this.GetItems()[i] = new ResourceSlot();
        }
    }

    /// <summary>
    /// The array itself is returned, so callers can read or replace its slots directly.
    /// </summary>
    public ResourceSlot[] GetItems() => this.slots;
}
