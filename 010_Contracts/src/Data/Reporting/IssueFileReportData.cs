/*
 * Report row describing a file issue: recipient names, action, date, issue set name, version and
 * type, project name, the files, and the related contact, job and issue set IDs.
 */
namespace Contracts.Data.Reporting;

[DataContract]
public class IssueFileReportData
{
    [DataMember]
    public string Issued_To_First_Name { get; set; }
    [DataMember]
    public string Issued_To_Last_Name { get; set; }

    /// <summary>
    /// The default! initialisers leave the strings and the files list null, Issue_Date at
    /// DateTime.MinValue and Issue_Set_Version at 0.
    /// </summary>
    [DataMember]
    public IssueActionType Issue_Action { get; set; } = default!;

    [DataMember]
    public DateTime Issue_Date { get; set; } = default!;
    [DataMember]
    public string Issue_Set_Name { get; set; } = default!;

    [DataMember]
    public int Issue_Set_Version { get; set; } = default!;

    [DataMember]
    public string Issue_Set_Type_Name { get; set; }
    [DataMember]
    public string project_name { get; set; }= default!;
    [DataMember] 
    public List<FileInfo> files { get; set; }= default!;
    [DataMember] 
    public EntityID contact_id { get; set; }= default!;
    [DataMember] 
    public EntityID job_id { get; set; }= default!;
    [DataMember]
    public EntityID issue_set_id { get; set; }= default!;
}
