/*
 * Abstract base for single sign-on provider settings. Each provider has an id, a display name and
 * a creation date, and derived types supply their XML form and a readable type name. The JSON
 * converter attribute and the known-type list tie polymorphic (de)serialization to concrete
 * subclasses. Both the id-taking and server-taking constructors pass the name and date through one
 * private constructor. The copy constructor duplicates another instance field by field.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Linq;
using Newtonsoft.Json;
using Contracts.Data.Converters;

namespace Contracts.Data.Auth.SSO
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DataContract]
    [KnownType(typeof(AzureADConfig))]
    [JsonConverter(typeof(SSOConfigJsonConverter))]
    public abstract class SSOConfig
    {
        [DataMember]
        public EntityID id;

        [DataMember]
        public string cosmetic_name;

        [DataMember]
        public DateTime creation_date;

        public abstract string ToXml();

        public abstract string ReadableTypeName();

        protected SSOConfig()
        { }

        protected SSOConfig(EntityID id, string cosmetic_name, DateTime creation_date)
            : this(cosmetic_name, creation_date)
        {
            this.id = id;
        }

        /// <summary>
        /// Builds an id that is not yet assigned: ID 0 on the given server.
        /// </summary>
        protected SSOConfig(ServerID server_id, string cosmetic_name, DateTime creation_date)
            : this(cosmetic_name, creation_date)
        {
            id = new EntityID(0, server_id);
        }

        /// <summary>
        /// A null source leaves every field at its default instead of throwing.
        /// </summary>
        protected SSOConfig(SSOConfig src)
        {
            if(src is null)
            {
                return;
            }

            this.id = new EntityID(src.id);

            // A null name becomes empty here, whereas the private constructor leaves it null.
            if (src.cosmetic_name == null)
                this.cosmetic_name = string.Empty;
            else
                this.cosmetic_name = string.Copy(src.cosmetic_name);

            this.creation_date = src.creation_date;
        }

        private SSOConfig(string cosmetic_name, DateTime creation_date)
        {
#pragma warning disable CA1062 // Validate arguments of public methods
            if (cosmetic_name is not null)
            {
                this.cosmetic_name = string.Copy(cosmetic_name);
            }
#pragma warning restore CA1062 // Validate arguments of public methods
            this.creation_date = creation_date;
        }

        /// <summary>
        /// Creates a new empty SSOProvider element on each read, so what one ToXml call adds never
        /// carries over into another.
        /// </summary>
        protected XElement XmlBase
        {
            get
            {
                var xml = new XElement("SSOProvider");
                return xml;
            }
        }

        public override string ToString()
        {
            // A null id leaves nothing after "id=", giving text such as "Main (X, id=)".
            return $"{cosmetic_name} ({ReadableTypeName()}, id={id?.ID})";
        }
    }
}
