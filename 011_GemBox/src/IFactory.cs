/// <summary>
/// Document node that creates a T; because T is declared out, an IFactory&lt;Derived&gt; can be
/// used as an IFactory&lt;Base&gt;.
/// </summary>
internal interface IFactory<out T> : IDocumentNode where T : class
{
    T Create();
}
