/*
 * Builds a catalogue, once per application domain, of the placeholder variables that each named
 * email template may use, and hands out a copy for one template with a fixed set of common
 * variables added at the end. The static constructor creates the dictionary and then runs
 * RegisterVariables. That method registers typed entries directly and through the task, issue and
 * issue-receipt helpers, then calls RegisterLegacyVariables last. Both RegisterVariable overloads
 * append to a per-template list and create the list on first use. Because the registry is filled
 * only during type initialization, GetVariables only reads it afterwards. TaskInteger is a
 * separate wrapper that turns a boxed value into a string or an int.
 */
using System;
using System.Collections.Generic;

namespace Contracts.Data
{
    /// <summary>
    /// Class EmailTemplateVariables.
    /// </summary>
    //since there are legacy classes that contain error templates and
    //these templates have been over written. We need to maintain a record of these variables in 
    //order to expose these properties to the error templates
    public static class EmailTemplateVariables
    {
        /// <summary>
        /// Initializes static members of the <see cref="EmailTemplateVariables"/> class.
        /// </summary>
        static EmailTemplateVariables()
        {
            // The dictionary has to exist before RegisterVariables runs, because every
            // RegisterVariable call indexes into _vars. If these two lines were swapped, type
            // initialization would fail with a NullReferenceException, and every later use of the
            // class would then throw TypeInitializationException.
            _vars = new Dictionary<string, List<TemplateVariable>>();
            // Every registration is reached from this call. The runtime runs a static constructor
            // exactly once, so the lists are built a single time no matter how many threads touch
            // the class first.
            RegisterVariables();
        }

        /// <summary>
        /// These entries go through the three-argument overload, so they are stored with legacy set
        /// to true, a null type and is_primitive left false. RegisterVariables calls this method
        /// last, so for each template they follow all of that template's typed entries.
        /// </summary>
        private static void RegisterLegacyVariables()
        {
            // Example of the resulting order: EntityRequested first gets its seven typed entries
            // from RegisterVariables (Contact through WebLink). These three legacy entries
            // (JobName, Path, ContactName) then follow, giving ten registered entries before
            // GetVariables appends the common ones.
            RegisterVariable("EntityRequested", "{JobName}", "The name of the job this entity is in");
            RegisterVariable("EntityRequested", "{Path}", "The path to the entity");
            RegisterVariable("EntityRequested", "{ContactName}", "The name of the contact requesting an entity");

            RegisterVariable("FileCheckoutCancelled", "{JobName}", "The name of the job");
            RegisterVariable("FileCheckoutCancelled", "{FileName}", "The name of the file");
            RegisterVariable("FileCheckoutCancelled", "{ContactName}", "The name of the contact cancelling the check out");

            RegisterVariable("FolderCheckoutCancelled", "{Name}", "The name of the folder");
            RegisterVariable("FolderCheckoutCancelled", "{ContactName}", "The name of the contact cancelling the check out");
            RegisterVariable("FolderCheckoutCancelled", "{Path}", "The path to the folder");

            RegisterVariable("FolderCheckedOut", "{ContactName}", "The name of the contact performing the operation");
            RegisterVariable("FolderCheckedOut", "{JobName}", "The name of the job");
            RegisterVariable("FolderCheckedOut", "{Path}", "The full path to the folder");

            RegisterVariable("FolderCheckedIn", "{Name}", "The name of folder");
            RegisterVariable("FolderCheckedIn", "{Path}", "The full path to the folder");
            RegisterVariable("FolderCheckedIn", "{ContactName}", "The name of the contact performing the operation");
            RegisterVariable("FolderCheckedIn", "{JobName}", "The name of the job");

            RegisterVariable("FilesCheckedIn", "{ContactName}", "The name of the contact checking the files in");

            RegisterVariable("NewFiles", "{ContactName}", "The name of the contact adding the files");

            RegisterVariable("NewFile", "{ContactName}", "The name of the contact performing the operation");
            RegisterVariable("NewFile", "{JobName}", "The name of the job");
            RegisterVariable("NewFile", "{FileName}", "The name of a file being added out");
            RegisterVariable("NewFile", "{FolderPath}", "The path to the folder containing the file");

            RegisterVariable("FileCopied", "{FileName}", "The name of a file being copied");
            RegisterVariable("FileCopied", "{FolderPath}", "The path to the folder containing the file");
            RegisterVariable("FileCopied", "{ContactName}", "The name of the contact performing the operation");
            RegisterVariable("FileCopied", "{JobName}", "The name of the job");
            RegisterVariable("FileCopied", "{FromFolderPath}", "The path to the folder where the file was copied from");
            RegisterVariable("FileCopied", "{FromJobName}", "The name of the job where the file was copied from");

            RegisterVariable("FileMoved", "{FileName}", "The name of a file being moved");
            RegisterVariable("FileMoved", "{FolderPath}", "The path to the folder containing the file");
            RegisterVariable("FileMoved", "{ContactName}", "The name of the contact performing the operation");
            RegisterVariable("FileMoved", "{JobName}", "The name of the job");
            RegisterVariable("FileMoved", "{FromFolderPath}", "The path to the folder where the file was moved from");
            RegisterVariable("FileMoved", "{FromJobName}", "The name of the job where the file was moved from");


            RegisterVariable("FileCheckedOut", "{FileName}", "The name of a file being checked out");
            RegisterVariable("FileCheckedOut", "{FolderPath}", "The path to the folder containing the file");
            RegisterVariable("FileCheckedOut", "{ContactName}", "The name of the contact performing the operation");
            RegisterVariable("FileCheckedOut", "{JobName}", "The name of the job");

            RegisterVariable("NewFolder", "{ContactName}", "The name of the contact performing the operation");
            RegisterVariable("NewFolder", "{JobName}", "The name of the job");

            RegisterVariable("TDModelCheckedIn", "{Path}", "The full path to the oblazo Model Project");
            RegisterVariable("TDModelCheckedIn", "{ContactName}", "The name of the contact performing the operation");
            RegisterVariable("TDModelCheckedIn", "{JobName}", "The name of the job");

            RegisterVariable("TDModelCreated", "{Path}", "The full path to the oblazo Model Project");
            RegisterVariable("TDModelCreated", "{ContactName}", "The name of the contact performing the operation");
            RegisterVariable("TDModelCreated", "{JobName}", "The name of the job");

            RegisterVariable("TDModelCheckedOut", "{Path}", "The full path to the oblazo Model Project");
            RegisterVariable("TDModelCheckedOut", "{ContactName}", "The name of the contact performing the operation");
            RegisterVariable("TDModelCheckedOut", "{JobName}", "The name of the job");

            RegisterVariable("NewNote", "{ContactName}", "The name of the person who added the note");

            RegisterVariable("NewForumPost", "{JobName}", "The name of the job");
            RegisterVariable("NewForumPost", "{PosterName}", "The name of the poster");

            RegisterVariable("ForumTopicNotification", "{JobName}", "The name of the job");
            RegisterVariable("ForumTopicNotification", "{NotifierName}", "The name of the notifier");

            RegisterVariable("TaskChangeUserNotification", "{TaskName}", "The name of the task");
            RegisterVariable("TaskChangeUserNotification", "{ContactName}", "The name of the contact that changed the task");
            RegisterVariable("TaskChangeUserNotification", "{JobName}", "The name of the job");

            RegisterVariable("FileChangeUserNotification", "{ContactName}", "The name of the contact that changed the files");
            RegisterVariable("FileChangeUserNotification", "{JobName}", "The name of the job");

            // No typed registration in this class uses the template name IssuedFiles. Its list
            // therefore holds only these five legacy entries, and GetVariables returns them
            // followed by the eleven common entries, sixteen in all.
            RegisterVariable("IssuedFiles", "{DateTransmitted}", "The date the files were transmitted");
            RegisterVariable("IssuedFiles", "{AdditionalNote}", "Any additional note sent with the issue");
            RegisterVariable("IssuedFiles", "{JobName}", "The name of the job the data was transmitted from");
            RegisterVariable("IssuedFiles", "{TransmittedBy}", "The name of the issuer");
            RegisterVariable("IssuedFiles", "{TransmittedByEmail}", "The email address of the issuer");

            // For these three templates the single legacy JobName entry is appended after their
            // typed entries. For PublishedFileWithPassword that means after the eight typed
            // entries registered in RegisterVariables.
            RegisterVariable("WebFileDropInvitation", "{JobName}", "The name of the job where the web file drop folder locates.");
            RegisterVariable("PublishedFileWithPassword", "{JobName}","The name of the job.");
            RegisterVariable("WebFileDropNotification", "{JobName}","The name of the job where the web file drop folder locates.");
        }


