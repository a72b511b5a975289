/*
 * Error object mapped by System.Text.Json under the names code, message and innererror; InnerError
 * nests the same shape to any depth.
 */
#nullable disable

internal
sealed class ErrorDetail
{
	public ErrorDetail()
	{
	}

	[System.Text.Json.Serialization.JsonPropertyName("code")]
	public string Code { get; set; }

	[System.Text.Json.Serialization.JsonPropertyName("message")]
	public string Message { get; set; }
			
	[System.Text.Json.Serialization.JsonPropertyName("innererror")]
    public ErrorDetail InnerError { get; set; }
}
