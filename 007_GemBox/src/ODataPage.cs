/*
 * One page of an OData JSON collection response: the context URL, the link to the next page and
 * the items read from the "value" array. HasNextPage treats a null or empty next link the same
 * way, so a missing @odata.nextLink marks the last page.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

internal sealed class ODataPage<T>
{
    private string context;
    private string nextLink;
    private List<T> items;

    [JsonPropertyName("@odata.context")]
    public string Context
    {
        get
        {
            return context;
        }
        set
        {
            context = value;
        }
    }

    [JsonPropertyName("@odata.nextLink")]
    public string NextLink
    {
        get
        {
            return nextLink;
        }
        set
        {
            nextLink = value;
        }
    }

    [JsonPropertyName("value")]
    public List<T> Items
    {
        get
        {
            return items;
        }
        set
        {
            items = value;
        }
    }

    public bool HasNextPage()
    {
        return !string.IsNullOrEmpty(NextLink);
    }
}
