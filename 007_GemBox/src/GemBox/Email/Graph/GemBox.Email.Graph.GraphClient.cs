using GemBox.Email.Graph;
using GemBox.Email.Mime;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text.Json;

#pragma warning disable 1591

namespace GemBox.Email.Graph
{
	/// <summary>
	/// Represents a client used for working with Microsoft 365 mailboxes which are accessed through Microsoft Graph API.
	/// </summary>
	public partial class GraphClient
	{
		/// <summary>
		/// Page size used by the overloads that take no count; the documented count range tops out
		/// at this same 1000.
		/// </summary>
		private const int DefaultMessagePageSize = 1000;

		/// <summary>
		/// One API client per GraphClient holds the base URL, proxy, credentials and log writer, so
		/// every request from this instance uses the same settings.
		/// </summary>
		private readonly ApiClient httpClient;

		/// <summary>
		/// Initializes a new instance of the <see cref="GraphClient"/> class.
		/// </summary>
		public GraphClient() : this(null, null, null, null, false) {}

		/// <summary>
		/// Initializes a new instance of the <see cref="GraphClient"/> class.
		/// </summary>
		/// <param name="baseUrl">Sets a base URL which can be used to override the <see cref="Proxy"/> from the environment variables.</param>
		public GraphClient(string baseUrl) : this(null, null, baseUrl, null, false) {}

		/// <summary>
		/// Initializes a new instance of the <see cref="GraphClient"/> class.
		/// </summary>
		/// <param name="proxy">Allows us to explicitly set the <see cref="IWebProxy"/> that will be used.</param>
		public GraphClient(IWebProxy? proxy, bool acceptAnyCertificate = false) : this(null, null, null, proxy, acceptAnyCertificate) {}

		/// <summary>
		/// Initializes a new instance of the <see cref="GraphClient"/> class.
		/// </summary>
		/// <param name="baseUrl">Sets a base URL which can be used to override the <see cref="Proxy"/> from the environment variables.</param>
		/// <param name="proxy">Allows us to explicitly set the <see cref="IWebProxy"/> that will be used.</param>
		public GraphClient(string? baseUrl, IWebProxy? proxy, bool acceptAnyCertificate = false) : this(null, null, baseUrl, proxy, acceptAnyCertificate) {}

		/// <summary>
		/// Authenticate and ImpersonateUser are overridable-looking calls made from the
		/// constructor, so this analyzer warning is silenced.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA2214")]
		internal GraphClient(string? token, string? user, string? baseUrl, IWebProxy? proxy, bool acceptAnyCertificate)
		{
			// The API client has to exist before the token or user is applied below, because both
			// calls write into it.
			this.httpClient = new ApiClient(baseUrl, proxy, acceptAnyCertificate);

			// An empty token is skipped, so the client stays unauthenticated and later calls fail
			// in VerifyAccessToken.
			if (!String.IsNullOrEmpty(token))
				this.Authenticate(token);

			// Impersonation is applied only when a user is given; otherwise requests go to "/me"
			// as plain paths.
			if (!String.IsNullOrEmpty(user))
				this.ImpersonateUser(user);
		}

		/// <summary>
		/// Gets or sets the output that is used to write HTTP request/response messages.The <see cref="TextWriter"/> has to be thread-safe.
		/// </summary>
		public TextWriter? LogOutput
		{
			get => this.httpClient.LogWriter;
			set => this.httpClient.LogWriter = value;
		}

		/// <summary>
		/// Gets a <see cref="IWebProxy"/> that is used to access Microsoft Graph API.
		/// </summary>
		public IWebProxy? Proxy => this.httpClient.Proxy;

		/// <summary>
		/// The access token is read back through GetUserAgent, matching Authenticate, which stores
		/// it through SetUserAgent; the two must be changed together.
		/// </summary>
		internal string? GetAccessToken() => this.httpClient.GetUserAgent();

		/// <summary>
		/// Specifies an OAuth 2.0 access token.
		/// </summary>
		/// <param name="token">The access token.</param>
		public void Authenticate(string token) => this.httpClient.SetUserAgent(token);

		/// <summary>
		/// Specifies an app with which the code makes calls to Microsfot Graph. Requires application permissions.
		/// This should only be used in pre-approved scenarios.
		/// </summary>
		/// <param name="emailOrUserId">UPN or ID of the user mailbox.</param>
		public void ImpersonateUser(string emailOrUserId) => this.httpClient.SetToken(emailOrUserId);

		/// <summary>
		/// Sends the specified message using Microsoft 365.
		/// </summary>
		/// <param name="message">The mail message.</param>
		public void SendMessage(MailMessage message) => this.SendMessage(message, true);

		/// <summary>
		/// Sends the specified message using Microsoft 365 and, if copyToSentItems is <c>true</c>, copies it to the Sent Items folder.
		/// </summary>
		/// <param name="message">The mail message.</param>
		/// <param name="saveOnSentItems">Saves a copy on Sent Items</param>
		public void SendMessage(MailMessage message, bool saveOnSentItems)
		{
			// Null is rejected before the token check, so a missing message is reported as an
			// argument error and not as a missing token.
			Guard.ThrowIfNull(message, nameof(message));

			this.VerifyAccessToken();

			// May return null when the message has no reply headers; the null case is counted as
			// zero below.
			List<NameValuePair2>? headers = EmailMessage.ExtractInReplyToHeaders(message);
			// An inline text/calendar attachment sends the message down the raw MIME path instead
			// of the JSON path.
			bool removeCalendarAttachments = message.Attachments.Any(attachment => attachment.MimeEntity.ContentType == GemBox.Email.Mime.MediaTypes.TextCalendar && attachment.DispositionType == ContentDispositionType.Inline);

			// JSON is used only with at most 5 extracted headers and no inline calendar part;
			// otherwise the whole message is posted as base64 MIME. For example, 6 headers always
			// switch to base64.
			if ((headers?.Count ?? 0) <= 5 && !removeCalendarAttachments)
				this.SendMessageAsJson(message, saveOnSentItems, headers);
			else
				this.SendMessageAsBase64(message);
		}

