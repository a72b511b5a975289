/*
 * Keeps a CacheStore and a CacheWriter built from this host, along with an enabled flag, a name
 * and a parent host, and hands the store out through ICacheProvider.
 */
#pragma warning disable 1591

internal sealed partial class CacheHost : HostBase, ICacheProvider, IOptionsProvider {

	public CacheHost() {
		// Both receive this host, so they are tied to it from construction.
		xjv = new CacheStore(this);
		xjw = new CacheWriter(this);
	}

	public CacheStore GetCache() {
		return xjv;
	}

	public CacheWriter GetWriter() {
		return xjw;
	}

	public bool IsEnabled() {
		return xjx;
	}

	public void SetEnabled(bool enabled) {
		xjx = enabled;
	}

	public string GetName() {
		return xjy;
	}

	public void SetName(string name) {
		xjy = name;
	}

	public CacheHost Parent {
		set {
			xjz = value;
		}
		get {
			return xjz;
		}
	}

	/// <summary>
	/// Forwards to GetCache, so ICacheProvider callers get the same xjv store.
	/// </summary>
	CacheStore ICacheProvider.__n448fc1d9a73c6e62d841494e() {
		return GetCache();
	}

	/// <summary>
	/// Uses no instance state; every host returns OptionsDefaults.uzp.
	/// </summary>
	CacheOptions IOptionsProvider.__nc739884efe646948bf00c864() {
		return OptionsDefaults.uzp;
	}
}

#pragma warning restore 1591
