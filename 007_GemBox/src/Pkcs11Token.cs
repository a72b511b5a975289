/*
 * Represents one PKCS#11 token in a slot and reaches it through a single read-only session that is
 * opened lazily and tied to the thread that created the token. Private keys, public keys and X.509
 * certificates are found through the same attribute search and cached as read-only arrays.
 * GetTokenObjects merges them into one observable list of contexts. Login2 and Logout change the
 * PIN and call ResetObjects, which drops only the private key cache and prunes empty contexts, so
 * login-dependent keys are searched again. Close disposes the session and makes later session use
 * throw.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;

internal sealed class Pkcs11Token
{
	internal Pkcs11Token(Pkcs11Slot slot, ITokenInfo tokenInfo)
	{
		this.slot = slot;
		this.tokenInfo = tokenInfo;

		// Thread affinity is fixed here; GetSession throws when called from any other thread.
		this.currentThread = Thread.CurrentThread;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Thread currentThread;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ISession session;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool disposed;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ReadOnlyCollection<HsmSigner> privateKeys;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ReadOnlyCollection<SignatureVerifier3> publicKeys;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ReadOnlyCollection<Pkcs11CertificateObject> certificates;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private TokenObjectCollection tokenObjects;

	private readonly Pkcs11Slot slot;
	private string userPin;
	private readonly ITokenInfo tokenInfo;

	/// <summary>
	/// Gets the slot associated with the token.
	/// </summary>
	public Pkcs11Slot GetSlot() => this.slot;

	internal string GetPin() => this.userPin;

	private void SetPin(string value) => this.userPin = value;

	internal ITokenInfo GetTokenInfo() => this.tokenInfo;

	/// <summary>
	/// The clone shares slot and token info and copies the PIN, but has no session or caches and is
	/// bound to the thread that calls this method.
	/// </summary>
	internal Pkcs11Token CloneWithPin()
	{
		var clone = new Pkcs11Token(this.GetSlot(), this.GetTokenInfo());
		clone.SetPin(this.GetPin());
		return clone;
	}

	public string GetLabel() => this.GetTokenInfo().Label;
	public string GetSerialNumber() => this.GetTokenInfo().SerialNumber;

	/// <summary>
	/// Every token operation passes through here, so the disposed and thread checks guard all of
	/// them; the session opens on first use and is reused until Close.
	/// </summary>
	internal ISession GetSession()
	{
		if (this.disposed) throw new ObjectDisposedException(this.ToString());
		if (Thread.CurrentThread != this.currentThread)
			throw new InvalidOperationException(string.Format(StringPool.GetString(-1530268480), this));
		if (this.session == null)
			this.session = this.GetSlot().GetInteropSlot().OpenSession(SessionType.ReadOnly);

		// Throws if the slot returned no session.
		return this.session ?? throw new InvalidOperationException(string.Format(StringPool.GetString(-1530268280), this));
	}

	/// <summary>
	/// Searches objects stored on the token with the private key class; the result stays cached
	/// until ResetObjects clears it after a login or logout.
	/// </summary>
	public IList<HsmSigner> GetPrivateKeys()
	{
		if (this.privateKeys == null)
		{
			var handles = this.GetObjectHandles(
				new KeyValuePair<CKA, object>(CKA.CKA_CLASS, CKO.CKO_PRIVATE_KEY),
				new KeyValuePair<CKA, object>(CKA.CKA_TOKEN, true));
			var keys = new HsmSigner[handles.Count];
			for (int i = 0; i < keys.Length; i++)
				keys[i] = new HsmSigner(handles[i], this);
			this.privateKeys = Array.AsReadOnly(keys);
		}
		return this.privateKeys;
	}

	/// <summary>
	/// Gets a list of public keys available for cryptographic operations.
	/// </summary>
	/// <returns>
	/// A list of public keys available for cryptographic operations.
	/// </returns>
	public IList<SignatureVerifier3> GetPublicKeys()
	{
		// Unlike private keys, this cache is never cleared once filled.
		if (this.publicKeys == null)
		{
			var handles = this.GetObjectHandles(
				new KeyValuePair<CKA, object>(CKA.CKA_CLASS, CKO.CKO_PUBLIC_KEY),
				new KeyValuePair<CKA, object>(CKA.CKA_TOKEN, true));
			var keys = new SignatureVerifier3[handles.Count];
			for (int i = 0; i < keys.Length; i++)
				keys[i] = new SignatureVerifier3(handles[i], this);
			this.publicKeys = Array.AsReadOnly(keys);
		}
		return this.publicKeys;
	}

	public IList<Pkcs11CertificateObject> GetCertificates()
	{
		if (this.certificates == null)
		{
			var handles = this.GetObjectHandles(
				new KeyValuePair<CKA, object>(CKA.CKA_CLASS, CKO.CKO_CERTIFICATE),
				new KeyValuePair<CKA, object>(CKA.CKA_TOKEN, true),
				new KeyValuePair<CKA, object>(CKA.CKA_CERTIFICATE_TYPE, CKC.CKC_X_509));
			var items = new Pkcs11CertificateObject[handles.Count];
			for (int i = 0; i < items.Length; i++)
				items[i] = new Pkcs11CertificateObject(handles[i], this);
			this.certificates = Array.AsReadOnly(items);
		}
		return this.certificates;
	}

	/// <summary>
	/// Private keys come first; a public key or certificate becomes its own context only if no
	/// existing context already returns it. The collection is built once and then updated in place
	/// by Login2 and ResetObjects.
	/// </summary>
	public ReadOnlyObservableCollection<CryptoContext> GetTokenObjects()
	{
		if (this.tokenObjects == null)
		{
			var result = new List<CryptoContext>();

			foreach (var it in this.GetPrivateKeys())
				result.Add(new CryptoContext(it));

			foreach (var it in this.GetPublicKeys())
			{
				if (result.Find(context => context.GetPublicKey() == it) == null)
					result.Add(new CryptoContext(it));
			}

			foreach (var it in this.GetCertificates())
			{
				if (result.Find(context => context.GetCertificate() == it) == null)
					result.Add(new CryptoContext(it));
			}
			this.tokenObjects = new TokenObjectCollection(result);
		}
		return this.tokenObjects;
	}

	/// <summary>
	/// Empty input is rejected with ArgumentNullException as well as null. Any earlier login is
	/// ended before logging in again.
	/// </summary>
	public void Login2(string userPin)
	{
		if (string.IsNullOrEmpty(userPin))
			throw new ArgumentNullException(nameof(userPin));

		this.Logout();

		var session = this.GetSession();
		// With a protected authentication path the PIN is entered on the device itself, so null
		// goes to Login, though the given PIN is still stored.
		var useCommandLineUserPin = this.GetTokenInfo().TokenFlags.ProtectedAuthenticationPath;
		session.Login(CKU.CKU_USER, useCommandLineUserPin ? null : userPin);
		this.SetPin(userPin);

		// After the private key cache is dropped, keys not yet wrapped by any context are
		// appended, so an existing collection grows without being rebuilt.
		this.ResetObjects();
		if (this.tokenObjects != null)
		{
			foreach (var privateKey in this.GetPrivateKeys())
			{
				if (!this.tokenObjects.Any(it => it.GetPrivateKey() == privateKey))
					this.tokenObjects.GetItemsList().Add(new CryptoContext(privateKey));
			}
		}
	}

	/// <summary>
	/// Does nothing unless a PIN is stored.
	/// </summary>
	public void Logout()
	{
		if (this.GetPin() != null)
		{
			// The PIN is cleared before GetSession, so it stays cleared even if the session call
			// throws.
			this.SetPin(null);
			var session = this.GetSession();
			if (Pkcs11Extensions.IsLoggedIn(session))
			{
				session.Logout();
			}

			this.ResetObjects();
		}
	}

	private void ResetObjects()
	{
		this.privateKeys = null;
		if (this.tokenObjects != null)
		{
			// Walks backwards so RemoveAt does not shift the indices still to be visited.
			for (int i = this.tokenObjects.Count - 1; i >= 0; i--)
			{
				if (this.tokenObjects[i].IsEmpty())
				{
					this.tokenObjects.GetItemsList().RemoveAt(i);
				}
			}
		}
	}

	/// <summary>
	/// Safe to call more than once; disposed is set first, so later GetSession calls throw
	/// ObjectDisposedException.
	/// </summary>
	internal void Close()
	{
		if (this.disposed)
			return;
		this.disposed = true;

		if (this.tokenObjects != null)
			foreach (var it in this.tokenObjects)
				it.Validate();

		if (this.session != null)
		{
			this.session.Dispose();
			this.session = null;
		}
	}

	/// <summary>
	/// Falls back from label to serial number to the type name; exception messages in GetSession
	/// use this text.
	/// </summary>
	public override string ToString() => this.GetLabel() ?? this.GetSerialNumber() ?? base.ToString();

	/// <summary>
	/// Each key and value pair becomes one search attribute; the attributes are disposed after
	/// FindAllObjects, since only the returned handles are needed.
	/// </summary>
	private List<IObjectHandle> GetObjectHandles(params KeyValuePair<CKA, object>[] searchTemplate)
	{
		var session = this.GetSession();
		var conv = session.Factories.ObjectAttributeFactory;
		var attrs = new List<IObjectAttribute>();
		foreach (var it in searchTemplate)
			attrs.Add(Pkcs11Extensions.CreateAttribute(conv, it.Key, it.Value));
		var list = session.FindAllObjects(attrs);
		attrs.ForEach(it => it.Dispose());

		return list;
	}

	private sealed class TokenObjectCollection : ReadOnlyObservableCollection<CryptoContext>
	{
		/// <summary>
		/// The base wraps a new ObservableCollection built from the list, and GetItemsList hands
		/// out that inner collection, so edits through it raise change notifications to observers
		/// of this read-only view.
		/// </summary>
		internal TokenObjectCollection(List<CryptoContext> list) : base(new ObservableCollection<CryptoContext>(list)) => this.list = list;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly List<CryptoContext> list;

		internal List<CryptoContext> GetSourceList() => this.list;

		internal IList<CryptoContext> GetItemsList() => this.Items;
	}
}
