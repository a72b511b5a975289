/// <summary>
/// A static front for NameMap&lt;T&gt;: each method fetches the per-type instance through
/// GetInstance and forwards the call. The methods convert names to values of T and back, with try,
/// default and plain overloads.
/// </summary>
internal static class LookupCache {

	public static bool TryGetValue<T>(string name, out T value) {
		return NameMap<T>.GetInstance().TryGetValue(name, out value);
	}

	public static T GetValue<T>(string name, T defaultValue) {
		return NameMap<T>.GetInstance().GetValue(name, defaultValue);
	}

	public static T GetValue<T>(string name) {
		return NameMap<T>.GetInstance().GetValue(name);
	}

	public static bool TryGetName<T>(T value, out string name) {
		return NameMap<T>.GetInstance().TryGetName(value, out name);
	}

	public static string GetName<T>(T value, string defaultName) {
		return NameMap<T>.GetInstance().GetName(value, defaultName);
	}

	public static string GetName<T>(T value) {
		return NameMap<T>.GetInstance().GetName(value);
	}
}
