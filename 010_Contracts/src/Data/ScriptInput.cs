/*
 * Defines the serializable value holders behind workflow and job configuration inputs: an abstract
 * base carrying name, description and is_optional, and one subclass per kind of entered value.
 * Each subclass adds its own configuration and value fields, reports through HasValue whether a
 * value has been supplied, and implements Clone by rebuilding itself through its configuring
 * constructor and then copying its value fields into the new object. The KnownType list lets
 * DataContractSerializer read and write any of these subclasses where a ScriptInput is expected,
 * and GetSerializedData writes an instance as XML under its runtime type; JSON goes through the
 * ScriptInputJsonConverter named on the base. Several Clone implementations assign list, array or
 * dictionary references rather than copying their contents, so the copy and the original share
 * them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using Contracts.Data.Converters;
using Newtonsoft.Json;

namespace Contracts.Data {

    /// <summary>
    /// This is the class used to back the data in the workflows / job configurations.
    /// All of these classes derive from this class, and hold the data that is entered
    /// through the app.
    /// </summary>
    [DataContract]
    [KnownType(typeof(PrimitiveScriptInput))]
    [KnownType(typeof(EntityScriptInput))]
    [KnownType(typeof(QueryScriptInput))]
    [KnownType(typeof(ContactScriptInput))]
    [KnownType(typeof(ContactsScriptInput))]
    [KnownType(typeof(ListScriptInput))]
    [KnownType(typeof(EmailTemplateScriptInput))]
    [KnownType(typeof(AttributesScriptInput))]
    [KnownType(typeof(AttributeListScriptInput))]
    [KnownType(typeof(EnumScriptInput))]
    [KnownType(typeof(DashboardScriptInput))]
    [KnownType(typeof(WorkflowScriptInput))]
    [KnownType(typeof(CompanyScriptInput))]
    [KnownType(typeof(JobScriptInput))]
    [KnownType(typeof(FileConverterScriptInput))]
    [KnownType(typeof(FileStoreScriptInput))]
    [KnownType(typeof(PathScriptInput))]
    [JsonConverter(typeof(ScriptInputJsonConverter))]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public abstract class ScriptInput {

        /// <summary>
        /// Is set to true when the value is set to the script.
        /// </summary>
        public abstract bool HasValue { get; }

        /// <summary>
        /// This item should have the data cleared.
        /// </summary>
        /// <returns>A copy of this object, with the data cleared</returns>
        public abstract ScriptInput Clone ();

        /// <summary>
        /// The name of the actual value to be used as a script input.
        /// </summary>
        [DataMember]
        public string name;

        /// <summary>
        /// The description of the value.
        /// </summary>
        [DataMember]
        public string description;

        /// <summary>
        /// If this value is input optional.  If not and there is no value, there 
        /// will be an error on submit.
        /// </summary>
        [DataMember]
        public bool is_optional;

        /// <summary>
        /// Used by serializers and by each subclass's parameterless constructor; leaves name and
        /// description null and is_optional false.
        /// </summary>
        public ScriptInput () {
        }

        /// <summary>
        /// Every subclass's configuring constructor chains here, and each Clone goes through that
        /// constructor, which is how these three settings reach the copy.
        /// </summary>
        public ScriptInput(string name, string description, bool is_optional) {
            this.name = name;
            this.description = description;
            this.is_optional = is_optional;
        }

        /// <summary>
        /// Serializes with the runtime type so subclass members are written; the bytes are decoded
        /// as UTF-8, so non-ASCII characters in a value are kept.
        /// </summary>
        public string GetSerializedData() {
            // The XML root element is named after the concrete subclass, so reading the string
            // back needs a serializer built for that same subclass type; one built for ScriptInput
            // expects a different root element.
            DataContractSerializer ds = new DataContractSerializer(GetType());
            String result;

            // ToArray copies the written bytes out before the stream is disposed at the end of the
            // block, so the decoded string does not depend on the stream.
            using (MemoryStream memory_stream = new MemoryStream()) {
                ds.WriteObject(memory_stream, this);
                result = Encoding.UTF8.GetString(memory_stream.ToArray());
            }
            return result;
        }
    }

    /// <summary>
    /// The stored query is the value and search_type is configuration fixed by the constructor;
    /// HasValue is true once any query object is assigned, whatever its contents.
    /// </summary>
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class QueryScriptInput : ScriptInput {
        [DataMember]
        public StoredSearchQuery query;

        [DataMember]
        public EntityType search_type;

        public QueryScriptInput() {
        }

        public QueryScriptInput(string name, string description, bool is_optional, EntityType search_type)
            : base(name, description, is_optional) {
            this.search_type = search_type;
        }

        public override bool HasValue
        {
            get
            {
                return query != null;
            }
        }

        public override ScriptInput Clone () {
            // The null-conditional call keeps a null query null and otherwise asks the query for
            // its own copy instead of assigning the same reference.
            return new QueryScriptInput(name, description, is_optional, search_type) { query = query?.Clone() };
        }
    }

    /// <summary>
    /// path_type and for_workflow are configuration set by the constructor and carried by Clone,
    /// while path_value holds the entered path.
    /// </summary>
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class PathScriptInput : ScriptInput
    {
        public enum PathType { Project, Folder, File, TDProject, FolderOrProject, FolderOrFile };
        
        [DataMember]
        public PathType path_type;

        [DataMember]
        public string path_value;

        [DataMember]
        public bool for_workflow;

        public PathScriptInput()
        {
        }

        /// <summary>
        /// Argument order differs from the base constructor: optional comes last, after path_type
        /// and workflow, so positional calls must follow this order, as Clone does.
        /// </summary>
        public PathScriptInput(string name, string desc, PathType path_type, bool workflow, bool optional)
            : base(name, desc, optional)
        {
            this.path_type = path_type;
            this.for_workflow = workflow;
        }

        public override bool HasValue
        {
            get
            {
                // A path made only of whitespace counts as no value.
                return !string.IsNullOrWhiteSpace(path_value);
            }
        }

        public override ScriptInput Clone()
        {
            return new PathScriptInput(name, description, path_type, for_workflow, is_optional) { path_value = path_value };
        }

    }

    /// <summary>
    /// Stores any simple value as text in type_value, interpreted according to value_type;
    /// GetDateRange is the interpreter here, turning date-range text into a UTC start and end.
    /// </summary>
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class PrimitiveScriptInput : ScriptInput {
        /// <summary>
        /// Unit letters read from the last character of each relative date part: H hours, W weeks,
        /// D days, M months, Y years.
        /// </summary>
        private enum DateTimeUnit { H, W, D, M, Y }

        [DataMember]
        public PrimitiveScriptInputType value_type;

        /// <summary>
        /// The initializer applies only to objects made with new; DataContractSerializer skips
        /// constructors and initializers, so a deserialized instance may hold null here, which
        /// HasValue's IsNullOrWhiteSpace tolerates.
        /// </summary>
        [DataMember]
        public string type_value = "";

        public PrimitiveScriptInput() {
        }

        public PrimitiveScriptInput(string name, string description, bool is_optional, PrimitiveScriptInputType value_type)
            : base(name, description, is_optional) {
            this.value_type = value_type;
        }

        public override bool HasValue {
            get {
                return !string.IsNullOrWhiteSpace(type_value);
            }
        }

        public override ScriptInput Clone () {
            return new PrimitiveScriptInput(name, description, is_optional, value_type) { type_value = type_value };
        }

        public override string ToString () {
            // Object.ToString returns the type's full name, not type_value.
            return base.ToString();
        }

        /// <summary>
        /// Returns DateTime.MinValue and DateTime.MaxValue unconverted when there is no value or
        /// value_type is neither date-range kind; otherwise reads type_value either as signed
        /// offsets from now or as an absolute "dd/MM/yyyy to dd/MM/yyyy" pair, and returns both
        /// ends converted to UTC.
        /// </summary>
        public void GetDateRange(out DateTime start_date_time, out DateTime end_date_time) {
            start_date_time = DateTime.MinValue;
            end_date_time = DateTime.MaxValue;

            DateTimeUnit min_unit_of_measure_start = DateTimeUnit.Y;
            DateTimeUnit min_unit_of_measure_end = DateTimeUnit.Y;

            if (HasValue) {
                if (value_type == PrimitiveScriptInputType.DateRange || value_type == PrimitiveScriptInputType.DateRangeWithFuture) {
                    // Only the very first character picks the form; a leading space sends the text
                    // to the absolute branch, which throws unless the text contains " to ".
                    if (type_value.StartsWith("-") || type_value.StartsWith("+")) {
                        // Both ends start at local now, so a side with no part of its sign stays
                        // at now: "-7D" gives start seven days before now and end equal to now.
                        start_date_time = DateTime.Now;
                        end_date_time = DateTime.Now;

                        // Parts are split on ';' and trimmed; parts of the same sign accumulate,
                        // so "-1W;-2D" moves start back 9 days, and a part starting with neither
                        // sign is ignored.
                        string[] time_parts = type_value.Split (';');
                        foreach (string time_part in time_parts) {
                            string current_time = time_part.Trim();

                            if (current_time.StartsWith("-")) {
                                // Substring(1, Length - 2) takes the characters between the sign
                                // and the final unit letter: "-12M" gives "12" and unit "M". A
                                // part like "-D" leaves an empty number and int.Parse throws
                                // FormatException; a lone "-" makes Substring throw
                                // ArgumentOutOfRangeException.
                                int duration = int.Parse(current_time.Substring(1, current_time.Length - 2));
                                string unit_of_measure = current_time.Substring(current_time.Length - 1).ToUpper();
                                DateTimeUnit min_unit_of_measure;
                                // ToUpper lets lowercase letters through. Enum.TryParse also
                                // accepts a digit, so "-35" yields an undeclared unit 5, which
                                // DateTimeAddition rejects with ArgumentOutOfRangeException; any
                                // other unknown letter throws here.
                                if (!Enum.TryParse(unit_of_measure, out min_unit_of_measure)) {
                                    throw new Exception("Invalid duration unit: " + unit_of_measure);
                                }

                                if (min_unit_of_measure_start > min_unit_of_measure) {
                                    min_unit_of_measure_start = min_unit_of_measure;
                                }

                                start_date_time = DateTimeAddition(start_date_time, -duration, min_unit_of_measure);
                            }

                            if (current_time.StartsWith("+")) {
                                int duration = int.Parse (current_time.Substring (1, current_time.Length-2));
                                string unit_of_measure = current_time.Substring(current_time.Length - 1).ToUpper();
                                DateTimeUnit min_unit_of_measure;
                                if (!Enum.TryParse(unit_of_measure, out min_unit_of_measure)) {
                                    throw new Exception("Invalid duration unit: " + unit_of_measure);
                                }

                                if (min_unit_of_measure_end > min_unit_of_measure) {
                                    min_unit_of_measure_end = min_unit_of_measure;
                                }

                                // Example: "-1M;+2D" leaves start one month before now and end two
                                // days after now.
                                end_date_time = DateTimeAddition(end_date_time, duration, min_unit_of_measure);
                            }
                        }
                    }
                    else {
                        // The first " to " splits the text and the four skipped characters are
                        // that separator; each trimmed half must match dd/MM/yyyy exactly under
                        // the invariant culture or ParseExact throws FormatException. Parsed dates
                        // carry no time, so both fall at midnight.
                        int between_pos = type_value.IndexOf(" to ");
                        if (between_pos < 0) {
                            throw new Exception("Invalid data string!");
                        }
                        string start_string = type_value.Substring(0, between_pos).Trim();
                        string end_string = type_value.Substring(between_pos + 4).Trim();
                        start_date_time = DateTime.ParseExact(start_string, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                        end_date_time = DateTime.ParseExact(end_string, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    // ToUniversalTime treats the Local values from DateTime.Now and the
                    // Unspecified values from ParseExact alike as local time, so both ends shift
                    // by the machine's UTC offset.
                    start_date_time = start_date_time.ToUniversalTime();
                    end_date_time = end_date_time.ToUniversalTime();
                }
            }
        }

        /// <summary>
        /// Adds a signed count of the unit, with W turned into 7 days. AddMonths and AddYears keep
        /// the day of month where it exists and otherwise move to the month's last day, and every
        /// Add call throws ArgumentOutOfRangeException if the result leaves the DateTime range.
        /// </summary>
        private DateTime DateTimeAddition(DateTime orignal_date_time, int duration, DateTimeUnit unit) {
            switch (unit) {
                case DateTimeUnit.H:
                    return orignal_date_time.AddHours(duration);
                case DateTimeUnit.W:
                    return orignal_date_time.AddDays(duration * 7);
                case DateTimeUnit.D:
                    return orignal_date_time.AddDays(duration);
                case DateTimeUnit.M:
                    return orignal_date_time.AddMonths(duration);
                case DateTimeUnit.Y:
                    return orignal_date_time.AddYears(duration);
                default:
                    throw new ArgumentOutOfRangeException("unit", unit, null);
            }
        }
    }

    /// <summary>
    /// The value is entity_id; entity_type is configuration and stays Contact for objects made with
    /// new through the parameterless constructor.
    /// </summary>
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class EntityScriptInput : ScriptInput {
        [DataMember]
        public EntityType entity_type = EntityType.Contact;

        [DataMember]
        public EntityID entity_id;

        public EntityScriptInput() {
        }

        public EntityScriptInput(string name, string description, bool is_optional, EntityType entity_type)
            : base(name, description, is_optional) {
            this.entity_type = entity_type;
        }

        public override bool HasValue {
            get {
                // Any non-null entity_id counts; it is not checked against entity_type.
                return entity_id != null;
            }
        }

        public override ScriptInput Clone () {
            return new EntityScriptInput(name, description, is_optional, entity_type) { entity_id = entity_id };
        }
    }

    /// <summary>
    /// Same shape as EntityScriptInput, with workflow_type as configuration and entity_id as the
    /// value.
    /// </summary>
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class WorkflowScriptInput : ScriptInput {
        [DataMember]
        public WorkflowType workflow_type;

        [DataMember]
        public EntityID entity_id;

        public WorkflowScriptInput() {
        }

        public WorkflowScriptInput(string name, string description, bool is_optional, WorkflowType workflow_type)
            : base(name, description, is_optional) {
            this.workflow_type = workflow_type;
        }

        public override bool HasValue {
            get {
                return entity_id != null;
            }
        }

        public override ScriptInput Clone () {
            return new WorkflowScriptInput(name, description, is_optional, workflow_type) { entity_id = entity_id };
        }
    }

    /// <summary>
    /// The value is a template name; a blank or whitespace-only name counts as unset.
    /// </summary>
    [DataContract]
    public class EmailTemplateScriptInput : ScriptInput {
        [DataMember]
        public string template_name { get; set; }

        public EmailTemplateScriptInput() {
        }

        public EmailTemplateScriptInput(string name, string description, bool is_optional)
            : base(name, description, is_optional) {
        }

        public override bool HasValue {
            get {
                return !string.IsNullOrWhiteSpace(template_name);
            }
        }

        public override ScriptInput Clone () {
            return new EmailTemplateScriptInput(name, description, is_optional) { template_name = template_name };
        }
    }

    /// <summary>
    /// Only company_id decides HasValue: a company_name with no id still counts as unset.
    /// </summary>
    [DataContract]
    public class CompanyScriptInput : ScriptInput {
        [DataMember]
        public EntityID company_id { get; set; }

        [DataMember]
        public string company_name { get; set; }

        public CompanyScriptInput() {
        }

        public CompanyScriptInput(string name, string description, bool is_optional)
            : base(name, description, is_optional) {
        }

        public override bool HasValue {
            get {
                return company_id != null;
            }
        }

        public override ScriptInput Clone () {
            return new CompanyScriptInput(name, description, is_optional) { company_id = company_id };
        }
    }

    /// <summary>
    /// As in CompanyScriptInput, only job_id decides HasValue and job_name is not consulted.
    /// </summary>
    [DataContract]
    public class JobScriptInput : ScriptInput {
        [DataMember]
        public EntityID job_id { get; set; }

        [DataMember]
        public string job_name { get; set; }

        public JobScriptInput() {
        }

        public JobScriptInput(string name, string description, bool is_optional)
            : base(name, description, is_optional) {
        }

        public override bool HasValue {
            get {
                return job_id != null;
            }
        }

        public override ScriptInput Clone () {
            return new JobScriptInput(name, description, is_optional) { job_id = job_id };
        }
    }

    /// <summary>
    /// contact_sources and allow_variable are configuration set by the constructor, while source,
    /// entity_ids and variable_string hold the entered contact.
    /// </summary>
    [DataContract]
    public class ContactScriptInput : ScriptInput {

        /// <summary>
        /// The actual original source that the entity came from.
        /// </summary>
        [DataMember]
        public AllowableContactSources source;

        /// <summary>
        /// If this contact can be a variable value, this indicated so.
        /// </summary>
        [DataMember]
        public bool allow_variable { get; set; }

        /// <summary>
        /// The sources that this contact can come from.
        /// </summary>
        [DataMember]
        public AllowableContactSources contact_sources { get; set; }

        /// <summary>
        /// Only valid when it only comes from Internal Sources, these are the possibilities of contacts.
        /// </summary>
        [DataMember]
        public List<EntityID> entity_ids { get; set; }

        /// <summary>
        /// Only valid when it contains Variable, Contains the Variable value.
        /// </summary>
        [DataMember]
        public string variable_string { get; set; }

        /// <summary>
        /// Neither constructor creates entity_ids, so it stays null until assigned; HasValue checks
        /// for that.
        /// </summary>
        public ContactScriptInput() {
        }

        public ContactScriptInput(string name, string description, bool is_optional, AllowableContactSources contact_sources, bool allow_variable)
            : base(name, description, is_optional) {
            this.contact_sources = contact_sources;
            this.allow_variable = allow_variable;
        }

        /// <summary>
        /// Returns true if there is only one allowable source of contacts, i.e. no options.
        /// </summary>
        public bool OnlyOneSource {
            get {
                // True only when contact_sources equals one declared member of
                // AllowableContactSources exactly; any value that is not itself a declared member
                // gives false. Cast<object> is needed because Enum.GetValues returns an untyped
                // Array.
                return Enum.GetValues(typeof(AllowableContactSources)).Cast<object>().Any((v) => contact_sources == (AllowableContactSources)v);
            }
        }

        public override bool HasValue {
            get {
                // Only the first list entry is tested, so a list whose first entry is null counts
                // as empty even when later entries are set; a non-blank variable_string alone is
                // also enough.
                return (entity_ids != null && entity_ids.Count > 0 && entity_ids[0] != null) ||
                    !string.IsNullOrWhiteSpace(variable_string);
            }
        }

        public override ScriptInput Clone () {
            // entity_ids is assigned by reference, so the copy and the original share one list and
            // changes through either show in both.
            return new ContactScriptInput(name, description, is_optional, contact_sources, allow_variable) {
                entity_ids = entity_ids,
                variable_string = variable_string,
                source = source
            };
        }
    }

    /// <summary>
    /// Maps attribute EntityIDs to their entered text; any entry at all, even one with an empty
    /// string, makes HasValue true.
    /// </summary>
    [DataContract]
    public class AttributesScriptInput : ScriptInput {
        [DataMember]
        public Dictionary<EntityID, string> values = new Dictionary<EntityID, string>();

        public AttributesScriptInput() {
        }

        public AttributesScriptInput(string name, string description, bool is_optional)
            : base(name, description, is_optional) {
        }

        public override bool HasValue {
            get {
                // values must be non-null: Any throws ArgumentNullException on null, and an object
                // created by DataContractSerializer skips the field initializer.
                return values.Any();
            }
        }

        public override ScriptInput Clone () {
            // The copy receives the same dictionary instance, so adding or removing entries
            // through either object affects both.
            return new AttributesScriptInput(name, description, is_optional) { values = values };
        }
    }

    /// <summary>
    /// The value is the html markup; global_gadgets_only is a flag that Clone copies alongside it.
    /// </summary>
    [DataContract]
    public class DashboardScriptInput : ScriptInput {
        [DataMember]
        public string html;

        [DataMember]
        public bool global_gadgets_only;

        public DashboardScriptInput() {
        }

        public DashboardScriptInput(string name, string description, bool is_optional, string html)
            : base(name, description, is_optional) {
            this.html = html;
        }

        public override bool HasValue {
            get {
                return !string.IsNullOrWhiteSpace(html);
            }
        }

        public override ScriptInput Clone() {
            return new DashboardScriptInput(name, description, is_optional, html) { global_gadgets_only = global_gadgets_only };
        }
    }

    /// <summary>
    /// Holds selected attribute EntityIDs, with Context and is_single as configuration; is_single
    /// is only stored here, and nothing in this class limits attribute_ids to one entry.
    /// </summary>
    [DataContract]
    public class AttributeListScriptInput : ScriptInput {

        [DataMember]
        public AttributeSearchContext Context { get; set; }

        [DataMember]
        public bool is_single;

        [DataMember]
        public List<EntityID> attribute_ids = new List <EntityID>();

        public AttributeListScriptInput() {
        }

        public AttributeListScriptInput(string name, string description, bool is_optional, AttributeSearchContext context, bool is_single = false)
            : base(name, description, is_optional) {
            Context = context;
            this.is_single = is_single;
        }

        public override bool HasValue {
            get {
                return attribute_ids.Any();
            }
        }

        public override ScriptInput Clone() {
            // The attribute_ids list is shared with the copy, as in AttributesScriptInput.
            return new AttributeListScriptInput(name, description, is_optional, Context, is_single) { attribute_ids = attribute_ids };
        }
    }

    /// <summary>
    /// current_value is the choice among options; HasValue checks only that it is non-blank, not
    /// that it appears in options.
    /// </summary>
    [DataContract]
    public class ListScriptInput : ScriptInput {
        [DataMember]
        public string[] options;

        [DataMember]
        public string current_value;

        public ListScriptInput() {
        }

        public ListScriptInput(string name, string description, bool is_optional, string[] options)
            : base(name, description, is_optional) {
            this.options = options;
        }

        public override bool HasValue {
            get {
                return !string.IsNullOrWhiteSpace(current_value);
            }
        }

        public override ScriptInput Clone () {
            // The options array is passed by reference, so both objects share it.
            return new ListScriptInput(name, description, is_optional, options) { current_value = current_value };
        }
    }

    /// <summary>
    /// Offers the descriptive names of an enum type as options; the choice is kept as
    /// selected_index into that array, with -1 meaning none.
    /// </summary>
    [DataContract]
    public class EnumScriptInput : ScriptInput {

        [DataMember]
        public string[] options;

        [DataMember]
        public int selected_index = -1;

        /// <summary>
        /// Private and not a DataMember, so DataContractSerializer leaves it out and an object read
        /// back that way has _type null; the JsonProperty attribute exposes it to Json.NET under
        /// the name "type".
        /// </summary>
        [JsonProperty("type")]
        private Type _type;

        public EnumScriptInput() {

        }

        public EnumScriptInput(string name, string description, bool is_optional, Type type)
            : base(name, description, is_optional) {
            _type = type;
            // Clone passes _type back through this constructor, so the copy's options are rebuilt
            // from the type rather than copied.
            options = General.GetEnumDescriptiveNames(type);
        }

        public override bool HasValue
        {
            get
            {
                // Index 0 is a valid selection; only negative values mean unset, and the index is
                // not checked against options.Length.
                return selected_index > -1;
            }
        }

        public override ScriptInput Clone()
        {
            return new EnumScriptInput(name, description, is_optional, _type) { selected_index = selected_index };
        }
    }


    /// <summary>
    /// contact_sources and allow_variable on this object configure the list as a whole, and each
    /// ContactScriptInput entry in values holds one contact.
    /// </summary>
    [DataContract]
    public class ContactsScriptInput : ScriptInput {

        /// <summary>
        /// The actual original source that the entity came from.
        /// </summary>
        [DataMember]
        public AllowableContactSources source;

        /// <summary>
        /// If this can be a variable value, this indicated so.
        /// </summary>
        [DataMember]
        public bool allow_variable { get; set; }

        /// <summary>
        /// The sources that this contact can come from.
        /// </summary>
        [DataMember]
        public AllowableContactSources contact_sources { get; set; }

        /// <summary>
        /// The actual list of contacts.  When it's input, this should just directly map.  When there
        /// was previouslyr a variable used and not overriden then it should map again.
        /// </summary>
        [DataMember]
        public List<ContactScriptInput> values { get; set; }

        /// <summary>
        /// Leaves values null, unlike the configuring constructor, so HasValue and Clone both check
        /// for null.
        /// </summary>
        public ContactsScriptInput() {
        }

        public ContactsScriptInput(string name, string description, bool is_optional, AllowableContactSources contact_sources, bool allow_variable)
            : base(name, description, is_optional) {
            this.contact_sources = contact_sources;
            this.allow_variable = allow_variable;
            values = new List<ContactScriptInput>();
        }

        /// <summary>
        /// Returns true if there is only one allowable source of contacts, i.e. no options.
        /// </summary>
        public bool OnlyOneSource
        {
            get
            {
                // Same test as ContactScriptInput.OnlyOneSource.
                return Enum.GetValues(typeof(AllowableContactSources)).Cast<object>().Any((v) => contact_sources == (AllowableContactSources)v);
            }
        }

        public override bool HasValue {
            get {
                // An entry counts even if it holds no contact; the entries' own HasValue is not
                // consulted.
                return values != null && values.Any();
            }
        }

        public override ScriptInput Clone () {
            // The configuring constructor supplies a fresh empty list and each entry is cloned
            // into it, so the lists are separate, though each cloned entry still shares its
            // entity_ids list with the original entry. The as cast cannot yield null because
            // ContactScriptInput.Clone returns a ContactScriptInput; a null entry in values throws
            // NullReferenceException at ci.Clone().
            ContactsScriptInput cs = new ContactsScriptInput(name, description, is_optional, contact_sources, allow_variable) { source = source };
            if (values != null) {
                foreach (ContactScriptInput ci in values) {
                    cs.values.Add(ci.Clone() as ContactScriptInput);
                }
            }
            return cs;
        }
    }

    /// <summary>
    /// The value is a list of FileStoreInfo; the parameterless constructor leaves it null, the
    /// configuring one creates an empty list, and HasValue allows for both.
    /// </summary>
    [DataContract]
    public class FileStoreScriptInput : ScriptInput {
        [DataMember]
        public List<FileStoreInfo> info_list { get; set; }

        public FileStoreScriptInput() { }

        public FileStoreScriptInput(string name, string description, bool is_optional)
            : base(name, description, is_optional) {
            info_list = new List<FileStoreInfo>();
        }

        public override bool HasValue {
            get {
                return info_list != null && info_list.Any();
            }
        }

        public override ScriptInput Clone() {
            // info_list is shared by reference with the copy.
            return new FileStoreScriptInput(name, description, is_optional) { info_list = info_list };
        }
    }

    /// <summary>
    /// This is what we save to XML, and reference on START for the begin queue conditions.
    /// </summary>
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class FileConverterScriptInput : ScriptInput {
        /// <summary>
        /// -1 marks no converter chosen; HasValue treats 0 and above as chosen, so 0 is a valid ID.
        /// </summary>
        [DataMember]
        public long ConverterID = -1;

        [DataMember]
        public string ConverterName = "";

        public FileConverterScriptInput() { }

        public FileConverterScriptInput(string name, string desc, bool optional)
            : base(name, desc, optional) {
        }

        public override bool HasValue {
            get {
                return ConverterID >= 0;
            }
        }

        public override ScriptInput Clone() {
            return new FileConverterScriptInput(name, description, is_optional) { ConverterID = ConverterID };
        }
    }
}
