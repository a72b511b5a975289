/*
 * Parses an object into an attribute value, treating source dates as UTC by default, and finds
 * companies or contacts by name.
 */
using Contracts.Data;

namespace Contracts.ServiceContracts
{
    public interface IAttributeParserCacheService
    {
        bool ParseAttributeValueFromObject(object src_value, AttributeInfo dest_attribute, bool src_dates_are_utc = true);
        CompanyInfo GetCompanyByName(string company_name);
        ContactInfo GetContactByName(string full_name);
    }
}
