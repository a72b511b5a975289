internal interface CacheBase
{
    RenderContext2 GetMetadata();
    global::System.Collections.Generic.IDictionary<object, object> GetProperties();
    BoxSize GetCatalog();
    CacheBase WithOptions(ExpressionArg p0, BoxRect p1);
    CacheBase WithOptions(ExpressionArg p0);
}