        /// <summary>
        /// Registers the variables.
        /// </summary>
        private static void RegisterVariables()
        {
            // Each typed entry records the CLR type of the value the template receives and the
            // is_primitive flag. Here the string and DateTime values are flagged true, while the
            // object-valued entries such as ContactInfo and ISynergyEntity are flagged false.
            RegisterVariable("EntityRequested", "{Contact}", "Details about the contact requesting the entity", typeof(ContactInfo), false);
            RegisterVariable("EntityRequested", "{CheckedOutSince}", "When the entity was checked out", typeof(DateTime), true);
            RegisterVariable("EntityRequested", "{Reason}", "A reason given as to why the user wants the entity", typeof(string), true);
            RegisterVariable("EntityRequested", "{EntityType}", "The type of entity - File, Folder, etc", typeof(string), true);
            RegisterVariable("EntityRequested", "{Entity}", "The entity itself", typeof(ISynergyEntity), false);
            RegisterVariable("EntityRequested", "{Link}", "The oblazo Synergy link to the entity", typeof(string), true);
            RegisterVariable("EntityRequested", "{WebLink}", "The web link to the entity", typeof(string), true);

            RegisterVariable("FileCheckoutCancelled", "{Path}", "The path to the file", typeof(string), true);
            RegisterVariable("FileCheckoutCancelled", "{Link}", "The oblazo Synergy link to the file", typeof(string), true);
            RegisterVariable("FileCheckoutCancelled", "{WebLink}", "The web link to the file", typeof(string), true);
            RegisterVariable("FileCheckoutCancelled", "{Job}", "The details of the job", typeof(ProjectInfo), false);
            RegisterVariable("FileCheckoutCancelled", "{File}", "The details of the file", typeof(FileInfo), false);
            RegisterVariable("FileCheckoutCancelled", "{Contact}", "The details of the contact cancelling the check out", typeof(ContactInfo), false);

            RegisterVariable("FolderCheckoutCancelled", "{Link}", "The oblazo Synergy link to the folder", typeof(string), true);
            RegisterVariable("FolderCheckoutCancelled", "{WebLink}", "The web link to the folder", typeof(string), true);
            RegisterVariable("FolderCheckoutCancelled", "{Job}", "The details of the job", typeof(ProjectInfo), false);
            RegisterVariable("FolderCheckoutCancelled", "{Folder}", "The details of the folder", typeof(ProjectFolder), false);
            RegisterVariable("FolderCheckoutCancelled", "{Contact}", "The details of the contact cancelling the check out", typeof(ContactInfo), false);

            RegisterVariable("FolderCheckedOut", "{Link}", "The oblazo Synergy link to the folder", typeof(string), true);
            RegisterVariable("FolderCheckedOut", "{WebLink}", "The web link to the folder", typeof(string), true);
            RegisterVariable("FolderCheckedOut", "{Contact}", "The details of the contact performing the operation", typeof(ContactInfo), false);
            RegisterVariable("FolderCheckedOut", "{Folder}", "The details of the job", typeof(ProjectFolder), false);
            RegisterVariable("FolderCheckedOut", "{Job}", "The details of the job", typeof(ProjectInfo), false);

            RegisterVariable("FolderCheckedIn", "{Link}", "The oblazo Synergy link to the folder", typeof(string), true);
            RegisterVariable("FolderCheckedIn", "{WebLink}", "The web link to the folder", typeof(string), true);
            RegisterVariable("FolderCheckedIn", "{Folder}", "The details of the folder", typeof(ProjectFolder), false);
            RegisterVariable("FolderCheckedIn", "{Job}", "The details of the job", typeof(ProjectInfo), false);
            RegisterVariable("FolderCheckedIn", "{Contact}", "The details of the contact performing the operation", typeof(ContactInfo), false);
            RegisterVariable("FolderCheckedIn", "{Description}", "The description of the operation", typeof(string), true);


            // All task templates share one layout built by RegisterTaskVariables, and the two
            // flags decide the optional entries. The first flag adds Days; the second adds Editor
            // and EditedBy. That gives 18 entries for NewTaskItemCreated (false, false), 19 for
            // TaskDueToStart (true, false) and 20 for TaskItemUpdated (false, true).
            RegisterTaskVariables("DependentTaskItemClosed", false, true);
            RegisterTaskVariables("TaskDueToStart", true, false);
            RegisterTaskVariables("TaskItemReminderDueDateFuture", true, false);
            RegisterTaskVariables("TaskItemReminderDueDatePast", true, false);
            RegisterTaskVariables("TaskItemReminderStartDatePast", true, false);
            RegisterTaskVariables("TaskItemReminderStartDateFuture", true, false);
            RegisterTaskVariables("NewTaskItemCreated", false, false);
            RegisterTaskVariables("TaskItemUpdated", false, true);

            // The FileTable-typed file list is registered with is_primitive set to true. The same
            // pattern is used for every FilesList entry in this class.
            RegisterVariable("FilesCheckedIn", "{FilesList}", "The list of files being checked in", typeof(FileTable), true);
            RegisterVariable("FilesCheckedIn", "{Contact}", "The details of the contact checking the files in", typeof(ContactInfo), false);
            RegisterVariable("FilesCheckedIn", "{Description}", "The description of the operation", typeof(string), true);

            RegisterVariable("NewFiles", "{FilesList}", "The list of files being added", typeof(FileTable), true);
            RegisterVariable("NewFiles", "{Contact}", "The details of the contact", typeof(ContactInfo), false);

            RegisterVariable("NewFile", "{File}", "Details about the file being added", typeof(FileInfo), false);
            RegisterVariable("NewFile", "{Job}", "Details about the job the file was added to", typeof(ProjectInfo), false);
            RegisterVariable("NewFile", "{Contact}", "Details about the contact adding the file", typeof(ContactInfo), false);
            RegisterVariable("NewFile", "{Link}", "The oblazo Synergy link to the file", typeof(string), true);
            RegisterVariable("NewFile", "{WebLink}", "The web link to the file", typeof(string), true);
            RegisterVariable("NewFile", "{Path}", "The full path to the file", typeof(string), true);

            RegisterVariable("FileCopied", "{File}", "The file being copied", typeof(FileInfo), false);
            RegisterVariable("FileCopied", "{Contact}", "The details of the contact copying the file", typeof(ContactInfo), false);
            RegisterVariable("FileCopied", "{OldFolder}", "The details of the folder the file came from", typeof(ProjectFolder), false);
            RegisterVariable("FileCopied", "{Link}", "The oblazo Synergy link to the file", typeof(string), true);
            RegisterVariable("FileCopied", "{WebLink}", "The web link to the file", typeof(string), true);
            RegisterVariable("FileCopied", "{Path}", "The full path to the file", typeof(string), true);

            RegisterVariable("FileMoved", "{File}", "The file being copied", typeof(FileInfo), false);
            RegisterVariable("FileMoved", "{Contact}", "The details of the contact moving the file", typeof(ContactInfo), false);
            RegisterVariable("FileMoved", "{OldFolder}", "The details of the folder the file came from", typeof(ProjectFolder), false);
            RegisterVariable("FileMoved", "{Link}", "The oblazo Synergy link to the file", typeof(string), true);
            RegisterVariable("FileMoved", "{WebLink}", "The web link to the file", typeof(string), true);
            RegisterVariable("FileMoved", "{Path}", "The full path to the file", typeof(string), true);

            RegisterVariable("FileCheckedOut", "{File}", "The details of the file", typeof(FileInfo), false);
            RegisterVariable("FileCheckedOut", "{Contact}", "The details of the contact doing the check out", typeof(ContactInfo), false);
            RegisterVariable("FileCheckedOut", "{Link}", "The oblazo Synergy link to the file", typeof(string), true);
            RegisterVariable("FileCheckedOut", "{WebLink}", "The web link to the file", typeof(string), true);
            RegisterVariable("FileCheckedOut", "{Path}", "The full path to the file", typeof(string), true);

            RegisterVariable("NewFolder", "{Link}", "The oblazo Synergy link to the folder", typeof(string), true);
            RegisterVariable("NewFolder", "{WebLink}", "The web link to the folder", typeof(string), true);
            RegisterVariable("NewFolder", "{Path}", "The full path to the folder", typeof(string), true);
            RegisterVariable("NewFolder", "{Folder}", "The details of the new folder", typeof(ProjectFolder), false);

            RegisterVariable("TDModelCheckedIn", "{TDProject}", "The details of the project being checked in", typeof(TDProjectInfo), false);
            RegisterVariable("TDModelCheckedIn", "{Link}", "The oblazo Synergy link to the oblazo Model Project", typeof(string), true);
            RegisterVariable("TDModelCheckedIn", "{WebLink}", "The web link to the oblazo Model Project", typeof(string), true);
            RegisterVariable("TDModelCheckedIn", "{Contact}", "The contact performing the operation", typeof(ContactInfo), false);
            RegisterVariable("TDModelCheckedIn", "{Description}", "The description of the operation", typeof(string), true);

            RegisterVariable("TDModelCreated", "{TDProject}", "The details of the project being created", typeof(TDProjectInfo), false);
            RegisterVariable("TDModelCreated", "{Contact}", "The contact performing the operation", typeof(ContactInfo), false);
            RegisterVariable("TDModelCreated", "{Link}", "The oblazo Synergy link to the oblazo Model Project", typeof(string), true);
            RegisterVariable("TDModelCreated", "{WebLink}", "The web link to the oblazo Model Project", typeof(string), true);

            RegisterVariable("TDModelCheckedOut", "{TDProject}", "The details of the project being created", typeof(TDProjectInfo), false);
            RegisterVariable("TDModelCheckedOut", "{Contact}", "The contact performing the operation", typeof(ContactInfo), false);
            RegisterVariable("TDModelCheckedOut", "{Link}", "The oblazo Synergy link to the oblazo Model Project", typeof(string), true);
            RegisterVariable("TDModelCheckedOut", "{WebLink}", "The web link to the oblazo Model Project", typeof(string), true);

            RegisterVariable("NewNote", "{NoteMessage}", "The note body / message", typeof(string), true);
            RegisterVariable("NewNote", "{NoteSubject}", "The subject of the note", typeof(string), true);
            RegisterVariable("NewNote", "{Contact}", "The details of the person who added the note", typeof(ContactInfo), false);
            RegisterVariable("NewNote", "{Link}", "The oblazo Synergy link to the note", typeof(string), true);
            RegisterVariable("NewNote", "{WebLink}", "The web link to the note", typeof(string), true);
            RegisterVariable("NewNote", "{TargetName}", "The name of the entity to which the note is attached", typeof(string), true);
            RegisterVariable("NewNote", "{TargetType}", "The type of entity to which the note is attached", typeof(string), true);

            RegisterVariable("NewForumPost", "{Job}", "The details of the job", typeof(ProjectInfo), false);
            RegisterVariable("NewForumPost", "{Category}", "The name of the category", typeof(string), true);
            RegisterVariable("NewForumPost", "{Topic}", "The name of the topic", typeof(string), true);
            RegisterVariable("NewForumPost", "{Link}", "The oblazo Synergy link to the topic", typeof(string), true);
            RegisterVariable("NewForumPost", "{WebLink}", "The web link to the topic", typeof(string), true);
            RegisterVariable("NewForumPost", "{Poster}", "The details of the poster", typeof(ContactInfo), false);
            RegisterVariable("NewForumPost", "{PostBody}", "The body of the post", typeof(string), true);

            RegisterVariable("ForumTopicNotification", "{Job}", "The name of the job", typeof(ProjectInfo), false);
            RegisterVariable("ForumTopicNotification", "{Notifier}", "The details of the notifier", typeof(ContactInfo), false);
            RegisterVariable("ForumTopicNotification", "{Category}", "The name of the category", typeof(string), true);
            RegisterVariable("ForumTopicNotification", "{Topic}", "The name of the topic", typeof(string), true);
            RegisterVariable("ForumTopicNotification", "{Link}", "The oblazo Synergy link to the topic", typeof(string), true);
            RegisterVariable("ForumTopicNotification", "{WebLink}", "The web link to the topic", typeof(string), true);
            RegisterVariable("ForumTopicNotification", "{Description}", "An optional description", typeof(string), true);

            RegisterVariable("TaskChangeUserNotification", "{ChangeMessage}", "The change message attached to the task change", typeof(string), true);
            RegisterVariable("TaskChangeUserNotification", "{Task}", "The details of the changed task", typeof(TaskItem), false);
            RegisterVariable("TaskChangeUserNotification", "{Job}", "The job the task belongs to", typeof(ProjectInfo), false);
            RegisterVariable("TaskChangeUserNotification", "{Contact}", "The name of the contact that changed the task", typeof(ContactInfo), false);
            RegisterVariable("TaskChangeUserNotification", "{Link}", "The oblazo Synergy link to the task", typeof(string), true);
            RegisterVariable("TaskChangeUserNotification", "{WebLink}", "The web link to the task", typeof(string), true);

            RegisterVariable("FolderChangeUserNotification", "{ChangeMessage}", "The change message attached to the folder change", typeof(string), true);
            RegisterVariable("FolderChangeUserNotification", "{Folder}", "The details of the changed folder", typeof(ProjectFolder), false);
            RegisterVariable("FolderChangeUserNotification", "{Job}", "The job the folder belongs to", typeof(ProjectInfo), false);
            RegisterVariable("FolderChangeUserNotification", "{Contact}", "The name of the contact that changed the folder", typeof(ContactInfo), false);
            RegisterVariable("FolderChangeUserNotification", "{Link}", "The oblazo Synergy link to the folder", typeof(string), true);
            RegisterVariable("FolderChangeUserNotification", "{WebLink}", "The web link to the folder", typeof(string), true);

            RegisterVariable("TDModelChangeUserNotification", "{ChangeMessage}", "The change message attached to the oblazo Model Project change", typeof(string), true);
            RegisterVariable("TDModelChangeUserNotification", "{TDProject}", "The details of the changed oblazo Model Project", typeof(TDProjectInfo), false);
            RegisterVariable("TDModelChangeUserNotification", "{Job}", "The job the oblazo Model Project belongs to", typeof(ProjectInfo), false);
            RegisterVariable("TDModelChangeUserNotification", "{Contact}", "The name of the contact that changed the oblazo Model Project", typeof(ContactInfo), false);
            RegisterVariable("TDModelChangeUserNotification", "{Link}", "The oblazo Synergy link to the oblazo Model Project", typeof(string), true);
            RegisterVariable("TDModelChangeUserNotification", "{WebLink}", "The web link to the oblazo Model Project", typeof(string), true);

            RegisterVariable("FileChangeUserNotification", "{ChangeMessage}", "The change message that was used", typeof(string), true);
            RegisterVariable("FileChangeUserNotification", "{Contact}", "The details of the contact");
            RegisterVariable("FileChangeUserNotification", "{FilesList}", "The list of files that were changed", typeof(FileTable), true);

            // Transmittal gets these five typed entries first. The RegisterIssueVariables call
            // below then appends ToList and CCList, giving seven entries in that order.
            RegisterVariable("Transmittal", "{Subject}", "The subject", typeof(string), true);
            RegisterVariable("Transmittal", "{TransmittalDetails}", "Details about the transmitted data", typeof(IssuedFileSetIssueDetails), false);
            RegisterVariable("Transmittal", "{Job}", "The details of the job the data was transmitted from", typeof(ProjectInfo), false);
            RegisterVariable("Transmittal", "{JobStamp}", "The stamp for the job", typeof(string), true);
            RegisterVariable("Transmittal", "{FilesList}", "The files that were transmitted", typeof(FileTable), true);

            // Both transmittal variants get the same two contact-table entries. Each call appends
            // to the list of the template named in its argument.
            RegisterIssueVariables("Transmittal");
            RegisterIssueVariables("TransmittalInternally");

            // This line comes after the RegisterIssueVariables call for TransmittalInternally, so
            // that template's list reads ToList, CCList, TransmittalDetails.
            RegisterVariable("TransmittalInternally", "{TransmittalDetails}", "Details about the transmitted data", typeof(IssuedFileSetIssueDetails), false);

            // TransmittalNotification collects these six entries first, and then the issue tables
            // from the call at the end of this block.
            RegisterVariable("TransmittalNotification", "{TransmittalSet}", "The transmitted file set object", typeof(IssuedFileSet), false);
            RegisterVariable("TransmittalNotification", "{Job}", "The job the transmitted file set belongs to", typeof(IssuedFileSet), false);
            RegisterVariable("TransmittalNotification", "{Contact}", "The contact that is notifying someone else", typeof(ContactInfo), false);
            RegisterVariable("TransmittalNotification", "{AdditionalNote}", "Any additional info about the transmittal set", typeof(string), true);
            RegisterVariable("TransmittalNotification", "{Link}", "The oblazo Synergy link to the issues file set", typeof(string), true);
            RegisterVariable("TransmittalNotification", "{WebLink}", "The web link to the issues file set", typeof(string), true);
            // This appends ToList and CCList after the six entries above, giving
            // TransmittalNotification eight registered entries.
            RegisterIssueVariables("TransmittalNotification");

            // Here ContactName is registered through the typed overload. So for this template it
            // has legacy set to false and the type string, unlike the ContactName entries in
            // RegisterLegacyVariables.
            RegisterVariable("PublishedFileDownloaded", "{FileName}", "The name of that file that has been published", typeof(string), true);
            RegisterVariable("PublishedFileDownloaded", "{ContactName}", "The name of the contact doing the download - may not be available", typeof(string), true);
            RegisterVariable("PublishedFileDownloaded", "{Job}", "The job the published file belongs to", typeof(ProjectInfo), false);

            RegisterVariable("PublishedFile", "{Link}", "The HTTP link to the file that has been published", typeof(string), true);
            RegisterVariable("PublishedFile", "{FileName}", "The name of that file that has been published", typeof(string), true);
            RegisterVariable("PublishedFile", "{AdditionalNote}", "An additional note about the file", typeof(string), true);
            RegisterVariable("PublishedFile", "{ExpiryDate}", "The date, time and GMT that the published link will expire, date and time is the Local SERVER time", typeof(string), true);
            RegisterVariable("PublishedFile", "{JobName}","The name of the job.", typeof(string), true);
            RegisterVariable("PublishedFile", "{Job}", "The details of the job.", typeof(ProjectInfo), false);
            RegisterVariable("PublishedFile", "{PublishedBy}", "The details of the person publishing the files.", typeof(ContactInfo), false);

            // The list keeps every registration for this template in call order, including the
            // legacy JobName appended later by RegisterLegacyVariables.
            RegisterVariable("PublishedFileWithPassword", "{JobStamp}", "The default job stamp", typeof(string), true);
            RegisterVariable("PublishedFileWithPassword", "{Link}", "The HTTP link to the file that has been published", typeof(string), true);
            RegisterVariable("PublishedFileWithPassword", "{FileName}", "The display name of the file that has been published", typeof(string), true);
            RegisterVariable("PublishedFileWithPassword", "{AdditionalNote}", "An additional note about the file", typeof(string), true);
            RegisterVariable("PublishedFileWithPassword", "{Password}", "The password to the file", typeof(string), true);
            RegisterVariable("PublishedFileWithPassword", "{ExpiryDate}", "The date, time and GMT that the published link will expire, date and time is the Local SERVER time", typeof(string), true);

            RegisterVariable("PublishedFileWithPassword", "{Job}", "The details of the job.", typeof(ProjectInfo), false);
            RegisterVariable("PublishedFileWithPassword", "{PublishedBy}", "The details of the person publishing the files.", typeof(ContactInfo), false);
            RegisterVariable("PublishedFileWithPassword", "{JobStamp}", "The default job stamp", typeof(string), true);

            RegisterVariable("WebFileDropInvitation", "{Description}", "The description of this web file drop.", typeof(string), true);
            RegisterVariable("WebFileDropInvitation", "{Link}", "The link to the web page of the web file drop.", typeof(string), true);
            RegisterVariable("WebFileDropInvitation", "{Job}", "The details of the job where the web file drop folder is located.",typeof(ProjectInfo),false);
            RegisterVariable("WebFileDropInvitation", "{Contact}", "The details of the contact receiving the invite.",typeof(ContactInfo),false);
            RegisterVariable("WebFileDropInvitation", "{Folder}", "The folder where the web drop is located.",typeof(ProjectFolder),false);

            RegisterVariable("WebFileDropNotification", "{Job}", "The detail of the job where the web file drop folder is located.", typeof(ProjectInfo),false);
            RegisterVariable("WebFileDropNotification", "{Contact}", "The contact details of the person who performs the web file drop operation.",typeof(ContactInfo),false);
            RegisterVariable("WebFileDropNotification", "{FilesList}", "The list of files from this web file drop operation",typeof(FileTable), true);
            RegisterVariable("WebFileDropNotification", "{Name}", "The display name of the web file drop.", typeof(string), true);
            RegisterVariable("WebFileDropNotification", "{Folder}", "The details of the folder where the web file drop folder is located.", typeof(ProjectFolder),false);
            RegisterVariable("WebFileDropNotification", "{Description}", "The description of this web file drop operation entered by the uploader.", typeof(string), true);
            RegisterVariable("WebFileDropNotification", "{Link}", "The oblazo Synergy link to the web file drop folder.", typeof(string), true);
            RegisterVariable("WebFileDropNotification", "{WebLink}", "The web link to the web file drop folder.", typeof(string), true);

            // Both receipt templates get the identical sixteen-entry layout from
            // RegisterIssueReceiptVariables. That layout is seven typed entries, seven legacy
            // entries and the two contact tables.
            RegisterIssueReceiptVariables("TransmittalReceipt");
            RegisterIssueReceiptVariables("TransmittalReceiptManual");

            // NewUser has no legacy registrations, so its list is exactly these four entries in
            // this order.
            RegisterVariable("NewUser", "{User}", "The new user.", typeof(ContactInfo),false);
            RegisterVariable("NewUser", "{Login}", "The user name for the user.", typeof(string), true);
            RegisterVariable("NewUser", "{Password}", "The password created for the user.", typeof(string), true);
            RegisterVariable("NewUser", "{GroupList}", "The group names that the user assigned to.", typeof(string), true);

            // AssignedWorkflow is registered only here, with six typed entries and nothing from
            // the legacy section.
            RegisterVariable("AssignedWorkflow", "{Path}", "The path to the entity", typeof(string), true);
            RegisterVariable("AssignedWorkflow", "{WorkflowName}", "The workflow name", typeof(string), true);
            RegisterVariable("AssignedWorkflow", "{Link}", "The oblazo Synergy link to the entity", typeof(string), true);
            RegisterVariable("AssignedWorkflow", "{WebLink}", "The web link to the entity", typeof(string), true);
            RegisterVariable("AssignedWorkflow", "{Entity}", "The entity itself", typeof(ISynergyEntity), false);
            RegisterVariable("AssignedWorkflow", "{Actor}", "The contact performing the transition", typeof(ContactInfo), false);

            // The names for these collaborator templates are passed without surrounding braces.
            // RegisterVariable stores the name exactly as given, so these entries reach callers
            // without braces.
            RegisterVariable("CollaboratorCreated", "Job", "A job that the new collaborator may have been given access to - can be empty", typeof(ProjectInfo), false);
            RegisterVariable("CollaboratorCreated", "Inviter", "The person who invited the collaborator", typeof(ContactInfo), false);
            RegisterVariable("CollaboratorCreated", "NewUser", "The collaborator that has been created", typeof(ContactInfo), false);
            RegisterVariable("CollaboratorCreated", "SignupLink", "The link to complete sign up", typeof(string), true);
            RegisterVariable("CollaboratorCreated", "HasJob", "Whether or not the user was granted access to a job at the same time", typeof(bool), true);
            RegisterVariable("CollaboratorCreated", "HasExpiry", "Whether or not a job was granted and an expiry date was set", typeof(bool), true);
            RegisterVariable("CollaboratorCreated", "Expiry", "The optional expiry date for any job that was granted at creation time", typeof(bool), true);
            RegisterVariable("CollaboratorCreated", "UserName", "The username the collaborator will user to login", typeof(string), true);

            RegisterVariable("CollaboratorJobAccessGranted", "Job", "A job that the collaborator has been given access to", typeof(ProjectInfo), false);
            RegisterVariable("CollaboratorJobAccessGranted", "GrantedBy", "The person who granted the collaborator access", typeof(ContactInfo), false);
            RegisterVariable("CollaboratorJobAccessGranted", "User", "The collaborator that has been granted access", typeof(ContactInfo), false);
            RegisterVariable("CollaboratorJobAccessGranted", "JobLink", "The web link to the job", typeof(string), true);
            RegisterVariable("CollaboratorJobAccessGranted", "HasExpiry", "Whether or not an expiry date was set for the granted access", typeof(bool), true);
            RegisterVariable("CollaboratorJobAccessGranted", "Expiry", "The optional expiry date for the granted access", typeof(bool), true);
            RegisterVariable("CollaboratorJobAccessGranted", "UserName", "The username the collaborator will user to login", typeof(string), true);

            // Digest has a single registered entry. GetVariables therefore returns it followed by
            // the eleven common entries.
            RegisterVariable("Digest", "Digests", "A list of digests due for the user", typeof(string), false);

            // This call is last so that legacy entries are appended after the typed ones for each
            // template. Moving it to the top would put the legacy entries first in every list that
            // GetVariables returns.
            RegisterLegacyVariables();
        }


