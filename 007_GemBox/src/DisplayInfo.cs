/*
 * A System.Text.Json data object mapping a display name and a hidden flag to the keys displayName
 * and isHidden.
 */
using System.Buffers;
using System.ComponentModel;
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

internal sealed class DisplayInfo
{
	/// <summary>
	/// JsonPropertyName fixes the key, so renaming the property leaves the JSON unchanged.
	/// </summary>
	[JsonPropertyName("displayName")]
	public string DisplayName { get; set; }

	/// <summary>
	/// A missing isHidden key leaves the default false when deserializing.
	/// </summary>
	[JsonPropertyName("isHidden")]
	public bool IsHidden { get; set; }
}