		/// <summary>
		/// Sends the message as a JSON sendMail body and attaches the extracted reply headers as
		/// internet message headers.
		/// </summary>
		private void SendMessageAsJson(MailMessage message, bool saveOnSentItems, List<NameValuePair2>? headers)
		{
			const string RequestUrl = "/me/sendMail";

			var jsonMsg = SendMailRequest.Create(message, saveOnSentItems);
			// Overwrites whatever headers Create set; null leaves the message with no custom
			// headers.
			jsonMsg.Message.InternetMessageHeaders = headers;
			this.httpClient.PostNoResponse(RequestUrl, jsonMsg);
		}

		/// <summary>
		/// Serializes the full MIME message and posts it as a base64 string to the same endpoint.
		/// This path never uses saveOnSentItems.
		/// </summary>
		private void SendMessageAsBase64(MailMessage message)
		{
			const string RequestUrl = "/me/sendMail";

			using var stream = new MemoryStream();
			// The whole message is buffered in memory before encoding, so memory use grows with
			// attachment size.
			MailMessageIo.WriteMessage(message, stream, null, false);
			string base64 = Convert.ToBase64String(stream.ToArray());
			this.httpClient.PostNoResponse(RequestUrl, base64);
		}

		/// <summary>
		/// Creates a new folder under the Inbox using its display name.
		/// </summary>
		/// <param name="name">The name of the new folder.</param>
		/// <returns>GraphFolderInfo for the created folder.</returns>
		/// <exception cref="ArgumentException"><paramref name="name"/> is <c>null</c>, empty or contains invalid characters.</exception>
		public GraphFolderInfo CreateFolder(string name) => this.CreateFolder(name, false);

		/// <summary>
		/// Creates a new folder under the Inbox using its display name.
		/// </summary>
		/// <param name="name">The name of the new folder.</param>
		/// <param name="hidden">Set to <c>true</c> to create a hidden folder; otherwise, <c>false</c>.</param>
		/// <returns>GraphFolderInfo for the created folder.</returns>
		/// <exception cref="ArgumentException"><paramref name="name"/> is <c>null</c>, empty or contains invalid characters.</exception>
		public GraphFolderInfo CreateFolder(string name, bool hidden) => this.CreateFolder(name, null, hidden);

		/// <summary>
		/// Creates a new folder.
		/// </summary>
		/// <param name="name">The name of the new folder.</param>
		/// <param name="parent">The parent folder of the new folder.</param>
		/// <returns>GraphFolderInfo for the created folder.</returns>
		/// <exception cref="ArgumentException"><paramref name="name"/> or parent folder name is <c>null</c>, empty or contains invalid characters.Consider using <see cref="DefaultFolders"/> for <paramref name="parent"/> to avoid ambiguity with parent folder.</exception>
		public GraphFolderInfo CreateFolder(string name, DefaultFolders parent) => this.CreateFolder(name, parent, false);

		/// <summary>
		/// Creates a new folder.
		/// </summary>
		/// <param name="name">The name of the new folder.</param>
		/// <param name="parent">The parent folder of the new folder.</param>
		/// <param name="hidden">Set to <c>true</c> to create a hidden folder; otherwise, <c>false</c>.</param>
		/// <returns>GraphFolderInfo for the created folder.</returns>
		/// <exception cref="ArgumentException"><paramref name="name"/> or parent folder name is <c>null</c>, empty or contains invalid characters.Consider using <see cref="DefaultFolders"/> for <paramref name="parent"/> to avoid ambiguity with parent folder.</exception>
		public GraphFolderInfo CreateFolder(string name, DefaultFolders parent, bool hidden)
		{
			// None maps to a null parent, which lists under the Inbox; any other value is passed
			// by its enum name as a well-known folder ID.
			string? parentId = (parent == DefaultFolders.None ? null : parent.ToString());
			return this.CreateFolder(name, parentId, hidden);
		}

		/// <summary>
		/// Creates a new folder under the one with specified ID.
		/// </summary>
		/// <param name="name">The name of the new folder.</param>
		/// <param name="parentId">The parent folder ID of the new folder.</param>
		/// <returns>GraphFolderInfo for the created folder.</returns>
		/// <exception cref="ArgumentException"><paramref name="name"/> is <c>null</c>, empty or contains invalid characters.</exception>
		/// <remarks>
		/// When creating a folder under Inbox, you can either use <see cref="DefaultFolders"/> for <paramref name="parentId"/> or get its ID by name.
		/// </remarks>
		public GraphFolderInfo CreateFolder(string name, string? parentId) => this.CreateFolder(name, parentId, false);

		/// <summary>
		/// Creates a new folder.
		/// </summary>
		/// <param name="name">The name of the new folder.</param>
		/// <param name="parentId">The parent folder of the new folder.</param>
		/// <param name="hidden">Set to <c>true</c> to create a hidden folder; otherwise, <c>false</c>.</param>
		/// <returns>GraphFolderInfo for the created folder.</returns>
		/// <exception cref="ArgumentException"><paramref name="name"/> is <c>null</c>, empty or contains invalid characters.</exception>
		/// <remarks>
		/// When creating a folder under Inbox, you can either use <see cref="DefaultFolders"/> for <paramref name="parentId"/> or get its ID by name.
		/// </remarks>
		public GraphFolderInfo CreateFolder(string name, string? parentId, bool hidden)
		{
			// The name is checked before the token, so a bad name is reported even on an
			// unauthenticated client.
			if (String.IsNullOrEmpty(name))
				throw new ArgumentException(ComponentInfo.UntranslatedFolderNameNullMsg);

			this.VerifyAccessToken();

			var folder = this.CreateFolderInternal(name, parentId, hidden);
			return folder.ToFolderInfo();
		}

