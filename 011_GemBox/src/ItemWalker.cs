/*
 * Hand-written iterator state machines in which each constructor stores the starting state and the
 * creating thread's id. StepEnumerator yields at most two items and always ends with ggv.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed partial class ItemWalker : RowSourceBase<RowKey, RowContext, RowResult>
{
	private sealed partial class StartEnumerator : IEnumerable, IDisposable, IEnumerator
	{
		[DebuggerHidden]
		public StartEnumerator(int value)
		{
			ggi = value;
			ggk = Environment.CurrentManagedThreadId;
		}
	}

	private sealed partial class StepEnumerator : IEnumerable, IDisposable, IEnumerator
	{
		[DebuggerHidden]
		public StepEnumerator(int value)
		{
			ggq = value;
			ggs = Environment.CurrentManagedThreadId;
		}

		bool IEnumerator.MoveNext()
		{
			switch (ggq)
			{
			default:
				return false;
			case 0:
				ggq = -1;
				// anoj is called only when anoq() is empty. aqzy is then yielded before ggv if it
				// is set; otherwise ggv comes alone.
				if (ggt.anoq().Count == 0)
				{
					ggt.anoj(ggv.aiwk());
					if (ggv.aqzy == null)
					{
						ConnectionPool.pjt(ggv.__n2fcc98beb627c92abf3ea858(), false, ggv.acux());
					}
					else
					{
						ggr = ggv.aqzy;
						ggq = 1;
						return true;
					}
				}
				break;
			case 1:
				ggq = -1;
				break;
			case 2:
				ggq = -1;
				return false;
			}
			// States 0 and 1 both end here, and state 2 then stops.
			ggr = ggv;
			ggq = 2;
			return true;
		}
	}
}
