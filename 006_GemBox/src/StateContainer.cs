internal sealed partial class StateContainer : HostBase, IQueueSource, IDefaultProvider {
	
	public StateContainer() {
		this.acdq = new WorkQueue(this);
		this.acdr = new ValueReader(this);
	}
	
	public WorkQueue GetQueue() {
		return this.acdq;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public ValueReader GetReader() {
		return this.acdr;
	}
	
	public bool IsEnabled() {
		return this.acds;
	}
	
	public void SetEnabled(bool a) {
		this.acds = a;
	}
	
	public string GetLabel() {
		return this.acdt;
	}
	
	public void SetLabel(string a) {
		this.acdt = a;
	}
	
	public StateContainer Owner {
		get {
			return this.acdu;
		}
		set {
			this.acdu = value;
		}
	}
	
	WorkQueue IQueueSource.__n3d62e428389d084bfe0a638d() {
		return this.GetQueue();
	}
	
	Options IDefaultProvider.__n6a607ecd2a997875b0b09e93() {
		return Defaults.kzc;
	}
}
