internal sealed partial class Host : HostBase, IStoreProvider, IHandlerProvider {
	/// <summary>
	/// Creates the store and navigator here, handing each this host, so the getters below return
	/// these instances rather than building new ones.
	/// </summary>
	public Host() {
		rax = new Store(this);
		ray = new Navigator(this);
	}

	public Store GetStore() {
		return rax;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Navigator GetNavigator() {
		return ray;
	}

	public bool IsEnabled() {
		return raz;
	}

	public void SetEnabled(bool enabled) {
		raz = enabled;
	}

	public string GetLabel() {
		return rba;
	}

	public void SetLabel(string label) {
		rba = label;
	}

	public Host Owner {
		get {
			return rbb;
		}
		set {
			rbb = value;
		}
	}

	/// <summary>
	/// Reached only through IStoreProvider; it delegates to GetStore.
	/// </summary>
	Store IStoreProvider.__ne459a3f3a9cf7e3b96709728() {
		return GetStore();
	}

	/// <summary>
	/// Returns Defaults.mny instead of any field of this host.
	/// </summary>
	Handler IHandlerProvider.__nc0a2a530f24c1ef301c6e1f3() {
		return Defaults.mny;
	}
}
