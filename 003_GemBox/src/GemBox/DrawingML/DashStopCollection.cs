/*
 * Presents a line's dash pattern as a list of DashStop values whose contents depend on the
 * provider's DashType. A null type yields an empty list, Custom yields the list cached for the
 * provider, and any other type indexes a fixed preset table. The mutators route through SetData,
 * which first switches the type to Custom and seeds the cache with a copy of the current preset.
 * Later reads then see the edited custom list instead of the shared preset arrays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GemBox.Caching;
using static GemBox.RuntimeHelper;
namespace GemBox.DrawingML;
[DebuggerDisplay("Count = {Count}")]
internal sealed class DashStopCollection : IEnumerable<DashStop>
{
    public int Count => Items.Count;
    #region Construction
    [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
    private DashStop[] DebugView => this.ToArray();
    internal DashStopCollection(IDashStopCollectionProvider provider)
    {
        this.provider = provider;
    }
    #endregion
    #region Data
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly DashStop[][] presetDashes = [
        [
            new DashStop(1.0, 0.0),
        ],
        [
            new DashStop(1.0, 3.0),
        ],
        [
            new DashStop(4.0, 3.0),
        ],
        [
            new DashStop(4.0, 3.0),
            new DashStop(1.0, 3.0)
        ],
        [
            new DashStop(8.0, 3.0)
        ],
        [
            new DashStop(8.0, 3.0),
            new DashStop(1.0, 3.0)
        ],
        [
            new DashStop(8.0, 3.0),
            new DashStop(1.0, 3.0),
            new DashStop(1.0, 3.0)
        ],
        [
            new DashStop(1.0, 1.0),
        ],
        [
            new DashStop(3.0, 1.0)
        ],
        [
            new DashStop(3.0, 1.0),
            new DashStop(1.0, 1.0)
        ],
        [
            new DashStop(3.0, 1.0),
            new DashStop(1.0, 1.0),
            new DashStop(1.0, 1.0)
        ],
    ];
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IDashStopCollectionProvider provider;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal LineFormatDataDashType? DashType
    {
        get => provider.DashType;
        private set => provider.DashType = value;
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal IList<DashStop> Items
    {
        get
        {
            // C# tests the default arm last, and a declaration pattern never matches null, so a
            // null DashType falls to default. Custom is listed before the general pattern, so it
            // never indexes the preset table.
            switch (DashType)
            {
                default:
                    return Empty<DashStop>.Array;
                case LineFormatDataDashType.Custom:
                    {
                        IList<DashStop> result = CachingHelper.GetData(provider);
                        return result ?? Empty<DashStop>.Array;
                    }
                case LineFormatDataDashType index:
                    return presetDashes[(int)index];
            }
        }
    }
    private void SetData<TValue>(Action<ValueTypeCollection<DashStop>, TValue> action, TValue value)
    {
        // When changing any collection item, ensure that collection type is set to 'Custom'.
        var dashType = DashType;
        if (dashType is not LineFormatDataDashType.Custom)
            DashType = LineFormatDataDashType.Custom;
        // When custom collection data isn't created, ensure that it's initialized to approximate expected preset collection.
        if (dashType is LineFormatDataDashType index && index is not LineFormatDataDashType.Custom)
            CachingHelper.SetData(provider, new ValueTypeCollection<DashStop>(presetDashes[(int)index]));
        // Set data through provider.
        provider.SetData(action, value);
    }
    #endregion
    #region Functions
    public void Insert(int index, DashStop dashStop)
    {
        SetData(static (c, t) => c.Insert(t.Item1, t.Item2), Tuple.Create(index, dashStop));
    }
    public void RemoveAt(int index)
    {
        // The bound is checked against the current Items before SetData runs, because SetData
        // switches the type even if the edit later fails. Insert does no check of its own here.
        if (index < 0 || index >= Count)
            throw new ArgumentOutOfRangeException(nameof(index), Messages.ArgumentOutOfRange(0, Count));
        SetData(static (c, i) => c.RemoveAt(i), index);
    }
    /// <summary>
    /// Clear still passes through SetData, so it leaves the type Custom with an empty list rather
    /// than resetting it to null.
    /// </summary>
    public void Clear() => SetData<object>(static (c, o) => c.Clear(), null);
    #endregion
    #region IEnumerable
    public IEnumerator<DashStop> GetEnumerator() => Items.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    #endregion
}
