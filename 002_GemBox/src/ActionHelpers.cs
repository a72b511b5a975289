/*
 * Calls the finish callback first, then the resource callback with a fixed argument.
 */
using System;

internal static class ActionHelpers
{
  public static void InvokeThenNotify(Action<int> resourceLoadAction, Action finishLoadAction)
  {
    finishLoadAction();

    resourceLoadAction(47);
  }
}
