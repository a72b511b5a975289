/*
 * Carries the state of one load request: a list of certificate references, four status flags, a
 * last-used time, a SignatureLevel value, and a set of certificates already seen. It only stores
 * and returns these values; deciding when to set them is left to its callers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class LoadRequest {
    private readonly IList<CertificateRef> items;
    private bool ready;
    private bool loaded;
    private bool dirty;
    private bool cached;
    private DateTime lastUsed;
    private SignatureLevel loader;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly HashSet<CertificateRef> seen = new HashSet<CertificateRef>();

    public LoadRequest() {
    }

    internal IList<CertificateRef> GetItems() {
        return this.items;
    }

    internal bool IsReady() {
        return this.ready;
    }

    internal void SetReady(bool value) {
        this.ready = value;
    }

    internal bool IsLoaded() {
        return this.loaded;
    }

    internal void SetLoaded(bool value) {
        this.loaded = value;
    }

    internal bool IsDirty() {
        return this.dirty;
    }

    internal void SetDirty(bool value) {
        this.dirty = value;
    }

    internal bool IsCached() {
        return this.cached;
    }

    internal void SetCached(bool value) {
        this.cached = value;
    }

    internal DateTime GetLastUsed() {
        return this.lastUsed;
    }

    internal void SetLastUsed(DateTime value) {
        this.lastUsed = value;
    }

    internal SignatureLevel GetLoader() {
        return this.loader;
    }

    internal void SetLoader(SignatureLevel value) {
        this.loader = value;
    }

    /// <summary>
    /// HashSet ignores an element that is already present, so marking one reference twice leaves
    /// the set unchanged. Duplicates are judged by CertificateRef's own equality and hash.
    /// </summary>
    internal void MarkSeen(CertificateRef certificate) {
        this.seen.Add(certificate);
    }
}