        /// <summary>
        /// Registers a variable.
        /// </summary>
        /// <param name="template_name">Name of the template, for example EntityRequested. If it doesn't exist it will be created</param>
        /// <param name="variable">The name of the variable.</param>
        /// <param name="description">The description of the variable.</param>
        /// <param name="type">The type of the variable</param>
        /// <param name="is_primitive">Indicates whether or not it has been flagged at a primitive,
        ///  e.g. used within the server in some way</param>
        private static void RegisterVariable(string template_name, string variable, string description, Type type, bool is_primitive)
        {
            // Template names are compared with the dictionary's default comparer, which is ordinal
            // and case-sensitive for strings. So "NewFile" and "newfile" would get separate lists.
            // No check is made for an existing variable name, and each call appends another entry.
            if (!_vars.ContainsKey(template_name))
            {
                _vars[template_name] = new List<TemplateVariable>();
            }

            // Entries from this overload are marked as non-legacy and keep the type and primitive
            // flag given by the caller.
            _vars[template_name].Add(new TemplateVariable { name = variable, description = description, legacy = false, type = type, is_primitive = is_primitive });
        }

        /// <summary>
        /// Registers the variable.
        /// </summary>
        /// <param name="template_name">Name of the template.</param>
        /// <param name="variable">The variable.</param>
        /// <param name="description">The description.</param>
        private static void RegisterVariable(string template_name, string variable, string description)
        {
            // This is the same create-on-first-use step as in the typed overload, so a template
            // that has only legacy entries, such as IssuedFiles, still gets a list.
            if (!_vars.ContainsKey(template_name))
            {
                _vars[template_name] = new List<TemplateVariable>();
            }
            // Legacy entries carry no type. is_primitive is not set, so it keeps the bool default
            // of false. Callers can tell these entries apart by legacy being true and type being
            // null.
            _vars[template_name].Add(new TemplateVariable { name = variable, description = description, legacy=true, type = null });
        }

