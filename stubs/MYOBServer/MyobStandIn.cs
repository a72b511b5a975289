// Plain stand-in for the MYOB AccountRight API and MYOB's OAuth sign-in, serving company files, cards and jobs from a JSON data file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MYOBServer
{
    /// <summary>
    /// GET {any base}/ lists the company files; GET {base}/{file id}/Contact/{Customer|Employee|Supplier|Personal} and
    /// {base}/{file id}/GeneralLedger/Job give one page ($top, $skip) of that file's records, checking the
    /// x-myobapi-cftoken credentials; POST .../oauth2/v1/authorize exchanges a one-time code for tokens. A request that
    /// carries a bearer token (a cloud request) must hold one this server issued and the matching x-myobapi-key.
    /// </summary>
    public class MyobStandIn
    {
        private readonly JObject _data;
        private readonly HashSet<string> _issued_tokens = new HashSet<string>();
        private HttpListener _listener;

        public MyobStandIn(string data_file)
        {
            _data = JObject.Parse(File.ReadAllText(data_file));
        }

        /// <param name="prefix">For example http://127.0.0.1:8090/</param>
        public void Start(string prefix)
        {
            _listener = new HttpListener();
            _listener.Prefixes.Add(prefix);
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                int status;
                object body;
                try
                {
                    lock (_data) body = Answer(context.Request, out status);
                }
                catch (Exception ex)
                {
                    status = 500;
                    body = new { Message = ex.Message };
                }
                Console.WriteLine("{0} {1} -> {2}", context.Request.HttpMethod, context.Request.Url.PathAndQuery, status);
                var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private object Answer(HttpListenerRequest request, out int status)
        {
            status = 200;
            var path = request.Url.AbsolutePath.TrimEnd('/');
            if (request.HttpMethod == "POST" && path.EndsWith("/oauth2/v1/authorize"))
                return ExchangeCode(request, out status);

            var bearer = request.Headers["Authorization"];
            if (bearer != null && !(bearer.StartsWith("Bearer ") && _issued_tokens.Contains(bearer.Substring(7))
                                    && request.Headers["x-myobapi-key"] == (string)_data["OAuth"]?["ClientId"]))
            {
                status = 401;
                return new { Message = "The access token or API key is not valid" };
            }

            var segments = path.Split('/').ToList();
            var file_index = segments.FindIndex(s => CompanyFiles.Any(f => string.Equals((string)f["Id"], s, StringComparison.OrdinalIgnoreCase)));
            if (file_index < 0)
            {
                var base_url = request.Url.GetLeftPart(UriPartial.Authority) + path;
                return CompanyFiles.Select(f => new { Id = (string)f["Id"], Name = (string)f["Name"], ProductVersion = (string)f["ProductVersion"], Uri = base_url + "/" + (string)f["Id"] }).ToArray();
            }

            var file = CompanyFiles.First(f => string.Equals((string)f["Id"], segments[file_index], StringComparison.OrdinalIgnoreCase));
            var expected = Convert.ToBase64String(Encoding.UTF8.GetBytes((string)file["Username"] + ":" + (string)file["Password"]));
            if (request.Headers["x-myobapi-cftoken"] != expected)
            {
                status = 401;
                return new { Message = "The company file user name or password is not valid" };
            }

            var route = string.Join("/", segments.Skip(file_index + 1));
            var records = route == "Contact/Customer" || route == "Contact/Employee" || route == "Contact/Supplier" || route == "Contact/Personal" || route == "GeneralLedger/Job"
                ? (file[route.Split('/')[1]] as JArray ?? new JArray())
                : null;
            if (records == null)
            {
                status = 404;
                return new { Message = "No such resource: " + route };
            }
            var skip = int.Parse(request.QueryString["$skip"] ?? "0");
            var top = int.Parse(request.QueryString["$top"] ?? "400");
            return new { Items = records.Skip(skip).Take(top).ToArray(), Count = records.Count };
        }

        private IEnumerable<JToken> CompanyFiles => (JArray)_data["CompanyFiles"];

        /// <summary>A code is good once, for the client id and secret of the data file.</summary>
        private object ExchangeCode(HttpListenerRequest request, out int status)
        {
            string text;
            using (var reader = new StreamReader(request.InputStream))
                text = reader.ReadToEnd();
            var form = HttpUtility.ParseQueryString(text);
            var oauth = _data["OAuth"];
            var codes = oauth?["Codes"] as JArray;
            var code = codes?.FirstOrDefault(c => (string)c == form["code"]);
            if (code == null || form["grant_type"] != "authorization_code"
                || form["client_id"] != (string)oauth["ClientId"] || form["client_secret"] != (string)oauth["ClientSecret"])
            {
                status = 400;
                return new { error = "invalid_grant" };
            }
            code.Remove();
            status = 200;
            var token = Guid.NewGuid().ToString("N");
            _issued_tokens.Add(token);
            return new { access_token = token, refresh_token = Guid.NewGuid().ToString("N"), expires_in = 1200, token_type = "bearer", scope = form["scope"] };
        }
    }

    public static class Program
    {
        /// <summary>MYOBServer.exe [data.json] [prefix]; serves until the process is ended.</summary>
        public static void Main(string[] args)
        {
            var data_file = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "demo-data.json");
            var prefix = args.Length > 1 ? args[1] : "http://127.0.0.1:8090/";
            new MyobStandIn(data_file).Start(prefix);
            Console.WriteLine("MYOB stand-in serving {0} at {1}", data_file, prefix);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
