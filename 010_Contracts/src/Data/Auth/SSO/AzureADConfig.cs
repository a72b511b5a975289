/*
 * Holds Azure AD single sign-on settings (tenant, client and redirect URL) on top of the shared
 * SSOConfig base and round-trips them through XML. ToXml appends the three elements to the base
 * element, and the string constructor reads them back.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace Contracts.Data.Auth.SSO
{
    [DataContract, Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class AzureADConfig : SSOConfig
    {
        [DataMember] public string client_id;
        [DataMember] public string tenant_id;
        [DataMember] public string redirect_url;

        public AzureADConfig(ServerID id, string cosmetic_name, DateTime creation_date, string tenant_id, string client_id) : base(id, cosmetic_name, creation_date) {
            this.tenant_id = tenant_id;
            this.client_id = client_id;
        }

        /// <summary>
        /// First() throws if tenant_id or client_id is absent; a missing redirect_url leaves the
        /// field null.
        /// </summary>
        public AzureADConfig(EntityID id, string cosmetic_name, DateTime creation_date, string xml_string) : base(id, cosmetic_name, creation_date) {
            XElement root = XElement.Parse(xml_string);
            tenant_id = root.Descendants("tenant_id").First().Value;
            client_id = root.Descendants("client_id").First().Value;
            redirect_url = root.Descendants("redirect_url").FirstOrDefault()?.Value;
        }

        /// <summary>
        /// With a null source, or null fields in it, the matching fields stay null.
        /// </summary>
        public AzureADConfig(AzureADConfig src) : base(src) {
            if (src != null && src.tenant_id != null) { tenant_id = String.Copy(src.tenant_id); }
            if (src != null && src.client_id != null) { client_id = String.Copy(src.client_id); }
            if (src != null && src.redirect_url != null) { redirect_url = String.Copy(src.redirect_url); }
        }

        public AzureADConfig() {
        }

        /// <summary>
        /// The issuer is derived only from tenant_id, so a null tenant yields an empty tenant
        /// segment.
        /// </summary>
        public string Issuer {
            get { return "https://login.microsoftonline.com/" + tenant_id + "/v2.0"; }
        }

        public override string ToXml() {
            XElement RootElement = this.XmlBase;
            RootElement.Add(new XElement("tenant_id", tenant_id));
            RootElement.Add(new XElement("client_id", client_id));
            // A null redirect_url is written as an empty element, so parsing it back gives an
            // empty string, not null.
            RootElement.Add(new XElement("redirect_url", redirect_url));

            return RootElement.ToString();
        }

        public override string ReadableTypeName() { return "Azure AD"; }
    }
}