        /// <summary>
        /// Gets the variables for the template
        /// </summary>
        /// <param name="template_name">Name of the template.</param>
        /// <returns>List&lt;TemplateVariable&gt;.</returns>
        public static List<TemplateVariable> GetVariables(string template_name)
        {
            // A new list is built on each call, so appending the common entries below never grows
            // the stored registry. The TemplateVariable objects copied from the registry are still
            // the same instances, though, so changing their fields changes what later callers see.
            List<TemplateVariable> variables = new List<TemplateVariable>();
            // An unknown template name, including an empty string, simply skips this block, and
            // the result holds only the eleven common entries. A null template_name makes
            // ContainsKey throw ArgumentNullException.
            if (_vars.ContainsKey(template_name))
            {
                // The template's entries keep their registration order: typed entries and task or
                // issue helper entries first, then entries from RegisterLegacyVariables.
                variables.AddRange(_vars[template_name]);
            }

            // These eleven common entries are created fresh on every call and always come after
            // the template-specific ones. Example: NewFile has six typed and four legacy entries,
            // so GetVariables("NewFile") returns 6 + 4 + 11 = 21 entries, the last eleven being
            // these.
            variables.Add(new TemplateVariable { name = "{To_Name}", description = "The list of contact names who are sent this email", legacy = false, type = typeof(string), is_primitive = true });
            variables.Add(new TemplateVariable { name = "{Login}", description = "The login name of the user", legacy = false, type = typeof(string), is_primitive = true });
            variables.Add(new TemplateVariable { name = "{CC_Name}", description = "The list of contact names who are CC'd on this email", legacy = false, type = typeof(string), is_primitive = true });
            variables.Add(new TemplateVariable { name = "{Date}", description = "The current date stamp", legacy = false, type = typeof(string), is_primitive = true });
            variables.Add(new TemplateVariable { name = "{StartOfEmail}", description = "The start of the email style wrapper", legacy = false, type = typeof(string), is_primitive = true });
            variables.Add(new TemplateVariable { name = "{EndOfEmail}", description = "The end of the email style wrapper", legacy = false, type = typeof(string), is_primitive = true });
            // LinkStyle sets no value for is_primitive, so it keeps the default false, while the
            // other string-typed common entries set it to true.
            variables.Add(new TemplateVariable { name = "{LinkStyle}", description = "The css style for links", type = typeof(string), legacy = false });
            // AdminContact is the only common entry with an object type, ContactInfo, and like the
            // other object-typed entries it is flagged non-primitive.
            variables.Add(new TemplateVariable { name = "{AdminContact}", description = "The administrative contact for your oblazo synergy Server", type = typeof(ContactInfo), legacy = false, is_primitive = false });
            variables.Add(new TemplateVariable { name = "{ServerAddress}", description = "The host name and optionally port number for your oblazo Synergy server", type = typeof(string), legacy = false, is_primitive = true });
            variables.Add(new TemplateVariable { name = "{WebServerEnabled}", description = "If the web server is enabled", legacy = false, type = typeof(string), is_primitive = true });
            variables.Add(new TemplateVariable { name = "{DateTime}", description = "The current date time stamp", legacy = false, type = typeof(string), is_primitive = true });

            // The caller owns the returned list and may add or remove items freely, but any change
            // to an item's fields affects the shared registry entry.
            return variables;
        }

