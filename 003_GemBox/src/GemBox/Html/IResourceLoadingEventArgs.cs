/*
 * Holds one resource load request: its URI, the loaded bytes, and a flag that cancels the load.
 */
namespace GemBox.Html;

internal interface IResourceLoadingEventArgs
{
    bool Cancel { get; set; }

    Uri Uri { get; set; }

    byte[] Data { get; set; }
}
