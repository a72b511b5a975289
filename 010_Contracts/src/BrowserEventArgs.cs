/*
 * Plain data carried for browser navigation start and end, plus a list type for
 * before-resource-load callbacks; UrlString gives an empty string when Url is null.
 */
using Contracts;
using System;

namespace Contracts
{
    public class BrowserNavStartedArgs
    {
        public Uri Url { get; set; }
        public string UrlString => Url?.ToString() ?? string.Empty;
        public bool IsUserInitiated { get; set; }
    }

    public class BrowserNavEndedArgs
    {
        public Uri Url { get; set; }
        public string UrlString => Url?.ToString() ?? string.Empty;
        public int StatusCode { get; set; }
        public string ReasonPhrase { get; set; }
        public string DataUri { get; set; }
    }

    public class OnBeforeResourceLoadFunctions : System.Collections.Generic.List<BrowserBeforeNav>
    {
    }
}
