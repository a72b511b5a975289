/*
 * Static relay that turns each Handle call into a raise of the matching static event, passing the
 * arguments through unchanged. The null-conditional invoke makes a Handle call do nothing when no
 * handler is subscribed. Subscribed handlers run synchronously on the calling thread, in
 * subscription order. An exception from one handler stops the handlers after it and reaches the
 * Handle caller.
 */
using Contracts.Data;
using System;

namespace SynergyServerScripting
{
    public static class ServerEventHandler
    {
        public static void HandleCompanyIndexed(CompanyInfo company)
        {
            CompanyIndexed?.Invoke(company);
        }

        public static void HandleContactIndexed(ContactInfo contact)
        {
            ContactIndexed?.Invoke(contact);
        }

        /// <summary>
        /// file_content_path travels alongside the FileInfo as a separate string. Subscribers
        /// receive both values exactly as the caller passed them.
        /// </summary>
        public static void HandleFileIndexed(FileInfo info, string file_content_path)
        {
            FileIndexed?.Invoke(info, file_content_path);
        }

        public static void HandleFolderIndexed(ProjectFolder folder)
        {
            FolderIndexed?.Invoke(folder);
        }


        public static void HandleProjectIndexed(ProjectInfo project)
        {
            ProjectIndexed?.Invoke(project);
        }

        public static void HandleTaskIndexed(TaskItem task)
        {
            TaskIndexed?.Invoke(task);
        }

        public static event Action<FileInfo, string> FileIndexed;

        public static event Action<ProjectInfo> ProjectIndexed;

        public static event Action<CompanyInfo> CompanyIndexed;

        public static event Action<ContactInfo> ContactIndexed;

        public static event Action<TaskItem> TaskIndexed;

        public static event Action<ProjectFolder> FolderIndexed;
    }
}
