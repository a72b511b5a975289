using System.Collections.Generic;

#pragma warning disable SA1649
/// <summary>
/// Class <c>RedirectResponse</c> represents http request redirect response.
/// </summary>
internal sealed class RedirectResponse : IScanStep
{
    /// <summary>
    /// The status code in a valid 3xx range.
    /// </summary>
    private readonly int statusCode;

    /// <summary>
    /// The redirect location addresses.
    /// </summary>
    private readonly List<string> locations;

    /// <summary>
    /// Initializes a new instance of the <see cref="RedirectResponse" /> class.
    /// </summary>
    /// <param name="statusCode">The status code in a valid 3xx range.</param>
    /// <param name="locations">The redirect location addresses.</param>
    public RedirectResponse(int statusCode, List<string> locations)
    {
        this.statusCode = statusCode;
        // The list is kept by reference, so later changes by the caller show through GetHeaders.
        this.locations = locations;
    }

    /// <summary>
    /// Gets the status code in a valid 3xx range.
    /// </summary>
    /// <returns>The status code in a valid 3xx range.</returns>
    public int GetStatusCode()
    {
        return statusCode;
    }

    /// <summary>
    /// Gets the redirect location addresses.
    /// </summary>
    /// <returns>The redirect location addresses.</returns>
    public List<string> GetHeaders()
    {
        return locations;
    }

    /// <summary>
    /// Determines whether a status code is a redirect request.
    /// </summary>
    /// <returns><c>true</c> if a status code is a redirect request; otherwise <c>false</c>.</returns>
    bool IScanStep.IsContinuation()
    {
        // Any status from 300 to 399 inclusive counts as a redirect, whether or not a location was
        // given.
        return GetStatusCode() >= 300 && GetStatusCode() < 400;
    }
}
