using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.Linq;
using System;

namespace  Contracts.Responses {
	/// <summary>
	/// Standardized way to store key-value pairs sent html-form style
	/// </summary>
	[DataContract]
	[Obfuscation(Exclude = true)]
	public class DataDictionaryResponse : OperationResponse {
		/// <summary>
		/// Uses the default comparer, so keys are case-sensitive. GetValueCaseInsensitive has to
		/// scan the keys instead of doing a lookup.
		/// </summary>
		[DataMember] Dictionary<string, string> _values;

		/// <summary>
		/// Create a response to pass a data dictionary (key-value pairs)
		/// </summary>
		public DataDictionaryResponse() {
			// Only this constructor creates a dictionary. The error constructors leave it null, so
			// SetValue, GetValue, Keys and the other accessors throw NullReferenceException on
			// those instances.
			_values = new Dictionary<string, string>();
		}

		/// <summary>
		/// Create a response to pass a data dictionary (key-value pairs) for use as web form data
		/// </summary>
		/// <param name="vals">Key/value pairs dictionary to send</param>
		public DataDictionaryResponse (Dictionary<string, string> vals) {
			// Stores the caller's dictionary by reference, so edits through SetValue are visible
			// to the caller and the reverse.
			_values = vals;
		}

		/// <summary>
		/// Create a response to pass a data dictionary (key-value pairs)
		/// </summary>
		/// <param name="err">Error message (if any) or null</param>
		/// <param name="err_code">Error code (if err is present) or null</param>
		public DataDictionaryResponse (string err, string err_code) : base(OperationResponseLevel.Error, err, err_code) {
		}

		/// <summary>
		/// Create a response to pass a data dictionary (key-value pairs)
		/// </summary>
		/// <param name="level">Type of operation response (e.g. error)</param>
		/// <param name="err">Error message (if any)  or null</param>
		/// <param name="err_code">Error code (if err is present) or null</param>
		public DataDictionaryResponse(OperationResponseLevel level, string err, string err_code) : base(level, err, err_code) {
		}

		/// <summary>
		/// Set the value of the indicated key
		/// </summary>
		/// <param name="name">Key to be set</param>
		/// <param name="value">Value to set the key to</param>
		public void SetValue (string name, string value) {
			// The indexer adds a new key or overwrites an existing one. It never throws on a
			// duplicate key. A null name throws ArgumentNullException.
			_values [name] = value;
		}

		/// <summary>
		/// Get the value of the specified key
		/// </summary>
		/// <param name="name">Key to get</param>
		/// <returns></returns>
		public string GetValue (string name) {
			// A missing key returns an empty string instead of throwing. Callers therefore cannot
			// tell an absent key from one stored as "".
			if (!_values.ContainsKey (name)) {
				return "";
			}
			return _values [name];
		}

		/// <summary>
		/// Get the value of the specified key (ignore case)
		/// </summary>
		/// <param name="name">Key to get</param>
		/// <returns></returns>
		public string GetValueCaseInsensitive(string name) {
			// Linear scan over the keys. If the dictionary holds keys that differ only in case,
			// the first one in enumeration order wins.
			var key = _values.Keys.FirstOrDefault(x => x.Equals(name, StringComparison.OrdinalIgnoreCase));
			if (key == null) {
				return "";
			}
			return _values[key];
		}

		/// <summary>
		/// Get a list of keys
		/// </summary>
		public IEnumerable<string> Keys {
			// A live view of the keys. Changing the dictionary while enumerating throws
			// InvalidOperationException.
			get { return _values.Keys.AsEnumerable(); }
		}

		/// <summary>
		/// Get the number of keys defined
		/// </summary>
		/// <returns></returns>
		public long GetNumberOfKeys () {
			// Widens the int count to long. Only the return type changes, not the range.
			return _values.Keys.Count;
		}

		/// <summary>
		/// Return a dictionary equivalent of the class
		/// </summary>
		/// <returns></returns>
		public Dictionary<string, string> ToDictionary () {
			// Returns the internal instance, not a copy. Mutations affect this response.
			return _values;
		}

		/// <summary>
		/// Gets the key value at the specified index in the list of keys in the dictionary
		/// </summary>
		/// <param name="index">Index of key to get</param>
		/// <returns></returns>
		public string GetKey (int index) {
			// O(n) for each call. Order follows Dictionary enumeration, which is not guaranteed
			// stable after removals. An index out of range throws ArgumentOutOfRangeException.
			return _values.Keys.ElementAt (index);
		}

		/// <summary>
		/// Create a response to pass a data dictionary (key-value pairs)
		/// </summary>
		/// <param name="err">Error message (if any)</param>
		[Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
		public DataDictionaryResponse (string err) : base(OperationResponseLevel.Error, err) {
		}

		/// <summary>
		/// Create a response to pass a data dictionary (key-value pairs)
		/// </summary>
		/// <param name="level">Type of operation response (e.g. error)</param>
		/// <param name="err">Error message (if any)</param>
		[Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
		public DataDictionaryResponse (OperationResponseLevel level, string err) : base (level, err) {
		}
	}
}
