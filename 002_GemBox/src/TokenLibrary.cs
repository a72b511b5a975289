/*
 * Loads a PKCS#11 library from a path through Pkcs11Interop and reads its info at once. It lists
 * every slot lazily, wrapping each in a Slot that refers back here, and caches the list. Close
 * calls sza on each cached slot, then disposes the library, after which Library throws
 * ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;

internal sealed class TokenLibrary : IDisposable
{
    private readonly string path;
    private readonly ILibraryInfo? info;
    private IPkcs11Library? library;
    private ReadOnlyCollection<Slot>? slots;

    /// <summary>
    /// An empty or null path throws. If os is true, the library loads as single-threaded, otherwise
    /// as multi-threaded. A load or GetInfo failure surfaces from this constructor.
    /// </summary>
    public TokenLibrary(string path, bool os)
    {
        if (string.IsNullOrEmpty(path))
            throw new ArgumentNullException(nameof(path));

        this.path = path;
        this.library = Create(path, os);
        this.info = this.library.GetInfo();
    }

    public string LibraryPath() => this.path;

    internal ILibraryInfo LibraryInfo() => this.info!;

    internal IPkcs11Library Library() => this.library ?? throw new ObjectDisposedException(this.LibraryPath());

    public IList<Slot> Slots() =>
        this.slots ??= this.CreateSlots();

    private ReadOnlyCollection<Slot> CreateSlots()
    {
        // Slots without a token present are included too.
        var slots = this.Library().GetSlotList(SlotsType.WithOrWithoutTokenPresent);
        var slotsAfter = new Slot[slots.Count];

        for (int i = 0; i < slotsAfter.Length; ++i)
            slotsAfter[i] = new Slot(this, slots[i]);

        return Array.AsReadOnly(slotsAfter);
    }

    private static IPkcs11Library Create(string path, bool os)
    {
        var factories = new Pkcs11InteropFactories();
        IPkcs11Library? library = null;

        try
        {
            library = factories.Pkcs11LibraryFactory.LoadPkcs11Library(factories, path, os ? AppType.SingleThreaded : AppType.MultiThreaded);
        }
        catch
        {
            library?.Dispose();
            throw;
        }

        return library;
    }

    /// <summary>
    /// A second call returns at once because library is already null. Only slots that were listed
    /// before get sza.
    /// </summary>
    public void Close()
    {
        if (this.library is null)
            return;

        if (this.slots is not null)
        {
            foreach (var slot in this.slots)
                slot.sza();
        }

        this.library.Dispose();
        this.library = null;
    }

    public override string ToString() => this.LibraryPath();

    void IDisposable.Dispose() => this.Close();
}
