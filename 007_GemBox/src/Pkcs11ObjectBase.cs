/*
 * Base for objects on a PKCS#11 token reached through Pkcs11Interop; it holds the object handle
 * and its Pkcs11Token and reads the label once at construction. ReadAttributes asks the token's
 * session for chosen attributes and wraps them in ObjectAttributeCollection, whose Dispose
 * disposes each attribute, so values are read inside a using block. A CryptoContext can be
 * attached later through SetInfo and is null until then.
 */
using System;
using System.Buffers;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Mail;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Xml.Schema;
using GemBox.Email;
using GemBox.Email.Mime;
using GemBox.Email.Security;
using GemBox.Email.Smtp;
using Microsoft.Win32;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;
using Net.Pkcs11Interop.HighLevelAPI.MechanismParams;
using Net.Pkcs11Interop.LowLevelAPI41;

internal abstract class Pkcs11ObjectBase
{
	private protected Pkcs11ObjectBase(IObjectHandle handle, Pkcs11Token pkcs11Interface)
	{
		// Both fields must be set before ReadAttributes runs, since it reads them to reach the
		// session and the handle.
		this.handle = handle;
		this.token = pkcs11Interface;
		using (Pkcs11ObjectBase.ObjectAttributeCollection iObjectAttributes = this.ReadAttributes(new CKA[]
		{
			CKA.CKA_LABEL
		}))
		{
			// Only CKA_LABEL was requested, so index 0 is the label; the string is taken out
			// before the attributes are disposed.
			this.label = iObjectAttributes[0].GetValueAsString();
		}
	}

	private protected IObjectHandle GetObjectHandle()
	{
		return this.handle;
	}

	protected internal Pkcs11Token GetSession()
	{
		return this.token;
	}

	public string GetLabel()
	{
		return this.label;
	}

	internal CryptoContext GetInfo()
	{
		return this.info;
	}

	internal void SetInfo(CryptoContext value)
	{
		this.info = value;
	}

	public override string ToString()
	{
		// Falls back to the default type name when the label is null.
		return this.GetLabel() ?? base.ToString();
	}

	private protected Pkcs11ObjectBase.ObjectAttributeCollection ReadAttributes(CKA[] attributeTypes)
	{
		return new Pkcs11ObjectBase.ObjectAttributeCollection(this.GetSession().GetSession().GetAttributeValue(this.GetObjectHandle(), new List<CKA>(attributeTypes)));
	}

	private readonly IObjectHandle handle;

	private readonly Pkcs11Token token;

	private readonly string label;

	private CryptoContext info;

	private protected sealed class ObjectAttributeCollection : ReadOnlyCollection<IObjectAttribute>, IDisposable
	{
		internal ObjectAttributeCollection(IList<IObjectAttribute> attributes) : base(attributes)
		{
		}

		public void Dispose()
		{
			foreach (IObjectAttribute iObjectAttribute in this)
			{
				iObjectAttribute.Dispose();
			}
		}
	}
}