        /// <summary>
        /// Plain holder with public mutable fields. It is created both by the registration methods
        /// and by GetVariables for the common entries.
        /// </summary>
        public class TemplateVariable
        {
            /// <summary>
            /// Stored exactly as registered. Most names include the surrounding braces, for example
            /// "{JobName}", but some are stored without them.
            /// </summary>
            public string name;

            /// <summary>
            /// Free-text description of the value the placeholder stands for.
            /// </summary>
            public string description;

            /// <summary>
            /// The CLR type of the value a template receives. It is null for entries added through
            /// the three-argument overload.
            /// </summary>
            public Type type;

            /// <summary>
            /// Set from the caller for typed entries. It stays false for legacy entries and
            /// wherever it is not assigned, as in the LinkStyle common entry.
            /// </summary>
            public bool is_primitive;
            /// <summary>
            /// True only for entries created by the three-argument RegisterVariable overload. Every
            /// other entry sets it to false.
            /// </summary>
            public bool legacy;
        }


        /// <summary>
        /// Since we cannot cast the integer to int, we need to override the implicit function
        /// </summary>
        public class TaskInteger
        {
            /// <summary>
            /// Wraps any boxed value. No check is made, so null is accepted and stored.
            /// </summary>
            public TaskInteger(object value)
            {
                Value = value;
            }

