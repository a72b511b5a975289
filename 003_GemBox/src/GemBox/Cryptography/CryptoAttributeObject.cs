/*
 * Represents one attribute as an OID string plus a list of raw encoded values, and uses a
 * CryptoService to encode values on the way in and decode them on the way out. Equality compares
 * the OID and every value byte by byte, while the hash code uses the OID alone, so equal objects
 * always hash alike.
 */
using System;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Collections.Generic;

namespace GemBox.Cryptography {

	readonly struct CryptoAttributeObject : IEquatable<CryptoAttributeObject> {

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly string oidValue;

		public Oid Oid {
			get {
				if (this.oidValue == null)
					return null;

				// An unknown OID gets an Oid whose friendly name equals its value, so ToString
				// prints just the value rather than "x (x)".
				return CryptoAttributeObjectOids.All.FromValue(this.oidValue) ?? new Oid(this.oidValue, this.oidValue);
			}
		}

		public IList<byte[]> Values { get; }

		public CryptoAttributeObject(string oidValue, byte[][] values) {
			this.oidValue = oidValue;
			this.Values = values;
		}

		public CryptoAttributeObject(string oidValue, object value, CryptoService cryptoService) : this(oidValue, new[] { cryptoService.EncodeAsn(value, true) }) {
		}

		/// <summary>
		/// index must lie within Values; the stored bytes at that position are decoded as type T.
		/// </summary>
		public T GetValue<T>(int index, CryptoService cryptoService)
			=> (T)cryptoService.DecodeAsn(this.Values[index], typeof(T));

		public bool Equals(CryptoAttributeObject other) {
			if (this.oidValue != other.oidValue)
				return false;

			if (this.Values.Count != other.Values.Count)
				return false;

			for (int i = 0; i < this.Values.Count; i++) {
				var thisValue = this.Values[i];
				var otherValue = other.Values[i];
				if (thisValue.Length != otherValue.Length)
					return false;

				for (int j = 0; j < thisValue.Length; j++) {
					if (thisValue[j] != otherValue[j])
						return false;
				}
			}

			return true;
		}

		public override bool Equals(object obj) {
			CryptoAttributeObject other;

			if (obj is CryptoAttributeObject)
				other = (CryptoAttributeObject)obj;
			else
				return false;

			return this.Equals(other);
		}

		public override int GetHashCode()
			=> this.oidValue?.GetHashCode() ?? 0;

		public override string ToString() => OidRepository.ToString(this.Oid);
	}
}
