/*
 * Records one issue (transmittal) of a file set: who sent it, when, to which contacts and in which
 * send mode, how it was sent, a note, the set version, optional transmittal file content and
 * attributes. Several fields carry more than one PropertyExpression name, so the same value can be
 * reached under older and newer names. Its ToString builds a one-line summary from the recipient
 * count, the sender and the local date text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Contracts.Expressions.Properties;

namespace Contracts.Data
{
    [DataContract]
    public class IssueContact
    {
        [DataMember]
        public ContactInfo contact;

        [DataMember]
        public IssueSendMode send_mode;
    }

    [DataContract]
    [Newtonsoft.Json.JsonConverter(typeof(Contracts.Data.Converters.IssuedFileSetIssueDetailsJsonConverter))]
    public class IssuedFileSetIssueDetails : ISynergyEntity, IHasAttributes, IImportTarget
    {
        /// <summary>
        /// Reachable as TransmittedBy and also as IssuedBy, with the second name given a different
        /// boolean flag.
        /// </summary>
        [DataMember]
        [PropertyExpression("TransmittedBy", false), PropertyExpression("IssuedBy", true)]
        public ContactInfo issued_by { get; set; }

        [DataMember]
        [PropertyExpression("TransmittedDate", false), PropertyExpression("IssueDate", true)]
        public DateTime issue_date { get; set; }

        [DataMember]
        public List<IssueContact> issued_to { get; set; }

        /// <summary>
        /// One id exposed under three expression names, all returning IssuedFileSet.
        /// </summary>
        [DataMember]
        [PropertyExpression("TransmittalSet", false, ReturnAs = typeof(IssuedFileSet))]
        [PropertyExpression("IssuedSet", true, ReturnAs = typeof(IssuedFileSet)), PropertyExpression("IssueSet", true, ReturnAs = typeof(IssuedFileSet))]
        public EntityID issue_set_id { get; set; }

        [DataMember]
        [PropertyExpression("SentVia", false)]
        public IssueActionType issue_action { get; set; }

        [DataMember]
        [PropertyExpression("Note", false)]
        public string additional_note { get; set; }

        [DataMember]
        [PropertyExpression("SetVersion", false)]
        public int set_version { get; set; }

        /// <summary>
        /// Holds the transmittal file content in memory alongside its file name.
        /// </summary>
        [DataMember]
        public MemoryStream transmittal_stream { get; set; }

        [DataMember]
        public string transmittal_file_name { get; set; }

        [DataMember]
        public List<AttributeInfo> attributes { get; set; }

        [DataMember]
        public EntityID id { get; set; }

        /// <summary>
        /// Sets version 1, an empty note and action None, while issued_to and attributes stay null
        /// until assigned.
        /// </summary>
        public IssuedFileSetIssueDetails()
        {
            this.set_version = 1;
            this.additional_note = "";
            this.issue_action = IssueActionType.None;
        }

        public EntityType Type
        {
            get
            {
                return EntityType.IssuedFileSetDetails;
            }
        }

        /// <summary>
        /// With null or no recipients it returns a fixed message; for two recipients it gives
        /// "Transmitted to 2 recipients by X on …", where X is issued_by's ToString and a single
        /// recipient drops the "s".
        /// </summary>
        public override string ToString()
        {
            if (this.issued_to == null || this.issued_to.Count == 0) {
                return "No contacts selected for this transmittal"; 
            }

            string s = (this.issued_to.Count > 1 ? "s" : string.Empty);

            return string.Format("Transmitted to {0} recipient{1} by {2} on {3}",
                                        new object[] { this.issued_to.Count, s, this.issued_by, Contracts.Helpers.DateTimeHelper.GetLocalDateTimeText(this.issue_date, true) });
        }
    }
}
