/*
 * Wraps a launched Chrome process and a WebSocket channel for exchanging CDP messages.
 * ChromeProcess owns the process handle together with the StringBuilders that collect its stdout
 * and stderr. WebSocketChannel serializes each command to JSON and sends it as one UTF-8 text
 * frame. It returns messages from its concurrent queue through DequeueMatchingAsync, which polls
 * until a predicate matches or a timeout passes. MessageHandler holds an optional async callback
 * that InvokeHandlerAsync calls with failures contained.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

internal sealed class ChromeProcess : System.IDisposable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string processName;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Logger logger;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Diagnostics.Process process;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Text.StringBuilder output;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Text.StringBuilder error;

    public ChromeProcess(System.Diagnostics.Process process, string processName, System.Text.StringBuilder output, System.Text.StringBuilder error, Logger logger)
    {
        this.processName = processName;
        this.logger = logger;
        this.process = process;
        this.output = output;
        this.error = error;
    }

    public System.Diagnostics.Process GetProcess()
    {
        return this.process;
    }

    public System.Text.StringBuilder GetStdout()
    {
        return this.output;
    }

    public System.Text.StringBuilder GetStderr()
    {
        return this.error;
    }

    /// <summary>
    /// Kills the process only if it is still running and waits for it to exit. The handle is
    /// disposed in the finally block even when checking or killing throws; such errors are logged,
    /// not rethrown.
    /// </summary>
    public void Dispose()
    {
        this.logger.Log($"Disposing Chrome process: {this.processName}");
        try
        {
            if (!this.GetProcess().HasExited)
            {
                this.GetProcess().Kill();
                // Blocks until the process has really ended, so the handle is not disposed while
                // the process is still alive.
                this.GetProcess().WaitForExit();
            }
        }
        catch (System.Exception exception)
        {
            this.logger.Log($"Error disposing process {this.processName}: {exception}");
        }
        finally
        {
            this.GetProcess().Dispose();
            GC.SuppressFinalize(this);
        }
    }
}

internal sealed class WebSocketChannel<T0> : IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Logger logger;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ClientWebSocket webSocket;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Func<T0, Task>? onEvent;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ConcurrentQueue<T0> eventsQueue = new ConcurrentQueue<T0>();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly SemaphoreSlim sendLock = new SemaphoreSlim(1, 1);

    public WebSocketChannel(Logger logger)
    {
        this.webSocket = new ClientWebSocket();
        this.logger = logger;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Func<T0, Task>? MessageHandler
    {
        get
        {
            return this.onEvent;
        }
        set
        {
            this.onEvent = value;
        }
    }

    public Task ConnectAsync(string url, CancellationToken ct)
    {
        return this.webSocket.ConnectAsync(new Uri(url), ct);
    }

    /// <summary>
    /// JSON building, logging and encoding happen before the lock is taken, so the lock covers only
    /// the socket send.
    /// </summary>
    public async Task SendCommandAsync<TCommand>(TCommand command, CancellationToken ct)
    {
        string text = JsonHelper.ToJson<TCommand>(command);
        this.logger.Log("Sending CDP message:");
        this.logger.Log(text);
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        // A semaphore of count one lets only one send run at a time, because ClientWebSocket does
        // not allow overlapping SendAsync calls.
        await this.sendLock.WaitAsync(ct).ConfigureAwait(false);
        try
        {
            await this.webSocket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, ct).ConfigureAwait(false);
        }
        finally
        {
            // Released in finally so a failed or cancelled send does not block every later send.
            this.sendLock.Release();
        }
    }

    /// <summary>
    /// Each round drains the whole queue first, then checks the timeout, then awaits poll, then
    /// sleeps delayMs. Messages that fail the predicate are dropped, not requeued. On timeout it
    /// returns default. With timeoutMs 1000 and delayMs 100, it makes roughly ten rounds before
    /// giving up. Cancelling ct makes Task.Delay throw rather than return default.
    /// </summary>
    public async Task<T0?> DequeueMatchingAsync(Func<T0, bool> predicate, CancellationToken ct, int timeoutMs, bool logMessages, int delayMs, Func<Task>? poll)
    {
        Stopwatch stopwatch = Stopwatch.StartNew();
        while (true)
        {
            while (this.eventsQueue.TryDequeue(out T0 message))
            {
                if (predicate(message))
                {
                    if (logMessages)
                    {
                        this.logger.Log("CDP Event received:");
                        this.logger.Log(JsonHelper.ToJson<T0>(message));
                    }
                    return message;
                }
                this.logger.LogVerbose("Non-matching event received:");
                this.logger.LogVerbose(JsonHelper.ToJson<T0>(message));
            }

            // The comparison is strict, so even with timeoutMs 0 the queue is drained once before
            // giving up.
            if (stopwatch.ElapsedMilliseconds > timeoutMs)
            {
                return default;
            }

            if (poll != null)
            {
                await poll();
            }

            await Task.Delay(delayMs, ct).ConfigureAwait(false);
        }
    }

    private async Task InvokeHandlerAsync(T0 message)
    {
        // Reads the handler into a local once, so a concurrent reset to null after the check
        // cannot cause a null call.
        Func<T0, Task>? handler = this.MessageHandler;
        if (handler == null)
        {
            return;
        }
        try
        {
            await handler(message).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // Only the exception message is logged and the exception is swallowed, so a faulting
            // handler never faults the caller.
            this.logger.Log("Exception in event handler: " + ex.Message);
        }
    }

    public void Dispose()
    {
        this.webSocket.Dispose();
        this.sendLock.Dispose();
    }
}
