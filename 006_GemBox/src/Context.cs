/*
 * Stores a handler and a notifier, both built in the constructor around this instance, plus an
 * enabled flag, a name and a parent link.
 */
using System.Runtime.CompilerServices;

internal sealed class Context : ComponentBase, IProvider, IResettable
{
		private Handler handler;
		private Notifier notifier;
		private bool enabled;
		private string name;
		private Context parent;

		public Context()
		{
			// Set only here, so GetPrimary always returns this same handler.
			this.handler = new Handler(this);
			this.notifier = new Notifier(this);
		}

		public Handler GetPrimary()
		{
			return this.handler;
		}

		[SpecialName]
		public Notifier GetSecondary()
		{
			return this.notifier;
		}

		public bool IsEnabled()
		{
			return this.enabled;
		}

		public void SetEnabled(bool value)
		{
			this.enabled = value;
		}

		public string GetName()
		{
			return this.name;
		}

		public void SetName(string value)
		{
			this.name = value;
		}

		public Context Parent
		{
			get
			{
				return this.parent;
			}
			set
			{
				this.parent = value;
			}
		}

		/// <summary>
		/// Reached only through an IProvider reference; yields the same handler as GetPrimary.
		/// </summary>
		Handler IProvider.__n02b4c39e4f090e1dedbc664f()
		{
			return this.GetPrimary();
		}
}