            /// <summary>
            /// Leaves Value null, so calling ToString or either conversion on an instance built
            /// this way throws NullReferenceException.
            /// </summary>
            public TaskInteger()
            {
            }

            /// <summary>
            /// Getter-only, so the value is fixed by the constructor and cannot change afterwards.
            /// </summary>
            public object Value { get; }

            /// <summary>
            /// Convert the task integer to a string
            /// </summary>
            /// <returns></returns>
            public static implicit operator string(TaskInteger taskInteger)
            {
                // The conversion relies on the wrapped object's own ToString. A null TaskInteger
                // or a null Value ends in NullReferenceException rather than a null string.
                return taskInteger.Value.ToString();
            }

            public static implicit operator int(TaskInteger taskInteger)
            {
                // Conversion goes through the text form and int.TryParse with the current culture.
                // For example, a boxed long 42 becomes "42" and then 42. A double 3.5 gives "3.5",
                // which fails to parse, and so does "2147483648" because it exceeds
                // Int32.MaxValue.
                if (!int.TryParse(taskInteger.Value.ToString(), out int result))
                {
                    // Any unparsable or out-of-range text ends here with a plain Exception, so
                    // callers cannot catch a narrower exception type.
                    throw new Exception("Unable to convert Task Integer to int");
                }


                // Only reached when TryParse succeeded, so result holds the parsed value and not
                // the default zero.
                return result;
            }

