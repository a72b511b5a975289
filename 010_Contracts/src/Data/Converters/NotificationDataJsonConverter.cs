/*
 * Supplies GetInstance for the shared converter base, so that NotificationData and its many
 * subclasses, spread over several Contracts.Notifications namespaces, can be read back as their
 * concrete types. The base reads the stored type name, or uses the requested type's name when none
 * is stored or a concrete subclass is requested. It then calls GetInstance for an empty instance
 * and fills it with Populate. Writing goes through the base unchanged.
 */
using System;
using Contracts.Notifications;
using Contracts.Serialization;
using Newtonsoft.Json;

namespace Contracts.Data.Converters
{
	public class NotificationDataJsonConverter : JsonConverterBase<NotificationData>
	{
		/// <summary>
		/// Keys are short class names matched exactly and case-sensitively. The namespace plays no
		/// part, so two notification classes with the same short name in different namespaces could
		/// not both be mapped here.
		/// </summary>
		protected override NotificationData GetInstance(String type_name)
		{
			switch (type_name)
			{
				// Each subclass is created by its fully qualified name, since only
				// Contracts.Notifications is imported; a new notification type needs both a case
				// and a qualified constructor call here.
				case "ClashDetectionProcessingCompleteNotification":
					return new Contracts.Notifications.Clash_Detection.ClashDetectionProcessingCompleteNotification();
				case "FileAddedNotification":
					return new Contracts.Notifications.Files.FileAddedNotification();
				case "FileCheckOutChangedNotification":
					return new Contracts.Notifications.Files.FileCheckOutChangedNotification();
				case "FilesMovedNotification":
					return new Contracts.Notifications.Files.FilesMovedNotification();
				case "FileUpdatedNotification":
					return new Contracts.Notifications.Files.FileUpdatedNotification();
				case "FolderAddedNotification":
					return new Contracts.Notifications.Folders.FolderAddedNotification();
				case "FolderCheckOutNotification":
					return new Contracts.Notifications.Folders.FolderCheckOutNotification();
				case "FolderDeletedNotification":
					return new Contracts.Notifications.Folders.FolderDeletedNotification();
				case "FolderEditedNotification":
					return new Contracts.Notifications.Folders.FolderEditedNotification();
				case "FolderMovedNotification":
					return new Contracts.Notifications.Folders.FolderMovedNotification();
				case "ForumCategoryNotification":
					return new Contracts.Notifications.Forums.ForumCategoryNotification();
				case "ForumCreatedNotification":
					return new Contracts.Notifications.Forums.ForumCreatedNotification();
				case "ForumDeletedNotification":
					return new Contracts.Notifications.Forums.ForumDeletedNotification();
				case "ForumTopicAddedNotification":
					return new Contracts.Notifications.Forums.ForumTopicAddedNotification();
				case "ForumTopicPostNotification":
					return new Contracts.Notifications.Forums.ForumTopicPostNotification();
				case "ForumUpdatedNotification":
					return new Contracts.Notifications.Forums.ForumUpdatedNotification();
				case "IssueTicketChangedNotification":
					return new Contracts.Notifications.IssueTracking.IssueTicketChangedNotification();
				case "LicenseStateUpdatedNotification":
					return new Contracts.Notifications.Admin.LicenseStateUpdatedNotification();
				case "NoteCreatedNotification":
					return new Contracts.Notifications.Notes.NoteCreatedNotification();
				case "NoteDeletedNotification":
					return new Contracts.Notifications.Notes.NoteDeletedNotification();
				case "NotificationBatchEnd":
					return new Contracts.Notifications.NotificationBatchEnd();
				case "NotificationList":
					return new Contracts.Notifications.NotificationList();
				case "PredefinedChangeDescriptionUpdatedNotification":
					return new Contracts.Notifications.PredefinedChangeDescription.PredefinedChangeDescriptionUpdatedNotification();
				case "ProjectCreatedNotification":
					return new Contracts.Notifications.Projects.ProjectCreatedNotification();
				case "ProjectDeletedNotification":
					return new Contracts.Notifications.Projects.ProjectDeletedNotification();
				case "ProjectUpdatedNotification":
					return new Contracts.Notifications.Projects.ProjectUpdatedNotification();
				case "ReorderTasksNotification":
					return new Contracts.Notifications.ToDo.ReorderTasksNotification();
				case "TaskItemNotification":
					return new Contracts.Notifications.ToDo.TaskItemNotification();
				case "TDProjectAddedNotification":
					return new Contracts.Notifications.TDProjects.TDProjectAddedNotification();
				case "TDProjectCheckoutChangedNotification":
					return new Contracts.Notifications.TDProjects.TDProjectCheckoutChangedNotification();
				case "TDProjectDeletedNotification":
					return new Contracts.Notifications.TDProjects.TDProjectDeletedNotification();
				case "TDProjectMovedNotification":
					return new Contracts.Notifications.TDProjects.TDProjectMovedNotification();
				case "WorkflowAssignmentChangedNotification":
					return new Contracts.Notifications.Workflows.WorkflowAssignmentChangedNotification();
				// Covers documents written without a type name and read as NotificationData
				// itself, as well as documents whose stored name is the base name.
				case "NotificationData":
					return new NotificationData();

				// Any name not listed throws JsonSerializationException, which propagates out of
				// ReadJson and stops deserialization of the enclosing document.
				default:
					throw new JsonSerializationException("Unknown NotificationData type '" + type_name + "'");
			}
		}
	}
}
