/*
 * Keeps a two-way table between OID values and friendly names. The table is built once through
 * collection initializers and chained calls, then queried to turn a value into a name or an Oid
 * and back. Each value has one primary name, while several names, aliases included, may point to
 * the same value.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Cryptography;

namespace GemBox.Cryptography {

	/// <exclude/>
	[DebuggerDisplay("Count = {" + nameof(Count) + "}")]
	[DebuggerTypeProxy(typeof(GemBox.Collections.CollectionDebugView<>))]
	sealed class OidRepository : IEnumerable<Oid> {
		public int Count => this.valueMap.Count;

		readonly Dictionary<string, string> valueMap = new Dictionary<string, string>();
		readonly Dictionary<string, string> friendlyNameMap = new Dictionary<string, string>();

		/// <summary>
		/// Both maps use Dictionary.Add, so a repeated value or name throws.
		/// </summary>
		public void Add(string value, string friendlyName) {
			this.valueMap.Add(value, friendlyName);
			this.friendlyNameMap.Add(friendlyName, value);
		}

		public OidRepository AddFriendlyName(string friendlyName, string value) {
			this.friendlyNameMap.Add(friendlyName, value);
			// An alias never replaces an existing primary name; it becomes the primary name only
			// when its value is new.
			if (!this.valueMap.ContainsKey(value))
				this.valueMap.Add(value, friendlyName);
			return this;
		}

		public OidRepository Seal() => this;

		public Oid FromValue(string value) {
			if (!this.valueMap.TryGetValue(value, out string friendlyName))
				return null;
			return new Oid(value, friendlyName);
		}

		public Oid FromFriendlyName(string friendlyName) {
			if (!this.friendlyNameMap.TryGetValue(friendlyName, out string value))
				return null;
			// The Oid carries the primary name, not the name asked for: "ECC" yields an Oid named
			// "ECDsa".
			return new Oid(value, this.valueMap[value]);
		}

		public string ToFriendlyName(string value) {
			if (!this.valueMap.TryGetValue(value, out string friendlyName))
				return null;
			return friendlyName;
		}

		public string ToValue(string friendlyName) {
			if (!this.friendlyNameMap.TryGetValue(friendlyName, out string value))
				return null;
			return value;
		}

		public IEnumerator<Oid> GetEnumerator() {
			foreach (KeyValuePair<string, string> item in this.valueMap)
				yield return new Oid(item.Key, item.Value);
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => this.GetEnumerator();

		public static string ToString(Oid oid) {
			if (oid == null)
				return string.Empty;

			string value = oid.Value;

			string friendlyName = oid.FriendlyName;
			// A name equal to the value is skipped, so fallback Oids print as the bare value.
			if (!string.IsNullOrEmpty(friendlyName) && friendlyName != value)
				value += " (" + friendlyName + ")";

			return value;
		}
	}
}
