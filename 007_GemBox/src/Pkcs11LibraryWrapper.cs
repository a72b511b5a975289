/*
 * Loads a PKCS#11 library through Pkcs11Interop and reads its library info once at construction.
 * It builds a read-only list of slot wrappers on first request, and each wrapper is given this
 * wrapper. ReleaseResources closes every cached slot before disposing the library and clearing the
 * field. After that, GetLibrary throws ObjectDisposedException, while the path and the cached
 * library info stay readable.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;

internal sealed class Pkcs11LibraryWrapper : IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IPkcs11Library? _library;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ReadOnlyCollection<Pkcs11Slot>? _slots;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string _name;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ILibraryInfo? _libraryInfo;

    public Pkcs11LibraryWrapper(string name, bool app)
    {
        // An empty name is rejected as well, also with an ArgumentNullException.
        if (string.IsNullOrEmpty(name))
            throw new ArgumentNullException(StringPool.GetString(-1530268617));

        _name = name;
        _library = LoadLibrary(name, app);
        _libraryInfo = _library.GetInfo();
    }

    public string GetLibraryPath() => _name;

    internal ILibraryInfo GetLibraryInfo() => _libraryInfo!;

    internal IPkcs11Library GetLibrary() => _library ?? throw new ObjectDisposedException(GetLibraryPath());

    public IList<Pkcs11Slot> GetSlots()
    {
        // The slot list is built once and includes slots with or without a token present. Later
        // calls return the same collection.
        if (_slots is null)
        {
            var slotList = GetLibrary().GetSlotList(SlotsType.WithOrWithoutTokenPresent);
            var slots = new Pkcs11Slot[slotList.Count];

            for (int i = 0; i < slots.Length; i++)
                slots[i] = new Pkcs11Slot(this, slotList[i]);

            _slots = Array.AsReadOnly(slots);
        }

        return _slots;
    }

    private static IPkcs11Library LoadLibrary(string name, bool app)
    {
        var factories = new Pkcs11InteropFactories();
        IPkcs11Library? library = null;

        try
        {
            // app set to true loads the library as MultiThreaded; false loads it as
            // SingleThreaded.
            library = factories.Pkcs11LibraryFactory.LoadPkcs11Library(factories, name, app ? AppType.MultiThreaded : AppType.SingleThreaded);
        }
        catch
        {
            library?.Dispose();
            throw;
        }

        return library;
    }

    public void ReleaseResources()
    {
        // The null check makes repeated calls, including through Dispose, do nothing after the
        // first release.
        if (_library is not null)
        {
            if (_slots is not null)
            {
                foreach (var slot in _slots)
                    slot.Close();
            }

            // Slots are closed first, before the library they were created from is disposed.
            _library.Dispose();
            _library = null;
        }
    }

    public override string ToString() => GetLibraryPath();

    void IDisposable.Dispose() => ReleaseResources();
}
