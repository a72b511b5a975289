using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace GemBox.Drawing.Text.Fonts.IO {
	
	internal readonly struct AssemblyIdentifier : IEquatable<AssemblyIdentifier> {
		
		#region Constants
		
		/// <summary>
		/// The ";component" suffix marks a first path segment as an assembly reference; it is
		/// matched case-insensitively when parsing and appended when formatting.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private const string COMPONENT = ";component";
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private const string VERSION = "v";
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private const char COMPONENT_DELIMITER = ';';
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly char[] COMPONENT_DELIMITERS = new char[] { COMPONENT_DELIMITER };
		
		#endregion
		
		#region Fields
		
		/// <summary>
		/// Version text without its leading "v", or null when the identity names no version;
		/// FromAssembly also stores null for 1.0.0.0.
		/// </summary>
		private readonly string version;
		/// <summary>
		/// Hex text of the token, or null when absent; FromAssembly writes it as lowercase, two
		/// digits per byte.
		/// </summary>
		private readonly string publicKeyToken;
		
		#endregion
		
		#region Static methods
		
		internal static AssemblyIdentifier FromAssembly(Assembly assembly) {
			var assemblyName = new AssemblyName(assembly.FullName);
			var assemblyVersion = assemblyName.Version;
			
			return new AssemblyIdentifier(
				assemblyName.Name,
				assemblyVersion == null || (assemblyVersion.Major == 1 && assemblyVersion.Minor == 0 && assemblyVersion.Build == 0 && assemblyVersion.Revision == 0) ? null : assemblyVersion.ToString(),
				FormatPublicKeyToken(assemblyName.GetPublicKeyToken())
			);
		}
		
		internal static AssemblyIdentifier FromPartComponent(string partComponent, out string name) {
			if(string.IsNullOrEmpty(partComponent)) {
				name = string.Empty;
				return default;
			}
			
			// One leading slash is skipped, so "/x/y" and "x/y" parse the same way.
			int startIndex = (partComponent[0] == '/') ? 1 : 0;
			int delimiterIndex = partComponent.IndexOf('/', startIndex);
			bool containsComponent = false;
			string component = null;
			
			// With no later slash there is no first segment to test, and the whole path is treated
			// as a name.
			if(delimiterIndex > 0) {
				component = partComponent.Substring(startIndex, delimiterIndex - startIndex);
				if(component.EndsWith(COMPONENT, StringComparison.OrdinalIgnoreCase))
					containsComponent = true;
			}
			
			string identityName = null;
			string identityVersion = null;
			string publicKeyToken = null;
			
			if(containsComponent) {
				name = partComponent.Substring(delimiterIndex + 1);
				
				string[] subComponents = component.Split(COMPONENT_DELIMITERS);
				int subComponentCount = subComponents.Length;
				
				// Only the name and the trailing "component" are required; at most two optional
				// parts may sit between them.
				if(subComponentCount < 2 || subComponentCount > 4) {
					throw new UriFormatException($"The required pattern for URI containing \"{COMPONENT}\" is \"AssemblyName;Vxxxx;PublicKey;component\", where Vxxxx is the assembly version and PublicKey is the 16-character string representing the assembly public key token. Vxxxx and PublicKey are optional.");
				}
				
				identityName = Uri.UnescapeDataString(subComponents[0]);
				
				// The loop skips the name and the final "component" part. A part starting with "v"
				// in either case is the version, with that letter removed; any other part is the
				// token. A second part of either kind throws.
				for(int i = 1; i < subComponentCount - 1; i++) {
					
					if(subComponents[i].StartsWith(VERSION, StringComparison.OrdinalIgnoreCase)) {
						if(identityVersion != null)
							throw new UriFormatException($"The required pattern for URI containing \"{COMPONENT}\" is \"AssemblyName;Vxxxx;PublicKey;component\", where Vxxxx is the assembly version and PublicKey is the 16-character string representing the assembly public key token. Vxxxx and PublicKey are optional.");
						identityVersion = subComponents[i].Substring(1);
					}
					else {
						if(publicKeyToken != null)
							throw new UriFormatException($"The required pattern for URI containing \"{COMPONENT}\" is \"AssemblyName;Vxxxx;PublicKey;component\", where Vxxxx is the assembly version and PublicKey is the 16-character string representing the assembly public key token. Vxxxx and PublicKey are optional.");
						publicKeyToken = subComponents[i];
					}
				}
			}
			else {
				// Without a component segment the identifier stays default (IsEmpty), which
				// PackApplicationFontFileContainer maps to the application assembly.
				name = partComponent.Substring(startIndex);
			}
			
			return new AssemblyIdentifier(identityName, identityVersion, publicKeyToken);
		}
		
		#endregion
		
		#region Constructors
		
		private AssemblyIdentifier(string name, string version, string publicKeyToken) {
			this.Name = name;
			this.version = version;
			this.publicKeyToken = publicKeyToken;
		}
		
		#endregion
		
		#region Methods
		
		internal string ToPartComponent(string name) {
			string assemblyIdentifier = string.Empty;
			
			if(!this.IsEmpty) {
				var stringBuilder = new StringBuilder();
				stringBuilder.Append('/').Append(Uri.EscapeDataString(this.Name));
				
				if(this.version != null)
					stringBuilder.Append(COMPONENT_DELIMITER).Append(VERSION).Append(this.version);
				
				if(this.publicKeyToken != null)
					stringBuilder.Append(COMPONENT_DELIMITER).Append(this.publicKeyToken);
				
				stringBuilder.Append(COMPONENT);
				
				assemblyIdentifier = stringBuilder.ToString();
			}
			
			// An empty identifier yields just "/" followed by the name.
			return $"{assemblyIdentifier}/{name}";
		}
		
		#endregion
		
		#region IEquatable implementation
		
		/// <summary>
		/// Every part is compared ignoring case; a null part equals only another null part.
		/// </summary>
		public bool Equals(AssemblyIdentifier other) {
			return string.Equals(Name, other.Name, StringComparison.OrdinalIgnoreCase) && 
				string.Equals(this.version, other.version, StringComparison.OrdinalIgnoreCase) &&
				string.Equals(this.publicKeyToken, other.publicKeyToken, StringComparison.OrdinalIgnoreCase);
		}
		
		#endregion
		
		#region Object methods
		
		public override bool Equals(object obj) {
			return (obj is AssemblyIdentifier assemblyIdentifier) ? Equals(assemblyIdentifier) : false;
		}
		
		/// <summary>
		/// Null parts are skipped rather than hashed, which keeps the hash consistent with Equals
		/// because null only equals null.
		/// </summary>
		public override int GetHashCode() {
			int hashCode = (Name != null) ? StringComparer.OrdinalIgnoreCase.GetHashCode(Name) : 0;
			
			if(this.version != null)
				hashCode = Hash.Multiply(hashCode) + StringComparer.OrdinalIgnoreCase.GetHashCode(this.version);
			
			if(this.publicKeyToken != null)
				hashCode = Hash.Multiply(hashCode) + StringComparer.OrdinalIgnoreCase.GetHashCode(this.publicKeyToken);
			
			return hashCode;
		}
		
		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "Name = '{0}', Version = '{1}', PublicKeyToken = '{2}'", Name, this.version, this.publicKeyToken);
		}
		
		#endregion
		
		#region Properties
		
		/// <summary>
		/// True for default(AssemblyIdentifier), the value FromPartComponent returns for paths
		/// without an assembly segment.
		/// </summary>
		internal bool IsEmpty { get { return this.Name == null; } }
		
		internal string Name { get; }
		
		#endregion
		
		#region Privates/internals

		/// <summary>
		/// Builds an AssemblyName from this identity and returns the first loaded assembly that
		/// matches it. Each test applies only when the identity sets that part, so an identity with
		/// only a name matches any version and token of that name.
		/// </summary>
		internal Assembly GetLoadedAssembly() {
			
			AssemblyName identityAssemblyName = this.ToAssemblyName();
			Version identityVersion = identityAssemblyName.Version;
			CultureInfo identityCulture = identityAssemblyName.CultureInfo;
			byte[] identityPublicKeyToken = identityAssemblyName.GetPublicKeyToken();
			
			var loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();
			// The scan runs from the end of GetAssemblies, so later entries in that array win when
			// several match.
			for(int i = loadedAssemblies.Length - 1; i >= 0; --i) {
				var loadedAssembly = loadedAssemblies[i];
				
				var loadedAssemblyName = new AssemblyName(loadedAssembly.FullName);
				if(string.Compare(loadedAssemblyName.Name, identityAssemblyName.Name, true, CultureInfo.InvariantCulture) == 0) {
					if(identityVersion == null || identityVersion.Equals(loadedAssemblyName.Version)) {
						if(identityCulture == null || identityCulture.Equals(loadedAssemblyName.CultureInfo)) {
							if(identityPublicKeyToken == null || IsEqualPublicKeyToken(identityPublicKeyToken, loadedAssemblyName.GetPublicKeyToken())) {
								return loadedAssembly;
							}
						}
					}
				}
			}
			
			// When nothing loaded matches, Assembly.Load is used; its failures propagate to the
			// caller, which in PackApplicationFontFileContainer turns non-critical ones into a
			// null container.
			return Assembly.Load(identityAssemblyName);
		}
		
		/// <summary>
		/// The culture always comes from CultureInfoProvider, so GetLoadedAssembly compares
		/// cultures whenever that call returns one. A version string that Version cannot parse
		/// throws here.
		/// </summary>
		private AssemblyName ToAssemblyName() {
			
			var assemblyName = new AssemblyName(this.Name) {
				CultureInfo = CultureInfoProvider.GetCultureInfo(string.Empty)
			};
			
			if(!string.IsNullOrEmpty(this.version))
				assemblyName.Version = new Version(this.version);
			
			byte[] publicKeyTokenBytes = ParsePublicKeyToken(this.publicKeyToken);
			if(publicKeyTokenBytes != null)
				assemblyName.SetPublicKeyToken(publicKeyTokenBytes);
			
			return assemblyName;
		}
		
		/// <summary>
		/// Reads two hex digits per byte: "0a1b" becomes the bytes 0x0A and 0x1B. Non-hex
		/// characters make byte.Parse throw, and null or empty text returns null so no token is
		/// set.
		/// </summary>
		private static byte[] ParsePublicKeyToken(string publicKeyToken) {
			
			if(!string.IsNullOrEmpty(publicKeyToken)) {
				int publicKeyTokenBytesLength = (publicKeyToken.Length / 2);
				var publicKeyTokenBytes = new byte[publicKeyTokenBytesLength];
				
				for(int i = 0; i < publicKeyTokenBytesLength; ++i) {
					string hex = publicKeyToken.Substring(i * 2, 2);
					publicKeyTokenBytes[i] = byte.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
				}
				
				return publicKeyTokenBytes;
			}
			
			return null;
		}
		
		/// <summary>
		/// Each byte is written as two lowercase hex digits, the reverse of ParsePublicKeyToken. A
		/// null or empty token gives null, so an unsigned assembly has no token part.
		/// </summary>
		private static string FormatPublicKeyToken(byte[] publicKeyTokenBytes) {
			if(publicKeyTokenBytes == null || publicKeyTokenBytes.Length == 0)
				return null;
			
			int publicKeyTokenBytesLength = publicKeyTokenBytes.Length;
			var stringBuilder = new StringBuilder(publicKeyTokenBytesLength * 2);
			
			for(int i = 0; i < publicKeyTokenBytesLength; ++i) {
				stringBuilder.Append(publicKeyTokenBytes[i].ToString("x2", CultureInfo.InvariantCulture));
			}
			
			return stringBuilder.ToString();
		}
		
		/// <summary>
		/// Two null tokens are equal; one null token, or tokens of different lengths, are not;
		/// otherwise the bytes are compared one by one.
		/// </summary>
		private static bool IsEqualPublicKeyToken(byte[] requestedPublicKeyToken, byte[] currentPublicKeyToken) {
			bool equals = false;
			
			if(requestedPublicKeyToken == null && currentPublicKeyToken == null) {
				equals = true;
			}
			else if(requestedPublicKeyToken != null && currentPublicKeyToken != null && requestedPublicKeyToken.Length == currentPublicKeyToken.Length) {
				equals = true;
				
				for(int i = 0; i < requestedPublicKeyToken.Length; i++) {
					if(requestedPublicKeyToken[i] != currentPublicKeyToken[i]) {
						equals = false;
						break;
					}
				}
			}
			
			return equals;
		}
		
		#endregion
		
	}
	
}
