// Import model written from its callers (001's MYOB engine, 009's BaseConnectorEngine, Project/Task/TaskState here):
// the root, the entity bases, the entities, attributes and the identities that match them on import.
using System.Linq.Expressions;

namespace Contracts.Data.ImportModel
{
    /// <summary>What a connector returns: the entities to import and the attributes to create first.</summary>
    [DataContract(IsReference = true)]
    [Serializable]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ModelRoot
    {
        public ModelRoot()
        {
            Contacts = new List<Contact>();
            Companies = new List<Company>();
            Projects = new List<Project>();
            Attributes = new List<AttributeEntity>();
        }

        [DataMember] public List<Contact> Contacts { get; set; }
        [DataMember] public List<Company> Companies { get; set; }
        [DataMember] public List<Project> Projects { get; set; }
        [DataMember] public List<AttributeEntity> Attributes { get; set; }
        /// <summary>Set by a test run: only entities with IncludedInTestMode are imported.</summary>
        [DataMember] public bool IsTestMode { get; set; }
    }

    /// <summary>Base of every imported entity: how it is imported and how it is found.</summary>
    [DataContract(IsReference = true)]
    [Serializable]
    [KnownType(typeof(PropertyIdentity)), KnownType(typeof(EntityIDIdentity)), KnownType(typeof(AttributeIdentity)), KnownType(typeof(PathIdentity))]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public abstract class ImportEntity
    {
        [DataMember] public ImportMode ImportMode { get; set; }
        [DataMember] public bool IncludedInTestMode { get; set; }
        [DataMember] public IIdentity Identity { get; set; }

        /// <summary>Throws when a field that the action needs is missing.</summary>
        public void Validate(ImportAction action)
        {
            ValidateRequiredFields(action);
        }

        protected abstract void ValidateRequiredFields(ImportAction action);

        /// <summary>Throws when the field that <paramref name="field"/> reads is null, an empty string or an unset date.</summary>
        protected void IsRequired<T>(Expression<Func<T, object>> field) where T : ImportEntity
        {
            object value = field.Compile()((T)this);
            if (value == null || (value is string s && s.Length == 0) || (value is DateTime d && d == default(DateTime)))
            {
                var body = field.Body is UnaryExpression u ? u.Operand : field.Body;
                string name = body is MemberExpression m ? m.Member.Name : body.ToString();
                throw new InvalidOperationException(string.Format("{0} '{1}' is missing the required field {2}", typeof(T).Name, this, name));
            }
        }
    }

    /// <summary>An imported entity that carries attribute values.</summary>
    [DataContract(IsReference = true)]
    [Serializable]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public abstract class AttributedImportEntity : ImportEntity
    {
        protected AttributedImportEntity()
        {
            Attributes = new AttributeList();
        }

        [DataMember] public AttributeList Attributes { get; set; }

        /// <summary>The attributes resolved for this entity on the server, searched by name in expressions.</summary>
        [DataMember] public List<AttributeInfo> MappedAttributes { get; set; }
    }

    /// <summary>Attribute values of an imported entity.</summary>
    [CollectionDataContract]
    [Serializable]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class AttributeList : List<Attribute>
    {
        /// <summary>Builds a list from the given attributes; nulls (unmapped fields) are skipped.</summary>
        public static AttributeList Create(Attribute[] attributes)
        {
            var list = new AttributeList();
            if (attributes != null)
                list.AddRange(attributes.Where(a => a != null));
            return list;
        }
    }

    /// <summary>One attribute value of an imported entity.</summary>
    [DataContract(IsReference = true)]
    [Serializable]
    [KnownType(typeof(Address)), KnownType(typeof(Contact)), KnownType(typeof(Company))]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class Attribute : IAttribute
    {
        public Attribute() { }
        public Attribute(EntityID attribute_id, object value)
        {
            AttributeID = attribute_id;
            Value = value;
        }

        [DataMember] public EntityID AttributeID { get; set; }
        [DataMember] public object Value { get; set; }

        public override string ToString() => AttributeID + "=" + Value;
    }

    /// <summary>An attribute definition the import creates before the entities that use it.</summary>
    [DataContract(IsReference = true)]
    [Serializable]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class AttributeEntity : ImportEntity
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public AttributeType Type { get; set; }

        protected override void ValidateRequiredFields(ImportAction action)
        {
            this.IsRequired<AttributeEntity>(a => a.Name);
        }

