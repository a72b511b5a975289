/*
 * Looks up a stock email template by the name of a static property on
 * EmailTemplate.StockTemplates, matched case-sensitively; a null name, a missing property or a
 * non-template value gives null.
 */
using Contracts.Data;
using System.Reflection;

namespace Contracts
{
    public class EmailTemplateHelper
    {
        public static EmailTemplate GetEmailTemplate(string template_name)
        {
            if (template_name == null) return null;
            var info = typeof(EmailTemplate.StockTemplates).GetProperty(template_name);
            if (info == null)
                return null;

            return info.GetValue(null, null) as EmailTemplate;
        }
    }
}
