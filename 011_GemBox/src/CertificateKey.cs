/*
 * Wraps a key source with an optional password and storage flags, and exposes them through
 * explicit Certificate members. The source is an X509Certificate2 or CspParameters object, a key
 * container name, or a key blob. The public constructors lead to one private constructor, which
 * hands the instance to CmsEngine.boba and stores the successful result as a CertificateWrapper
 * handle. The protected constructor and SetHandle instead adopt an existing wrapper and take the
 * key object from it. Capability members are virtual, and TransformData must be overridden because
 * the base version throws.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;

internal partial class CertificateKey : Certificate
{
	/// <summary>
	/// Not readonly because SetHandle replaces it with the wrapper's target.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private object keyObject;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly object keyPassword;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly X509KeyStorageFlags keyStorageFlags;

	/// <summary>
	/// Set only by the private constructor. The explicit member below returns its negation, so
	/// instances built from a wrapper report true.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool isInitialized;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CertificateWrapper handle;

	public CertificateWrapper Handle
	{
		get
		{
			return handle;
		}
		[param: DisallowNull]
		set
		{
			// The handle can be assigned only while it is null, which is only the case after the
			// protected constructor received no wrapper.
			if (handle != null)
			{
				throw new InvalidOperationException("This operation is not supported for a constructed instance.");
			}
			SetHandle(value);
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal virtual string KeyName => handle?.GetHandle().kiz().Value;

	protected CertificateKey(CertificateWrapper wrapper = null)
	{
		if (wrapper != null)
		{
			handle = wrapper;
			keyObject = wrapper.GetTarget();
		}
	}

	public CertificateKey(string keyContainerName, string password)
		: this(keyContainerName, password, "keyContainerName")
	{
	}

	internal CertificateKey(byte[] keyBlob, string password)
		: this(keyBlob, password, "keyBlob")
	{
	}

	public CertificateKey(object key)
		: this(ValidateKey(key), null, "key", X509KeyStorageFlags.DefaultKeySet)
	{
	}

	private CertificateKey(object key, object password, string paramName, X509KeyStorageFlags storageFlags = X509KeyStorageFlags.DefaultKeySet)
	{
		// Each public constructor passes its own parameter name, so a null argument is reported
		// under that name.
		keyObject = key ?? throw new ArgumentNullException(paramName);
		keyPassword = password;
		keyStorageFlags = storageFlags;
		// The engine receives this partly built instance; a handle is created only when the result
		// reports success.
		axv result = CmsEngine.boba.__nfe7a43d25282cd1fc1d57104(this);
		if (!result.wab())
		{
			throw new InvalidOperationException("An unexpected error occurred while initializing the key.");
		}
		isInitialized = true;
		handle = new CertificateWrapper(result.wac());
	}

	protected void SetHandle(CertificateWrapper wrapper)
	{
		Guard2.NotNull(wrapper, "value");
		handle = wrapper;
		keyObject = wrapper.GetTarget();
	}

	private static object ValidateKey(object key)
	{
		// Runs before the chained constructor, so an unsupported type fails before the engine is
		// called.
		if (!(key is X509Certificate2) && !(key is System.Security.Cryptography.CspParameters))
		{
			throw new ArgumentException("Specified key is not supported.", "key");
		}
		return key;
	}

	[SpecialName]
	private protected virtual bool IsUserBound()
	{
		return false;
	}

	internal virtual bool IsMachineBound()
	{
		return false;
	}

	[SpecialName]
	internal virtual bool IsExportable()
	{
		return true;
	}

	protected virtual byte[] TransformData(byte[] data, DigestAlgorithm algorithm, CryptoContext context)
	{
		throw new NotImplementedException(RangeFormatter.bqlj(typeof(CertificateKey), "An attempt to invoke a method on an abstract type."));
	}

	private CryptoContext GetCryptoContext(object value)
	{
		if (value is CryptoContext result)
		{
			return result;
		}
		// A null value, or one whose ToString returns null, falls back on KeyName. Only the name
		// "sha384" selects a context; any other name gives null.
		switch (value?.ToString())
		{
		case "2.16.840.1.101.3.4.2.3":
			return CryptoContext.azku();
		case "2.16.840.1.101.3.4.2.2":
			return CryptoContext.azkv();
		case null:
			if (!(KeyName == "sha384"))
			{
				return null;
			}
			return CryptoContext.azku();
		default:
			throw new NotSupportedException(string.Format(null, "'{0}' is not a recognized OID.", value));
		}
	}

	public override string ToString()
	{
		return handle?.GetSubject() ?? base.ToString();
	}

	object Certificate.__n0d8e5e3c3b12b1168780a410()
	{
		return keyObject;
	}

	object Certificate.__n40f1e09b8f802a1162b01ef4()
	{
		return keyPassword;
	}

	X509KeyStorageFlags Certificate.__nae51696d3b47254dfb81ba47()
	{
		return keyStorageFlags;
	}

	bool Certificate.__n6c0591eb8cae32349d3e03a9()
	{
		return !isInitialized;
	}

	bool Certificate.__n617b46c914b1efa97ba2415a()
	{
		return false;
	}

	bool Certificate.__nd319a52e7b3d45e6b31d954b()
	{
		return IsUserBound();
	}

	bool Certificate.__n4965209a0a12341a629d42f3()
	{
		return IsMachineBound();
	}

	bool Certificate.__n526375299a5be58a965e28ae()
	{
		return IsExportable();
	}

	byte[] Certificate.__neefcce62f8a59543d607b55e(byte[] data, string algorithm, object context)
	{
		return TransformData(data, (DigestAlgorithm)algorithm, (CryptoContext)context);
	}
}
