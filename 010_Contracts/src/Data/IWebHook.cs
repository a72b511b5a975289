/*
 * Web hook contract: CanHandle tests a request string, HandleRequest answers through the listener
 * response and stream, and GetGuid identifies the hook.
 */
using System;
using System.IO;
using System.Net;

namespace Contracts.Data
{
    public interface IWebHook
    {
        bool CanHandle(string request_string);

        void HandleRequest(string request_string, string expected_api_key, HttpListenerRequest request,
            HttpListenerResponse resp, Stream stream, Databases.IDatabase db);

        Guid GetGuid();
    }
}
