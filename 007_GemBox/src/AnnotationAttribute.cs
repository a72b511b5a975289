/*
 * A metadata attribute that may be placed several times on assemblies, modules, types and members;
 * it hands its name to TagAttributeBase and keeps an optional category and a settable Note.
 */
using System;
using System.Buffers;
using System.Data.Common;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Mail;
using System.Net.Sockets;
using System.Reflection;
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

/// <summary>
/// Inherited = false keeps a derived class from picking up its base's tags, and AllowMultiple lets
/// several tags with different names sit on one target.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface, AllowMultiple = true, Inherited = false)]
[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal sealed class AnnotationAttribute : TagAttributeBase
{
	public AnnotationAttribute(string localizedName) : base(localizedName)
	{
	}

	public AnnotationAttribute(string localizedName, string category) : base(localizedName)
	{
		this.category = category;
	}

	/// <summary>
	/// Returns null when the one-argument constructor was used, because only the two-argument
	/// constructor assigns category.
	/// </summary>
	public string GetCategory()
	{
		return this.category;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public string Note { get; set; }

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string category;
}
