/*
 * Lazily yields a sequence item, adding a step built from it when the owner has none, and maps
 * request status codes to messages.
 */
#region Using directives
using System;
#endregion

internal sealed partial class CommandSequence : CommandBase<StepContext, StepResult, StepState>
{
	public CommandSequence() { Weight = 1; Steps = new System.Collections.Generic.List<Step>(); }
	sealed partial class SwitchState
	{
		public SwitchState(bool enabled) { isEnabled = enabled; }
	}
	sealed partial class WeightedItem
	{
		public WeightedItem(ItemKey key, double weight, ItemValue value) { this.key = key; this.weight = weight; this.value = value; }
	}
	sealed partial class SequenceIterator : System.Collections.IEnumerable, System.IDisposable, System.Collections.IEnumerator
	{
		[System.Diagnostics.DebuggerHiddenAttribute]
		public SequenceIterator(int initialState) { state = initialState; initialThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId; }
		/// <summary>
		/// Yields the item's parent first only when a step was just added to an empty owner and a
		/// parent exists, then the item.
		/// </summary>
		bool System.Collections.IEnumerator.MoveNext()
		{
			switch (state)
			{
				default: return false;
				case 0:
					state = -1;
					if (owner.GetSteps().Count == 0)
					{
						owner.AddStep(item.CreateStep());
						if (item.Parent == null)
						{
							// With no parent, nothing extra is yielded; after reporting, control
							// falls through to yield the item.
							Reporter.Report(item.GetDescription(), false, item.GetPosition());
						}
						else
						{
							current = item.Parent;
							state = 1;
							return true;
						}
					}
					break;
				case 1:
					state = -1;
					break;
				// Once the item has been yielded, enumeration ends.
				case 2:
					state = -1;
					return false;
			}
			current = item;
			state = 2;
			return true;
		}
	}
}

internal sealed class StatusResolver : ResolverBase
{
	public StatusResolver() { }
	protected override string GetStatusMessage(bool flag, RequestInfo request, ResponseInfo response, ref ErrorDetail error, ref string title, ref string detail, ref int code)
	{
		code = request.StatusCode;
		// Positive codes need no message; zero or negative ones get a catalog message.
		if (code > 0) return null;
		return ErrorCatalog.GetMessage(-1836690604);
	}
}
