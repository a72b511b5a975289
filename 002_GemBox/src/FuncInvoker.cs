/*
 * Adapts a one-argument Func to ThreadedInvoker: GetResult passes the argument to RunOnThread, and
 * Execute stores the function's result for GetResult to return.
 */
using System;

internal sealed class FuncInvoker<T0, T1> : ThreadedInvoker
{
  private readonly Func<T0, T1> function;
  private T1 result;

  public FuncInvoker(Func<T0, T1> function)
  {
    this.function = function;
  }

  public T1 GetResult(T0 arg, bool returnResult)
  {
    this.RunOnThread(arg, returnResult);
    return this.result;
  }

  [System.Runtime.CompilerServices.SpecialName]
  protected override Delegate GetTargetDelegate() => this.function;

  protected override void Execute(object arg0)
  {
    this.result = this.function.Invoke((T0)arg0);
  }
}