		/// <summary>
		/// Deletes a folder with specified name.
		/// </summary>
		/// <param name="name">The name of the folder.</param>
		/// <exception cref="ArgumentException"><paramref name="name"/> is <c>null</c> or empty.</exception>
		public void DeleteFolder(string name)
		{
			// Only null and empty names are rejected here; a name with separators is resolved
			// level by level in GetFolderIdByName.
			if (String.IsNullOrEmpty(name))
				throw new ArgumentException(ComponentInfo.UntranslatedFolderNameNullMsg);

			this.VerifyAccessToken();

			// The name is resolved from the Inbox root, so top-level folders elsewhere need
			// DeleteFolderById.
			string? folderId = this.GetFolderIdByName(name, null, false);
			// A name that does not resolve is an argument error, not a silent no-op.
			if (String.IsNullOrEmpty(folderId))
				throw new ArgumentException("Folder '" + name + "' does not exist.");

			// The null-forgiving operator is sound because the check above excludes null and
			// empty.
			this.DeleteFolderInternal(folderId!);
		}

		/// <summary>
		/// Deletes a folder with specified ID.
		/// </summary>
		/// <param name="id">The ID of the folder.</param>
		/// <exception cref="ArgumentException"><paramref name="id"/> is <c>null</c> or empty.</exception>
		public void DeleteFolderById(string id)
		{
			if (String.IsNullOrEmpty(id))
				throw new ArgumentException("'id' cannot be null or empty.");

			this.VerifyAccessToken();

			this.DeleteFolderInternal(id);
		}

		/// <summary>
		/// Shared by both delete overloads; the ID is appended to the path unescaped.
		/// </summary>
		private void DeleteFolderInternal(string id)
		{
			string requestUrl = "/me/mailFolders/" + id;
			this.httpClient.DeleteRequest(requestUrl);
		}

		/// <summary>
		/// Renames a folder with specified old name to a specified new name.
		/// </summary>
		/// <param name="oldName">The old name of the folder.</param>
		/// <param name="newName">The new name of the folder.</param>
		/// <returns>GraphFolderInfo for the renamed folder.</returns>
		/// <exception cref="InvalidOperationException">The access token is not specified.</exception>
		/// <exception cref="ArgumentException"><paramref name="oldName"/> or <paramref name="newName"/> is <c>null</c> or empty, or <paramref name="oldName"/> precedes a non-existent folder, or <paramref name="newName"/> is same as <paramref name="oldName"/>, or <paramref name="newName"/> contains invalid characters.</exception>
		/// <remarks>
		/// Renaming a child folder across parent folder different than Inbox is not supported.
		/// </remarks>
		public GraphFolderInfo RenameFolder(string oldName, string newName)
		{
			// Both names are checked before any network call, so bad input costs no request.
			if (String.IsNullOrEmpty(oldName))
				throw new ArgumentException("'oldName' cannot be null or empty.", nameof(oldName));
			if (String.IsNullOrEmpty(newName))
				throw new ArgumentException("'newName' cannot be null or empty.", nameof(newName));
			
			this.VerifyAccessToken();

			// The old name is resolved from the Inbox root; an unknown name throws rather than
			// renaming nothing.
			string? folderId = this.GetFolderIdByName(oldName, null, false);
			if (String.IsNullOrEmpty(folderId))
				throw new ArgumentException("Folder '" + oldName + "' does not exist.");

			return this.RenameFolderInternal(folderId!, newName);
		}

		/// <summary>
		/// Renames a folder with specified ID to a specified new name.
		/// </summary>
		/// <param name="id">The ID of the folder.</param>
		/// <param name="newName">The new name of the folder.</param>
		/// <returns>GraphFolderInfo for the renamed folder.</returns>
		/// <exception cref="InvalidOperationException">The access token is not specified.</exception>
		/// <exception cref="ArgumentException"><paramref name="id"/> or <paramref name="newName"/> is <c>null</c> or empty, or id cannot be changed, or <paramref name="newName"/> is same as current folder name, or <paramref name="newName"/> contains invalid characters.</exception>
		/// <remarks>
		/// Renaming a child folder across parent folder different than Inbox is not supported.
		/// </remarks>
		public GraphFolderInfo RenameFolderById(string id, string newName)
		{
			// Only emptiness is checked; an unknown ID surfaces as an error from the API client.
			if (string.IsNullOrEmpty(id))
				throw new ArgumentException("'id' cannot be null or empty.");
			if (String.IsNullOrEmpty(newName))
				throw new ArgumentException("'newName' cannot be null or empty.", nameof(newName));

			this.VerifyAccessToken();

			return this.RenameFolderInternal(id, newName);
		}

		/// <summary>
		/// Lists all folders under the Inbox.
		/// </summary>
		/// <returns>Collection of folders.</returns>
		public ReadOnlyCollection<GraphFolderInfo> ListFolders() => this.ListFoldersById(null, false, false);

		/// <summary>
		/// Lists all folders under the Inbox.
		/// </summary>
		/// <param name="includeHidden">Set to <c>true</c> to include hidden folders.</param>
		/// <returns>Collection of folders.</returns>
		public ReadOnlyCollection<GraphFolderInfo> ListFolders(bool includeHidden) => this.ListFoldersById(null, false, includeHidden);

