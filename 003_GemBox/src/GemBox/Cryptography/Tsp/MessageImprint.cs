/*
 * Pairs a hash-algorithm OID string with the hashed message bytes, and resolves the OID to an Oid
 * each time HashAlgorithm is read.
 */
using System.Diagnostics;

using SysOid = System.Security.Cryptography.Oid;

namespace GemBox.Cryptography.Tsp
{
	/// <summary>
	/// Represents a {MessageImprint} type.
	/// </summary>
	/// <preliminary/>
	internal readonly struct MessageImprint
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly string hashAlgorithmOidValue;

		public SysOid HashAlgorithm
			=> HashAlgorithmOids.All.FromValue(this.hashAlgorithmOidValue) ?? new SysOid(this.hashAlgorithmOidValue, this.hashAlgorithmOidValue);

		public byte[] HashedMessage { get; }

		internal MessageImprint(string hashAlgorithmOidValue, byte[] hashedMessage)
		{
			this.hashAlgorithmOidValue = hashAlgorithmOidValue;
			this.HashedMessage = hashedMessage;
		}

		public override string ToString()
		{
			return OidRepository.ToString(this.HashAlgorithm);
		}
	}
}
