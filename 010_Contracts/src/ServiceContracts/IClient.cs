/*
 * WCF operations for a client endpoint, which also acts as ILogger, IDisposable and
 * IWorkflowLogger. The operations cover completing events, pushing responses, running upload and
 * download jobs, logging, version queries, notifications and batch uploads. Operations marked
 * IsOneWay must return void and the sender does not wait for the client. The others are
 * request-reply, so the sender blocks until the client answers.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ServiceModel;
using Contracts.Data;
using Contracts.Events.Bulk;
using Contracts.Notifications;
using Contracts.Responses;

namespace Contracts.ServiceContracts
{
    public interface IClient : ILogger, IDisposable, IWorkflowLogger
    {
        [Obfuscation(Exclude = true, Feature = "renaming = true")]
        [OperationContract(IsOneWay = true)]
        void CompleteEvent(long event_id);

        /// <summary>
        /// One-way, so the sender goes on at once. The finished flag travels with each response.
        /// </summary>
        [Obfuscation(Exclude = true, Feature = "renaming = true")]
        [OperationContract(IsOneWay = true)]
        void ProcessResponse(OperationResponse response, bool finished);

        /// <summary>
        /// Takes the same parameters as ProcessResponse but is not one-way, so the sender waits
        /// until the client has handled the response.
        /// </summary>
        [Obfuscation(Exclude = true, Feature = "renaming = true")]
        [OperationContract]
        void ProcessResponseBlocking(OperationResponse response, bool finished);

        /// <summary>
        /// Request-reply; the Guid arrives wrapped in a DataOperationResponse.
        /// </summary>
        [OperationContract]
        DataOperationResponse<Guid> GetFileServerID();

        [Obfuscation(Exclude = true, Feature = "renaming = true")]
        [OperationContract(IsOneWay = true)]
        void InitiateBulkFileDownload(BulkDownloadRequest request);

        [Obfuscation(Exclude = true, Feature = "renaming = true")]
        [OperationContract(IsOneWay = true)]
        void LogMessage(string message, LogLevel level);

        /// <summary>
        /// Takes a job Guid, a master server switch and a connection limit, and returns nothing to
        /// the sender.
        /// </summary>
        [Obfuscation(Exclude = true, Feature = "renaming = true")]
        [OperationContract(IsOneWay = true)]
        void RunDownloadJob(Guid job_id, bool use_master_server, int max_connections);
        
        [Obfuscation(Exclude = true, Feature = "renaming = true")]
        [OperationContract(IsOneWay = true)]
        void ProcessExtensionResponse(Guid extension_id, string response_data);

        /// <summary>
        /// Like RunDownloadJob, but it also takes the upload requests and a DataTransferMode.
        /// </summary>
        [Obfuscation(Exclude = true, Feature = "renaming = true")]
        [OperationContract(IsOneWay = true)]
        void RunUploadJob(Guid job_id, bool use_master_server, List<UploadFileRequest> uploads, DataTransferMode mode, int max_connections);

        /// <summary>
        /// Request-reply, unlike the one-way LogWorkflow below, so the sender receives the bool.
        /// </summary>
        [Obfuscation(Exclude = true, Feature = "renaming = true")]
        [OperationContract]
        bool WantsWorkflowLogging();

        [Obfuscation(Exclude = true, Feature = "renaming = true")]
        [OperationContract(IsOneWay = true)]
        void LogWorkflow(string msg, LogLevel lvl);
		
		/// <summary>
		/// This call and the two after it are request-reply queries that return version values to
		/// the sender.
		/// </summary>
		[Obfuscation(Exclude = true, Feature = "renaming = true")]
        [OperationContract]
        string GetCurrentContractsVersion();

        [Obfuscation(Exclude = true, Feature = "renaming = true")]
        [OperationContract]
        int GetCurrentProtocolVersion();

        [Obfuscation(Exclude = true, Feature = "renaming = true")]
        [OperationContract]
        int GetSerializerVersion();

        [OperationContract(IsOneWay = true)]
        void Notify(NotificationData data);

        [OperationContract(IsOneWay = true)]
        void Message(MessageData data);

        /// <summary>
        /// BeginBatchUpload, NextBatchRequest and EndBatchUpload all take the same long event_id,
        /// and each makes the sender wait for a response.
        /// </summary>
        [OperationContract]
        DataOperationResponse<BatchPosition> BeginBatchUpload(long event_id);

        [OperationContract]
        DataOperationResponse<ClientBatchRequest> NextBatchRequest(long event_id);

        [OperationContract]
        OperationResponse EndBatchUpload(long event_id);

        /// <summary>
        /// Sends raw bytes one-way, with the same finished flag as ProcessResponse.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void ProcessByteResponse(byte[] data, bool finished);

        /// <summary>
        /// One-way, and takes the same MessageData type as Message.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void Disconnect(MessageData data);
    }
}
