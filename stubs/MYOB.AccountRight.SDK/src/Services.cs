// Stand-in for the MYOB AccountRight SDK: the company file and OAuth services.
using System;
using System.IO;
using System.Net;
using System.Text;
using MYOB.AccountRight.SDK.Contracts;

namespace MYOB.AccountRight.SDK.Services
{
    public class CompanyFileService
    {
        private readonly ApiConfiguration _configuration;
        private readonly IOAuthKeyService _keyService;

        /// <param name="webRequestFactory">Not used by this stand-in; requests go through WebRequest.</param>
        public CompanyFileService(ApiConfiguration configuration, object webRequestFactory, IOAuthKeyService keyService)
        {
            _configuration = configuration;
            _keyService = keyService;
        }

        /// <summary>Lists the company files at the API base URL.</summary>
        public CompanyFile[] GetRange()
        {
            return ApiRequest.Get<CompanyFile[]>(_configuration, _keyService, new Uri(_configuration.ApiBaseUrl.TrimEnd('/') + "/"), null);
        }
    }

    public class OAuthService
    {
        private readonly ApiConfiguration _configuration;

        public OAuthService(ApiConfiguration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>Exchanges an authorisation code for tokens at the sign-in server.</summary>
        public OAuthTokens GetTokens(string code)
        {
            var form = string.Format("client_id={0}&client_secret={1}&scope=CompanyFile&code={2}&redirect_uri={3}&grant_type=authorization_code",
                Uri.EscapeDataString(_configuration.ClientId ?? ""), Uri.EscapeDataString(_configuration.ClientSecret ?? ""),
                Uri.EscapeDataString(code ?? ""), Uri.EscapeDataString(_configuration.RedirectUrl ?? ""));
            var request = WebRequest.Create(ApiConfiguration.Redirect(ApiConfiguration.OAuthTokenUrl));
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            var body = Encoding.UTF8.GetBytes(form);
            using (var stream = request.GetRequestStream())
                stream.Write(body, 0, body.Length);
            return ApiRequest.Read<OAuthTokens>(request);
        }
    }

    /// <summary>Reads one page of a company file's records; the query string ($top, $skip) is passed as given.</summary>
    public abstract class RangeService<T>
    {
        private readonly ApiConfiguration _configuration;
        private readonly IOAuthKeyService _keyService;
        private readonly string _route;

        protected RangeService(ApiConfiguration configuration, IOAuthKeyService keyService, string route)
        {
            _configuration = configuration;
            _keyService = keyService;
            _route = route;
        }

        public PagedCollection<T> GetRange(CompanyFile companyFile, string queryString, CompanyFileCredentials credentials)
        {
            var uri = new Uri(companyFile.Uri.AbsoluteUri.TrimEnd('/') + "/" + _route + "?" + queryString);
            return ApiRequest.Get<PagedCollection<T>>(_configuration, _keyService, uri, credentials);
        }
    }
}

namespace MYOB.AccountRight.SDK.Services.Contact
{
    using MYOB.AccountRight.SDK.Contracts.Version2.Contact;

    public class CustomerService : RangeService<Customer>
    {
        public CustomerService(ApiConfiguration configuration, object webRequestFactory, IOAuthKeyService keyService)
            : base(configuration, keyService, "Contact/Customer") { }
    }

    public class EmployeeService : RangeService<Employee>
    {
        public EmployeeService(ApiConfiguration configuration, object webRequestFactory, IOAuthKeyService keyService)
            : base(configuration, keyService, "Contact/Employee") { }
    }

    public class SupplierService : RangeService<Supplier>
    {
        public SupplierService(ApiConfiguration configuration, object webRequestFactory, IOAuthKeyService keyService)
            : base(configuration, keyService, "Contact/Supplier") { }
    }

    public class PersonalService : RangeService<Personal>
    {
        public PersonalService(ApiConfiguration configuration, object webRequestFactory, IOAuthKeyService keyService)
            : base(configuration, keyService, "Contact/Personal") { }
    }
}

namespace MYOB.AccountRight.SDK.Services.GeneralLedger
{
    using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;

    public class JobService : RangeService<Job>
    {
        public JobService(ApiConfiguration configuration, object webRequestFactory, IOAuthKeyService keyService)
            : base(configuration, keyService, "GeneralLedger/Job") { }
    }
}
