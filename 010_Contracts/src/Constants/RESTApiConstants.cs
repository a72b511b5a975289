/*
 * HTTP header names and a path-part marker used by the REST API.
 */
namespace Contracts.Constants
{
    public static class RESTApiConstants
    {
        /// <summary>
        /// Custom headers use the X- prefix; User-Agent is the standard HTTP header.
        /// </summary>
        public const string HTTP_HEADER_GMT_OFFSET = "X-gmt-offset";
        public const string HTTP_HEADER_CLIENT_DEVICE_TYPE = "X-client-device-type";
        public const string HTTP_HEADER_USER_AGENT = "User-Agent";
        public const string EMPTY_PATH_PART = "undefined";
    }
}
