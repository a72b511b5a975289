/*
 * Defines the file-set type entity, whose id property aliases type_id, along with per-file issuing
 * records and the polymorphic issue actions. The four IssueAction subclasses are registered as
 * known types so that DataContractSerializer can write and read them through the abstract base,
 * and JSON uses a dedicated converter. Each subclass carries only the options for its way of
 * sending, such as email subject and zip, publishing expiry and password, or an internal target
 * folder. Defaults apply to objects created with new.
 */
using System;
using System.Runtime.Serialization;
using Contracts.Expressions.Properties;

namespace Contracts.Data
{
    [DataContract]
    public class IssuedFileSetType : ISynergyEntity
    {
        // this is the "file_set_type_id" property on the server JSON object
        [DataMember]
        public EntityID type_id { get; set; }

        [DataMember]
        [PropertyExpression("Name", false)]
        public string type_name { get; set; } // this is the "file_set_type_name" on the server JSON object

        [DataMember]
        [PropertyExpression("Description", false)]
        public string description { get; set; } // this is the "file_set_type_description" on the server JSON object
        
        /// <summary>
        /// A plain field that stays zero unless it is set.
        /// </summary>
        [DataMember]
        public int num_file_sets;

        #region ISynergyEntity Members

        ////////////////////////////////////////
        //             ISynergyEntity         //
        ////////////////////////////////////////

        public EntityID id
        {
            // Returns type_id, so id and type_id always show the same value.
            get
            {
                EntityID entityID;
                entityID = this.type_id;
                return entityID;
            }
            // Writes through to type_id; only type_id is a DataMember, so the value is serialized
            // once.
            set
            {
                this.type_id = value;
            }
        }

        public EntityType Type
        {
            get
            {
                return EntityType.FileSetType;
            }
        }

        #endregion

        /// <summary>
        /// Returns type_name, which may be null if it was never set.
        /// </summary>
        public override string ToString()
        {
            return this.type_name;
        }
    }

    /// <summary>
    /// Records the details of a single file change for the purpose of issuing, comparing, and re-issuing file sets (and more.)
    /// </summary>
    [DataContract]
    public class FileIssuingDetails
    {
        [DataMember] public EntityID file_change_id;
        [DataMember] public EntityID file_set_id;
        [DataMember] public string file_set_name = "";
        [DataMember] public DateTime issue_date_utc;
        [DataMember] public EntityID set_type_id;
        [DataMember] public string set_type_name = "";
        [DataMember] public ContactInfo issued_by;
        /// <summary>
        /// A value of -1 means no version was assigned when the object was created with new.
        /// </summary>
        [DataMember] public int version = -1;
        [DataMember] public System.Collections.Generic.List<AttributeInfo> change_attribs;
    }

    /// <summary>
    /// The list of known types must name every concrete subclass, or DataContractSerializer will
    /// refuse an instance of an unlisted one.
    /// </summary>
    [DataContract]
    [KnownType(typeof(IssueByEmail))]
    [KnownType(typeof(IssueByPublishing))]
    [KnownType(typeof(IssueByOutlook))]
    [KnownType(typeof(IssueInternally))]
    [Newtonsoft.Json.JsonConverter(typeof(Contracts.Data.Converters.IssueActionJsonConverter))]
    public abstract class IssueAction
    {
        public IssueAction()
        {

        }
    }

    [DataContract]
    public class IssueByEmail : IssueAction
    {
        [DataMember]
        public bool zip = false;

        [DataMember]
        public string notes = "";

        [DataMember]
        public string subject = "";
    }

    /// <summary>
    /// Has no members, so only its type is carried when it is serialized.
    /// </summary>
    [DataContract]
    public class IssueByOutlook : IssueAction
    {
        
    }

    [DataContract]
    public class IssueByPublishing : IssueAction
    {
        [DataMember]
        public bool send_server_emails = true;

        /// <summary>
        /// Stays null unless a page id is assigned.
        /// </summary>
        [DataMember]
        public long? download_page_id = null;

        /// <summary>
        /// Defaults to DateTime.MaxValue, meaning no expiry date is set.
        /// </summary>
        [DataMember]
        public DateTime available_until = DateTime.MaxValue;

        [DataMember]
        public string description = "";

        [DataMember]
        public string password;

        [DataMember]
        public bool show_password;

        [DataMember]
        public bool show_landing_page;

        [DataMember]
        public System.Collections.Generic.List<PublishedFileNotification> notifications;
    }

    [DataContract]
    public class IssueInternally : IssueAction
    {
        [DataMember]
        public EntityID issue_folder_id;

        [DataMember]
        public string email_notes = "";

        [DataMember]
        public string email_subject = "";

        /// <summary>
        /// Defaults to true for new instances.
        /// </summary>
        [DataMember]
        public bool allow_new_version = true;
    }
}