		/// <summary>
		/// Lists all folders under the specified parent.
		/// </summary>
		/// <param name="parent">The parent folder of the folders to list.</param>
		/// <returns>Collection of folders.</returns>
		/// <exception cref="ArgumentException"><paramref name="parent"/> contains invalid characters.Consider using <see cref="DefaultFolders"/> for <paramref name="parent"/> to avoid ambiguity with parent folder.</exception>
		public ReadOnlyCollection<GraphFolderInfo> ListFolders(DefaultFolders parent) => this.ListFolders(parent, false);

		/// <summary>
		/// Lists all folders under the specified parent.
		/// </summary>
		/// <param name="parent">The parent folder of the folders to list.</param>
		/// <param name="directChildrenOnly">Set to <c>true</c> to get only direct children of the specified parent; otherwise, <c>false</c> to get all child folders recursively.</param>
		/// <returns>Collection of folders.</returns>
		/// <exception cref="ArgumentException"><paramref name="parent"/> or <paramref name="directChildrenOnly"/> contains invalid characters.Consider using <see cref="DefaultFolders"/> for <paramref name="parent"/> to avoid ambiguity with parent folder.</exception>
		public ReadOnlyCollection<GraphFolderInfo> ListFolders(DefaultFolders parent, bool directChildrenOnly) => this.ListFolders(parent, directChildrenOnly, false);

		/// <summary>
		/// Lists all folders under the specified parent.
		/// </summary>
		/// <param name="parent">The parent folder of the folders to list.</param>
		/// <param name="directChildrenOnly">Set to <c>true</c> to get only direct children of the specified parent; otherwise, <c>false</c> to get all child folders recursively.</param>
		/// <param name="includeHidden">Set to <c>true</c> to include hidden folders.</param>
		/// <returns>Collection of folders.</returns>
		/// <exception cref="ArgumentException"><paramref name="parent"/> or <paramref name="directChildrenOnly"/> contains invalid characters. Consider using <see cref="DefaultFolders"/> for <paramref name="parent"/> to avoid ambiguity with parent folder.</exception>
		public ReadOnlyCollection<GraphFolderInfo> ListFolders(DefaultFolders parent, bool directChildrenOnly, bool includeHidden)
		{
			// Same enum-to-ID mapping as CreateFolder: None means the Inbox root, anything else
			// its enum name.
			string? parentId = (parent == DefaultFolders.None ? null : parent.ToString());
			return this.ListFoldersById(parentId, directChildrenOnly, includeHidden);
		}

		/// <summary>
		/// Lists all folders under the specified parent.
		/// </summary>
		/// <param name="parentName">The parent folder of the folders to list.</param>
		/// <returns>Collection of folders.</returns>
		/// <exception cref="ArgumentException"><paramref name="parentName"/> contains invalid characters.</exception>
		public ReadOnlyCollection<GraphFolderInfo> ListFolders(string? parentName) => this.ListFolders(parentName, false);

		/// <summary>
		/// Lists all folders under the specified parent.
		/// </summary>
		/// <param name="parentName">The parent folder of the folders to list.</param>
		/// <param name="directChildrenOnly">Set to <c>true</c> to get only direct children of the specified parent; otherwise, <c>false</c> to get all child folders recursively.</param>
		/// <returns>Collection of folders.</returns>
		/// <exception cref="ArgumentException"><paramref name="parentName"/> contains invalid characters.</exception>
		public ReadOnlyCollection<GraphFolderInfo> ListFolders(string? parentName, bool directChildrenOnly) => this.ListFolders(parentName, directChildrenOnly, false);

		/// <summary>
		/// Lists all folders under the specified parent.
		/// </summary>
		/// <param name="parentName">The parent folder of the folders to list.</param>
		/// <param name="directChildrenOnly">Set to <c>true</c> to get only direct children of the specified parent; otherwise, <c>false</c> to get all child folders recursively.</param>
		/// <param name="includeHidden">Set to <c>true</c> to include hidden folders.</param>
		/// <returns>Collection of folders.</returns>
		/// <exception cref="ArgumentException"><paramref name="parentName"/> or <paramref name="directChildrenOnly"/> contains invalid characters.</exception>
		public ReadOnlyCollection<GraphFolderInfo> ListFolders(string? parentName, bool directChildrenOnly, bool includeHidden)
		{
			// Unlike the null-parent listing overloads, an empty name here throws instead of
			// meaning the Inbox.
			if (String.IsNullOrEmpty(parentName))
				throw new ArgumentException("'parentName' cannot be null or empty.");

			// The name is looked up before VerifyAccessToken runs in ListFoldersById, so a missing
			// token fails inside the lookup request first.
			string? parentId = this.GetFolderIdByName(parentName!, null, false);
			if (String.IsNullOrEmpty(parentId))
				throw new ArgumentException("Folder '" + parentName + "' does not exist.");

			return this.ListFoldersById(parentId, directChildrenOnly, includeHidden);
		}

		/// <summary>
		/// Lists all folders under the specified parent folder.
		/// </summary>
		/// <param name="parentId">The ID of the parent folder of the folders to list.</param>
		/// <param name="directChildrenOnly">Set <c>true</c> to get only direct children of the specified parent; otherwise, <c>false</c> to get all child folders recursively.</param>
		/// <param name="includeHidden">Set to <c>true</c> to include hidden folders.</param>
		/// <returns>Collection of folders.</returns>
		public ReadOnlyCollection<GraphFolderInfo> ListFoldersById(string? parentId, bool directChildrenOnly, bool includeHidden)
		{
			// The token is checked here too, because public callers can reach this method directly
			// with a null parent.
			this.VerifyAccessToken();

			var folders = this.ListFoldersInternal(parentId, directChildrenOnly, includeHidden);
			// Results are copied into a list and wrapped read-only, so callers cannot change the
			// snapshot.
			return new ReadOnlyCollection<GraphFolderInfo>(folders.Select(folder => folder.ToFolderInfo()).ToList());
		}

