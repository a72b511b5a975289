/*
 * Represents one token in a slot through a Pkcs11Interop session that is bound to the thread that
 * created the Token. The read-only session opens lazily in Session, and every lookup goes through
 * it. Private keys, public keys and X.509 certificates stored on the token are searched once and
 * cached. Objects merges them into one observable collection of EncryptionContext entries. Login2
 * and Logout drop the private-key cache and adjust that collection in place, and DisposeSession
 * ends the token's use.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;

internal sealed class Token
{
    /// <summary>
    /// Captured in the constructor; Session throws on any other thread.
    /// </summary>
    private readonly Thread thread;
    private readonly Slot slot;
    private readonly ITokenInfo info;
    /// <summary>
    /// Opened on the first Session call and released by DisposeSession.
    /// </summary>
    private ISession? session;
    /// <summary>
    /// Set only after a successful Login2; Logout treats a non-null value as the sign of an active
    /// login.
    /// </summary>
    private string? pin;
    private bool disposed;
    /// <summary>
    /// These caches stay null until first requested; privateKeys is cleared again by Login2 and
    /// Logout so the next call searches anew.
    /// </summary>
    private ReadOnlyCollection<Pkcs11SigningKey>? privateKeys;
    private ReadOnlyCollection<SignatureVerifier>? publicKeys;
    private ReadOnlyCollection<CertificateObject>? certificates;
    private ObjectCollection? objects;

    internal Token(Slot slot, ITokenInfo info)
    {
        this.slot = slot;
        this.info = info;
        this.thread = Thread.CurrentThread;
    }

    public Slot Slot() => this.slot;

    internal string? Pin() => this.pin;

    private void SetPin(string? value) => this.pin = value;

    internal ITokenInfo TokenInfo() => this.info;

    /// <summary>
    /// Copies the slot, info and PIN only. The copy binds to the calling thread and starts with no
    /// session and empty caches.
    /// </summary>
    internal Token Clone()
    {
        var result = new Token(this.Slot(), this.TokenInfo());

        result.SetPin(this.Pin());

        return result;
    }

    public string? Label() => this.TokenInfo().Label;

    public string? SerialNumber() => this.TokenInfo().SerialNumber;

    /// <summary>
    /// Disposal and thread are checked before anything opens, so the session is created and used
    /// only on the constructing thread. The last check throws if OpenSession yields null.
    /// </summary>
    internal ISession Session()
    {
        if (this.disposed)
            throw new ObjectDisposedException(this.ToString());

        if (Thread.CurrentThread != this.thread)
            throw new InvalidOperationException($"The token '{this}' is inaccessible on the current thread.");

        this.session ??= this.Slot().syx().OpenSession(SessionType.ReadOnly);

        return this.session ?? throw new InvalidOperationException($"The token '{this}' is inaccessible.");
    }

    public IList<Pkcs11SigningKey> PrivateKeys()
    {
        if (this.privateKeys is null)
        {
            // Matches only private-key objects stored on the token itself (CKA_TOKEN true).
            var handles = this.FindObjects(new[]
            {
                new KeyValuePair<CKA, object>(CKA.CKA_CLASS, CKO.CKO_PRIVATE_KEY),
                new KeyValuePair<CKA, object>(CKA.CKA_TOKEN, true),
            });

            var result = new Pkcs11SigningKey[handles.Count];

            for (int i = 0; i < result.Length; i++)
                result[i] = new Pkcs11SigningKey(handles[i], this);

            this.privateKeys = Array.AsReadOnly(result);
        }

        return this.privateKeys;
    }

    public IList<SignatureVerifier> PublicKeys()
    {
        if (this.publicKeys is null)
        {
            var handles = this.FindObjects(new[]
            {
                new KeyValuePair<CKA, object>(CKA.CKA_CLASS, CKO.CKO_PUBLIC_KEY),
                new KeyValuePair<CKA, object>(CKA.CKA_TOKEN, true),
            });

            var result = new SignatureVerifier[handles.Count];

            for (int i = 0; i < result.Length; i++)
                result[i] = new SignatureVerifier(handles[i], this);

            this.publicKeys = Array.AsReadOnly(result);
        }

        return this.publicKeys;
    }

    public IList<CertificateObject> Certificates()
    {
        if (this.certificates is null)
        {
            // Certificates are also restricted to the X.509 type.
            var handles = this.FindObjects(new[]
            {
                new KeyValuePair<CKA, object>(CKA.CKA_CLASS, CKO.CKO_CERTIFICATE),
                new KeyValuePair<CKA, object>(CKA.CKA_TOKEN, true),
                new KeyValuePair<CKA, object>(CKA.CKA_CERTIFICATE_TYPE, CKC.CKC_X_509),
            });

            var result = new CertificateObject[handles.Count];

            for (int i = 0; i < result.Length; i++)
                result[i] = new CertificateObject(handles[i], this);

            this.certificates = Array.AsReadOnly(result);
        }

        return this.certificates;
    }

    /// <summary>
    /// Adds one entry per private key first. A public key or certificate gets its own entry only
    /// when no existing entry returns it from acrj or acrk. The collection is cached, and later
    /// logins change it in place.
    /// </summary>
    public ReadOnlyObservableCollection<EncryptionContext> Objects()
    {
        if (this.objects is null)
        {
            var pairInfos = new List<EncryptionContext>();

            foreach (var privInfo in this.PrivateKeys())
                pairInfos.Add(new EncryptionContext(privInfo));

            foreach (var pubInfo in this.PublicKeys())
            {
                // The object cast makes this a reference comparison, so a match needs the very
                // instance held in the cached list.
                if (pairInfos.Find(pairInfo => (object)pairInfo.acrj() == pubInfo) is null)
                    pairInfos.Add(new EncryptionContext(pubInfo));
            }

            foreach (var certInfo in this.Certificates())
            {
                if (pairInfos.Find(pairInfo => (object)pairInfo.acrk() == certInfo) is null)
                    pairInfos.Add(new EncryptionContext(certInfo));
            }

            this.objects = new ObjectCollection(pairInfos);
        }

        return this.objects;
    }

    /// <summary>
    /// A null or empty PIN throws. Any earlier login ends first. On a protected authentication
    /// path, null goes to Login instead of the PIN, and the PIN is stored only after Login returns.
    /// </summary>
    public void Login2(string pin)
    {
        if (string.IsNullOrEmpty(pin))
            throw new ArgumentNullException(nameof(pin));

        this.Logout();
        this.Session().Login(CKU.CKU_USER, this.TokenInfo().TokenFlags.ProtectedAuthenticationPath ? null : pin);
        this.SetPin(pin);

        this.ResetPrivateKeys();

        // If the merged collection already exists, each private key that no entry returns from
        // acri is appended through Items, which raises change notifications on it.
        if (this.objects is { } objects)
        {
            foreach (var privInfo in this.PrivateKeys())
            {
                if (!objects.Any(pairInfo => (object)pairInfo.acri() == privInfo))
                    objects.Items().Add(new EncryptionContext(privInfo));
            }
        }
    }

    public void Logout()
    {
        // Clearing the PIN first makes a repeated call do nothing.
        if (this.Pin() is not null)
        {
            this.SetPin(null);

            var session = this.Session();

            if (PkcsExtensions.IsUserLoggedIn(session))
                session.Logout();

            this.ResetPrivateKeys();
        }
    }

    private void ResetPrivateKeys()
    {
        this.privateKeys = null;

        if (this.objects is not null)
        {
            // Walks backwards so RemoveAt does not shift entries still to be checked; entries
            // whose IsEmpty is true are dropped.
            for (int i = this.objects.Count - 1; i >= 0; --i)
            {
                if (this.objects[i].IsEmpty())
                    this.objects.Items().RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// The disposed flag makes later calls return at once and makes Session throw
    /// ObjectDisposedException. Each entry is initialized before the session is disposed.
    /// </summary>
    internal void DisposeSession()
    {
        if (this.disposed)
            return;

        this.disposed = true;

        if (this.objects is not null)
        {
            foreach (var pairInfo in this.objects)
                pairInfo.Initialize();
        }

        if (this.session is not null)
        {
            this.session.Dispose();
            this.session = null;
        }
    }

    /// <summary>
    /// Prefers the label, then the serial number, then the default type name.
    /// </summary>
    public override string ToString() => this.TokenInfo().Label ?? this.TokenInfo().SerialNumber ?? base.ToString()!;

    /// <summary>
    /// Builds one session attribute per template pair, runs a single search and disposes the
    /// attributes afterwards.
    /// </summary>
    private List<IObjectHandle> FindObjects(KeyValuePair<CKA, object>[] templateAttributes)
    {
        var session = this.Session();
        var attributeFactory = session.Factories.ObjectAttributeFactory;

        var attributes = new List<IObjectAttribute>();

        foreach (var o in templateAttributes)
            attributes.Add(PkcsExtensions.CreateObjectAttribute(attributeFactory, o.Key, o.Value));

        var result = session.FindAllObjects(attributes);

        attributes.ForEach(o =>
        {
            o.Dispose();
            return;
        });

        return result;
    }

    /// <summary>
    /// Items exposes the wrapped ObservableCollection so Token can change it while callers see a
    /// read-only view. The observable copy is built from source, so later Items changes do not show
    /// in source.
    /// </summary>
    private sealed class ObjectCollection : ReadOnlyObservableCollection<EncryptionContext>
    {
        private readonly List<EncryptionContext> source;

        internal ObjectCollection(List<EncryptionContext> source)
            : base(new ObservableCollection<EncryptionContext>(source))
        {
            this.source = source;
        }

        internal List<EncryptionContext> Source() => this.source;

        internal new IList<EncryptionContext> Items() => base.Items;
    }
}
