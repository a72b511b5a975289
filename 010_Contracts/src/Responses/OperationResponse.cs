/*
 * Carries the outcome of a service operation: a severity level, a message, an optional error code,
 * a client event id and a server event id. It is serialized by DataContractSerializer and, through
 * a custom converter, as JSON. Subclasses add a payload and pass their status up through one of
 * these constructors. Constructors without a level default to Ok, and Ok and Information both
 * count as success. On a failed response, Message puts the error code in brackets in front of the
 * text, and MessageText strips a leading bracketed code back off. Static Error helpers build
 * Error-level instances without needing a subclass.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using Contracts.Data;
using Contracts.Data.Converters;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using Contracts.Data.WebForms;
using Contracts.Data.Microsoft365Session;
using System.Collections.Generic;
using Contracts.Data.ImportModel;

namespace Contracts.Responses
{
    // DataContractSerializer can only deserialize a subclass sent where OperationResponse is
    // declared if that type is listed here. Each new response class, and each new closed
    // DataOperationResponse<T> (for example one built by ErrorWithData), needs its own KnownType
    // entry. Generic instances are listed once per type argument, so List<string> and string are
    // separate entries.
    [DataContract]
    [KnownType(typeof(AttributesResponse))]
    [KnownType(typeof(OperationCancelledResponse))]
    [KnownType(typeof(ProjectCreateResponse))]
    [KnownType(typeof(ConnectToProjectResponse))]
    [KnownType(typeof(ProjectFolderResponse))]
    [KnownType(typeof(FileInfoResponse))]
    [KnownType(typeof(CheckoutFileResponse))]
    [KnownType(typeof(FileInfoListResponse))]
    [KnownType(typeof(ProjectInfoResponse))]
    [KnownType(typeof(TextOperationResponse))]
    [KnownType(typeof(OperationResponseList))]
    [KnownType(typeof(FileHistoryResponse))]
    [KnownType(typeof(UserInfoListResponse))]
    [KnownType(typeof(NoteHeaderResponse))]
    [KnownType(typeof(TDProjectInfoResponse))]
    [KnownType(typeof(TDProjectInfoListResponse))]
    [KnownType(typeof(ExtensionResponse))]
    [KnownType(typeof(AttributeExtensionResponse))]
    [KnownType(typeof(DataDictionaryResponse))]
    [KnownType(typeof(ScriptInfoResponse))]
    [KnownType(typeof(ConnectToURIFolderResponse))]
    [KnownType(typeof(ByteDataResponse))]
    [KnownType(typeof(EntityIDResponse))]
    [KnownType(typeof(TaskResponse))]
    [KnownType(typeof(AttributeSearchResponse))]
    [KnownType(typeof(NamingRuleSetResponse))]
    [KnownType(typeof(GroupInfoListResponse))]
    [KnownType(typeof(GroupInfoAccessListResponse))]
    [KnownType(typeof(ContactInfoListResponse))]
    [KnownType(typeof(CompanyInfoListResponse))]
    [KnownType(typeof(FileStoreInfoResponse))]
    [KnownType(typeof(EntityIDListResponse))]
    [KnownType(typeof(AuthorizationModeResponse))]
    [KnownType(typeof(ReportLibraryInfoResponse))]
    [KnownType(typeof(ReportDataResponse))]
    [KnownType(typeof(ScriptInputsResponse))]
    [KnownType(typeof(CategoryInfoResponse))]
    [KnownType(typeof(CategoryInfoListResponse))]
    [KnownType(typeof(ForumCategoryResponse))]
    [KnownType(typeof(ForumTopicResponse))]
    [KnownType(typeof(ForumPostResponse))]
    [KnownType(typeof(TDElementListResponse))]
    [KnownType(typeof(IssuePreviewResponse))]
    [KnownType(typeof(DataOperationResponse<string>))]
    [KnownType(typeof(DataOperationResponse<Guid>))]
    [KnownType(typeof(DataOperationResponse<List<ForumInfo>>))]
    [KnownType(typeof(DataOperationResponse<IssuedFileSet>))]
    [KnownType(typeof(DataOperationResponse<IssuedFileSetIssueDetails>))]
    [KnownType(typeof(DataOperationResponse<PredefinedChangeDescription>))]
    [KnownType(typeof(DataOperationResponse<List<string>>))]
    [KnownType(typeof(FilePlaceHoldersResponse))]
    [KnownType(typeof(DataOperationResponse<EditFileServerResult>))]
    [KnownType(typeof(DataOperationResponse<AttributeConstraint>))]
    [KnownType(typeof(DataOperationResponse<RoleAccessType>))]
    [KnownType(typeof(DataOperationResponse<ProjectNamingRule>))]
    [KnownType(typeof(DataOperationResponse<RoleDefinition>))]
    [KnownType(typeof(DataOperationResponse<List<CompanyInfo>>))]
    [KnownType(typeof(DataOperationResponse<List<ConnectorInfo>>))]
    [KnownType(typeof(DataOperationResponse<EntityID>))]
    [KnownType(typeof(DataOperationResponse<Dictionary<string,AttributeInfo>>))]
    [KnownType(typeof(DataOperationResponse<bool>))]
    [KnownType(typeof(DataOperationResponse<ImportResults>))]
    [KnownType(typeof(DataOperationResponse<List<FileWithMissingReferences>>))]
    [KnownType(typeof(DataOperationResponse<FileServerStatistics>))]
    [KnownType(typeof(DataOperationResponse<List<FileServerQueue>>))]
    [KnownType(typeof(DataOperationResponse<SetLicenseResult>))]
    [KnownType(typeof(DataOperationResponse<List<ConnectorDefaultMapping>>))]
    [KnownType(typeof(DataOperationResponse<List<ConnectorCustomField>>))]
    [KnownType(typeof(DataOperationResponse<Dictionary<string,object>>))]
    [KnownType(typeof(DataOperationResponse<Workflow>))]
    [KnownType(typeof(PopularAttributesResponse))]
    [KnownType(typeof(DataOperationResponse<List<ContactList>>))]
    [KnownType(typeof(ManagedProjectFolderResponse))]
    [KnownType(typeof(TaskSearchResponse))]
    [KnownType(typeof(FilePreviewResponse))]
    [KnownType(typeof(ConnectToURIResponse))]
    [KnownType(typeof(EventStatusResponse))]
    [KnownType(typeof(DataOperationResponse<List<SearchProfile>>))]
    [KnownType(typeof(DataOperationResponse<SearchProfile>))]
    [KnownType(typeof(DataOperationResponse<List<FolderColumn>>))]
    [KnownType(typeof(DataOperationResponse<PublishedFile>))]
    [KnownType(typeof(DataOperationResponse<List<FileInfo>>))]
    [KnownType(typeof(DataOperationResponse<List<FileInfoForFileChange>>))]
    [KnownType(typeof(DataOperationResponse<List<Tuple<ProjectInfo,int>>>))]
    [KnownType(typeof(DataOperationResponse<List<Tuple<ProjectInfo,int, List<BasicFileInfo>>>>))]
    [KnownType(typeof(DataOperationResponse<List<FileLauncher>>))]
    [KnownType(typeof(DataOperationResponse<ManagedFolderChangeData>))]
    [KnownType(typeof(DataOperationResponse<List<TDProjectFullHistory>>))]
    [KnownType(typeof(DataOperationResponse<Tuple<string, DashBoardDefinitionType >>))]
    [KnownType(typeof(DataOperationResponse<List<DownloadDependencyRule>>))]
    [KnownType(typeof(DataOperationResponse<DependencyInfo>))]
    [KnownType(typeof(DataOperationResponse<List<Tuple<EntityID,string>>>))]
    [KnownType(typeof(DataOperationResponse<List<IssuedFileSet>>))]
    [KnownType(typeof(DataOperationResponse<List<CADLayoutFileInfo>>))]
    [KnownType(typeof(DataOperationResponse<ProjectTDCustomisationInfo>))]
    [KnownType(typeof(DataOperationResponse<FormQRCode>))]
    [KnownType(typeof(DataOperationResponse<StartMicrosoft365SessionResponse>))]
    [KnownType(typeof(DataOperationResponse<EndMicrosoft365SessionResponse>))]
    [KnownType(typeof(DataOperationResponse<byte[]>))]
    [KnownType(typeof(DataOperationResponse<List<FolderListingItem>>))]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [JsonConverter(typeof(OperationResponseJsonConverter))]
    public class OperationResponse
    {
        // A DataMember with no Name is serialized under the field name itself, so renaming these
        // private fields changes the wire contract. The event id is 0 when no event id is given.
        [DataMember]
        long _event_id;

        Exception _inner_exception = null;

        [DataMember]
        OperationResponseLevel _level;
        [DataMember]
        string _message;

        [DataMember]
        string _err_code;

        // Starts as Guid.Empty, and no constructor changes it; it is set only through
        // ServerEventID.
        [DataMember]
        Guid _server_id = Guid.Empty;

        // Success response tied to a client event id; the message and error code stay null.
        public OperationResponse(long event_id)
        {
            _event_id = event_id;
            _level = OperationResponseLevel.Ok;
        }
        // Ok with event id 0. This is the constructor that the parameterless constructors of the
        // subclasses chain to.
        public OperationResponse()
        {
            _event_id = 0;
            _level = OperationResponseLevel.Ok;
        }

        // Main constructor for responses without an exception; IsException stays false and the
        // server id stays empty.
        public OperationResponse(long event_id, OperationResponseLevel level, string message, string err_code)
        {
            _level = level;
            _message = message;
            _event_id = event_id;
            _err_code = err_code;
        }

        // Every exception overload, including the obsolete ones and the Error factories that take
        // an exception, ends up here. IsException is set true whenever this runs, and the
        // exception is kept in a field that is not a DataMember, so only the message text is part
        // of the contract.
        public OperationResponse(long event_id, OperationResponseLevel level, string message, Exception exception, string err_code = null)
        {
            _level = level;
            _message = message;
            _event_id = event_id;
            IsException = true;
            _inner_exception = exception;
            _err_code = err_code;
        }

        // Takes the message from the exception. A null exception gives a null message, yet the
        // response is still flagged IsException by the constructor it chains to.
        public OperationResponse(long event_id, OperationResponseLevel level, Exception exception, string err_code)
            : this(event_id, level, exception != null ? exception.Message : null, exception, err_code)
        {
        }

        // Fixes the level at Error.
        public OperationResponse(long event_id, Exception exception, string err_code)
            : this(event_id, OperationResponseLevel.Error, exception, err_code)
        {
        }

        // Error level with event id 0.
        public OperationResponse(Exception exception, string err_code)
            : this(0, OperationResponseLevel.Error, exception, err_code)
        {
        }

        // Same as the five-argument exception constructor, with event id 0.
        public OperationResponse(OperationResponseLevel level, string message, Exception exception, string err_code)
            : this (0, level, message, exception, err_code) 
        {
        }

        public OperationResponse(string message, Exception exception, string err_code)
            : this(0, OperationResponseLevel.Error, message, exception, err_code)
        {
        }

        // Same as the four-argument constructor with event id 0; IsException stays false.
        public OperationResponse(OperationResponseLevel level, string message, string err_code)
        {
            _err_code = err_code;
            _level = level;
            _message = message;
            _event_id = 0;
        }


        // True only after an exception constructor has run or the property has been set
        // explicitly.
        [DataMember]
        public bool IsException { get; set; }

        [JsonIgnore]
        public OperationResponseLevel Level { get { return _level; } }

        // Successful responses and blank messages return the stored text as is. Failures get the
        // error code in upper case and in brackets in front: level Error, message "Disk full" and
        // code "ab12cd34" give "[AB12CD34] Disk full".
        [JsonIgnore]
        public string Message
        {
            get
            {
                if (Ok || String.IsNullOrWhiteSpace(_message)) return _message;

                // This check is not anchored. Any bracketed run of eight uppercase hex digits
                // followed by whitespace, anywhere in the text, counts as an existing code and
                // suppresses the prefix. A null or blank error code also suppresses it.
                var match = Regex.Match(_message, @"\[[A-F0-9]{8}\]\s");

                if (match.Success || String.IsNullOrWhiteSpace(_err_code))
                    return _message;
                else
                {
                    return "[" + _err_code.ToUpper() + "] " + _message;
                }

            }
            // Stores the raw text. The prefix is added only when the property is read, so it is
            // never stored twice.
            set { _message = value; }
        }

        // Works the other way from Message. For a failed response whose text starts with a
        // bracketed eight-digit code and whitespace, such as "[AB12CD34] Disk full", it returns
        // "Disk full". Successful responses and texts without a leading code come back unchanged,
        // and the code from _err_code is never added here.
        [JsonIgnore]
        public string MessageText 
        { 
            get 
            { 
                if (!Ok && _message != null)
                {
                    var match = Regex.Match(_message, @"^\[[A-F0-9]{8}\]\s");

                    if (match.Success)
                    {
                        // The ten characters skipped are the two brackets and the eight digits;
                        // Trim(' ') then removes the separating spaces from both ends, but only
                        // spaces.
                        return _message.Substring(10).Trim(' '); ;
                    }
                }
                
                return _message; 
            } 
        }

        [JsonIgnore]
        public string ErrorCode
        {
            get
            {
                // The raw code as given, without brackets or upper-casing.
                return _err_code;
            }
            set
            {
                _err_code = value;
            }
        }

        // Any other level, such as Error, makes this false, and that is what switches on the code
        // handling in Message and MessageText.
        [JsonIgnore]
        public bool Ok { get { return _level == OperationResponseLevel.Ok || _level == OperationResponseLevel.Information; } }


        // Settable so that a caller can attach the client event id after construction.
        [JsonIgnore]
        public long EventID { get { return _event_id; } set { _event_id = value; } }


        // Read and written directly; no constructor assigns it.
        [JsonIgnore]
        public Guid ServerEventID { get { return _server_id; } set { _server_id = value; } }


        // These Error factories fix the level at Error and use event id 0 unless one is passed.
        // Their return type is the base class.
        public static OperationResponse Error(string msg, string err_code)
        {
            return new OperationResponse(0, OperationResponseLevel.Error, msg, err_code);
        }

        public static OperationResponse Error(long event_id, string msg, string err_code)
        {
            return new OperationResponse(event_id, OperationResponseLevel.Error, msg, err_code);
        }

        // Goes through the exception constructor, so IsException becomes true even when the
        // exception is null.
        public static OperationResponse Error(string msg, Exception exception, string err_code)
        {
            return new OperationResponse(0, OperationResponseLevel.Error, msg, exception, err_code);
        }

        public static OperationResponse Error(long event_id, string msg, Exception exception, string err_code)
        {
            return new OperationResponse(event_id, OperationResponseLevel.Error, msg, exception, err_code);
        }

        // Delegates to the (message, event id, error code) constructor of DataOperationResponse<T>
        // and assigns the payload through its data member. Because the return type is
        // OperationResponse, callers must cast to DataOperationResponse<T> to read the payload.
        // The closed type also needs a KnownType entry above for DataContract serialization.
        public static OperationResponse ErrorWithData<T>(long event_id, string msg, T data, string err_code)
        {
            return new DataOperationResponse<T>(msg, event_id, err_code) { data = data };
        }


        // Returns Message, so a failure prints with its bracketed code.
        public override string ToString()
        {
            return Message;
        }

        // The obsolete constructors leave the error code null, so Message shows no code prefix for
        // them. Their exception forms still reach the main exception constructor, with a null code
        // through its optional parameter.
        [Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public OperationResponse(long event_id, OperationResponseLevel level, string message)
        {
            _level = level;
            _message = message;
            _event_id = event_id;
        }

        // A null exception gives a null message, as in the coded form.
        [Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public OperationResponse(long event_id, OperationResponseLevel level, Exception exception)
            : this(event_id, level, exception != null ? exception.Message : null, exception)
        {
        }

        // Chains through the obsolete (event id, level, exception) constructor with Error level
        // and event id 0.
        [Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public OperationResponse(Exception exception)
            : this(0, OperationResponseLevel.Error, exception) 
        {
        }

        [Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public OperationResponse(string message, Exception exception)
            : this(0, OperationResponseLevel.Error, message, exception) { }

        // Like the coded three-argument form, this leaves IsException false.
        [Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public OperationResponse(OperationResponseLevel level, string message)
        {
            _level = level;
            _message = message;
            _event_id = 0;
        }



        [Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public OperationResponse(long event_id, Exception exception)
            : this(event_id, OperationResponseLevel.Error, exception)
        {
        }

        [Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public OperationResponse(OperationResponseLevel level, string message, Exception exception)
            : this(0, level, message, exception)
        {
        }


        // Obsolete factories that mirror the coded ones above, with the error code left null.
        [Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public static OperationResponse Error(string msg)
        {
            return new OperationResponse(0, OperationResponseLevel.Error, msg);
        }

        [Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public static OperationResponse Error(long event_id, string msg)
        {
            return new OperationResponse(event_id, OperationResponseLevel.Error, msg);
        }

        [Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public static OperationResponse Error(string msg, Exception exception)
        {
            return new OperationResponse(0, OperationResponseLevel.Error, msg, exception);
        }

        [Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public static OperationResponse Error(long event_id, string msg, Exception exception)
        {
            return new OperationResponse(event_id, OperationResponseLevel.Error, msg, exception);
        }

        // Same as the coded ErrorWithData, but it uses the two-argument constructor of
        // DataOperationResponse<T>, so no error code is passed.
        [Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public static OperationResponse ErrorWithData<T>(long event_id, string msg, T data)
        {
            return new DataOperationResponse<T>(msg, event_id) { data = data };
        }

    }





}
