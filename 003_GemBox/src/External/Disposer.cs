/*
 * Runs a stored action on a stored value when disposed, so a using block can perform the paired
 * cleanup.
 */
using System;

using JetBrains.Annotations;

namespace External
{
	internal struct Disposer<T> : IDisposable
	{
		[NotNull]
		private readonly Action<T> action;

		[NotNull]
		private readonly T value;

		public Disposer(Action<T> action, T value)
		{
			this.action = action;
			this.value = value;
		}

		public void Dispose()
		{
			action(value);
		}
	}
}