		/// <summary>
		/// Gets information about the folder with specified name.
		/// </summary>
		/// <returns>GraphFolderInfo or <c>null</c> if the folder with the specified name doesn't exists.</returns>
		/// <exception cref="ArgumentException"><paramref name="name"/> is <c>null</c>, empty or contains invalid characters.</exception>
		public GraphFolderInfo? GetFolderInfo(string name) => this.FindFolderInfo(name, null);

		/// <summary>
		/// Returns null, and does not throw, when the name does not resolve; parentId scopes the
		/// lookup to one folder.
		/// </summary>
		internal GraphFolderInfo? FindFolderInfo(string name, string? parentId)
		{
			if (String.IsNullOrEmpty(name))
				throw new ArgumentException(ComponentInfo.UntranslatedFolderNameNullMsg);

			this.VerifyAccessToken();

			// Hidden folders are never matched by name here.
			string? id = this.GetFolderIdByName(name, parentId, false);
			if (String.IsNullOrEmpty(id))
				return null;

			return this.GetFolderInfoInternal(id!);
		}

		/// <summary>
		/// Gets information about the folder with specified ID.
		/// </summary>
		/// <returns>GraphFolderInfo or <c>null</c> if the folder with the specified ID doesn't exists.</returns>
		/// <exception cref="ArgumentException"><paramref name="id"/> is <c>null</c> or empty.</exception>
		public GraphFolderInfo? GetFolderInfoById(string id)
		{
			// Only emptiness is checked; whether an unknown ID gives null is decided by
			// GetFolderInfoInternal.
			if (String.IsNullOrEmpty(id))
				throw new ArgumentException("'id' cannot be null or empty.");

			this.VerifyAccessToken();

			return this.GetFolderInfoInternal(id);
		}

		/// <summary>
		/// Retrieves messages from the Inbox, using default sorting.
		/// </summary>
		/// <returns>A collection of message information.</returns>
		public ReadOnlyCollection<GraphMessageInfo> ListMessages() => this.ListMessages((string?) null, 0, DefaultMessagePageSize, null, true, true);

		/// <summary>
		/// Retrieves messages from the specified folder, using default sorting.
		/// </summary>
		/// <returns>A collection of message information.</returns>
		/// <exception cref="ArgumentException"><paramref name="folderName"/> is <c>null</c> or empty.</exception>
		public ReadOnlyCollection<GraphMessageInfo> ListMessages(string folderName) => this.ListMessages(folderName, 0, DefaultMessagePageSize, null, true);

		/// <summary>
		/// Retrieves messages from the specified folder, using default sorting.
		/// </summary>
		/// <returns>A collection of message information.</returns>
		public ReadOnlyCollection<GraphMessageInfo> ListMessages(DefaultFolders folder)
		{
			// None becomes a null name; a defined enum name is returned as-is by GetFolderIdByName
			// and used as the folder ID.
			string? folderName = (folder == DefaultFolders.None ? null : folder.ToString());
			return this.ListMessages(folderName, 0, DefaultMessagePageSize, null, true, true);
		}

		/// <summary>
		/// Retrieves messages from the specified folder, using default sorting.
		/// </summary>
		public ReadOnlyCollection<GraphMessageInfo> ListMessagesByFolderId(string? folderId) => this.ListMessages(folderId, 0, DefaultMessagePageSize, null, true, false);

		/// <summary>
		/// Retrieves messages from the specified folder, using default sorting.
		/// </summary>
		/// <param name="offset">Zero-based offset specifying the number of items to be skipped.</param>
		/// <param name="count">The number of items to be returned.</param>
		/// <returns>A collection of message information.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="count"/> must be in the range of 1 to 1000.</exception>
		/// <exception cref="ArgumentException"><paramref name="folderName"/> is <c>null</c> or empty.</exception>
		public ReadOnlyCollection<GraphMessageInfo> ListMessages(string folderName, int offset, int count) => this.ListMessages(folderName, offset, count, null, false);

		/// <summary>
		/// Retrieves messages from the specified folder, using default sorting.
		/// </summary>
		/// <param name="offset">Zero-based offset specifying the number of items to be skipped.</param>
		/// <param name="count">The number of items to be returned.</param>
		/// <returns>A collection of message information.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="count"/> must be in the range of 1 to 1000.</exception>
		public ReadOnlyCollection<GraphMessageInfo> ListMessages(DefaultFolders folder, int offset, int count)
		{
			// The trailing false selects the caller's count instead of the default page size.
			string? folderName = (folder == DefaultFolders.None ? null : folder.ToString());
			return this.ListMessages(folderName, offset, count, null, false, true);
		}

		/// <summary>
		/// Retrieves messages from the specified folder, using default sorting.
		/// </summary>
		/// <param name="offset">Zero-based offset specifying the number of items to be skipped.</param>
		/// <param name="count">The number of items to be returned.</param>
		/// <returns>A collection of message information.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="count"/> must be in the range of 1 to 1000.</exception>
		public ReadOnlyCollection<GraphMessageInfo> ListMessagesByFolderId(string? folderId, int offset, int count) => this.ListMessages(folderId, offset, count, null, false, false);

