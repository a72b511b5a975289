using GemBox.Email.Graph;
using System;

namespace GemBox.Email.Graph
{
	/// <summary>
	/// Gets information about a Inbox child folder.
	/// </summary>
	public class GraphFolderInfo
	{
		/// <summary>
		/// Fields are set only through the internal setters, so callers see a read-only snapshot of
		/// the folder.
		/// </summary>
		string? folderId;
		string? parentFolderId;
		string? name;
		int totalCount;
		int childFolderCount;
		int unreadCount;
		bool isHidden;

		/// <summary>
		/// Initializes a new instance of the <see cref="GraphFolderInfo"/> class.
		/// </summary>
		public GraphFolderInfo() { }

		/// <summary>
		/// Gets an ID of the folder.
		/// </summary>
		public string? FolderId
		{
			get => this.folderId;
		}

		/// <summary>
		/// The internal setters let library mapping code fill the instance while the public surface
		/// stays read-only.
		/// </summary>
		internal void SetFolderId(string? value) { this.folderId = value; }

		/// <summary>
		/// Gets an ID of the parent of the folder.
		/// </summary>
		public string? ParentFolderId
		{
			get => this.parentFolderId;
		}

		internal void SetParentFolderId(string? value) { this.parentFolderId = value; }

		/// <summary>
		/// Gets a name of the folder.
		/// </summary>
		public string? Name
		{
			get => this.name;
		}

		internal void SetName(string? value) { this.name = value; }

		/// <summary>
		/// Gets a <see cref="Int32"/> value that indicates the total number of messages in the folder.
		/// </summary>
		public int TotalCount
		{
			get => this.totalCount;
		}

		internal void SetTotalCount(int value) { this.totalCount = value; }

		/// <summary>
		/// Gets a <see cref="Int32"/> value that indicates the total number of child folders in the folder.
		/// </summary>
		public int ChildFolderCount
		{
			get => this.childFolderCount;
		}

		internal void SetChildFolderCount(int value) { this.childFolderCount = value; }

		/// <summary>
		/// Gets a <see cref="Int32"/> value that indicates the total number of unread messages in the folder.
		/// </summary>
		public int UnreadCount
		{
			get => this.unreadCount;
		}

		internal void SetUnreadCount(int value) { this.unreadCount = value; }

		/// <summary>
		/// Gets a <see cref="Boolean"/> value that indicates whether the folder is hidden or not.
		/// </summary>
		public bool IsHidden
		{
			get => this.isHidden;
		}

		internal void SetIsHidden(bool value) { this.isHidden = value; }

		/// <summary>
		/// Returns a <see cref="String"/> that represents the current <see cref="GraphFolderInfo"/>.
		/// </summary>
		public override string ToString() => this.Name;
	}
}
