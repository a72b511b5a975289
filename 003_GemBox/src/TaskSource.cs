/// <summary>
/// Non-generic wrapper over TaskCompletionSource&lt;object&gt; whose task completes with a null
/// result, fails with one or more exceptions, or is canceled. SetResult and SetFailure throw if the
/// task has already completed, while the Try forms return false instead.
/// </summary>
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[System.Diagnostics.DebuggerNonUserCode]
internal sealed class TaskSource
{
    private System.Threading.Tasks.TaskCompletionSource<object> completionSource;

    public TaskSource()
    {
        completionSource = new System.Threading.Tasks.TaskCompletionSource<object>();
    }

    /// <summary>
    /// Passes a null async state through to the full constructor.
    /// </summary>
    public TaskSource(System.Threading.Tasks.TaskCreationOptions creationOptions) : this((object)null, creationOptions)
    {
    }

    public TaskSource(object state) : this(state, System.Threading.Tasks.TaskCreationOptions.None)
    {
    }

    public TaskSource(object state, System.Threading.Tasks.TaskCreationOptions creationOptions)
    {
        completionSource = new System.Threading.Tasks.TaskCompletionSource<object>(state, creationOptions);
    }

    /// <summary>
    /// Exposed as a plain Task, so callers never see the null result.
    /// </summary>
    public System.Threading.Tasks.Task GetTask()
    {
        return completionSource.Task;
    }

    public void SetFailure(System.Exception exception)
    {
        completionSource.SetException(exception);
    }

    public void SetFailure(System.Collections.Generic.IEnumerable<System.Exception> exceptions)
    {
        completionSource.SetException(exceptions);
    }

    public bool TrySetFailure(System.Exception exception)
    {
        return completionSource.TrySetException(exception);
    }

    public bool TrySetFailure(System.Collections.Generic.IEnumerable<System.Exception> exceptions)
    {
        return completionSource.TrySetException(exceptions);
    }

    public void SetResult()
    {
        // The null result carries no meaning; completion alone is the signal.
        completionSource.SetResult((object)null);
    }

    public bool TrySetResult()
    {
        return completionSource.TrySetResult((object)null);
    }

    public void Cancel()
    {
        // The parameterless forms pass a default token, which cannot be canceled.
        Cancel(default(System.Threading.CancellationToken));
    }

    public void Cancel(System.Threading.CancellationToken cancellationToken)
    {
        StringHelper.SetCanceled<object>(completionSource, cancellationToken);
    }

    public bool TryCancel()
    {
        return TryCancel(default(System.Threading.CancellationToken));
    }

    public bool TryCancel(System.Threading.CancellationToken cancellationToken)
    {
        return completionSource.TrySetCanceled(cancellationToken);
    }
}
