internal interface Document2
{
    IResourceOwner GetPages();
    int PageCount { get; }
    PropertySource GetResources();
    int GetRotation();
    Document2 GetRoot();
    PageSize GetPage(int p0);
    Padding GetPageObject(int p0, object p1);
    void SetPageObject(int p0, object p1, object p2);
    IValueProvider2 ReplacePage(int p0, IValueProvider2 p1);
    object GetService(global::System.Type p0);
}
