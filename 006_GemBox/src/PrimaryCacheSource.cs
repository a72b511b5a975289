internal sealed class PrimaryCacheSource : HandlerBase, IPrimarySource, IOptionsProvider {
    private CacheHandle handle;
    private CacheObserver observer;
    private bool active;
    private string label;
    private PrimaryCacheSource parent;

    public PrimaryCacheSource() {
        handle = new CacheHandle(this);
        observer = new CacheObserver(this);
    }
    
    public CacheHandle Primary() {
        return handle;
    }
    
    public CacheObserver Monitor() {
        return observer;
    }
    
    public bool IsActive() {
        return active;
    }
    
    public void SetActive(bool a) {
        active = a;
    }
    
    public string Label() {
        return label;
    }
    
    public void SetLabel(string a) {
        label = a;
    }
    
    public PrimaryCacheSource Parent {
        get {
            return parent;
        }
        set {
            parent = value;
        }
    }
    
    CacheHandle IPrimarySource.GetCacheHandle() {
        return Primary();
    }
    
    ConfigSection IOptionsProvider.GetConfigSection() {
        return ConfigSections.CacheSource;
    }
}
