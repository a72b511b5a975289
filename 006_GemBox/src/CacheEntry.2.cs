/// <summary>
/// Stores an entry's title, location and description through plain getter and setter pairs, and
/// exposes a change notifier that the constructor creates for this instance.
/// </summary>
internal sealed class CacheEntry : EntryBase, IDescribableEntry {
    public CacheEntry() {
        // Passing this ties the notifier to the entry that creates it.
        notifier = new ChangeNotifier(this);
    }
    public ChangeNotifier Notifier {
        get { return notifier; }
    }
    public string GetTitle() {
        return title;
    }
    public void SetTitle(string a) {
        title = a;
    }
    public ResourceLocation GetLocation() {
        return location;
    }
    public void SetLocation(ResourceLocation a) {
        location = a;
    }
    public string GetDescription() {
        return description;
    }
    public void SetDescription(string a) {
        description = a;
    }
}
