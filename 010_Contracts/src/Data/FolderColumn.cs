/*
 * Serializable column and view layouts for file lists. FolderViewProfile holds a typed view mode
 * with columns and converts to and from FolderProfile, which stores the view as a plain int;
 * GetView turns that int back into a FileListViewMode. FolderColumn describes one column's type,
 * width, visibility and sort. Its static helpers build the default column set and a Details
 * profile. FolderProfileLayout is a flat per-column record whose hash and equality come from its
 * text form.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Drawing;

namespace Contracts.Data
{
	[DataContract]
	public class FolderProfile
	{
		[DataMember]
		public int view;

		[DataMember]
		public List<FolderColumn> columns;

		[DataMember]
		public string settings;
	}

	[DataContract]
	public class FolderViewProfile
	{
        [DataMember]
		public FileListViewMode view;

		[DataMember]
		public List<FolderColumn> columns;

		[DataMember]
		public string settings;

		public FolderViewProfile()
		{ }

		public FolderViewProfile(FileListViewMode view, List<FolderColumn> columns)
		{
			this.view = view;
			this.columns = columns;
		}

		/// <summary>
		/// A null profile leaves every field at its default, so columns and settings stay null.
		/// </summary>
		public FolderViewProfile(FolderProfile folder_profile)
		{
			if (folder_profile != null)
			{
				this.view = GetView(folder_profile.view);
				this.columns = folder_profile.columns;
				this.settings = folder_profile.settings;
			}
		}

		/// <summary>
		/// The columns list is handed to the new FolderProfile by reference, so changes made
		/// through either object show in both.
		/// </summary>
		public FolderProfile ToFolderProfile()
		{
			FolderProfile fp = new FolderProfile();
			fp.view = (int)this.view;
			fp.columns = this.columns;
			fp.settings = this.settings;
			return fp;
		}

		public static FileListViewMode GetView(int view_int)
		{
			try
			{
				return (FileListViewMode)view_int;
			}
			catch
			{
				return FileListViewMode.Details;
			}
		}
	}

	[DataContract]
	public class FolderColumn
	{
		public FolderColumn()
		{
		}

		public FolderColumn(FolderColumnType ft)
		{
			this.column_type = ft;
		}

		public FolderColumn(FolderColumnType ft, int width, FolderSort sort = FolderSort.None, int sort_index = -1)
		{
			this.column_type = ft;
			this.width = width;
			this.sort = sort;
			this.sort_index = sort_index;
		}

		[DataMember]
		public FolderColumnType column_type;

		[DataMember]
		public AttributeInfo attribute_info;

		[DataMember]
		public bool visible = true;

		/// <summary>
		/// -1 marks a column created without an explicit width.
		/// </summary>
		[DataMember]
		public int width = -1;

		[DataMember]
		public FolderSort sort = FolderSort.None;

		/// <summary>
		/// -1 marks a column with no sort position; GetStandardColumns gives the Name column
		/// position 0.
		/// </summary>
		[DataMember]
		public int sort_index = -1;

		/// <summary>
		/// Builds a detached copy. The attribute goes through CopyWithoutValue, so its value is not
		/// carried over, and a null attribute stays null.
		/// </summary>
		public FolderColumn Copy()
		{
			FolderColumn ret = new FolderColumn(column_type, width);
			if (attribute_info != null)
				ret.attribute_info = attribute_info.CopyWithoutValue();
			ret.visible = visible;
			ret.sort = sort;
			ret.sort_index = sort_index;
			return ret;
		}

		/// <summary>
		/// Builds the default column order: eleven fixed columns, then Path for searches, DiskName
		/// when asked for, and OutDated last. For example, is_search true with show_disk_name false
		/// gives 13 columns ending Path, OutDated.
		/// </summary>
		public static List<FolderColumn> GetStandardColumns(bool is_search, bool show_disk_name = false)
		{
			List<FolderColumn> columns = new List<FolderColumn>();
			columns.Add(new FolderColumn(FolderColumnType.Icon, 20));
			// Folder listings start sorted by name ascending at sort position 0; search results
			// keep the Name column unsorted.
			columns.Add(new FolderColumn(FolderColumnType.Name, 100, is_search ? FolderSort.None : FolderSort.Asc, 0));
			columns.Add(new FolderColumn(FolderColumnType.State));
			columns.Add(new FolderColumn(FolderColumnType.LastServerChangeBy));
			columns.Add(new FolderColumn(FolderColumnType.LastServerChange));
			columns.Add(new FolderColumn(FolderColumnType.CheckedOut));
			columns.Add(new FolderColumn(FolderColumnType.Version));
			columns.Add(new FolderColumn(FolderColumnType.FileSize));
			columns.Add(new FolderColumn(FolderColumnType.LastModifiedDate));
			columns.Add(new FolderColumn(FolderColumnType.CreationDate));
			columns.Add(new FolderColumn(FolderColumnType.FileType, 100));
			if (is_search)
				columns.Add(new FolderColumn(FolderColumnType.Path));
			if (show_disk_name)
				columns.Add(new FolderColumn(FolderColumnType.DiskName));
			columns.Add(new FolderColumn(FolderColumnType.OutDated));
			return columns;
		}

		/// <summary>
		/// Uses the Details view, adds no disk name column and leaves settings null.
		/// </summary>
		public static FolderViewProfile GetStandardFolderProfile(bool is_search)
		{
			return new FolderViewProfile(FileListViewMode.Details, GetStandardColumns(is_search));
		}
	}

	[DataContract]
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class FolderProfileLayout
	{
		public FolderProfileLayout() { }

		[DataMember]
		public EntityID id { get; set; }

		[DataMember]
		public FolderColumnType ColumnType { get; set; }

		[DataMember]
		public bool Visible { get; set; } = true;

		[DataMember]
		public int Width { get; set; }

		[DataMember]
		public int ColumnOrder { get; set; }

		[DataMember]
		public int Sort { get; set; }

		[DataMember]
		public int SortIndex { get; set; }

		[DataMember]
		public long ProfileID { get; set; }

		[DataMember]
		public EntityID AttributeID { get; set; }

		public override string ToString()
		{
			return $"{id} {ColumnType} {Visible} {Width} {ColumnOrder} {Sort} {SortIndex} {ProfileID} {AttributeID} ";
		}

		/// <summary>
		/// Hashes the ToString text, so every property listed there feeds the hash, and Equals
		/// compares layouts through it.
		/// </summary>
		public override int GetHashCode()
		{
			return ToString().GetHashCode();
		}

		public override bool Equals(object obj)
		{
			FolderProfileLayout c = obj as FolderProfileLayout;
			return c != null && c.GetHashCode() == this.GetHashCode();
		}
	}
}