            public override string ToString()
            {
                // Gives the same text as the implicit string conversion, including the
                // NullReferenceException when Value is null.
                return Value.ToString();
            }
        }

        /// <summary>
        /// Registers the task variables.
        /// </summary>
        /// <param name="template_name">Name of the template.</param>
        /// <param name="days_required">if set to <c>true</c> [days required].</param>
        /// <param name="edited_by_required">if set to <c>true</c> [edited by required].</param>
        private static void RegisterTaskVariables(string template_name, bool days_required, bool edited_by_required)
        {
            // The first three entries are typed: the TaskItem itself and the two links. The calls
            // that follow use the typed overload too, up to the optional editor block.
            RegisterVariable(template_name, "{Task}", "Details about the task", typeof(TaskItem), false);
            RegisterVariable(template_name, "{Link}", "The oblazo Synergy link to the task", typeof(string), false);
            RegisterVariable(template_name, "{WebLink}", "The web link to the task", typeof(string), false);

            // Only the templates registered with days_required set to true get Days. In
            // RegisterVariables these are the due-to-start and reminder templates.
            if (days_required)
            {
                RegisterVariable(template_name, "{Days}", "The number of days when the task is due to start", typeof(int), true);
            }

            // These five string entries are flagged primitive and are added for every task
            // template whatever the flags say.
            RegisterVariable(template_name, "{AssignedTo}", "The names of the people/roles this was assigned to", typeof(string), true);
            RegisterVariable(template_name, "{AssignedToName}", "The names of the people this was assigned to after roles are resolved", typeof(string), true);
            RegisterVariable(template_name, "{DescriptionText}", "The task description in clear text, with no formatting", typeof(string), true);
            RegisterVariable(template_name, "{DescriptionHTML}", "The task description with html formatting (may not work in all email clients)", typeof(string), true);
            RegisterVariable(template_name, "{Description}", "The task last change description", typeof(string), true);

            // Adds one typed entry (Editor) and one legacy entry (EditedBy). In RegisterVariables
            // this applies to DependentTaskItemClosed and TaskItemUpdated.
            if (edited_by_required)
            {
                RegisterVariable(template_name, "{Editor}", "The details of the contact making the change", typeof(ContactInfo), false);
                RegisterVariable(template_name, "{EditedBy}", "The name of the person that edited this task");
            }

            // The remaining ten entries are always added through the legacy overload, so they come
            // out with legacy set to true and no type. They are placed within the task block
            // rather than after all typed entries, because they are registered here and not in
            // RegisterLegacyVariables.
            RegisterVariable(template_name, "{Name}", "The name of the task");
            RegisterVariable(template_name, "{Path}", "The path to the task, including the job");
            RegisterVariable(template_name, "{StartDate}", "The start date of the task, if set");
            RegisterVariable(template_name, "{StartDays}", "The number of days before the task starts, if set");
            RegisterVariable(template_name, "{DueDate}", "The due date of the task, if set");
            RegisterVariable(template_name, "{DueDays}", "The number of days before the task is due, if set");
            RegisterVariable(template_name, "{JobName}", "The name of the job this task belongs to");

            RegisterVariable(template_name, "{Priority}", "The priority of the task");
            RegisterVariable(template_name, "{State}", "The state of the task");
            RegisterVariable(template_name, "{Owner}", "The name of the person that created this task/owns this task");
        }

