sealed class PageCache : CacheBase, IPageStore, IContextProvider {
    readonly PageStore mStore;
    readonly EventSink mEventSink;
    bool mEnabled;
    string mLabel;
    PageCache mParent;

	public PageCache() : base() {
        mStore = new PageStore(this);
        mEventSink = new EventSink(this);
    }

	public PageStore GetStore() {
		return mStore;
	}

	public EventSink GetEventSink() {
		return mEventSink;
	}

	public bool IsEnabled() {
        return mEnabled;
    }

	public void SetEnabled(bool value) {
        mEnabled = value;
    }

    public string GetLabel() {
        return mLabel;
    }

    public void SetLabel(string value) {
        mLabel = value;
    }

    public PageCache Parent {
        get { return mParent; }
        set { mParent = value; }
    }

    PageStore IPageStore.GetStore() {
        return this.GetStore();
    }

    CacheContext IContextProvider.GetContext() {
        return AppRuntime.Context;
    }
}
