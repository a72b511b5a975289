// Stand-in for the MYOB AccountRight SDK: sends one request to the API and reads its JSON answer.
using System;
using System.IO;
using System.Net;
using Newtonsoft.Json;

namespace MYOB.AccountRight.SDK
{
    internal static class ApiRequest
    {
        internal static T Get<T>(ApiConfiguration configuration, IOAuthKeyService keyService, Uri uri, CompanyFileCredentials credentials)
        {
            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.Headers["x-myobapi-version"] = "v2";
            if (credentials != null)
                request.Headers["x-myobapi-cftoken"] = credentials.Token;
            if (keyService?.OAuthResponse != null)
            {
                request.Headers[HttpRequestHeader.Authorization] = "Bearer " + keyService.OAuthResponse.AccessToken;
                request.Headers["x-myobapi-key"] = configuration.ClientId;
            }
            return Read<T>(request);
        }

        /// <summary>An error answer becomes a WebException that carries the server's message.</summary>
        internal static T Read<T>(WebRequest request)
        {
            try
            {
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                    return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
            }
            catch (WebException ex) when (ex.Response != null)
            {
                using (var reader = new StreamReader(ex.Response.GetResponseStream()))
                    throw new WebException(ex.Message + " " + reader.ReadToEnd(), ex.Status);
            }
        }
    }
}
