// Stand-in for the MYOB AccountRight SDK: the company file user name and password sent with each request.
using System;
using System.Text;

namespace MYOB.AccountRight.SDK
{
    public class CompanyFileCredentials
    {
        public CompanyFileCredentials(string username, string password)
        {
            Username = username;
            Password = password;
        }

        public string Username { get; }
        public string Password { get; }

        /// <summary>The x-myobapi-cftoken header value: base64 of "user:password".</summary>
        internal string Token => Convert.ToBase64String(Encoding.UTF8.GetBytes(Username + ":" + Password));
    }
}
