/*
 * Events that can start an action, each with a Description text and a SortOrder number. Numeric
 * values follow declaration order, so CheckInFile is 0, AddFile 1 and AnyFileChange 26, while
 * SortOrder is a separate ranking, mostly in steps of ten, in which AddFile (0) comes before
 * CheckInFile (10). Inserting a member anywhere but the end would shift every later numeric value.
 */
using System.ComponentModel;

namespace Contracts.Data
{
    public enum TriggerType
    {
        [Description("When a file is checked in")]
        [SortOrder(10)]
        CheckInFile,
        [Description("When a file is added")]
        [SortOrder(00)]
        AddFile,
        [Description("When a file is deleted")]
        [SortOrder(30)]
        DeleteFile,
        [Description("When a folder is created")]
        [SortOrder(60)]
        CreateFolder,
        [Description("When a job is created")]
        [SortOrder(120)]
        CreateJob,
        [Description("When a contact is created")]
        [SortOrder(130)]
        CreateContact,
        [Description("When a company is created")]
        [SortOrder(140)]
        CreateCompany,
        /// <summary>
        /// Value 7 but SortOrder 40, placing it after DeleteFile (30) in the sorted list.
        /// </summary>
        [Description("When a file is copied in")]
        [SortOrder(40)]
        FileCopiedIn,
        [Description("When a file is moved in")]
        [SortOrder(50)]
        FileMovedIn,
        [Description("When a folder is checked in")]
        [SortOrder(70)]
        CheckInFolder,
        [Description("When a oblazo Model project is checked in")]
        [SortOrder(100)]
        CheckInTDProject,
        [Description("When a folder is checked out")]
        [SortOrder(80)]
        CheckOutFolder,
        [Description("When a oblazo Model project is checked out")]
        [SortOrder(90)]
        CheckOutTDProject,
        /// <summary>
        /// Declared fourteenth (value 13), but SortOrder 20 ranks it straight after CheckInFile.
        /// </summary>
        [Description("When a file is checked out")]
        [SortOrder(20)]
        CheckOutFile,
        [Description("When a task is created")]
        [SortOrder(150)]
        TaskCreated,
        [Description("When a task is updated")]
        [SortOrder(160)]
        TaskUpdated,
        /// <summary>
        /// Value 16 with SortOrder 110, between CheckInTDProject (100) and CreateJob (120).
        /// </summary>
        [Description("When a oblazo Model project is created")]
        [SortOrder(110)]
        CreateTDProject,
        /// <summary>
        /// This and the next three descriptions end in "hidden".
        /// </summary>
        [Description("A task type is due to start - hidden")]
        [SortOrder(170)]
        TaskTypeDueToStart,
        [Description("A task  type has its dependencies closed - hidden")]
        [SortOrder(180)]
        TaskTypeDependenciesClosed,
        [Description("A task is due to start - hidden")]
        [SortOrder(190)]
        TaskDueToStart,
        [Description("A task  has its dependencies closed - hidden")]
        [SortOrder(200)]
        TaskDependenciesClosed,
        [Description("A task of this type is created")]
        [SortOrder(210)]
        TaskTypeInstanceCreated,
        [Description("A task of this type is updated")]
        [SortOrder(220)]
        TaskTypeInstanceUpdated,
        [Description("A task of this type is closed")]
        [SortOrder(230)]
        TaskTypeInstanceClosed,
        [Description("A task is closed")]
        [SortOrder(240)]
        TaskClosed,
        [Description("A form fill has been completed")]
        [SortOrder(250)]
        FormFilled,

        /// <summary>
        /// Last value, 26, yet SortOrder 55 ranks it between FileMovedIn (50) and CreateFolder
        /// (60); its description spans add, check-in, copy-in and move-in events.
        /// </summary>
        [Description("When a file is added, checked in, copied in, or moved in)")]
        [SortOrder(55)]
        AnyFileChange
    }
}