		/// <summary>
		/// Searches all messages in the Inbox, using search criteria specified as a KeyWord query for full-text search (using KQL). Search is performed across the message subject and body.
		/// </summary>
		/// <param name="query">The KQL query used to search messages. </param>
		/// <returns>A collection of message information.</returns>
		/// <exception cref="ArgumentException"><paramref name="query"/> is <c>null</c> or empty.</exception>
		/// <remarks>
		/// See https://learn.microsoft.com/en-us/graph/search-query-parameter and https://learn.microsoft.com/en-us/graph/api/message-list for more.
		/// </remarks>
		public ReadOnlyCollection<GraphMessageInfo> SearchMessages(string query) => this.ListMessages((string?)null, 0, DefaultMessagePageSize, query, true, true);

		/// <summary>
		/// Searches all messages in the specified folder, using search criteria specified as a KeyWord query for full-text search (using KQL). Search is performed across the message subject and body.
		/// </summary>
		/// <param name="query">The KQL query used to search messages. </param>
		/// <returns>A collection of message information.</returns>
		/// <exception cref="ArgumentException"><paramref name="folderName"/> is <c>null</c> or empty.</exception>
		/// <remarks>
		/// See https://learn.microsoft.com/en-us/graph/search-query-parameter and https://learn.microsoft.com/en-us/graph/api/message-list for more.
		/// </remarks>
		public ReadOnlyCollection<GraphMessageInfo> SearchMessages(string folderName, string query) => this.ListMessages(folderName, 0, DefaultMessagePageSize, query, true);

		/// <summary>
		/// Searches all messages in the specified folder, using search criteria specified as a KeyWord query for full-text search (using KQL). Search is performed across the message subject and body.
		/// </summary>
		/// <param name="query">The KQL query used to search messages. </param>
		/// <returns>A collection of message information.</returns>
		/// <remarks>
		/// See https://learn.microsoft.com/en-us/graph/search-query-parameter and https://learn.microsoft.com/en-us/graph/api/message-list for more.
		/// </remarks>
		public ReadOnlyCollection<GraphMessageInfo> SearchMessages(DefaultFolders folder, string query)
		{
			// Same mapping as the enum ListMessages overload; the query is passed on for the
			// search.
			string? folderName = (folder == DefaultFolders.None ? null : folder.ToString());
			return this.ListMessages(folderName, 0, DefaultMessagePageSize, query, true, true);
		}

		/// <summary>
		/// Searches all messages in the specified folder, using search criteria specified as a KeyWord query for full-text search (using KQL). Search is performed across the message subject and body.
		/// </summary>
		/// <param name="query">The KQL query used to search messages. </param>
		/// <returns>A collection of message information.</returns>
		/// <remarks>
		/// See https://learn.microsoft.com/en-us/graph/search-query-parameter and https://learn.microsoft.com/en-us/graph/api/message-list for more.
		/// </remarks>
		public ReadOnlyCollection<GraphMessageInfo> SearchMessagesByFolderId(string? folderId, string query) => this.ListMessages(folderId, 0, DefaultMessagePageSize, query, true, false);

		/// <summary>
		/// Searches all messages in the specified folder, using search criteria specified as a KeyWord query for full-text search (using KQL). Search is performed across the message subject and body.
		/// </summary>
		/// <param name="offset">Zero-based offset specifying the number of items to be skipped.</param>
		/// <param name="count">The number of items to be returned.</param>
		/// <param name="query">The KQL query used to search messages. </param>
		/// <returns>A collection of message information.</returns>
		/// <exception cref="ArgumentException"><paramref name="folderName"/> is <c>null</c> or empty.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="count"/> must be in the range of 1 to 1000.</exception>
		/// <remarks>
		/// See https://learn.microsoft.com/en-us/graph/search-query-parameter and https://learn.microsoft.com/en-us/graph/api/message-list for more.
		/// </remarks>
		public ReadOnlyCollection<GraphMessageInfo> SearchMessages(string folderName, int offset, int count, string query) => this.ListMessages(folderName, offset, count, query, false);

		/// <summary>
		/// Searches all messages in the specified folder, using search criteria specified as a KeyWord query for full-text search (using KQL). Search is performed across the message subject and body.
		/// </summary>
		/// <param name="offset">Zero-based offset specifying the number of items to be skipped.</param>
		/// <param name="count">The number of items to be returned.</param>
		/// <param name="query">The KQL query used to search messages. </param>
		/// <returns>A collection of message information.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="count"/> must be in the range of 1 to 1000.</exception>
		/// <remarks>
		/// Using search and filter might result in performance implications. See https://learn.microsoft.com/en-us/graph/query-parameters?tabs=http#implications-of-combining-the-search-and-filter-parameters, https://learn.microsoft.com/en-us/graph/search-query-parameter and https://learn.microsoft.com/en-us/graph/api/message-list for more.
		/// </remarks>
		public ReadOnlyCollection<GraphMessageInfo> SearchMessagesByFolderId(string? folderId, int offset, int count, string query) => this.ListMessages(folderId, offset, count, query, false, false);

		/// <summary>
		/// The name is resolved to an ID here; null is passed through with the null-forgiving
		/// operator into GetFolderIdByName, whose handling of it decides the outcome.
		/// </summary>
		private ReadOnlyCollection<GraphMessageInfo> ListMessages(string? folderName, int offset, int count, string? query, bool useDefaultPageSize)
			=> this.ListMessages(this.GetFolderIdByName(folderName!, null, false), offset, count, query, useDefaultPageSize, false);

