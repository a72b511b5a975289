/*
 * Drives Chrome over its DevTools WebSocket to turn a URL or an HTML string into PDF bytes.
 * GetDebuggerUrl resolves the socket address first. RenderToStream then connects, starts the
 * receive loop and sends numbered commands in a fixed order, mostly awaiting each reply through
 * DequeueMatchingAsync before sending the next, and ends with Page.printToPDF, whose base64 data
 * becomes the returned stream. When the options carry resource-loading handlers, paused requests
 * go to HandleRequestPausedAsync, which fails, fulfills or continues each one. The nested
 * DataContract classes map the JSON commands, replies and events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

using GemBox.Pdf;
using GemBox.Pdf.Html;

internal sealed partial class CdpPageSession : IDisposable
{
	private readonly ConversionOptions options;
	private readonly Logger loggingService;

	private readonly WebSocketChannel<CdpEnvelope> session;
	/// <summary>
	/// Shared by every TryDownloadBytesAsync call and disposed together with the channel in
	/// Dispose.
	/// </summary>
	private readonly HttpClient httpClient = new HttpClient();

	/// <summary>
	/// Id counter for the fetch replies sent from the message handler. The first
	/// Interlocked.Increment yields 10001, which keeps these ids in a range separate from the
	/// per-render sequence that RenderToStream numbers from 1.
	/// </summary>
	private int commandId = 10000;

	public CdpPageSession(ConversionOptions options, Logger loggingService)
	{
		this.options = options;
		this.loggingService = loggingService;

		this.session = new WebSocketChannel<CdpEnvelope>(this.loggingService);
	}

	/// <summary>
	/// Makes up to three attempts. A null or empty result retries at once, while an exception is
	/// logged and followed by a 2-second delay, even after the third attempt. If all three throw,
	/// the call takes about 6 seconds and returns null. Cancellation during a delay throws out of
	/// the catch block and ends the loop.
	/// </summary>
	public async Task<string> GetDebuggerUrl(int port, CancellationToken cancellationToken)
	{
		const int maxAttempts = 3;
		for (int attempt = 1; attempt <= maxAttempts; attempt++)
		{
			try
			{
				if (await this.FetchDebuggerUrlAsync(port, cancellationToken).ConfigureAwait(false) is { Length: > 0 } debuggerUrl)
				{
					return debuggerUrl;
				}
			}
			catch (Exception e)
			{
				this.loggingService.Log(e.Message + e.StackTrace);

				await Task.Delay(2000, cancellationToken).ConfigureAwait(false);
			}
		}

		return null;
	}

	public async Task<Stream> RenderToStream(string url, ContentSource source, CancellationToken cancellationToken)
	{
		await this.session.ConnectAsync(url, cancellationToken).ConfigureAwait(false);

		// The receive loop starts before the first command and gets its own token source, so it is
		// stopped only in the finally block, after the last reply has been taken.
		using var receiveCancellationTokenSource = new CancellationTokenSource();
		var receiveTask = this.session.ReceiveMessagesAsync(receiveCancellationTokenSource.Token);

		try
		{
			// A local counter that shadows the field. Each step takes the next id, so no two
			// commands in one render share an id.
			int commandId = 1;

			await this.EnablePageAsync(commandId++, cancellationToken).ConfigureAwait(false);
			await this.EnableLifecycleEventsAsync(commandId++, cancellationToken).ConfigureAwait(false);
			await this.SetMediaTypeAsync(commandId++, cancellationToken).ConfigureAwait(false);

			if (this.options.HasResourceLoadingHandlers())
			{
				await this.EnableFetchAsync(commandId++, cancellationToken).ConfigureAwait(false);

				// The handler is installed only after Fetch.enable has been acknowledged. It
				// captures the render's token, so fetch replies stop when that token is cancelled.
				this.session.MessageHandler = envelope => this.HandleRequestPausedAsync(envelope, cancellationToken);
			}

			// The frame id comes from the navigate reply and can be null when the reply has no
			// result. It is needed only to set HTML-string content.
			string frameId = await this.NavigateAsync(source, commandId++, cancellationToken).ConfigureAwait(false);

			if (source is HtmlStringSource htmlSource)
			{
				await this.SetDocumentContentAsync(frameId, htmlSource, commandId++, cancellationToken).ConfigureAwait(false);
			}

			var loadResult = await this.WaitForLoadAsync(commandId, cancellationToken).ConfigureAwait(false);
			// The load wait may have used extra ids for its body probes, so printing continues
			// from the id it returns. For example, with handlers and an HTML string, ids 1 to 6
			// are used and the wait starts at 7. If it sends probes 7, 8 and 9, it returns 10,
			// which printing then uses.
			commandId = loadResult.GetCommandId();

			// The load wait records the lifecycle name checked here only if that event arrived
			// before another condition ended the wait. Otherwise the same event is awaited
			// separately.
			if (!loadResult.IsLoaded())
			{
				await this.WaitForLoadEventAsync(cancellationToken).ConfigureAwait(false);
			}

			return await this.PrintToPdfAsync(commandId, cancellationToken).ConfigureAwait(false);
		}
		finally
		{
			// The receive loop is cancelled and awaited on every path, including exceptions, so
			// none of it outlives the call.
			receiveCancellationTokenSource.Cancel();
			await receiveTask.ConfigureAwait(false);
		}
	}

	private async Task EnablePageAsync(int commandId, CancellationToken cancellationToken)
	{
		// Params is left null, and EmitDefaultValue = false then drops it from the JSON.
		var command = new CdpCommand<EmptyParams> { Id = commandId, Method = StringTable.lt(-805875999) };

		await this.session.SendCommandAsync(command, cancellationToken).ConfigureAwait(false);
		_ = await this.session
			.DequeueMatchingAsync(e => e.Id == commandId, cancellationToken, 10000, true, 50, null)
			.ConfigureAwait(false);
	}

	private async Task EnableLifecycleEventsAsync(int commandId, CancellationToken cancellationToken)
	{
		var command = new CdpCommand<SetLifecycleEventsEnabledParams>
		{
			Id = commandId,
			Method = "Page.setLifecycleEventsEnabled",
			Params = new SetLifecycleEventsEnabledParams { Enabled = true }
		};

		await this.session.SendCommandAsync(command, cancellationToken).ConfigureAwait(false);
		_ = await this.session
			.DequeueMatchingAsync(e => e.Id == commandId, cancellationToken, 10000, true, 50, null)
			.ConfigureAwait(false);
	}

	private async Task<string> NavigateAsync(ContentSource source, int commandId, CancellationToken cancellationToken)
	{
		var command1 = new CdpCommand<NavigateParams>
		{
			Id = commandId,
			Method = "Page.navigate",
			Params = new NavigateParams { Url = source.Location }
		};

		await this.session.SendCommandAsync(command1, cancellationToken).ConfigureAwait(false);
		var responseEnvelope = await this.session
			.DequeueMatchingAsync(e => e.Id == commandId, cancellationToken, 10000, true, 50, null)
			.ConfigureAwait(false);

		// The reply's frameId is passed back to RenderToStream, which uses it when it sets
		// HTML-string content.
		return responseEnvelope.Result?.FrameId;
	}

	private async Task SetMediaTypeAsync(int commandId, CancellationToken cancellationToken)
	{
		// Any CssMediaType other than Screen is sent as "print".
		string cssMediaType = this.options.CssMediaType == CssMediaType.Screen ? "screen" : "print";
		this.loggingService.Log(StringTable.lt(-805875868) + cssMediaType + StringTable.lt(-805875851));

		var command = new CdpCommand<EmulateMediaParams>
		{
			Id = commandId,
			Method = "Emulation.setEmulatedMedia",
			Params = new EmulateMediaParams { Media = cssMediaType }
		};

		await this.session.SendCommandAsync(command, cancellationToken).ConfigureAwait(false);
		_ = await this.session
			.DequeueMatchingAsync(e => e.Id == commandId, cancellationToken, 10000, true, 50, null)
			.ConfigureAwait(false);
	}

	/// <summary>
	/// Waits until one of three things happens: an event whose method matches the StringTable
	/// entry, a lifecycle event whose name matches the first StringTable entry, or a body probe
	/// that answers true. A lifecycle event with the second name only sets the flag and keeps the
	/// wait going.
	/// </summary>
	private async Task<LoadResult> WaitForLoadAsync(int commandId, CancellationToken cancellationToken)
	{
		var pendingIds = new HashSet<int>();
		bool lifecycleLoaded = false;
		int nextId = commandId;

		this.loggingService.Log(StringTable.lt(-805876819));

		_ = await this.session
			.DequeueMatchingAsync(
				e =>
				{
					if (e.Method == StringTable.lt(-805875930))
					{
						return true;
					}

					// This is checked before the flag-setting branch, so the ending name takes
					// precedence for a given event.
					if (e.Method == "Page.lifecycleEvent" && e.Params != null && e.Params.Name == StringTable.lt(-805875912))
					{
						return true;
					}

					// Only replies to ids this wait sent itself count, and only when the value is
					// true. A false answer, or one missing its value, which deserializes to false,
					// lets polling continue.
					if (pendingIds.Contains(e.Id) && (e.Result?.RuntimeResult?.Value ?? false))
					{
						return true;
					}

					if (e.Method == "Page.lifecycleEvent" && e.Params != null && e.Params.Name == StringTable.lt(-805875756))
					{
						lifecycleLoaded = true;
					}

					return false;
				},
				cancellationToken,
				30000,
				true,
				200,
				() =>
				{
					pendingIds.Add(nextId);
					// Post-increment sends the current id and leaves nextId one past it, which is
					// the value handed back in LoadResult.
					return this.TryFindBodyElementByTagNameAsync(nextId++, cancellationToken);
				})
			.ConfigureAwait(false);

		return new LoadResult(nextId, lifecycleLoaded);
	}

	private async Task TryFindBodyElementByTagNameAsync(int commandId, CancellationToken cancellationToken)
	{
		this.loggingService.Log(StringTable.lt(-805876383));

		// The probe is fire-and-forget. Its reply is consumed only by the predicate in
		// WaitForLoadAsync, through pendingIds.
		var evaluateCommand = new CdpCommand<RuntimeEvaluateParams>
		{
			Id = commandId,
			Method = "Runtime.evaluate",
			Params = new RuntimeEvaluateParams { Expression = "typeof document.getElementsByTagName('BODY')[0] !== 'undefined'" }
		};

		await this.session.SendCommandAsync(evaluateCommand, cancellationToken).ConfigureAwait(false);
	}

	private async Task WaitForLoadEventAsync(CancellationToken cancellationToken)
	{
		this.loggingService.Log(StringTable.lt(-805876835));

		_ = await this.session
			.DequeueMatchingAsync(
				e => e.Method == "Page.lifecycleEvent" && e.Params != null && e.Params.Name == StringTable.lt(-805875756),
				cancellationToken,
				10000,
				true,
				50,
				null)
			.ConfigureAwait(false);
	}

	/// <summary>
	/// Paper size and margins are converted from points to inches. Both landscape orientations map
	/// to the single landscape flag.
	/// </summary>
	private async Task<MemoryStream> PrintToPdfAsync(int commandId, CancellationToken cancellationToken)
	{
		var command = new CdpCommand<PrintToPdfParams>
		{
			Id = commandId,

			Method = "Page.printToPDF",
			Params = new PrintToPdfParams
			{
				PrintBackground = true,

				PaperWidth = UnitConverter.PointsToInches(this.options.PageSize.Width),
				PaperHeight = UnitConverter.PointsToInches(this.options.PageSize.Height),

				Landscape = this.options.PageOrientation is PrintPageOrientation.Landscape or PrintPageOrientation.ReverseLandscape,

				MarginLeft = UnitConverter.PointsToInches(this.options.PageMargins.Left),
				MarginTop = UnitConverter.PointsToInches(this.options.PageMargins.Top),
				MarginRight = UnitConverter.PointsToInches(this.options.PageMargins.Right),
				MarginBottom = UnitConverter.PointsToInches(this.options.PageMargins.Bottom)
			}
		};

		await this.session.SendCommandAsync(command, cancellationToken).ConfigureAwait(false);

		var responseEnvelope = await this.session
			.DequeueMatchingAsync(e => e.Id == commandId, cancellationToken, 10000, false, 50, null)
			.ConfigureAwait(false);

		// A missing data field is reported as a premature exit. Malformed base64 makes
		// FromBase64String throw a FormatException.
		string? base64EncodedData = responseEnvelope.Result?.Data;
		if (base64EncodedData == null)
		{
			throw new InvalidOperationException("Couldn't generate PDF. Google Chrome exited prematurely.");
		}

		// The MemoryStream wraps the decoded array and starts at position 0, ready to read.
		return new MemoryStream(Convert.FromBase64String(base64EncodedData));
	}

	private async Task EnableFetchAsync(int commandId, CancellationToken cancellationToken)
	{
		var fetchEnableCommand = new CdpCommand<FetchEnableParams>
		{
			Id = commandId,
			Method = "Fetch.enable",
			Params = new FetchEnableParams { Patterns = new[] { new FetchRequestPattern { RequestStage = "Response" } } }
		};

		await this.session.SendCommandAsync(fetchEnableCommand, cancellationToken).ConfigureAwait(false);
		_ = await this.session
			.DequeueMatchingAsync(e => e.Id == commandId, cancellationToken, 10000, true, 50, null)
			.ConfigureAwait(false);
	}

	/// <summary>
	/// Decides each paused request in a fixed order: cancel fails it, supplied Data fulfills it, an
	/// unchanged Uri continues it, and anything else is downloaded and fulfilled. Cancel wins even
	/// when Data is also set, and a non-null empty Data array is fulfilled as an empty body.
	/// </summary>
	private async Task HandleRequestPausedAsync(CdpEnvelope envelope, CancellationToken cancellationToken)
	{
		// The handler sees every incoming envelope, so anything other than a paused request with a
		// string id is ignored.
		if (envelope.Method != "Fetch.requestPaused" ||
			envelope.Params?.RequestId is not string requestId)
		{
			return;
		}

		string url = envelope.Params?.Request?.Url ?? string.Empty;
		_ = Uri.TryCreate(url, UriKind.Absolute, out var uri);

		string? resourceTypeString = envelope.Params?.ResourceType;
		var resourceType = ParseResourceType(resourceTypeString);

		// An unparsable or missing URL leaves uri null, and the handler then sees about:blank
		// instead.
		var eventArgs = new ResourceLoadingEventArgs(uri ?? new Uri("about:blank"), resourceType);
		this.options.RaiseResourceLoading(eventArgs);

		if (eventArgs.Cancel)
		{
			await this.SendFetchFailCommand(requestId, cancellationToken).ConfigureAwait(false);
			return;
		}

		if (eventArgs.Data is not null)
		{
			string mime = GetMimeType(resourceType, uri);
			await this.SendFetchFulfillCommand(requestId, eventArgs.Data, mime, cancellationToken).ConfigureAwait(false);
			return;
		}

		// Continue only when the handler's Uri equals the parsed paused URL or renders as exactly
		// the paused URL text. Anything else is downloaded here and fulfilled instead.
		if ((uri is not null && eventArgs.Uri == uri) || eventArgs.Uri?.ToString() == url)
		{
			await this.SendFetchContinueCommand(requestId, cancellationToken).ConfigureAwait(false);
			return;
		}

		// A failed download produces an empty array that is still fulfilled with status 200. The
		// MIME type comes from the handler's Uri, not the paused one.
		byte[] data = await this.TryDownloadBytesAsync(eventArgs).ConfigureAwait(false);

		string mime2 = GetMimeType(resourceType, eventArgs.Uri!);
		await this.SendFetchFulfillCommand(requestId, data, mime2!, cancellationToken).ConfigureAwait(false);
	}

	private async Task SendFetchFulfillCommand(string requestId, byte[] body, string contentType, CancellationToken cancellationToken)
	{
		// Interlocked gives every handler invocation a distinct id, even when invocations overlap.
		// The reply is not awaited.
		var command = new CdpCommand<FetchFulfillRequestParams>
		{
			Id = Interlocked.Increment(ref this.commandId),
			Method = StringTable.lt(-805876429),
			Params = new FetchFulfillRequestParams
			{
				RequestId = requestId,
				ResponseCode = 200,
				ResponseHeaders = new[] { new FetchHeaderEntry { Name = StringTable.lt(-805876458), Value = contentType } },
				Body = Convert.ToBase64String(body)
			}
		};

		// The body is sent as base64, the same encoding printToPDF returns.
		await this.session.SendCommandAsync(command, cancellationToken).ConfigureAwait(false);
	}

	private async Task SendFetchFailCommand(string requestId, CancellationToken cancellationToken)
	{
		var command = new CdpCommand<FetchFailRequestParams>
		{
			Id = Interlocked.Increment(ref this.commandId),
			Method = StringTable.lt(-805876275),
			Params = new FetchFailRequestParams { RequestId = requestId, ErrorReason = StringTable.lt(-805876443) }
		};

		await this.session.SendCommandAsync(command, cancellationToken).ConfigureAwait(false);
	}

	private Task SendFetchContinueCommand(string requestId, CancellationToken cancellationToken)
	{
		var command = new CdpCommand<FetchContinueRequestParams>
		{
			Id = Interlocked.Increment(ref this.commandId),
			Method = "Fetch.continueRequest",
			Params = new FetchContinueRequestParams { RequestId = requestId }
		};
		// The send task is returned directly, since no work follows it.
		return this.session.SendCommandAsync(command, cancellationToken);
	}

	/// <summary>
	/// The match is exact and case-sensitive, and null falls to Other. The protocol's "Stylesheet"
	/// maps to StyleSheet.
	/// </summary>
	private static ResourceType ParseResourceType(string? resourceType) =>
		resourceType switch
		{
			"Document" => ResourceType.Document,
			"Stylesheet" => ResourceType.StyleSheet,
			"Script" => ResourceType.Script,
			"Image" => ResourceType.Image,
			"Font" => ResourceType.Font,
			_ => ResourceType.Other
		};

	/// <summary>
	/// Stylesheets and scripts get fixed types regardless of extension. Other types look at the
	/// lowercased extension of AbsolutePath, so any query string is ignored: "/img/Logo.PNG?v=2"
	/// gives ".png" and then image/png. Unknown extensions fall back to image/png for images and
	/// font/woff for fonts, and every other type, Document included, gets application/octet-stream.
	/// </summary>
	private static string GetMimeType(ResourceType type, Uri? uri)
	{
		if (type == ResourceType.StyleSheet)
		{
			return "text/css";
		}

		if (type == ResourceType.Script)
		{
			return "text/javascript";
		}

		// A null uri gives an empty extension, which then goes through the same cases as any other
		// extension.
		string extension = uri is not null ?
			Path.GetExtension(uri.AbsolutePath).ToLowerInvariant() :
			string.Empty;

		var mimeType = type switch
		{
			ResourceType.Image => extension switch
			{
				".png" => "image/png",
				".jpg" or ".jpeg" => "image/jpeg",
				".gif" => "image/gif",
				".bmp" => "image/bmp",
				".webp" => "image/webp",
				".ico" => "image/vnd.microsoft.icon",
				".svg" => "image/svg+xml",
				_ when extension == StringTable.lt(-805876994) => "image/jpeg",
				_ when extension == StringTable.lt(-805877034) => StringTable.lt(-805877180),
				_ when extension == StringTable.lt(-805877017) || extension == StringTable.lt(-805877030) => StringTable.lt(-805877328),
				_ => "image/png"
			},
			ResourceType.Font => extension switch
			{
				".woff2" => "font/woff2",
				".woff" => "font/woff",
				".ttf" => "font/ttf",
				".otf" => "font/otf",
				_ => "font/woff"
			},
			_ => "application/octet-stream"
		};

		return mimeType;
	}

	private async Task<byte[]> TryDownloadBytesAsync(ResourceLoadingEventArgs eventArgs)
	{
		try
		{
			// No cancellation token is passed, so a download runs until the HttpClient finishes or
			// its own timeout hits.
			return await this.httpClient.GetByteArrayAsync(eventArgs.Uri!).ConfigureAwait(false);
		}
		catch
		{
			return Array.Empty<byte>();
		}
	}

	public void Dispose()
	{
		this.session.Dispose();
		this.httpClient.Dispose();
	}

	/// <summary>
	/// Carries the next free command id and whether the load lifecycle event was seen during the
	/// wait.
	/// </summary>
	private sealed class LoadResult
	{
		private readonly int commandId;
		private readonly bool isLoaded;

		public LoadResult(int commandId, bool isLoaded)
		{
			this.commandId = commandId;
			this.isLoaded = isLoaded;
		}

		public int GetCommandId()
		{
			return this.commandId;
		}

		public bool IsLoaded()
		{
			return this.isLoaded;
		}
	}

	[DataContract]
	private sealed class CdpCommand<TParams>
	{
		[DataMember(Name = "id")]
		public int Id { get; set; }

		[DataMember(Name = "method")]
		public string Method { get; set; } = string.Empty;

		/// <summary>
		/// A null Params is omitted from the JSON entirely.
		/// </summary>
		[DataMember(Name = "params", EmitDefaultValue = false)]
		public TParams? Params { get; set; }
	}

	[DataContract]
	private sealed class CdpEnvelope
	{
		[DataMember(Name = "id")]
		public int Id { get; set; }

		[DataMember(Name = "method")]
		public string? Method { get; set; }

		[DataMember(Name = "result")]
		public CdpResult? Result { get; set; }

		/// <summary>
		/// Typed for lifecycle events, but it also carries the Fetch.requestPaused fields that
		/// HandleRequestPausedAsync reads.
		/// </summary>
		[DataMember(Name = "params")]
		public LifecycleEventParams? Params { get; set; }
	}

	[DataContract]
	private sealed class CdpResult
	{
		[DataMember(Name = "data")]
		public string? Data { get; set; }

		[DataMember(Name = "frameId")]
		public string? FrameId { get; set; }

		[DataMember(Name = "result", EmitDefaultValue = false)]
		public RuntimeRemoteObject? RuntimeResult { get; set; }
	}

	[DataContract]
	private sealed class WebSocketDebuggerInfo
	{
		[DataMember(Name = "webSocketDebuggerUrl")]
		public string? WebSocketDebuggerUrl { get; set; }
	}

	[DataContract]
	private sealed class SetDocumentContentParams
	{
		[DataMember(Name = "frameId")]
		public string? FrameId { get; set; }

		[DataMember(Name = "html")]
		public string? Html { get; set; }
	}

	[DataContract]
	private sealed class NavigateParams
	{
		[DataMember(Name = "url")]
		public string Url { get; set; } = string.Empty;
	}

	[DataContract]
	private sealed class RuntimeEvaluateParams
	{
		[DataMember(Name = "expression")]
		public string? Expression { get; set; }

		/// <summary>
		/// Both flags default to true and are always serialized. Returning by value makes the
		/// boolean arrive as result.result.value.
		/// </summary>
		[DataMember(Name = "returnByValue")]
		public bool ReturnByValue { get; set; } = true;

		[DataMember(Name = "awaitPromise")]
		public bool AwaitPromise { get; set; } = true;
	}

	[DataContract]
	private sealed class RuntimeEvaluateResponse
	{
		[DataMember(Name = "result")]
		public RuntimeRemoteObject? Result { get; set; }
	}

	[DataContract]
	private sealed class RuntimeRemoteObject
	{
		/// <summary>
		/// A missing value deserializes as false.
		/// </summary>
		[DataMember(Name = "value")]
		public bool Value { get; set; }
	}

	[DataContract]
	private sealed class SetLifecycleEventsEnabledParams
	{
		[DataMember(Name = "enabled")]
		public bool Enabled { get; set; }
	}

	[DataContract]
	private sealed class LifecycleEventParams
	{
		[DataMember(Name = "name")]
		public string? Name { get; set; }

		[DataMember(Name = "frameId")]
		public string? FrameId { get; set; }

		[DataMember(Name = "requestId")]
		public string? RequestId { get; set; }

		[DataMember(Name = "request")]
		public FetchRequest? Request { get; set; }

		[DataMember(Name = "resourceType")]
		public string? ResourceType { get; set; }
	}

	[DataContract]
	private sealed class FetchRequest
	{
		[DataMember(Name = "url")]
		public string? Url { get; set; }
	}

	[DataContract]
	private sealed class FetchEnableParams
	{
		[DataMember(Name = "patterns")]
		public FetchRequestPattern[]? Patterns { get; set; }
	}

	[DataContract]
	private sealed class FetchRequestPattern
	{
		[DataMember(Name = "requestStage")]
		public string? RequestStage { get; set; }
	}

	[DataContract]
	private sealed class FetchContinueRequestParams
	{
		[DataMember(Name = "requestId")]
		public string? RequestId { get; set; }
	}

	[DataContract]
	private sealed class FetchFailRequestParams
	{
		[DataMember(Name = "requestId")]
		public string? RequestId { get; set; }

		[DataMember(Name = "errorReason")]
		public string? ErrorReason { get; set; }
	}

	[DataContract]
	private sealed class PrintToPdfParams
	{
		[DataMember(Name = "printBackground")]
		public bool PrintBackground { get; set; }

		[DataMember(Name = "paperWidth")]
		public double PaperWidth { get; set; }

		[DataMember(Name = "paperHeight")]
		public double PaperHeight { get; set; }

		[DataMember(Name = "landscape")]
		public bool Landscape { get; set; }

		[DataMember(Name = "marginLeft")]
		public double MarginLeft { get; set; }

		[DataMember(Name = "marginTop")]
		public double MarginTop { get; set; }

		[DataMember(Name = "marginRight")]
		public double MarginRight { get; set; }

		[DataMember(Name = "marginBottom")]
		public double MarginBottom { get; set; }
	}

	[DataContract]
	private sealed class FetchHeaderEntry
	{
		[DataMember(Name = "name")]
		public string? Name { get; set; }

		[DataMember(Name = "value")]
		public string? Value { get; set; }
	}

	[DataContract]
	private sealed class FetchFulfillRequestParams
	{
		[DataMember(Name = "requestId")]
		public string? RequestId { get; set; }

		[DataMember(Name = "responseCode")]
		public int ResponseCode { get; set; }

		[DataMember(Name = "responseHeaders")]
		public FetchHeaderEntry[]? ResponseHeaders { get; set; }

		[DataMember(Name = "body")]
		public string? Body { get; set; }
	}

	[DataContract]
	private sealed class EmptyParams
	{
	}

	[DataContract]
	private sealed class EmulateMediaParams
	{
		/// <summary>
		/// Holds "screen" or "print" as chosen in SetMediaTypeAsync.
		/// </summary>
		[DataMember(Name = "media")]
		public string Media { get; set; }
	}
}