        public override string ToString() => Name;
    }

    /// <summary>A postal address given as an attribute value.</summary>
    [DataContract]
    [Serializable]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class Address
    {
        [DataMember] public string Address1 { get; set; }
        [DataMember] public string Suburb { get; set; }
        [DataMember] public string State { get; set; }
        [DataMember] public string Country { get; set; }
        [DataMember] public string PostCode { get; set; }

        public override string ToString() =>
            string.Join(", ", new[] { Address1, Suburb, State, PostCode, Country }.Where(p => !string.IsNullOrEmpty(p)));
    }

    [DataContract(IsReference = true)]
    [Serializable]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class Contact : AttributedImportEntity, IIdentifyByEntityID, IIdentifyByAttribute, IIdentifyByProperty
    {
        [DataMember] public string FirstName { get; set; }
        [DataMember] public string LastName { get; set; }
        [DataMember] public string Email { get; set; }

        protected override void ValidateRequiredFields(ImportAction action)
        {
            if (action == ImportAction.Create)
                this.IsRequired<Contact>(c => c.LastName);
        }

        public override string ToString() => (FirstName + " " + LastName).Trim();

        public void IdentifyByEntityID(EntityID entity_id) { Identity = new EntityIDIdentity(entity_id); }
        public void IdentifyByAttribute(IAttribute attrib) { Identity = new AttributeIdentity(attrib, this); }
        public void IdentifyByProperty(string property_name) { Identity = new PropertyIdentity(property_name, this); }
    }

    [DataContract(IsReference = true)]
    [Serializable]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class Company : AttributedImportEntity, IIdentifyByAttribute, IIdentifyByProperty
    {
        public Company()
        {
            StaffContacts = new List<Contact>();
        }

        [DataMember] public string Name { get; set; }
        [DataMember] public List<Contact> StaffContacts { get; set; }

        protected override void ValidateRequiredFields(ImportAction action)
        {
            if (action == ImportAction.Create)
                this.IsRequired<Company>(c => c.Name);
        }

        public override string ToString() => Name;

        public void IdentifyByAttribute(IAttribute attrib) { Identity = new AttributeIdentity(attrib, this); }
        public void IdentifyByProperty(string property_name) { Identity = new PropertyIdentity(property_name, this); }
    }

    [DataContract(IsReference = true)]
    [Serializable]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class Folder : AttributedImportEntity, IAssociable, IIdentifyByProperty
    {
        public Folder()
        {
            Files = new List<File>();
            Folders = new List<Folder>();
            Associations = new List<Association>();
        }

        [DataMember] public string Name { get; set; }
        [DataMember] public List<File> Files { get; set; }
        [DataMember] public List<Folder> Folders { get; set; }
        [DataMember] public List<Association> Associations { get; set; }

        protected override void ValidateRequiredFields(ImportAction action)
        {
            this.IsRequired<Folder>(f => f.Name);
        }

        public override string ToString() => Name;

        public void IdentifyByProperty(string property_name) { Identity = new PropertyIdentity(property_name, this); }
    }

    [DataContract(IsReference = true)]
    [Serializable]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class File : AttributedImportEntity, IIdentifyByProperty
    {
        [DataMember] public string Name { get; set; }

        protected override void ValidateRequiredFields(ImportAction action)
        {
            this.IsRequired<File>(f => f.Name);
        }

        public override string ToString() => Name;

        public void IdentifyByProperty(string property_name) { Identity = new PropertyIdentity(property_name, this); }
    }

    /// <summary>Links the entity that holds it to another imported entity.</summary>
    [DataContract(IsReference = true)]
    [Serializable]
    [KnownType(typeof(Contact)), KnownType(typeof(Company)), KnownType(typeof(Project)), KnownType(typeof(Task)), KnownType(typeof(Folder)), KnownType(typeof(File))]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class Association
    {
        [DataMember] public ImportEntity Target { get; set; }
    }

    /// <summary>Counts of what an import did.</summary>
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ImportResults
    {
    }

    /// <summary>Matches an entity by the values of one or more of its properties ("Name|TaskTypeName").</summary>
    [DataContract]
    [Serializable]
    public class PropertyIdentity : IIdentity
    {
        public PropertyIdentity() { }
        public PropertyIdentity(string property_name, ImportEntity entity)
        {
            PropertyName = property_name;
            UniqueID = string.Join("|", property_name.Split('|').Select(p =>
            {
                var prop = entity.GetType().GetProperty(p);
                if (prop == null) throw new ArgumentException(string.Format("{0} has no property '{1}'", entity.GetType().Name, p));
                return Convert.ToString(prop.GetValue(entity, null), CultureInfo.InvariantCulture);
            }));
        }

        [DataMember] public string PropertyName { get; set; }
        [DataMember] public string UniqueID { get; set; }
    }

    /// <summary>Matches an entity by its id on the server.</summary>
    [DataContract]
    [Serializable]
    public class EntityIDIdentity : IIdentity
    {
        public EntityIDIdentity() { }
        public EntityIDIdentity(EntityID entity_id) { EntityID = entity_id; }

        [DataMember] public EntityID EntityID { get; set; }
        public string UniqueID => EntityID == null ? null : EntityID.ToURIString();
    }

    /// <summary>Matches an entity by the value of one of its attributes.</summary>
    [DataContract]
    [Serializable]
    public class AttributeIdentity : IIdentity
    {
        public AttributeIdentity() { }
        public AttributeIdentity(IAttribute attrib, ImportEntity entity)
        {
            if (attrib == null) throw new ArgumentNullException(nameof(attrib), "No attribute to identify " + entity + " by");
            AttributeID = attrib.AttributeID;
            Value = Convert.ToString(attrib.Value, CultureInfo.InvariantCulture);
        }

        [DataMember] public EntityID AttributeID { get; set; }
        [DataMember] public string Value { get; set; }
        public string UniqueID => (AttributeID == null ? "" : AttributeID.ToURIString()) + "=" + Value;
    }

    /// <summary>Matches a project by its job path.</summary>
    [DataContract]
    [Serializable]
    public class PathIdentity : IIdentity
    {
        public PathIdentity() { }
        public PathIdentity(string path) { Path = path; }

        [DataMember] public string Path { get; set; }
        public string UniqueID => Path;
    }
}
