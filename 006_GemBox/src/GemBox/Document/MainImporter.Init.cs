namespace GemBox.Document
{
	internal sealed partial class StoreSession : SessionBase, IHandleProvider, IDefaultProvider
	{
		public StoreSession()
		{
			this.primarySource = new HandleSource(this);
			this.secondarySource = new ItemHandle(this);
		}

		public HandleSource GetPrimarySource()
		{
			return this.primarySource;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		public ItemHandle GetSecondarySource()
		{
			return this.secondarySource;
		}

		public bool IsEnabled()
		{
			return this.enabled;
		}

		public void SetEnabled(bool value)
		{
			this.enabled = value;
		}

		public string GetLabel()
		{
			return this.label;
		}

		public void SetLabel(string value)
		{
			this.label = value;
		}

		public StoreSession Owner
		{
			get
			{
				return this.owner;
			}
			set
			{
				this.owner = value;
			}
		}

		HandleSource IHandleProvider.GetHandleSource()
		{
			return this.GetPrimarySource();
		}

		DefaultValue IDefaultProvider.GetDefaultValue()
		{
			return SharedReadOnly.Office2007;
		}
	}
}
