/*
 * Writes contract objects to a stream in a fixed binary layout, with one overload per type and
 * version 3 as the base layout. The constructor puts the version number at the start of the
 * stream, and every later call appends fields in a set order that a reader must follow exactly.
 * Most nullable objects start with a bool presence flag, so a null costs one false byte and
 * nothing more. Attribute and constraint headers are written in full only the first time within
 * one writer instance, tracked in _seen_headers, so stream order decides which occurrence holds
 * the full header. Subclasses extend single overloads by appending fields after the base payload.
 */
using Contracts.Data;
using Contracts.DocManagement;
using Contracts.Responses;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Contracts.Serialization
{
	[System.Reflection.Obfuscation(Exclude=true)]
	[SerializationVersion(3)]
	public class SerializingBinaryWriter : System.IO.BinaryWriter
	{
		private System.Collections.Generic.HashSet<EntityID>				_reported_attribs;
		private const int													VERSION = 3;
		protected int														_version = -1;

		/// <summary>
		/// Per entity type, the ids whose full header has already gone into this stream; later
		/// occurrences write only the id.
		/// </summary>
		private System.Collections.Generic.Dictionary<EntityType,
												HashSet<EntityID>>			_seen_headers = new System.Collections.Generic.
																								Dictionary<EntityType, 
																									HashSet<EntityID>>();

		/// <summary>
		/// A version of -1 selects VERSION (3). Subclasses pass their own number down the chain, so
		/// new SerializingBinaryWriter60002(s) reaches here with 60002, and that is the Int32
		/// written first.
		/// </summary>
		public SerializingBinaryWriter(System.IO.Stream s, int version = -1)
				: base(s)
		{
			_reported_attribs = new System.Collections.Generic.HashSet<EntityID>();

			_version = version;
			if (_version == -1)
				_version = VERSION;

			// Written at once, so constructing a writer already puts four bytes on the stream.
			Write(_version);
        }

		public void										Dispose()
		{
			base.Dispose();
		}

		/// <summary>
		/// A null list gives false; otherwise true, the count, then each project with its own flag.
		/// Example: two projects give true, 2, then two flagged project records.
		/// </summary>
		public	void									Write(List<ProjectInfo> projects)
		{
			if (projects == null)
			{
				base.Write(false);
				return;
			}

			Write(true);
			Write(projects.Count);
			for (int i = 0; i < projects.Count; ++i)
				Write(projects[i]);
        }

		public void										Write(Data.WebForms.SubstitutionData substitution_data)
		{
			if (substitution_data == null)
			{
				Write(false);
				return;
			}
			Write(true);

			Write(substitution_data.ShrinkImages);
			Write(substitution_data.FormFillId);
			Write(substitution_data.JobId);
			Write(substitution_data.MaxImageHeight);
			Write(substitution_data.MaxImageWidth);
		}

		public void										Write(ProjectInfo obj)
		{
			if (obj == null)
			{
				Write(false);
				return;
			}
			Write(true);

			Write(obj.id);
			Write(obj.name);
			Write(obj.description);
			Write(obj.creator_id);
			Write(obj.create_date);
			Write(obj.creator_name);
			Write(obj.attributes);
			Write(obj.always_display_parent);
			Write(obj.inherits_file_naming_rules);
			Write(obj.inherit_permissions);
			Write(obj.parent_project_id);
			Write(obj.num_children);
			Write(obj.num_folders);
			Write(obj.num_td_projects);
		}

		public virtual void								Write(FileInfo obj)
		{
			if (obj == null)
			{
				Write(false);
				return;
			}
			Write(true);

			Write(obj.file_id);
			Write(obj.file_name);
			Write(obj.file_size);
			// These enum fields are narrowed to Int16, while most other enums in this writer go
			// out as Int32; the reader must use the same widths.
			Write((Int16)obj.file_type);
			Write(obj.has_file_access);
			Write((Int16)obj.preview_state);
			Write(obj.has_references);
			Write(obj.latest_version);
			Write(obj.is_link_source);
			Write(obj.link_path);
			Write(obj.link_source_id);
			Write(obj.path);
			Write(obj.version);
			Write(obj.active_check_out);
			Write(obj.active_folder_check_out);
			Write(obj.file_created_utc);
			Write(obj.file_modified_utc);
			Write(obj.folder_id);
			Write(obj.last_change_time);
			Write(obj.last_change_type);
			Write(obj.last_user_name);
			Write(obj.last_user_id);
			Write(obj.file_access);
			Write(obj.attributes);
			Write(obj.change_attribs);
			Write(obj.flattened_parent_attributes);
			Write(obj.display_name);
			Write(obj.file_lock);
			Write(obj.is_referenced);
			Write(obj.has_layouts);
			Write(obj.has_folder_references);
        }

		public void										Write(LockInfo info)
		{
			if (info == null)
			{
				Write(false);
				return;
			}
			// A lock without locked_for_id is written exactly like a null lock, as one false, so
			// the reader sees no lock at all.
			if (info.locked_for_id == null)
			{
				Write(false);
				return;
			}
			Write(true);

			Write(info.locked_for_id);
			Write((Int32)info.locked_for_type);
			Write(info.cosmetic_lock_name);
        }

		public void                                     Write(EmbeddedFileAttribute attrib)
		{
			if (attrib == null)
			{
                Write(false);
				return;
			}
			Write(true);

			Write(attrib.attribute_id);
			Write(attrib.full_name);
			Write(attrib.property);
			Write(attrib.value);
            Write(attrib.layout);
            Write(attrib.block);
		}

		public void										Write(CADPublishSettings settings)
		{
			if (settings == null)
			{
				Write(false);
				return;
			}
			Write(true);

			Write(settings.ImagesDPI);
			Write(settings.GeometryDPI);
			Write(settings.UseDCTCompression);
			Write((Int32)settings.ExportFlags);
			Write(settings.PlotDeviceInfo);
			Write(settings.PageParams);
			Write((Int32)settings.PlotRotation);
			Write(settings.PlotStyleFileID);
			Write((Int32)settings.OLEFrame);
			Write((Int32)settings.ImageFrame);
			Write((Int32)settings.SolidHatchesType);
			Write((Int32)settings.GradientHatchesType);
			Write((Int32)settings.OtherHatchesType);
			Write(settings.HatchDPI);
			Write(settings.KeepUnloadedXrefs);
        }

		public void										Write(CADPublishPlotDeviceInfo plot_device_info)
		{
			if (plot_device_info == null)
			{
				Write(false);
				return;
			}
			Write(true);

			Write(plot_device_info.DeviceName);
			Write(plot_device_info.MediaName);
        }

		public void										Write(CADPublishPageParams page_params)
		{
			if (page_params == null)
			{
				Write(false);
				return;
			}
			Write(true);

			Write(page_params.PaperWidth);
			Write(page_params.PaperHeight);
			Write(page_params.LeftMargin);
			Write(page_params.RightMargin);
			Write(page_params.TopMargin);
			Write(page_params.BottomMargin);
		}

		public void										Write(DocLayoutReference layout_ref)
		{
			if (layout_ref == null)
			{
				Write(false);
				return;
			}
			Write(true);

			Write(layout_ref.SourceDrawingPath);
			Write(layout_ref.LayoutName);
			Write(layout_ref.SheetNumber);
		}

		public void										Write(DocReference doc_reference)
		{
			if (doc_reference == null)
			{
				Write(false);
				return;
			}
            Write(true);

			Write(doc_reference.file_path);
			Write((int)doc_reference.ref_mode);
		}

		public void										Write(FilePlaceHolder pfh)
		{
			if (pfh == null)
			{
				Write(false);
				return;
			}
			Write(true);

			// Only the attribute header goes here, with no visibility or value; since headers are
			// written in full once, a placeholder for an attribute already seen writes just its
			// id.
			WriteAttributeHeader(pfh.attribute);
			Write(pfh.property);
			Write(pfh.value);
        }

		public void										Write(DocType dt)
		{
			if (dt == null)
			{
				Write(false);
				return;
			}
			Write(true);

			Write(dt.extension);
			Write(dt.cosmetic_name);
		}

		public void                                     Write(DocumentSpecificData attrib)
		{
			if (attrib == null)
			{
				Write(false);
				return;
			}
			Write(true);

			// The runtime class name serves as a type tag; only EmailDocumentSpecificData adds
			// fields after it, and other subclasses write the name alone.
			Write(attrib.GetType().Name);

			if(attrib is EmailDocumentSpecificData e)
				WriteData(e);
		}

        /// <summary>
        /// No presence flag comes before the count, so references must be non-null; each entry goes
        /// through its matching Write overload.
        /// </summary>
        private void                                    WriteData(EmailDocumentSpecificData attrib)
        {
            Write(attrib.message_id);
            Write(attrib.references.Count);
            attrib.references.ForEach(Write);
        }

        public void										Write(System.DateTime obj)
		{
			// Only the ticks are stored, so DateTimeKind is not carried and the reader must know
			// which kind the value used.
			Write(obj.Ticks);
		}

		public void										Write(RoleAccessType obj)
		{
			Write((Int32)obj);
		}

		public void										Write(FileChangeType obj)
		{
			Write((Int32)obj);
		}

		public virtual void								Write(CheckOutInfo obj)
		{
			if (obj == null)
			{
				Write(false);
				return;
			}
			Write(true);

			Write(obj.checkout_time);
			Write(obj.checkout_user_name);
			Write(obj.checkout_user_id);
		}

		public void										Write(EntityID obj)
		{
			if (obj == null)
			{
				Write(false);
				return;
			}
			Write(true);

			Write(obj.ID);
			Write(obj.ServerID);
			// The GUID travels as its text form through Write(string), so it gets its own presence
			// flag.
			Write(obj.ServerGUID.ToString());
		}

		public void Write(List<SourcedAttributeInfo> obj)
		{
			if (obj == null)
			{
				Write(false);
				return;
			}
			Write(true);

			Write(obj.Count);
			foreach (SourcedAttributeInfo s in obj)
				Write(s);
        }

		public void										Write(SourcedAttributeInfo obj)
		{
			if (obj == null)
			{
				Write(false);
				return;
			}
			Write(true);

			Write(obj.source_id);
			Write((Int32)obj.source_type);
			Write(obj.attribute);
        }

		public void										Write(List<EntityID> obj)
		{
			if (obj == null)
			{
				Write(false);
				return;
			}
			Write(true);

			Write(obj.Count);
			foreach (EntityID e in obj)
				Write(e);
        }

		public void										Write(List<AttributeInfo> obj)
		{
			if (obj == null)
			{
				Write(false);
				return;
			}
			Write(true);

			Write(obj.Count);
			foreach (AttributeInfo a in obj)
				Write(a);
		}

		/// <summary>
		/// Layout: presence flag, header (id, plus the full definition on first sight),
		/// visibility_constraint, is_visible, then the value block from WriteAttributeValue.
		/// Virtual so later versions can append fields after all of this.
		/// </summary>
		public virtual void								Write(AttributeInfo obj)
		{
			if (obj == null)
			{
				Write(false);
				return;
			}
			Write(true);

			WriteAttributeHeader(obj);
			Write(obj.visibility_constraint);
			Write(obj.is_visible);
			WriteAttributeValue(obj);
		}

		/// <summary>
		/// Unlike most writers here, this one writes no presence flag, so obj must not be null.
		/// Each entry is key, type, then a has-value flag. When that flag is true, a value_id and a
		/// payload flag follow, which match the layout of WriteAttributeValue.
		/// </summary>
		public void										Write(AttributeStringValueCollection obj)
		{
			Write(obj.Count);
			foreach (var kvp in obj)
			{
				Write(kvp.Key);
				Write((int)kvp.Value.type);
				Write(kvp.Value.value != null);
				if (kvp.Value.value != null)
				{
					Write(kvp.Value.value.value_id);
					if (kvp.Value.value.Value == null)
					{
						Write(false);
						continue;
					}
					Write(true);
					WriteAttributeValueBody(kvp.Value.type, kvp.Value.value);
				}
			}
        }

		public void Write(AttributeConstraint ac)
		{
			if (ac == null)
			{
				Write(false);
                return;
			}
			Write(true);

			// The id is always written, so the reader can match an earlier full copy when name and
			// constraint are skipped.
			Write(ac.id);

			// The seen-set key takes its other parts from constants, so only ac.id varies between
			// keys.
			EntityID fake_id = new EntityID(ac.id, 1, System.Guid.Empty);
			if (HasSeen(EntityType.AttributeConstraint, fake_id))
				return;

            Write(ac.name);
			Write(ac.constraint);

			// Registered after the body is written, whereas WriteAttributeHeader registers before
			// writing its fields.
			RegisterHeaderEntity(EntityType.AttributeConstraint, fake_id);
        }

		/// <summary>
		/// Creates the per-type set on first use; adding an id already present leaves the set
		/// unchanged.
		/// </summary>
		private void									RegisterHeaderEntity(EntityType type, EntityID fake_id)
		{
			if (!_seen_headers.ContainsKey(type))
				_seen_headers[type] = new System.Collections.Generic.HashSet<EntityID>();
			_seen_headers[type].Add(fake_id);
		}

		public virtual void								Write(Address a)
		{
			if (a == null)
			{
				Write(false);
				return;
			}
			Write(true);

			Write(a.address1);
			Write(a.address2);
			Write(a.suburb);
			Write(a.state);
			Write(a.postcode);
			Write(a.country);
		}

		public void										Write(ContactInfo obj)
		{
			if (obj == null)
			{
				Write(false);
				return;
			}
			Write(true);

			Write(obj.id);
			Write(obj.first_name);
			Write(obj.last_name);
			Write(obj.email);
			Write(obj.active);
			Write(obj.create_date);
			Write(obj.attributes);
			Write(obj.is_user);
		}

		public void										Write(CompanyInfo obj)
		{
			if (obj == null)
			{
				Write(false);
				return;
			}
			Write(true);

			Write(obj.id);
			Write(obj.name);
			Write(obj.active);
			Write(obj.created_by);
			Write(obj.updated_date);
			Write(obj.create_date);
			Write(obj.attributes);
		}

		/// <summary>
		/// Writes a flag for value, then value_id, a flag for Value, then the body. Example: an
		/// Integer attribute whose Value is 7 gives true, value_id, true, 7 as Int32; a value
		/// object whose Value is null stops after value_id with false.
		/// </summary>
		protected virtual void							WriteAttributeValue(AttributeInfo attrib)
		{
			if (attrib.value == null)
			{
				Write(false);
				return;
			}
			Write(true);

			Write(attrib.value.value_id);

			if (attrib.value.Value == null)
			{
				Write(false);
				return;
			}
			Write(true);

			WriteAttributeValueBody(attrib.type, attrib.value);
		}

		/// <summary>
		/// The branch is chosen by the declared attribute type, not by the value's runtime class,
		/// so the casts throw InvalidCastException when the two disagree. Real and Integer unbox,
		/// so Value must box exactly a double or an int. A type with no case writes nothing after
		/// the payload flag.
		/// </summary>
		private void									WriteAttributeValueBody(AttributeType type, AttributeValue value)
		{
			switch (type)
			{
				case AttributeType.User:
				case AttributeType.Contact:	
					AttributeContactValue contact = (AttributeContactValue)value;
					Write(contact.Contact);
					break;
				case AttributeType.Company:
					AttributeCompanyValue company = (AttributeCompanyValue)value;
					Write(company.Company);
					break;
				case AttributeType.Address:
					AttributeAddressValue address = (AttributeAddressValue)value;
					Write(address.Address);
					break;
				case AttributeType.Coordinate:
					AttributeCoordinateValue coordinates = (AttributeCoordinateValue)value;
					Write(coordinates.Coordinate);
					break;
				case AttributeType.Date:
					// Routed through a virtual method so later versions can change the date
					// layout.
					WriteAttributeDateValue(value);
					break;
				case AttributeType.Real:
					Write((double)value.Value);
					break;
				case AttributeType.Enum:
					Write(value.enum_id);
					// Enum values carry both the enum_id and the text of Value.
					Write(value.Value.ToString());
					break;
				case AttributeType.YesNo:
					AttributeYesNoValue yes_no = (AttributeYesNoValue)value;
					Write((short)yes_no.YesNo);
					break;
				case AttributeType.Integer: 
					Write((int)value.Value);
					break;
				case AttributeType.String:
					Write(value.Value.ToString());
					break;
			}
		}

		protected virtual void							WriteAttributeDateValue(AttributeValue value)
		{
			Write((DateTime)value.Value);
		}

		public void Write(Coordinate obj)
		{
			if (obj == null)
			{
				Write(false);
                return;
			}
			Write(true);

			Write(obj.x);
			Write(obj.y);
		}

		/// <summary>
		/// attribute_id always goes out; the definition follows only the first time this writer
		/// sees the id, and the id is registered before those fields are written.
		/// </summary>
		private void									WriteAttributeHeader(AttributeInfo obj)
		{
			Write(obj.attribute_id);

			if (HasSeen(EntityType.Attribute, obj.attribute_id))
				return;

			RegisterHeaderEntity(EntityType.Attribute, obj.attribute_id);

			Write((int)obj.type);
			Write(obj.name);
			Write(obj.display_name);
			Write(obj.description);
			Write(obj.optional);
			Write(obj.order);
			Write(obj.input_mask);
			Write(obj.is_auto_increment);
			Write(obj.auto_increment_start);
			Write(obj.read_only);
			Write(obj.workflow_id);
			Write(obj.enum_items);
        }

		/// <summary>
		/// Private list writer, but each item goes through the virtual Write(AttributeEnumItem), so
		/// subclass additions apply per item.
		/// </summary>
		private void Write(List<AttributeEnumItem> items)
		{
			if (items == null)
			{
				Write(false);
				return;
			}
			Write(true);

			Write(items.Count);
			foreach (AttributeEnumItem item in items)
				Write(item);
		}

		protected virtual void							Write(AttributeEnumItem i)
		{
			if (i == null)
			{
				Write(false);
				return;
			}
			Write(true);
			Write(i.id);
			Write(i.display_name);
			Write(i.value);
			Write(i.enum_id);
			Write(i.hidden);
		}

		/// <summary>
		/// Returns false when no id of that type has been registered yet.
		/// </summary>
		private bool									HasSeen(EntityType t, EntityID id)
		{
			if (!_seen_headers.ContainsKey(t))
				return false;
			return _seen_headers[t].Contains(id);
		}

        /// <summary>
        /// Has no presence flag for r or Files, so both must be non-null. After the response
        /// header, TotalToSend is written, then Files.Count, then each file.
        /// </summary>
        public void Write(FileInfoListResponse r)
        {
			WriteOpRespHeader(r);
			Write(r.TotalToSend);
			Write(r.Files.Count);
			foreach (FileInfo d in r.Files)
				Write(d);
		}

        /// <summary>
        /// Header order: class name as a tag, EventID narrowed to Int32, Level as Int32, Message,
        /// then ServerEventID as text.
        /// </summary>
        private void WriteOpRespHeader(OperationResponse r)
        {
	        Write(r.GetType().Name);
			Write((Int32)r.EventID);
			Write((Int32)r.Level);
			Write(r.Message);
			Write(r.ServerEventID.ToString());
        }

		public void Write(DataOperationResponse<List<FolderColumn>> r)
		{
			WriteOpRespHeader(r);
			// A literal tag naming the payload type follows the header. A null data writes one
			// false; otherwise the list writer adds its own true and count, so both cases begin
			// with the same flag.
			Write("List<FolderColumn>");
			if (r.data == null)
			{
				Write(false);
				return;
			}
			Write(r.data);
		}

		public void Write(DataOperationResponse<List<EntityID>> r)
		{
			WriteOpRespHeader(r);
			Write("List<EntityID>");
			if (r.data == null)
			{
				Write(false);
				return;
			}
			Write(r.data);
		}

		private void Write(FolderColumn obj)
		{
			if (obj == null)
			{
				Write(false);
				return;
			}
			Write(true);

			Write(obj.attribute_info);
			Write(obj.sort_index);
			Write(obj.visible);
			Write(obj.width);
			Write((Int32)obj.column_type);
			Write((Int32)obj.sort);
        }

		private void Write(List<FolderColumn> obj)
		{
			if (obj == null)
			{
				Write(false);
				return;
			}
			Write(true);

			Write(obj.Count);
			foreach (FolderColumn c in obj)
				Write(c);
		}


        /// <summary>
        /// No presence flags anywhere on the table path, so table, rows, cells and items must all
        /// be non-null; the nested counts are the only structure the reader gets.
        /// </summary>
        public void Write(DocTable doc_table)
		{
			Write(doc_table.Rows.Count);
			foreach (DocTableRow row in doc_table.Rows)
				Write(row);
        }

        private void Write(DocTableRow row)
        {
	        Write(row.Cells.Count);
	        foreach (DocTableCell cell in row.Cells)
		        Write(cell);
        }

        private void Write(DocTableCell cell)
        {
	        Write(cell.CellItems.Count);
	        foreach (var cell_item in cell.CellItems)
		        Write(cell_item);
        }

        private void Write(DocTableCellItem cell_item)
        {
	        Write(cell_item.Type);
	        Write(cell_item.Content);
	        Write(cell_item.FileName);
        }

		/// <summary>
		/// Declared without override, so it applies only when the call is bound through this class
		/// or a subclass. A null gives false; otherwise true, then the length-prefixed text from
		/// the base writer.
		/// </summary>
		public void										Write(string val)
		{
			if (val == null)
			{
				Write(false);
				return;
			}

			Write(true);
			base.Write(val);
		}
    }
}
