/*
 * Holds the settings for periodic data cleaning: an interval, an on/off switch, a disk-usage
 * threshold, exception lists and a list of retention policies. The settings round-trip through XML
 * text via DataContractSerializer. Policies are polymorphic, so the abstract base declares its
 * subclasses as known types. Field defaults apply only to objects built with new, since
 * DataContractSerializer does not run initializers or constructors when reading.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Text;

namespace Contracts.Data
{
    [DataContract]
    public class DataCleanerSettings
    {
        [DataMember]
        public int interval_in_minutes = 0;

        [DataMember]
        public bool enabled = false;

        [DataMember]
        public bool include_td_projs_and_managed_folders = false;

        [DataMember]
        public int disk_percentage_used_before_run;

        [DataMember]
        public System.Collections.Generic.List<DataRetentionPolicy> policies;

        [DataMember] public DataCleaningExceptionsCollection Exceptions;

        /// <summary>
        /// Encodes the text as UTF-8 into a memory stream and reads a settings object from it; text
        /// that is not a valid settings document makes ReadObject throw.
        /// </summary>
        public static DataCleanerSettings Deserialize(string data)
        {
            var serializer = new DataContractSerializer(typeof(DataCleanerSettings));
            using (var ms = new MemoryStream())
            {
                var dat = Encoding.UTF8.GetBytes(data);
                ms.Write(dat, 0, dat.Length);
                // The write leaves the position at the end, so it must be rewound or ReadObject
                // would find no data.
                ms.Position = 0;
                return serializer.ReadObject(ms) as DataCleanerSettings;
            }
        }

        /// <summary>
        /// Writes the object to a memory stream and decodes the whole buffer as UTF-8, which makes
        /// the output usable as input to Deserialize.
        /// </summary>
        public static string Serialize(DataCleanerSettings settings)
        {
            var serializer = new DataContractSerializer(typeof(DataCleanerSettings));
            using (var ms = new MemoryStream())
            {
                serializer.WriteObject(ms, settings);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }
    }

    /// <summary>
    /// Without these KnownType entries, DataContractSerializer could not write or read the concrete
    /// policy subclasses held in the policies list; JSON goes through the named converter.
    /// </summary>
    [DataContract]
    [KnownType(typeof(LastUsedDataRetentionPolicy))]
    [KnownType(typeof(MinimumSizeDataRetentionPolicy))]
    [Newtonsoft.Json.JsonConverter(typeof(Contracts.Data.Converters.DataRetentionPolicyJsonConverter))]
    public abstract class DataRetentionPolicy
    {
        [DataMember]
        public bool active = false;

        public abstract string GetName();

        /// <summary>
        /// Reads and writes the serialized active field directly, so both always hold the same
        /// value.
        /// </summary>
        [System.ComponentModel.DisplayName("Active?")]
        public bool IsActive
        {
            get { return this.active; }
            set { this.active = value; }
        }
    }

    [DataContract]
    public class LastUsedDataRetentionPolicy : DataRetentionPolicy
    {
        public override string GetName()
        {
            return "Clean unused files";
        }

        /// <summary>
        /// Defaults to 10 days for newly constructed policies.
        /// </summary>
        [DataMember]
        public int number_of_days = 10;

        /// <summary>
        /// A wrapper over number_of_days, which is the member that is actually serialized.
        /// </summary>
        [System.ComponentModel.DisplayName("Keep if used within (in days)")]
        public int NumberOfDays
        {
            get { return this.number_of_days; }
            set { this.number_of_days = value; }
        }
    }

    [DataContract]
    public class MinimumSizeDataRetentionPolicy : DataRetentionPolicy
    {
        public override string GetName()
        {
            return "Clean small files";
        }

        [DataMember]
        public int size_in_kb = 1024; // 1 MB

        /// <summary>
        /// A wrapper over size_in_kb; with the default 1024, the value is in kilobytes.
        /// </summary>
        [System.ComponentModel.DisplayName("Keep if greater than (in kbs)")]
        public int Size
        {
            get { return this.size_in_kb; }
            set { this.size_in_kb = value; }
        }
    }

    /// <summary>
    /// Any of these three lists can be null after reading if the source omits it.
    /// </summary>
    [DataContract]
    public class DataCleaningExceptionsCollection
    {
        [DataMember]
        public System.Collections.Generic.List<EntityID> JobIDs;
        [DataMember]
        public System.Collections.Generic.List<string> FileExtensions;
        [DataMember]
        public System.Collections.Generic.List<EntityID> FolderIDs;
    }
}
