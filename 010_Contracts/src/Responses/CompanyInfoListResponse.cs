/*
 * Returns a list of CompanyInfo as an OperationResponse, plus a TotalToSend count that the caller
 * sets separately. The list constructors store the list as given; the other constructors leave it
 * null.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Responses
{
    [DataContractAttribute]
    [Obfuscation(Exclude = true)]
    public class CompanyInfoListResponse : OperationResponse
    {
        /// <summary>
        /// Not initialized, so Companies is null on error responses and after the parameterless
        /// constructor. Callers must check for null before iterating.
        /// </summary>
        [DataMemberAttribute] private List<CompanyInfo> _companies;
        [DataMemberAttribute] private int _total_to_send;

        public CompanyInfoListResponse(List<CompanyInfo> info)
        {
            _companies = info;
        }

        public CompanyInfoListResponse()
        {
        }

        public CompanyInfoListResponse(List<CompanyInfo> info, long event_id) : base(event_id)
        {
            _companies = info;
        }

        public CompanyInfoListResponse(OperationResponseLevel level, string message, string err_code) : base(level,
            message,
            err_code)
        {
        }

        public List<CompanyInfo> Companies => _companies;

        /// <summary>
        /// Independent of Companies.Count: nothing here keeps the two in step. It stays 0 unless
        /// assigned.
        /// </summary>
        public int TotalToSend
        {
            get { return _total_to_send; }
            set { _total_to_send = value; }
        }

        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public CompanyInfoListResponse(OperationResponseLevel level, string message) : base(level, message)
        {
        }
    }
}
