/*
 * Contract with a single call that returns a list of CompanyInfo.
 */
using System.Collections.Generic;
using Contracts.Data;

namespace Contracts.ServiceContracts
{
    public interface ICompanyEntityService
    {
        List<CompanyInfo> GetAllCompanies();
    }
}
