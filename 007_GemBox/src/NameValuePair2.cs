/*
 * Name and value pair mapped to lowercase "name" and "value" properties for System.Text.Json
 * serialization.
 */
using System.Text.Json.Serialization;

internal sealed class NameValuePair2
{
    private string name;
    private string value;

    [JsonPropertyName("name")]
    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    [JsonPropertyName("value")]
    public string Value
    {
        get
        {
            return this.value;
        }
        set
        {
            this.value = value;
        }
    }
}
