/*
 * Holds a single ErrorDetail that System.Text.Json maps to and from the JSON property named
 * "error".
 */
using System.Text.Json.Serialization;

internal sealed class ErrorResponse
{
    private ErrorDetail _error;

    public ErrorResponse()
	{
	}

	[JsonPropertyName("error")]
	public ErrorDetail Error
	{
		get { return _error; }
		set { _error = value; }
	}
}
