/*
 * Collects file results that a producer pushes in. A caller gives a FileGatherer its folder paths
 * and per-folder inherited attributes, then calls AddFile for each file and Finish at the end.
 * Subclasses decide what happens to each file. ListFileGatherer keeps the files in a list and
 * attaches each file's folder attributes as the file arrives.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Contracts.Data
{
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	public abstract class FileGatherer
	{
		public FileGatherer() : this(-1)
		{
		}

		public FileGatherer(int total)
		{
			this.Total = total;
		}

		public int Total { get; set; }

		private Dictionary<EntityID, string> _folder_paths;
		public void SetFolderPaths(Dictionary<EntityID, string> folder_paths)
		{
			_folder_paths = folder_paths;
		}

		protected Dictionary<EntityID, List<SourcedAttributeInfo>> _inherited_attributes = new Dictionary<EntityID, List<SourcedAttributeInfo>>();

		public abstract void AddFile(FileInfo file_info);

		public abstract void SetAttributes(Dictionary<EntityID, AttributeInfo> file_attribs, Dictionary<EntityID, AttributeInfo> change_attribs);

		public virtual void Finish()
		{
		}

		public virtual void SendColumnLayoutResponse(List<FolderColumn> column_list)
		{
		}

		/// <summary>
		/// SetFolderPaths must be called first, because the dictionary starts null; an unknown
		/// folder id yields an empty string.
		/// </summary>
		public virtual string GetFolderPath(EntityID folder_id)
		{
			if (_folder_paths.ContainsKey(folder_id))
				return _folder_paths[folder_id];
			return "";
		}

		public void SetInheritedAttributes(EntityID folder_id, List<SourcedAttributeInfo> inherited_attributes)
		{
			_inherited_attributes[folder_id] = inherited_attributes;
		}

	}

	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class ListFileGatherer : FileGatherer
	{
        private List<FileInfo> _files = new List<FileInfo>();

		public override void AddFile(FileInfo file_info)
		{
            _files.Add(file_info);

			// Only attributes registered through SetInheritedAttributes before this call are
			// attached, and the list is assigned by reference, not copied.
			if (_inherited_attributes.ContainsKey(file_info.folder_id))
				file_info.flattened_parent_attributes = _inherited_attributes[file_info.folder_id];
		}

        public List<FileInfo> Files { get { return _files; } }

		public override void SetAttributes(Dictionary<EntityID, AttributeInfo> file_attribs, Dictionary<EntityID, AttributeInfo> change_attribs)
		{
		}
	}
}
