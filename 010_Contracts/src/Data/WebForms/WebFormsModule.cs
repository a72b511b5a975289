/*
 * Data types for web forms: QR codes, access grants, form fills and their search filters, form
 * definitions with their attributes, outputs and access, and the resolved values used to generate
 * output documents. FormValue pairs a mime type with a value and drives de-duplication when
 * FormFilePlaceHolderList merges its two placeholder maps. FormDefinitionInfo bundles a definition
 * with its lists and can copy them into another instance through FormAttribute.Copy and
 * FormAccess.Clone. Resolved values pass from ResolvedFormsData into ResolvedFormVariables, which
 * FormOutputGeneratorRequest carries together with the output info, the job ID and the fill ID.
 */
using Contracts.Data.Lexicon.QueryPlanner;
using Contracts.Expressions.Properties;

namespace Contracts.Data.WebForms
{
    /// <summary>
    /// A mime type plus a value, optionally with the value as it was before substitution; equality
    /// and hashing use only MimeType and Value.
    /// </summary>
    public class FormValue
    {
        public string MimeType { get; set; }
        public string ValueBeforeSubstitution { get; set; }
        public string Value { get; set; }

        public FormValue(string mime, string value)
        {
            this.MimeType = mime;
            this.Value = value;
        }

        public FormValue(string mime, string value, string original_value)
        {
            this.ValueBeforeSubstitution = original_value;
            this.MimeType = mime;
            this.Value = value;
        }

        /// <summary>
        /// Value and ValueBeforeSubstitution stay null with this constructor and with the
        /// parameterless one.
        /// </summary>
        public FormValue(string mime)
        {
            this.MimeType = mime;
        }

        public FormValue()
        {
        }
        /// <summary>
        /// Two values are equal when both MimeType and Value match by ordinal string comparison.
        /// ValueBeforeSubstitution is ignored, so values that differ only there count as duplicates
        /// in GetAllFilePlaceHolders.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is FormValue)
            {
                var other = obj as FormValue;
                return this.MimeType == other.MimeType && this.Value == other.Value;
            }
            else
                return false;
        }