        /// <summary>
        /// Builds the shared layout for the two receipt templates. The result is seven typed
        /// entries, seven legacy entries, and the ToList and CCList tables appended by the final
        /// call, sixteen in all.
        /// </summary>
        private static void RegisterIssueReceiptVariables(string template_name)
        {
            RegisterVariable(template_name, "{Subject}", "The subject", typeof(string), true);

            // The files list is typed as FileTable and flagged primitive, the same as in the other
            // templates that carry a FilesList.
            RegisterVariable(template_name, "{FilesList}", "The list of files being added", typeof(FileTable), true);
            RegisterVariable(template_name, "{TransmittalDetails}", "Details about the issue", typeof(IssuedFileSetIssueDetails), false);
            RegisterVariable(template_name, "{Job}", "Information about the job this was transmitted on", typeof(ProjectInfo), false);
            RegisterVariable(template_name, "{TransmittedTo}", "The list of people that this was transmitted to", typeof(string), true);
            RegisterVariable(template_name, "{CCTo}", "The list of people that this was cc'd to", typeof(string), true);
            RegisterVariable(template_name, "{JobStamp}", "The stamp for the job", typeof(string), true);
            // From here on the entries use the legacy overload. Within a receipt template's list
            // they sit between the typed entries above and the contact tables added last.
            RegisterVariable(template_name, "{DateTransmitted}", "The date of the transmittal");
            RegisterVariable(template_name, "{JobName}", "The name of the job the data was transmitted from");
            RegisterVariable(template_name, "{TransmittedBy}", "The name of the transmitter");
            RegisterVariable(template_name, "{TransmittedByEmail}", "The email address of the transmitter");
            RegisterVariable(template_name, "{TransmittedFileSetName}", "The name of the file set");
            RegisterVariable(template_name, "{SentVia}", "The method used to send this transmittal");
            RegisterVariable(template_name, "{AdditionalNote}", "Any additional note sent with the transmittal");
            // Called last, so ToList and CCList end each receipt template's registered entries and
            // are followed only by the common entries that GetVariables adds.
            RegisterIssueVariables(template_name);
        }

        /// <summary>
        /// Adds the TO and CC contact tables, typed ContactTable and flagged non-primitive. It is
        /// used by both transmittal variants, TransmittalNotification and the receipt templates,
        /// and always appends, so each call adds two entries.
        /// </summary>
        private static void RegisterIssueVariables(string template_name)
        {
            RegisterVariable(template_name, "{ToList}", "The The table of the TO contacts that this was transmitted to.", typeof(ContactTable), false);
            RegisterVariable(template_name, "{CCList}", "The table of the CC contacts that this was transmitted to.", typeof(ContactTable), false);
        }

        #region Fields

        /// <summary>
        /// Keyed by template name, each list holds entries in registration order. It is assigned
        /// once in the static constructor and filled only from there, so after type initialization
        /// GetVariables only reads it.
        /// </summary>
        private static readonly Dictionary<string, List<TemplateVariable>> _vars;

        #endregion
    }
}