		/// <summary>
		/// Deletes a specific message.
		/// </summary>
		/// <param name="messageId">The ID of the specific message.</param>
		/// <exception cref="ArgumentException"><paramref name="messageId"/> is empty.</exception>
		public void DeleteMessage(string messageId)
		{
			// Message IDs are addressed under the Inbox path for this call, whatever folder the
			// message is in.
			if (String.IsNullOrEmpty(messageId))
				throw new ArgumentException("'messageId' cannot be empty.");

			this.VerifyAccessToken();

			string requestUrl = "/me/mailFolders/Inbox/messages/" + messageId;
			this.httpClient.DeleteRequest(requestUrl);
		}

		/// <summary>
		/// Marks all messages in the specified folder as read.
		/// </summary>
		/// <param name="folderName">Display name of a folder.</param>
		/// <exception cref="ArgumentException"><paramref name="folderName"/> is null, empty or contains invalid characters.</exception>
		public void MarkAllMessagesAsRead(string folderName)
		{
			// Name resolution runs before any token check, as in CopyMessage.
			if (String.IsNullOrEmpty(folderName))
				throw new ArgumentException("'folderName' cannot be null or empty.");

			string? folderId = this.GetFolderIdByName(folderName, null, false);
			if (String.IsNullOrEmpty(folderId))
				throw new ArgumentException("Folder '" + folderName + "' does not exist.");

			this.MarkAllMessagesAsReadByFolderId(folderId!);
		}

		/// <summary>
		/// Marks all messages in the specified folder as read.
		/// </summary>
		/// <param name="folderId">ID of a folder.</param>
		/// <exception cref="ArgumentException"><paramref name="folderId"/> is null or empty.</exception>
		public void MarkAllMessagesAsReadByFolderId(string folderId)
		{
			// Marks messages one request at a time; only the unread messages found by the search
			// are touched.
			if (String.IsNullOrEmpty(folderId))
				throw new ArgumentException("'folderId' cannot be null or empty.");

			// The search runs with the default page size, so one call covers at most one page of
			// unread messages.
			var unreadMessages = this.SearchMessagesByFolderId(folderId, "isread:false");
			foreach (var msg in unreadMessages)
				this.UpdateMessageReadStatus(msg.MessageId, true);
		}

		/// <summary>
		/// Marks a specified message as read.
		/// </summary>
		/// <param name="messageId">The message ID.</param>
		/// <returns>GraphMessageInfo for the marked message.</returns>
		/// <exception cref="ArgumentException"><paramref name="messageId"/> is <c>null</c> or empty.</exception>
		public GraphMessageInfo MarkMessageAsRead(string messageId) => this.UpdateMessageReadStatus(messageId, true);

		/// <summary>
		/// Marks a specified message as unread.
		/// </summary>
		/// <param name="messageId">The message ID.</param>
		/// <returns>GraphMessageInfo for the updated message.</returns>
		/// <exception cref="ArgumentException"><paramref name="messageId"/> is <c>null</c> or empty.</exception>
		public GraphMessageInfo MarkMessageAsUnread(string messageId) => this.UpdateMessageReadStatus(messageId, false);

		/// <summary>
		/// Moves the specified message into the specified folder.
		/// </summary>
		/// <param name="messageId">The message ID.</param>
		/// <param name="destinationFolder">Display name of the destination folder.</param>
		/// <returns>GraphMessageInfo for the destination message.</returns>
		/// <exception cref="ArgumentException"><paramref name="messageId"/> or <paramref name="destinationFolder"/> is <c>null</c> or empty.</exception>
		public GraphMessageInfo MoveMessage(string messageId, string destinationFolder)
		{
			// Both inputs are checked before the token and the folder lookup.
			if (String.IsNullOrEmpty(messageId))
				throw new ArgumentException("'messageId' cannot be null or empty.");
			if (String.IsNullOrEmpty(destinationFolder))
				throw new ArgumentException("'destinationFolder' cannot be null or empty.");
			
			this.VerifyAccessToken();

			// The destination is resolved from the Inbox root unless it is a DefaultFolders name,
			// which passes through as an ID.
			string? folderId = this.GetFolderIdByName(destinationFolder, null, false);
			if (String.IsNullOrEmpty(folderId))
				throw new ArgumentException("Folder '" + destinationFolder + "' does not exist.");

			return this.MoveMessageInternal(messageId, folderId!);
		}

		/// <summary>
		/// Moves the specified message into the specified folder.
		/// </summary>
		/// <param name="messageId">The message ID.</param>
		/// <param name="destinationFolderId">ID of the destination folder.</param>
		/// <returns>GraphMessageInfo for the destination message.</returns>
		/// <exception cref="ArgumentException"><paramref name="messageId"/> or <paramref name="destinationFolderId"/> is <c>null</c> or empty.</exception>
		public GraphMessageInfo MoveMessageByFolderId(string messageId, string destinationFolderId)
		{
			if (String.IsNullOrEmpty(messageId))
				throw new ArgumentException("'messageId' cannot be null or empty.");
			if (String.IsNullOrEmpty(destinationFolderId))
				throw new ArgumentException("'destinationFolderId' cannot be null or empty.");

			this.VerifyAccessToken();

			return this.MoveMessageInternal(messageId, destinationFolderId);
		}

		/// <summary>
		/// Copies the specified message into the specified folder.
		/// </summary>
		/// <param name="messageId">The message ID.</param>
		/// <param name="destinationFolder">Display name of the destination folder.</param>
		/// <returns>GraphMessageInfo for the copied message.</returns>
		/// <exception cref="ArgumentException"><paramref name="messageId"/> or <paramref name="destinationFolder"/> is <c>null</c> or empty.</exception>
		public GraphMessageInfo CopyMessage(string messageId, string destinationFolder)
		{
			// This method skips VerifyAccessToken; a missing token shows up when the folder lookup
			// makes its request.
			if (String.IsNullOrEmpty(messageId))
				throw new ArgumentException("'messageId' cannot be null or empty.");
			if (String.IsNullOrEmpty(destinationFolder))
				throw new ArgumentException("'destinationFolder' cannot be null or empty.");
			
			string? folderId = this.GetFolderIdByName(destinationFolder, null, false);
			if (String.IsNullOrEmpty(folderId))
				throw new ArgumentException("Folder '" + destinationFolder + "' does not exist.");

			return this.CopyMessageInternal(messageId, folderId!);
		}