        /// <summary>
        /// Built from the same two fields that Equals compares, so equal values get equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return HashHelper.CombineHashes(this.MimeType, this.Value);
        }
    }


    #region Forms

    /// <summary>
    /// Links a QR code Guid to a form definition, its creator and creation time, plus the entity it
    /// points at.
    /// </summary>
    [DataContract]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class FormQRCode
    {
        /// <summary>
        /// Only the definition and creator IDs are created here; id and EntityID stay null.
        /// </summary>
        public FormQRCode()
        {
            this.FormDefinitionID = new EntityID();
            this.CreatedByID = new EntityID();
        }

        /// <summary>
        /// EntityID and EntityType are not among the parameters and keep their defaults.
        /// </summary>
        public FormQRCode(EntityID id, EntityID formDefinitionID, EntityID createdByID, DateTime createdOn, Guid qRCodeGuid)
        {
            this.id = id;
            this.FormDefinitionID = formDefinitionID;
            this.CreatedByID = createdByID;
            this.CreatedOn = createdOn;
            QRCodeGuid = qRCodeGuid;
        }

        [DataMember]
        public EntityID id { get; set; }
        [DataMember]
        public EntityID FormDefinitionID { get; set; }
        [DataMember]
        public EntityID CreatedByID { get; set; }
        [DataMember]
        public DateTime CreatedOn { get; set; }
        [DataMember]
        public EntityID EntityID { get; set; }
        [DataMember]
        public EntityType EntityType { get; set; }
        [DataMember]
        public Guid QRCodeGuid { get; set; }
    }

    /// <summary>
    /// Grants a form to the target named by TargetID, with TargetsUserGroupOrRole giving that
    /// target's entity type.
    /// </summary>
    public class FormAccess
    {       
        public FormAccess()
        {
            this.FormID = new EntityID();
            this.TargetID = new EntityID();
        }

        public EntityID FormID { get; set; } 
        public EntityType TargetsUserGroupOrRole { get; set; } 
        public EntityID TargetID { get; set; } 
        public EntityID id { get; set; } 

        /// <summary>
        /// Returns a new FormAccess with fresh EntityID copies of the form and target IDs and the
        /// same target type; id is not carried over. FormDefinitionInfo.Copy uses this, so the
        /// copied grants share no ID objects with the source.
        /// </summary>
        public object Clone()
        {
            FormAccess form_access = new FormAccess()
            {
                FormID = new EntityID(this.FormID),
                TargetID = new EntityID(this.TargetID),
                TargetsUserGroupOrRole = this.TargetsUserGroupOrRole,
            };

            return form_access;
        }

        public FormAccess(EntityID form_id, EntityType targets_user_group_or_role, EntityID target_id)
        {       
            this.FormID = form_id;
            this.TargetsUserGroupOrRole = targets_user_group_or_role;
            this.TargetID = target_id;
        }
        /// <summary>
        /// Copies the same way Clone does, but as a constructor; a null base_object throws.
        /// </summary>
        public FormAccess(FormAccess base_object)
        {
            this.FormID = new EntityID(base_object.FormID);
            this.TargetID = new EntityID(base_object.TargetID);
            this.TargetsUserGroupOrRole = base_object.TargetsUserGroupOrRole;

        }
    }


    public class FormFilePlaceHolderList
    {
        /// <summary>
        /// Stores key value pairs where the key is a unc path to the file on the file system that is linked to an attribute
        /// and the value is a list of FormValues, which store the mime-type declared for the attribute and the value of the file path as extracted
        /// from the attribute value.
        /// Files contained in this collection will be embedded in the generated document
        /// </summary>
        public Dictionary<string, List<FormValue>> EmbeddableFilePlaceHolders { get; set; }
        /// <summary>
        /// Stores key value pairs where the key is a unc path to the file on the file system that is linked to an attribute
        /// and the value is a list of FormValues, which store the mime-type declared for the attribute and the value of the file path as extracted
        /// from the attribute value.
        /// Files contained in this collection will not be embedded in the generated document
        /// </summary>
        public Dictionary<string, List<FormValue>> NonEmbeddableFilePlaceHolders { get; set; }

        /// <summary>
        /// Returns all placeholders (both embeddable and non embeddable) in a single dictionary using the same structure as the others
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, List<FormValue>> GetAllFilePlaceHolders()
        {
            // Merges both maps into a new dictionary and leaves both sources unchanged; a null map
            // is skipped.
            Dictionary<string, List<FormValue>> result = new();

            if (EmbeddableFilePlaceHolders != null)
            {
                foreach (var kvp in EmbeddableFilePlaceHolders)
                {
                    if (!result.ContainsKey(kvp.Key))
                        result[kvp.Key] = new List<FormValue>();
                    // Embeddable values are appended in full, so duplicates within that map are
                    // kept.
                    result[kvp.Key].AddRange(kvp.Value);
                }
            }

            if (NonEmbeddableFilePlaceHolders != null)
            {
                foreach (var kvp in NonEmbeddableFilePlaceHolders)
                {
                    if (!result.ContainsKey(kvp.Key) || result[kvp.Key] == null)
                        result.Add(kvp.Key, new List<FormValue>());
                    foreach (var fv in kvp.Value)
                    {
                        // A non-embeddable value is added only if no equal FormValue is already
                        // listed. Example: key K with embeddable [pdf:A] and non-embeddable
                        // [pdf:A, png:B] yields [pdf:A, png:B].
                        if (!result[kvp.Key].Contains(fv))
                            result[kvp.Key].Add(fv);
                    }
                }
            }

            return result;
        }
    }

    /// <summary>
    /// One run of filling a form against an entity: who started it and when, its result, its
    /// completion time, its output files and any anonymous link.
    /// </summary>
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class FormFill
	{
        /// <summary>
        /// id stays null; the form change, starter and entity IDs start as new EntityID objects.
        /// </summary>
        public FormFill()
        {
            this.FormChangeID = new EntityID();
            this.StartedBy = new EntityID();
            this.EntityID = new EntityID();
        }

        [DataMember]
        public EntityID id { get; set; }
        [DataMember]
        [PropertyExpression("Name")]
        public string Name { get; set; }
        [DataMember]
        public EntityID FormChangeID { get; set; }
        [DataMember]
        public EntityID StartedBy { get; set; }
        [DataMember]
        public ContactInfo StartedByContactInfo { get; set; }
        [DataMember]
        public EntityID EntityID { get; set; }
        [DataMember]
        public EntityType EntityType { get; set; }
        [DataMember]
        [PropertyExpression("StartedOn")]
        public DateTime StartedOn { get; set; }
        [DataMember]
        [PropertyExpression("Result")]
        public string Result { get; set; }
        [DataMember]
        [PropertyExpression("CompletedOn")]
        public DateTime? CompletedOn { get; set; }
        [DataMember]
        public List<BasicFileInfo> OutputFiles { get; set; }
        [DataMember]
        public Guid? AnonymousLinkGuid { get; set; }
        /// <summary>
        /// Each entry pairs an attribute type with an attribute value under a string key.
        /// </summary>
        [DataMember]
        public Dictionary<string, (AttributeType, AttributeValue)> PrefillAttributeValues { get; set; }

        /// <summary>
        /// Reports completion when CompletedOn has a value and the start time otherwise, formatted
        /// with the current culture, e.g. "Site check, completed &lt;date&gt; by &lt;full
        /// name&gt;"; a null StartedByContactInfo leaves the text ending in "by ".
        /// </summary>
        public override string ToString()
        {
            string action_string = CompletedOn.HasValue ? string.Format("completed {0}", CompletedOn) : string.Format("started {0}", StartedOn);
            return Name + ", " + action_string + " by " + StartedByContactInfo?.FullName;
        }
    }

    /// <summary>
    /// Filters for listing form fills: completion state, entity, free text, date range, form
    /// definition and sort order.
    /// </summary>
    public class FormFillSearchFilters
    {
        [DataMember]
        public IsComplete IsComplete { get; set; }
        [DataMember]
        public EntityID EntityId { get; set; }
        [DataMember]
        public EntityType EntityType { get; set; }
        [DataMember]
        public string FilterText { get; set; }
        [DataMember]
        public DateTime? SearchFrom { get; set; }
        [DataMember]
        public DateTime? SearchTo { get; set; }
        [DataMember]
        public EntityID FormDefinitionID { get; set; }
        [DataMember]
        public FormFillOrderBy OrderBy { get; set; }
        /// <summary>
        /// Defaults to true, so descending order applies unless a caller turns it off.
        /// </summary>
        [DataMember]
        public bool SortDescending { get; set; } = true;
    }

    /// <summary>
    /// A form definition bundled with its history, attributes, outputs and access grants.
    /// </summary>
    [DataContract]
    public class FormDefinitionInfo
    {
        /// <summary>
        /// Leaves every list and the definition null; Copy needs them to be set first.
        /// </summary>
        public FormDefinitionInfo()
        {
        }

        /// <summary>
        /// Starts all four lists empty around the given definition.
        /// </summary>
        public FormDefinitionInfo(FormDefinition form_definition)
        {
            FormDefinition = form_definition;
            FormDefinitionHistoryList = new List<FormDefinitionHistory>();
            FormAttributes = new List<FormAttribute>();
            FormOutputs = new List<FormOutput>();
            FormAccess = new List<FormAccess>();
        }

        public FormDefinitionInfo(FormDefinition formDefinition,
                                        List<FormDefinitionHistory> formDefinitionHistoryList,
                                        List<FormAttribute> form_attributes,
                                        List<FormOutput> form_outputs,
                                        List<FormAccess> formAccess)
        {
            FormDefinition = formDefinition;
            FormDefinitionHistoryList = formDefinitionHistoryList;
            FormAttributes = form_attributes;
            FormOutputs = form_outputs;
            FormAccess = formAccess;
        }

        [DataMember]
        public FormDefinition FormDefinition { get; set; }
        [DataMember]
        public List<FormDefinitionHistory> FormDefinitionHistoryList { get; set; }
        [DataMember]
        public List<FormOutput> FormOutputs { get; set; }
        [DataMember]
        public List<FormAccess> FormAccess { get; set; }
        /// <summary>
        /// Name and FormId read through FormDefinition and return null while it is null.
        /// </summary>
        public string Name
        {
            get
            {
                return FormDefinition?.Name;
            }
        }

        [DataMember]
        public List<FormAttribute> FormAttributes { get; set; }

        public EntityID FormId
        {
            get
            {
                return FormDefinition?.id;
            }
        }

        /// <summary>
        /// Copies this instance into info. Attributes and outputs go through their own Copy into
        /// new objects, access grants go through Clone, and all are appended to info's existing
        /// lists. This FormDefinition and the lists on both sides must be non-null, or the calls
        /// throw. A null attribute or output adds an empty new object, while a null access entry
        /// throws.
        /// </summary>
        public void Copy(FormDefinitionInfo info)
        {
            FormDefinition.Copy(info.FormDefinition);
            foreach (var item in FormAttributes)
            {
                FormAttribute form_attribute = new FormAttribute();
                item?.Copy(form_attribute);
                info.FormAttributes.Add(form_attribute);
            }
            foreach (FormOutput output in FormOutputs)
            {
                FormOutput form_output = new FormOutput();
                output?.Copy(form_output);
                info.FormOutputs.Add(form_output);
            }

            foreach (FormAccess form_access in FormAccess)
            {
                info.FormAccess.Add((FormAccess)form_access.Clone());
            }
        }
    }

    /// <summary>
    /// Maps a placeholder name in a form to an attribute, recording the attribute's name and type
    /// and the placeholder type.
    /// </summary>
    [DataContract]
    public class FormAttribute
    {
        public FormAttribute()
        {
            FormID = new EntityID();
            AttributeID = new EntityID();
        }

        /// <summary>
        /// Takes the id, name and type from attribute, so a null attribute throws; the row's own id
        /// stays unset.
        /// </summary>
        public FormAttribute(EntityID form_id, string placeholder,
                             AttributeInfo attribute, string placeholder_type_name)
        {
            FormID = form_id;
            AttributeID = attribute.id;
            Name = placeholder;
            AttributeName = attribute.name;
            AttributeType = attribute.type;
            PlaceholderTypeName = placeholder_type_name;
        }

        [DataMember] 
        public EntityID id { get; set; }
        [DataMember] 
        public EntityID FormID { get; set; }
        [DataMember] 
        public EntityID AttributeID { get; set; }
        [DataMember] 
        public string AttributeName { get; set; }
        [DataMember] 
        public string Name { get; set; }
        [DataMember] 
        public AttributeType AttributeType { get; set; }
        [DataMember] 
        public string PlaceholderTypeName { get; set; }

		/// <summary>
		/// Writes this attribute's Name, AttributeID, AttributeName and FormID into form; id,
		/// AttributeType and PlaceholderTypeName in form are left as they were.
		/// </summary>
		public void Copy(FormAttribute form)
        {
            form.Name = Name;
            form.AttributeID = AttributeID;
            form.AttributeName = AttributeName;
            form.FormID = FormID;
        }

        /// <summary>
        /// This text also serves as the identity used by Equals and GetHashCode.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} {1} {2} {3} {4}", id, FormID, AttributeID, AttributeName, Name);
        }

        public override int GetHashCode()
        {
            return this.ToString().GetHashCode();
        }

        /// <summary>
        /// Two attributes are equal when their ToString texts match, so id, form, attribute ID,
        /// attribute name and placeholder name all count, while AttributeType and
        /// PlaceholderTypeName do not.
        /// </summary>
        public override bool Equals(object obj)
        {
            FormAttribute other = obj as FormAttribute;
            return other != null && other.ToString() == this.ToString();
        }
    }

    /// <summary>
    /// Links a form fill and one of its outputs to a file change; id starts null, while the other
    /// three IDs start as new objects.
    /// </summary>
    public class FormFillFileChange
    {
        public FormFillFileChange()
        {
            this.FormFillID = new EntityID();
            this.FileChangeID = new EntityID();
            this.OutputID=new EntityID();
        }

        public EntityID FormFillID { get; set; } 
        public EntityID FileChangeID { get; set; } 
        public EntityID id { get; set; }
        public EntityID OutputID { get; set; }
    }

    #endregion Forms

    /// <summary>
    /// Everything needed to generate one output of a form fill: the output info, job, definition
    /// history, resolved variables, attachment mode and the time zone ID for the output.
    /// </summary>
    public class FormOutputGeneratorRequest
    {
        public FormOutputInfo FormOutputInfo { get; set; }
        public EntityID JobId { get; set; }
        public FormDefinitionHistory FormDefinitionHistory { get; set; }
        public ResolvedFormVariables Variables { get; set; }
        public EntityID FormFillId { get; set; }
        public AttachmentMode AttachmentMode { get; set; }
        public string OutputTimeZoneId { get; set; }
    }

    /// <summary>
    /// Paged request for an entity's form fills, with filters and the requesting user; anonymous
    /// defaults to false.
    /// </summary>
    [DataContract]
    public class GetFormFillsForEntityRequestModel
    {
        [DataMember]
        public EntityID entity_id { get; set; }
        [DataMember]
        public EntityType entity_type { get; set; }
        [DataMember]
        public FormFillSearchFilters filters { get; set; }
        [DataMember]
        public int page { get; set; }
        [DataMember]
        public int page_size { get; set; }
        [DataMember]
        public EntityID user_id { get; set; }
        [DataMember]
        public bool? anonymous { get; set; } = false;
    }

    /// <summary>
    /// This class encapsulates resolved form output in legacy Geo-Pack format which consists
    /// of resolved system variables, resolved result placed of UDF regardless of whether they
    /// were actually used in the output document, and a key value pair containing file ids and
    /// the actual setters found in geo-pack attributes that contain files
    /// </summary>
    public class ResolvedFormsData
    {
        /// <summary>
        /// Maps file IDs to the paths found in attributes. It is null when the parameterless
        /// constructor is used, and then both Get methods return null.
        /// </summary>
        public Dictionary<EntityID, string> FilesFound { get; }
        public ResolvedFormVariables FormVariables { get; }
        /// <summary>
        /// results and system_vars are wrapped into a new ResolvedFormVariables with no unified
        /// model.
        /// </summary>
        public ResolvedFormsData(Dictionary<EntityID, string> files_found,
                                 Dictionary<string, object> results,
                                 Dictionary<string, object> system_vars)
        {
            this.FilesFound = files_found;
            this.FormVariables = new ResolvedFormVariables(results, system_vars);
        }

        public ResolvedFormsData() { }

        /// <summary>
        /// Each call returns a new list holding the keys or the values.
        /// </summary>
        public List<EntityID> GetFileIdsFound() => this.FilesFound?.Keys.ToList();
        public List<string> GetFilePathsFound() => this.FilesFound?.Values.ToList();
    }

    /// <summary>
    /// Encapsulates resolved form variables from either system, geo-pack placeholders or both.
    /// In new form builder, geo-pack placeholders are defined with the prefix custom_ to differentiate between system variable namespace
    /// </summary>
    public class ResolvedFormVariables
    {
        /// <summary>
        /// Both dictionaries are assigned by reference from the constructor, not copied.
        /// </summary>
        public Dictionary<string, object> ResultVariables { get; }
        public Dictionary<string, object> SystemVariables { get; }

        public byte[] Signature { get; set; }

        /// <summary>
        /// Returns all form variables together into a case-insensitive dictionary
        /// </summary>
        public Dictionary<string, object> AllVariables
        {
            // Copies ResultVariables into a new case-insensitive dictionary, then writes
            // SystemVariables over it, so system values win on clashing keys. Example: result
            // "Name"="a" and system "NAME"="b" give one entry under "Name" with the value "b".
            // Result keys that differ only by case make the copy throw, and so does a null
            // dictionary. Each read builds a fresh dictionary.
            get
            {
                Dictionary<string, object> all_variables = new (ResultVariables, StringComparer.OrdinalIgnoreCase);
                foreach (KeyValuePair<string, object> kvp in SystemVariables)
                    all_variables[kvp.Key] = kvp.Value;
                return all_variables;
            }
        }

        public ResolvedFormVariables(Dictionary<string, object> results, Dictionary<string, object> system_variables, UnifiedFormModel model = null)
        {
            this.ResultVariables = results;
            this.SystemVariables = system_variables;
            this.UnifiedFormData = model;
        }

        /// <summary>
        /// Leaves both dictionaries null; only UnifiedFormData and Signature can be set afterwards.
        /// </summary>
        public ResolvedFormVariables() { }

        public UnifiedFormModel UnifiedFormData { get; set; }
    }
}
