// Stand-in for the MYOB AccountRight SDK: company file, page and OAuth token contracts (JSON).
using System;
using Newtonsoft.Json;

namespace MYOB.AccountRight.SDK.Contracts
{
    public class CompanyFile
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string ProductVersion { get; set; }
        /// <summary>Address of the company file; card and job requests go below it.</summary>
        public Uri Uri { get; set; }
    }

    public class PagedCollection<T>
    {
        public T[] Items { get; set; }
    }

    public class OAuthTokens
    {
        [JsonProperty("access_token")] public string AccessToken { get; set; }
    }
}
