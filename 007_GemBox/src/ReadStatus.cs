/*
 * Holds a single read flag that System.Text.Json serializes under the name isRead.
 */
using System.Text.Json.Serialization;

sealed class ReadStatus
{
    private bool isRead;

    [JsonPropertyName("isRead")]
    public bool IsRead
    {
        get => isRead;
        set => isRead = value;
    }
}