		/// <summary>
		/// Copies the specified message into the specified folder.
		/// </summary>
		/// <param name="messageId">The message ID.</param>
		/// <param name="destinationFolderId">ID of the destination folder.</param>
		/// <returns>GraphMessageInfo for the copied message.</returns>
		/// <exception cref="ArgumentException"><paramref name="messageId"/> or <paramref name="destinationFolderId"/> is <c>null</c> or empty.</exception>
		public GraphMessageInfo CopyMessageByFolderId(string messageId, string destinationFolderId)
		{
			if (String.IsNullOrEmpty(messageId))
				throw new ArgumentException("'messageId' cannot be null or empty.");
			if (String.IsNullOrEmpty(destinationFolderId))
				throw new ArgumentException("'destinationFolderId' cannot be null or empty.");

			this.VerifyAccessToken();

			return this.CopyMessageInternal(messageId, destinationFolderId);
		}

		/// <summary>
		/// Creates/imports a message in the specified folder.
		/// </summary>
		/// <param name="message">A GemBox.Email.MailMessage instance representing the message.</param>
		/// <param name="destinationFolder">Display name of the folder in which the message would be created/imported.</param>
		/// <returns>GraphMessageInfo for the created/imported message.</returns>
		/// <exception cref="ArgumentException"><paramref name="message"/> or <paramref name="destinationFolder"/> is null or empty.</exception>
		public GraphMessageInfo UploadMessage(MailMessage message, string destinationFolder)
		{
			// A null message is rejected first, then the folder name, then the token.
			Guard.ThrowIfNull(message, nameof(message));
			if (String.IsNullOrEmpty(destinationFolder))
				throw new ArgumentException("'destinationFolder' cannot be null or empty.");

			this.VerifyAccessToken();

			string? folderId = this.GetFolderIdByName(destinationFolder, null, false);
			if (String.IsNullOrEmpty(folderId))
				throw new ArgumentException("Folder '" + destinationFolder + "' does not exist.");

			return this.UploadMessageInternal(message, folderId!);
		}

		/// <summary>
		/// Creates/imports a message in the specified folder.
		/// </summary>
		/// <param name="message">A GemBox.Email.MailMessage instance representing the message.</param>
		/// <param name="destinationFolderId">ID of the folder in which the message would be created/imported.</param>
		/// <returns>GraphMessageInfo for the created/imported message.</returns>
		/// <exception cref="ArgumentException"><paramref name="message"/> or <paramref name="destinationFolderId"/> is null or empty.</exception>
		public GraphMessageInfo UploadMessageByFolderId(MailMessage message, string destinationFolderId)
		{
			Guard.ThrowIfNull(message, nameof(message));
			if (String.IsNullOrEmpty(destinationFolderId))
				throw new ArgumentException("'destinationFolderId' cannot be null or empty.");

			this.VerifyAccessToken();

			return this.UploadMessageInternal(message, destinationFolderId);
		}

		/// <summary>
		/// Every public operation calls this first so a missing token fails locally, before any
		/// request goes out.
		/// </summary>
		private void VerifyAccessToken()
		{
			if (String.IsNullOrEmpty(this.GetAccessToken()))
				throw new InvalidOperationException("<AccessToken> value required.");
		}

		/// <summary>
		/// Resolves a display name, optionally a path split by FolderSeparator, to a folder ID by
		/// walking one level per segment from parentId.
		/// </summary>
		private string? GetFolderIdByName(string name, string? parentId, bool includeHidden)
		{
			string destinationFolder = name;
			// Defined enum names such as "Inbox" are treated as IDs directly and are never looked
			// up by display name.
			if (Enum.IsDefined(typeof(DefaultFolders), destinationFolder))
				return destinationFolder;

			// Each pass strips the leading segment and resolves it under the current parent. For
			// example, with separator "/", "A/B/C" resolves A, then B under A, and leaves "C".
			while (destinationFolder.Contains(ComponentInfo.FolderSeparator))
			{
				destinationFolder = this.GetNestedFolderName(destinationFolder, out string nextName);
				parentId = this.GetFolderIdByName(nextName, parentId, includeHidden);
				// A missing intermediate level throws, while a missing last level returns null
				// below.
				if (String.IsNullOrEmpty(parentId))
					throw new ArgumentException("Folder '" + destinationFolder + "' does not exist.");
			}

			// Only direct children of the final parent are searched; the first exact,
			// case-sensitive display-name match wins when names repeat.
			return this.ListFoldersInternal(parentId, true, includeHidden)
				.Where(folder => folder.DisplayName == destinationFolder)
				.FirstOrDefault()?.Id;
		}

		/// <summary>
		/// Splits at the first separator: the part before goes to next and the part after is
		/// returned. For example, "A/B/C" gives next "A" and returns "B/C".
		/// </summary>
		private string GetNestedFolderName(string name, out string next)
		{
			int index = name.IndexOf(ComponentInfo.FolderSeparator, StringComparison.InvariantCulture);
			next = name.Substring(0, index);
			name = name.Substring(index + 1);
			return name;
		}
	}
}

#pragma warning restore 1591
