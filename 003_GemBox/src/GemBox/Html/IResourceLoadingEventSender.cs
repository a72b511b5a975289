/*
 * Builds event arguments for a URI and resource type with CreateArgs, then raises them through
 * Invoke.
 */
namespace GemBox.Html;

internal interface IResourceLoadingEventSender
{
    IResourceLoadingEventArgs CreateArgs(Uri uri, string type);

    void Invoke(IResourceLoadingEventArgs args);
}
