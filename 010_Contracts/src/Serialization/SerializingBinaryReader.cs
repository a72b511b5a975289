/*
 * Decodes a binary stream into project, file, attribute, contact, CAD-publish and
 * operation-response objects, reading each field in a fixed order that mirrors the sender's
 * layout. The constructor settles a numeric stream version, and many readers check it to decide
 * whether newer trailing fields are present. Most optional values carry a leading boolean: false
 * means null and nothing else is read for that value. Attribute headers and constraints are cached
 * per reader instance, so the first occurrence in a stream carries full data and later ones carry
 * only an ID. Because of this, the stream must be read strictly in order by one reader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Contracts.Data;
using Contracts.DocManagement;
using Contracts.Responses;
using Contracts.Data.Microsoft365Session;
using System.Reflection;
using Contracts.Data.WebForms;
using Contracts.Databases;

namespace Contracts.Serialization
{
	/// <summary>
	/// Extends BinaryReader, hides several base members with its own versions, and keeps per-stream
	/// caches, so one instance should decode one stream from its start.
	/// </summary>
	[Obfuscation (Exclude = true)]
	public class SerializingBinaryReader : BinaryReader
	{
        // REMEMBER TO UPDATE CLIENT INFO
        public const int READER_VERSION = 60002;
        /// <summary>
        /// Stream format version decided in the constructor; readers compare it with thresholds
        /// such as 3, 40001, 40002, 40003, 50001 and 60001 to skip fields an older sender never
        /// wrote.
        /// </summary>
        private int _version;
        /// <summary>
        /// Attribute headers already decoded from this stream, keyed by attribute ID; a repeated ID
        /// in the stream is followed by no header body.
        /// </summary>
        private Dictionary<EntityID, AttributeInfo> _tracked_attrib_headers = new Dictionary<EntityID, AttributeInfo>();
        /// <summary>
        /// Constraints already decoded from this stream, keyed by their numeric id; a repeated id
        /// is followed by no name or constraint strings.
        /// </summary>
        private Dictionary<long, AttributeConstraint> _tracked_contraints = new Dictionary<long, AttributeConstraint>();
        /// <summary>
        /// Parsed form of the remote version string; it is set only when the caller passes one and
        /// stays null otherwise.
        /// </summary>
        private Version _version_info;

		public SerializingBinaryReader (Stream s, string remote_version = null)
			: base(s)
		{
            if (remote_version != null )
            {
                _version_info = Version.Parse(remote_version);
                // Only 4.0.0.x with a revision of 38 or lower skips the header; a major or minor
                // value other than 4 and 0 always reads it.
                if (_version_info.Major == 4 && _version_info.Minor == 0 && _version_info.Build == 0 && _version_info.Revision <= 38)
                {
                    _version = 1; // Very very very legacy v4.38 reader doesn't send version number.
                } else
                {
                    _version = ReadInt32();
                }
            } else
            {
                _version = ReadInt32(); // Assume this reader is also latest version
            }
		}

		/// <summary>
		/// Hides rather than overrides the base Dispose, so a call through a BinaryReader or
		/// IDisposable reference goes straight to the base implementation; both paths end in base
		/// disposal.
		/// </summary>
		public new void Dispose()
		{
			base.Dispose();
        }

        /// <summary>
        /// Reads a flagged project record: identity, text fields, creator, attributes, inheritance
        /// flags, parent ID and three child counts, all in wire order.
        /// </summary>
        public ProjectInfo ReadProjectInfo()
        {
            if (ReadBoolean() == false)
                return null;

            ProjectInfo p = new ProjectInfo();
            p.id = ReadEntityID();
            p.name = ReadString();
            p.description = ReadString();
            p.creator_id = ReadEntityID();
            p.create_date = ReadDateTime();
            p.creator_name = ReadString();
            p.attributes = ReadAttributes();
            p.always_display_parent = ReadBoolean();
            p.inherits_file_naming_rules = ReadBoolean();
            p.inherit_permissions = ReadBoolean();
            p.parent_project_id = ReadEntityID();
            p.num_children = ReadInt32();
            p.num_folders = ReadInt32();
            p.num_td_projects = ReadInt32();
            return p;
        }

        /// <summary>
        /// A false flag gives null, while a true flag with a count of 0 gives an empty list.
        /// Entries come from ReadProjectInfo, so an entry whose own flag is false is added as null.
        /// </summary>
        public List<ProjectInfo> ReadProjectInfos()
        {
            if (ReadBoolean() == false)
                return null;

            List<ProjectInfo> list = new List<ProjectInfo>();
            int count = ReadInt32();
            for (int i = 0; i < count; i++)
            {
                list.Add(ReadProjectInfo());
            }
            return list;
        }

        /// <summary>
        /// Reads a file record whose tail grows with _version. For example, at version 3 it reads
        /// has_layouts and has_folder_references and then returns; at 50001 it also reads the
        /// Microsoft 365 session; only from 60001 are has_geometry and has_properties read. Every
        /// field before last_user_id is present at all versions.
        /// </summary>
        public Data.FileInfo ReadFileInfo()
        {
            if (ReadBoolean() == false)
                return null;

            Data.FileInfo info = new Data.FileInfo();
            info.file_id = ReadEntityID();
            info.file_name = ReadString();
            info.file_size = ReadInt64();
            info.file_type = (FileType) ReadInt16();
            info.has_file_access = ReadBoolean();
            info.preview_state = (PreviewState) ReadInt16();
            info.has_references = ReadBoolean();
            info.latest_version = ReadInt32();
            info.is_link_source = ReadBoolean();
            info.link_path = ReadString();
            info.link_source_id = ReadEntityID();
            info.path = ReadString();
            info.version = ReadInt32();
            info.active_check_out = ReadCheckOutInfo();
            info.active_folder_check_out = ReadCheckOutInfo();
            info.file_created_utc = ReadDateTime();
            info.file_modified_utc = ReadDateTime();
            info.folder_id = ReadEntityID();
            info.last_change_time = ReadDateTime();
            info.last_change_type = ReadFileChangeType();
            info.last_user_name = ReadString();
            // The last user's ID is absent in version-1 streams, so last_user_id keeps its default
            // there.
            if (_version > 1)
            {
                info.last_user_id = ReadEntityID();
            }
            info.file_access = ReadRoleAccessType();
            info.attributes = ReadAttributes();
            info.change_attribs = ReadAttributes();
            info.flattened_parent_attributes = ReadSourcedAttributes();
            info.display_name = ReadString();
            info.file_lock = ReadLockInfo();
            info.is_referenced = ReadBoolean();

            // Added for 4.0.0.3
            if (_version < 3)
                return info;

            info.has_layouts = ReadBoolean();
            info.has_folder_references = ReadBoolean();

            if (_version < 50001) return info; // ver - MSO
            // The session object has its own presence flag, so a sender at 50001 or later still
            // writes one boolean even when there is no session.
            info.Microsoft365Session = ReadMsSession(); 

            if (_version < 60001) return info; // ver - DRC
            info.has_geometry = ReadBoolean();
            info.has_properties = ReadBoolean();

            return info;
        }

        /// <summary>
        /// A false flag gives null; otherwise the session ID, user ID and URL are read in that
        /// order through the object initializer.
        /// </summary>
        private Microsoft365Session ReadMsSession()
        {
            if (ReadBoolean() == false)
                return null;

            var res = new Microsoft365Session()
            {
                id = ReadEntityID(),
                UserID = ReadEntityID(),
                URL = ReadString()
            };

            return res;
        }

        /// <summary>
        /// Reads a flagged lock: the entity it is held for, that entity's type as an Int32, and a
        /// display name.
        /// </summary>
        private LockInfo ReadLockInfo()
        {
            if (ReadBoolean() == false)
                return null;

            LockInfo info = new LockInfo();
            info.locked_for_id = ReadEntityID();
            info.locked_for_type = (EntityType) ReadInt32();
            info.cosmetic_lock_name = ReadString();
            return info;
        }

        /// <summary>
        /// A false flag gives null, and a count of 0 gives a new empty list so callers can tell
        /// "none" from "not sent". Each entry is read through ReadSourcedAttribute, so a false
        /// per-entry flag adds a null element.
        /// </summary>
        private List<SourcedAttributeInfo> ReadSourcedAttributes()
        {
            if (ReadBoolean() == false)
                return null;

            int count = ReadInt32();
            if (count == 0)
                return new List<SourcedAttributeInfo>();
            List<SourcedAttributeInfo> list = new List<SourcedAttributeInfo>();
            for (int i = 0; i < count; i++)
            {
                SourcedAttributeInfo info = ReadSourcedAttribute();
                list.Add(info);
            }
            return list;
        }

        /// <summary>
        /// Pairs an attribute with the entity it came from; the attribute part goes through
        /// ReadAttribute and so uses the shared header and constraint caches.
        /// </summary>
        private SourcedAttributeInfo ReadSourcedAttribute()
        {
            if (ReadBoolean() == false)
                return null;

            SourcedAttributeInfo info = new SourcedAttributeInfo();
            info.source_id = ReadEntityID();
            info.source_type = (EntityType) ReadInt32();
            info.attribute = ReadAttribute();
            return info;
        }

        /// <summary>
        /// Same null-versus-empty rule as the other list readers; any null entries returned by
        /// ReadAttribute are kept in the list.
        /// </summary>
        public List<AttributeInfo> ReadAttributes()
        {
            if (ReadBoolean() == false)
                return null;

            int count = ReadInt32();
            if (count == 0)
                return new List<AttributeInfo>();
            List<AttributeInfo> list = new List<AttributeInfo>();
            for (int i = 0; i < count; i++)
            {
                AttributeInfo info = ReadAttribute();
                list.Add(info);
            }
            return list;
        }

        /// <summary>
        /// Reads a flagged attribute. The header comes from the per-stream cache or the stream. The
        /// visibility constraint, visibility flag and value are then set on the object returned by
        /// CopyWithoutValue, and the header's type selects how the value bytes are decoded.
        /// </summary>
        public AttributeInfo ReadAttribute()
        {
            if (ReadBoolean() == false)
                return null;

            AttributeInfo info = ReadAttributeHeader().CopyWithoutValue();
            info.visibility_constraint = ReadAttributeConstraint();
            info.is_visible = ReadBoolean();
            info.value = ReadAttributeValue(info.type);
            // The per-use order field exists only from version 40003; below that, whatever order
            // CopyWithoutValue supplied is left as it is.
            if (_version >= 40003)
                info.order = ReadInt32();
            return info;
        }

        /// <summary>
        /// After the flag comes a 64-bit id. If that id was decoded earlier in this stream, the
        /// cached object is returned and nothing more is read. Otherwise a name and constraint
        /// string follow and are cached. For example, id 7 seen twice reads two strings the first
        /// time and none the second. Callers share the same cached instance.
        /// </summary>
        private AttributeConstraint ReadAttributeConstraint()
        {
            if (ReadBoolean() == false)
                return null;

            long id = ReadInt64();

            // If no id, its a description of a constraint
            // which will be populated at some point later
            if (_tracked_contraints.ContainsKey(id))
                return _tracked_contraints[id];
            
            // Really this should never happen so long as client is used
            // to connect from the messaging code's perspective
            AttributeConstraint attributeConstraint = new AttributeConstraint();
            attributeConstraint.id = id;
            attributeConstraint.name = ReadString();
            attributeConstraint.constraint = ReadString();

            _tracked_contraints[id] = attributeConstraint;

            return attributeConstraint;
        }

        /// <summary>
        /// Unlike most readers here, this has no leading null flag: it starts straight with a
        /// count. Each entry carries its own type code, because there is no header to supply it,
        /// and that type drives ReadAttributeValue.
        /// </summary>
        public AttributeStringValueCollection ReadAttributeStringValueCollection()
        {
            AttributeStringValueCollection dictionary = new AttributeStringValueCollection();
            int count = ReadInt32();
            for (int i = 0; i < count; i++)
            {
                string name = ReadString();
                AttributeType type = (AttributeType) ReadInt32();
                AttributeValue value = ReadAttributeValue(type);
                dictionary[name] = (type, value);
            }
            return dictionary;
        }

        /// <summary>
        /// Value layout is an outer presence flag, the value's entity ID, then an inner flag saying
        /// whether a payload follows. An outer false returns null. An inner false returns a typed
        /// object holding only value_id.
        /// </summary>
        private AttributeValue ReadAttributeValue(AttributeType t)
        {
            bool has_value = ReadBoolean();
            if (has_value == false)
                return null;
            EntityID id = ReadEntityID();
            has_value = ReadBoolean();

            switch (t)
            {
                // User and Contact share one encoding; the payload is a flagged contact record.
                case AttributeType.User:
                case AttributeType.Contact:
                    {
                        AttributeContactValue av = new AttributeContactValue();
                        av.value_id = id;
                        if (has_value)
                            av.Contact = ReadContact();
                        return av;
                    }
                case AttributeType.Company:
                    {
                        AttributeCompanyValue av = new AttributeCompanyValue();
                        av.value_id = id;
                        if (has_value)
                            av.Company = ReadCompany();
                        return av;
                    }
                case AttributeType.Address:
                    {
                        AttributeAddressValue av = new AttributeAddressValue();
                        av.value_id = id;
                        if (has_value)
                            av.Address = ReadAddress();
                        return av;
                    }
                case AttributeType.Coordinate:
                    {
                        AttributeCoordinateValue av = new AttributeCoordinateValue();
                        av.value_id = id;
                        if (has_value)
                            av.Coordinate = ReadCoordinate();
                        return av;
                    }
                // Dates have a version-dependent layout, so they are handled by
                // ReadAttributeDateValue.
                case AttributeType.Date:
                    return ReadAttributeDateValue(id, has_value);
                case AttributeType.Real:
                    {
                        AttributeValue av = new AttributeValue();
                        av.value_id = id;
                        if (has_value)
                            av.Value = ReadDouble();
                        return av;
                    }
                // An enum payload is two fields: the chosen enum item's ID, then its text, which
                // is stored as the value.
                case AttributeType.Enum:
                    {
                        AttributeValue av = new AttributeValue();
                        av.value_id = id;
                        if (has_value)
                        {
                            av.enum_id = ReadEntityID();
                            av.Value = ReadString();
                        }
                        return av;
                    }
                case AttributeType.YesNo:
                    {
                        AttributeYesNoValue av = new AttributeYesNoValue();
                        av.value_id = id;
                        if (has_value)
                            av.YesNo = (AttributeYesNo) ReadInt16();
                        return av;
                    }
                case AttributeType.Integer:
                    {
                        AttributeValue av = new AttributeValue();
                        av.value_id = id;
                        if (has_value)
                            av.Value = ReadInt32();
                        return av;
                    }
                case AttributeType.String:
                    {
                        AttributeValue av = new AttributeValue();
                        av.value_id = id;
                        if (has_value)
                            av.Value = ReadString();
                        return av;
                    }
                // For an unrecognised type only the ID and inner flag have been consumed, and null
                // is returned.
                default:
                    return null;
            }
        }

        /// <summary>
        /// From version 60002 (&gt; 60001), a present value carries one more flag. True means ticks
        /// plus an IsUTCCorrected boolean stored in an AttributeDateValue. False means plain ticks
        /// wrapped in an AttributeValue. Older streams always use the plain form. Example: at 60002
        /// with flags true, true, the reader reads ticks and then the UTC flag.
        /// </summary>
        private AttributeValue ReadAttributeDateValue(EntityID id, bool has_value) 
        {
            if (this._version > 60001)
            {
                // Its a struct
                AttributeDateValue av = new AttributeDateValue();
                av.value_id = id;
                if (!has_value)
                {
                    return av;
                }

                var has_utc_struct = ReadBoolean();
                if (has_utc_struct)
                {
                    av.Value = ReadDateTime();
                    av.IsUTCCorrected = ReadBoolean();
                    return av;
                }
                else
                {
                    return new AttributeValue(ReadDateTime()) { value_id = id };
                }
            }
            if (has_value == false)
            {
                return new AttributeValue() { value_id = id };
            }

            return new AttributeValue(ReadDateTime()) { value_id = id };
        }

        /// <summary>
        /// Reads a flagged company, including its own attribute list. That list uses the same
        /// header and constraint caches as the enclosing attribute.
        /// </summary>
        private CompanyInfo ReadCompany()
        {
            if (ReadBoolean() == false)
                return null;

            CompanyInfo c = new CompanyInfo();
            c.id = ReadEntityID();
            c.name = ReadString();
            c.active = ReadBoolean();
            c.created_by = ReadEntityID();
            c.updated_date = ReadDateTime();
            c.create_date = ReadDateTime();
            c.attributes = ReadAttributes();
            return c;
        }

        /// <summary>
        /// Contact fields are read in wire order, with the nested attribute list placed before the
        /// is_user flag.
        /// </summary>
        private ContactInfo ReadContact()
        {
            if (ReadBoolean() == false)
                return null;

            ContactInfo c = new ContactInfo();
            c.id = ReadEntityID();
            c.first_name = ReadString();
            c.last_name = ReadString();
            c.email = ReadString();
            c.active = ReadBoolean();
            c.create_date = ReadDateTime();
            c.attributes = ReadAttributes();
            c.is_user = ReadBoolean();
            return c;
        }

        /// <summary>
        /// A flag is followed by a type-name string. Only the name of EmailDocumentSpecificData is
        /// recognised; any other name returns null after consuming just the flag and that string.
        /// </summary>
        public DocumentSpecificData ReadDocumentSpecificData()
        {
            if (this.ReadBoolean() == false)
                return null;

            string t = this.ReadString();
            if (t == typeof(EmailDocumentSpecificData).Name)
                return this.ReadEmailDocumentSpecificData();
            else
                return null;
        }

        /// <summary>
        /// Has no leading null flag of its own, because ReadDocumentSpecificData already read it. A
        /// count of 0 still yields an empty, non-null references list.
        /// </summary>
        public EmailDocumentSpecificData ReadEmailDocumentSpecificData()
        {
            EmailDocumentSpecificData d = new EmailDocumentSpecificData();
            d.message_id = this.ReadString();
            d.references = new List<string>();
            int num = this.ReadInt32();
            for (int i = 0; i < num; i++)
                d.references.Add(this.ReadString());

            return d;
        }

        /// <summary>
        /// Two doubles in x, y order after the presence flag.
        /// </summary>
        private Coordinate ReadCoordinate()
        {
            if (this.ReadBoolean() == false)
                return null;

            Coordinate c = new Coordinate();
            c.x = this.ReadDouble();
            c.y = this.ReadDouble();
            return c;
        }

        /// <summary>
        /// Streams below 40001 end after country. Newer ones carry latitude and longitude, each
        /// behind its own flag, so either can be absent and left at its default.
        /// </summary>
        private Address ReadAddress()
        {
            if (this.ReadBoolean() == false)
                return null;

            Address c = new Address();
            c.address1 = this.ReadString();
            c.address2 = this.ReadString();
            c.suburb = this.ReadString();
            c.state = this.ReadString();
            c.postcode = this.ReadString();
            c.country = this.ReadString();
            if (this._version < 40001)
                return c;

            if (this.ReadBoolean())
                c.geocoded_latitude = this.ReadDouble();
            if (this.ReadBoolean())
                c.geocoded_longitude = this.ReadDouble();
            return c;
        }

        /// <summary>
        /// Reads an attribute ID and returns the cached header for a repeated ID without reading
        /// more. For a new ID, the header is cached before its body is read, and then the fields
        /// follow in fixed order. Callers receive the cached instance itself.
        /// </summary>
        private AttributeInfo ReadAttributeHeader()
        {
            EntityID id = this.ReadEntityID();

            // We have already received this one - return from the tracking state
            if (_tracked_attrib_headers.ContainsKey(id))
                return _tracked_attrib_headers[id];

            AttributeInfo i = new AttributeInfo();
            i.attribute_id = id;

            // Doesn't exist, create it and track it for the next time its used this read
            _tracked_attrib_headers[id] = i;

            i.type = (AttributeType) this.ReadInt32();
            i.name = this.ReadString();
            i.display_name = this.ReadString();
            i.description = this.ReadString();
            i.optional = this.ReadBoolean();
            i.order = this.ReadInt32();
            i.input_mask = this.ReadString();
            i.is_auto_increment = this.ReadBoolean();
            i.auto_increment_start = this.ReadInt32();
            i.read_only = this.ReadBoolean();
            i.workflow_id = this.ReadEntityID();
            i.enum_items = this.ReadEnumItems();
            return i;
        }

        /// <summary>
        /// A false flag gives null. Items whose own flag is false are dropped, so a count of 3 with
        /// one null item yields a list of 2.
        /// </summary>
        private List<AttributeEnumItem> ReadEnumItems()
        {
            if (this.ReadBoolean() == false)
                return null;

            int count = this.ReadInt32();
            List<AttributeEnumItem> list = new List<AttributeEnumItem>();
            for (int i = 0; i < count; i++)
            {
                AttributeEnumItem item = this.ReadAttributeEnumItem();
                if (item != null)
                    list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// From version 60001 each enum item carries a visibility constraint that goes through the
        /// shared constraint cache, so a repeated constraint id is followed by no strings.
        /// </summary>
        private AttributeEnumItem ReadAttributeEnumItem()
        {
            if (this.ReadBoolean() == false)
                return null;

            AttributeEnumItem i = new AttributeEnumItem();
            i.id = this.ReadEntityID();
            i.display_name = this.ReadString();
            i.value = this.ReadString();
            i.enum_id = this.ReadEntityID();
            i.hidden = this.ReadBoolean();
            if (this._version >= 60001)
            {
                i.visibility_constraint = ReadAttributeConstraint();
            }
            return i;
        }

        /// <summary>
        /// machine_id is written only from version 40002; older streams end after the user ID.
        /// </summary>
        private CheckOutInfo ReadCheckOutInfo()
        {
            if (this.ReadBoolean() == false)
                return null;

            CheckOutInfo i = new CheckOutInfo();
            i.checkout_time = this.ReadDateTime();
            i.checkout_user_name = this.ReadString();
            i.checkout_user_id = this.ReadEntityID();
            if (this._version < 40002)
                return i;

            i.machine_id = this.ReadString();
            return i;
        }

        private RoleAccessType ReadRoleAccessType()
        {
            return (RoleAccessType) this.ReadInt32();
        }

        private FileChangeType ReadFileChangeType()
        {
            return (FileChangeType) this.ReadInt32();
        }

        /// <summary>
        /// The Int64 is taken as DateTime ticks, so the result has Kind Unspecified whatever time
        /// zone the sender meant.
        /// </summary>
        private DateTime ReadDateTime()
        {
            return new DateTime(ReadInt64());
        }

        /// <summary>
        /// Layout is a flag, Int64 table part, Int32 instance part, then a GUID as a flagged
        /// string. The GUID string must be present and parseable, or Guid.Parse throws.
        /// </summary>
        public EntityID ReadEntityID()
        {
            if (this.ReadBoolean() == false)
                return null;

            long tbl = this.ReadInt64();
            int ins = this.ReadInt32();
            Guid guid = Guid.Parse(this.ReadString());
            return new EntityID(tbl, ins, guid);
        }
        /// <summary>
        /// Every response starts with class name, sequence number, level, message and a server
        /// event GUID; the class name then selects the body. For "DataOperationResponse`1" (the
        /// .NET name of a one-parameter generic), a second string names the payload type. An
        /// unrecognised class or payload name returns null after reading the header.
        /// </summary>
        public Contracts.Responses.OperationResponse ReadOperationResponse()
        {
            string class_name = this.ReadString();

            int seq = this.ReadInt32();
            OperationResponseLevel level = (OperationResponseLevel) this.ReadInt32();
            string message = this.ReadString();
            Guid sid = Guid.Parse(this.ReadString());

            if (class_name == "FileInfoListResponse")
            {
                // The list response's body is decoded by Read(FileInfoListResponse), which reads
                // TotalToSend followed by a counted run of file records.
                FileInfoListResponse r = new FileInfoListResponse(seq, level, message, "27CD4419");
                r.ServerEventID = sid;
                this.Read(r);
                return r;
            } else if (class_name == "DataOperationResponse`1")
            {
                string type = this.ReadString();

                if (type.Equals("List<FolderColumn>"))
                {
                    DataOperationResponse<List<FolderColumn>> r = new DataOperationResponse<List<FolderColumn>>(seq);
                    // A false data flag leaves r.data unset; a true flag always creates a list,
                    // which may be empty.
                    bool has_data = this.ReadBoolean();
                    if (has_data)
                    {
                        r.data = new List<FolderColumn>();
                        this.Read(r.data);
                    }
                    return r;
                } else if (type.Equals("List<EntityID>"))
                {
                    DataOperationResponse<List<EntityID>> r = new DataOperationResponse<List<EntityID>>(seq);
                    bool has_data = this.ReadBoolean();
                    if (has_data)
                    {
                        r.data = new List<EntityID>();
                        this.Read(r.data);
                    }
                    return r;
                }
            }

            return null;
        }

        /// <summary>
        /// Reads a flagged folder column. Its attribute goes through ReadAttribute and the shared
        /// caches, followed by sort, visibility, width, column type and sort direction.
        /// </summary>
        private FolderColumn ReadFolderColumn()
        {
            if (this.ReadBoolean() == false)
                return null;

            FolderColumn c = new FolderColumn();
            c.attribute_info = this.ReadAttribute();
            c.sort_index = this.ReadInt32();
            c.visible = this.ReadBoolean();
            c.width = this.ReadInt32();
            c.column_type = (FolderColumnType) this.ReadInt32();
            c.sort = (FolderSort) this.ReadInt32();
            return c;
        }

        /// <summary>
        /// No null flag here; the caller's has_data flag plays that role, and any null columns are
        /// still added.
        /// </summary>
        private void Read(List<FolderColumn> list)
        {
            int count = this.ReadInt32();
            for (int i = 0; i < count; i++)
                list.Add(this.ReadFolderColumn());
        }

        private void Read(List<EntityID> list)
        {
            int count = this.ReadInt32();
            for (int i = 0; i < count; i++)
                list.Add(this.ReadEntityID());
        }

        /// <summary>
        /// Every string in this format carries a presence flag, so a null string costs one byte and
        /// is kept distinct from an empty one. Because this hides the base method, calls through a
        /// BinaryReader reference skip the flag and misread the stream.
        /// </summary>
        public new string ReadString()
        {
            if (this.ReadBoolean() == false)
                return null;

            return base.ReadString();
        }

        /// <summary>
        /// TotalToSend is read before the count of files actually in this message, and the two
        /// values are not compared here.
        /// </summary>
        private void Read(FileInfoListResponse r)
        {
            r.TotalToSend = ReadInt32();
            int count = this.ReadInt32();
            for (int i = 0; i < count; i++)
                r.Files.Add(this.ReadFileInfo());
        }

        /// <summary>
        /// The placeholder's attribute is read as a bare header with no presence flag. Placeholders
        /// with the same attribute ID receive the same cached AttributeInfo instance.
        /// </summary>
        public FilePlaceHolder ReadFilePlaceHolder()
        {
            if (this.ReadBoolean() == false)
                return null;

            FilePlaceHolder c = new FilePlaceHolder();
            c.attribute = this.ReadAttributeHeader();
            c.property = this.ReadString();
            c.value = this.ReadString();
            return c;
        }

        /// <summary>
        /// Unlike FilePlaceHolder, the attribute is referenced only by its ID here, so the header
        /// cache is neither read nor filled.
        /// </summary>
        public EmbeddedFileAttribute ReadEmbeddedFileAttribute()
        {
            if (this.ReadBoolean() == false)
                return null;

            EmbeddedFileAttribute c = new EmbeddedFileAttribute();
            c.attribute_id = this.ReadEntityID();
            c.full_name = this.ReadString();
            c.property = this.ReadString();
            c.value = this.ReadString();
            c.layout = this.ReadString();
            c.block = this.ReadString();
            return c;
        }

        /// <summary>
        /// Settings are read in a fixed order, with DPI values as UInt16 and enums as Int32. The
        /// nested plot-device and page-parameter records each carry their own presence flag.
        /// </summary>
        public CADPublishSettings ReadCADPublishSettings()
        {
            if (this.ReadBoolean() == false)
                return null;

            CADPublishSettings s = new CADPublishSettings();
            s.ImagesDPI = this.ReadUInt16();
            s.GeometryDPI = this.ReadUInt16();
            s.UseDCTCompression = this.ReadBoolean();
            s.ExportFlags = (TeighaPDFExportFlags) this.ReadInt32();
            s.PlotDeviceInfo = this.ReadCADPublishPlotDeviceInfo();
            s.PageParams = this.ReadCADPublishPageParams();
            s.PlotRotation = (TeighaPlotRotation) this.ReadInt32();
            s.PlotStyleFileID = this.ReadEntityID();
            s.OLEFrame = (CADPublishFrameSetting) this.ReadInt32();
            s.ImageFrame = (CADPublishFrameSetting) this.ReadInt32();
            s.SolidHatchesType = (TeighaExportHatchesType) this.ReadInt32();
            s.GradientHatchesType = (TeighaExportHatchesType) this.ReadInt32();
            s.OtherHatchesType = (TeighaExportHatchesType) this.ReadInt32();
            s.HatchDPI = this.ReadUInt16();
            s.KeepUnloadedXrefs = this.ReadBoolean();
            return s;
        }

        public CADPublishPlotDeviceInfo ReadCADPublishPlotDeviceInfo()
        {
            if (this.ReadBoolean() == false)
                return null;

            // C# evaluates arguments left to right, so the first string read becomes the first
            // constructor argument.
            return new CADPublishPlotDeviceInfo(this.ReadString(), this.ReadString());
        }

        public CADPublishPageParams ReadCADPublishPageParams()
        {
            if (this.ReadBoolean() == false)
                return null;

            // Six doubles are read in this order and passed to the constructor in the same order.
            double px = this.ReadDouble();
            double py = this.ReadDouble();
            double sx = this.ReadDouble();
            double sy = this.ReadDouble();
            double ma = this.ReadDouble();
            double mb = this.ReadDouble();

            return new CADPublishPageParams(px, py, sx, sy, ma, mb);
        }

        public DocLayoutReference ReadDocLayoutReference()
        {
            if (this.ReadBoolean() == false)
                return null;

            // Three flagged strings are read in order and passed positionally; any of them may be
            // null.
            string n = this.ReadString();
            string ln = this.ReadString();
            string bn = this.ReadString();
            return new DocLayoutReference(n, ln, bn);
        }

        public DocReference ReadDocReference()
        {
            if (this.ReadBoolean() == false)
                return null;

            string n = this.ReadString();
            ReferenceMode m = (ReferenceMode) this.ReadInt32();
            return new DocReference(n, m);
        }

        public DocType ReadDocType()
        {
            if (this.ReadBoolean() == false)
                return null;

            // Same left-to-right argument rule as the plot-device reader: the first string read is
            // the first argument.
            return new DocType(this.ReadString(), this.ReadString());
        }

        /// <summary>
        /// The wire order is is_storage, file ID, project ID, contents, then one more string read
        /// while the constructor arguments are evaluated. The office document list, resolved
        /// variables and database are not in the stream and are passed as null.
        /// </summary>
        public SubstitutionData ReadSubstitutionData()
        {
            if (this.ReadBoolean() == false)
                return null;

            bool is_storage = this.ReadBoolean();
            EntityID file_id = ReadEntityID();
            EntityID project_id = ReadEntityID();
            string contents = ReadString();
            List<OfficeDoc> office_docs = null;
            List<ResolvedFileVariables> resolved_variables = null;
            IDatabase database = null;
            return new SubstitutionData(office_docs, project_id, file_id, is_storage, resolved_variables, ReadString(), contents, database);
        }
    }
}
