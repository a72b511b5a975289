internal sealed partial class ResetFormAction : PdfObjectWrapper
{
	/// <summary>
	/// Registers a factory so that wrapped dictionaries can become ResetFormAction instances.
	/// </summary>
	static ResetFormAction() =>
		DataSource2.Register(TypeFactory.Create<ResetFormAction>(dictionary => new ResetFormAction(dictionary)));

	private ResetFormAction(PdfDictionary globals)
		: base(globals)
	{
	}

	/// <summary>
	/// Initialize writes the ResetForm type entry into the new dictionary.
	/// </summary>
	internal static ResetFormAction Create()
	{
		var result = new ResetFormAction(CreateDefaultOwner());

		result.Initialize();

		return result;
	}

	internal override void Initialize() => SetNameEntry(ActionType.ResetForm);

	/// <summary>
	/// Creates the field list wrapper on first use and returns that same instance afterwards.
	/// </summary>
	public StringArrayNode GetResetButton()
	{
		if (this.fields is null)
			this.fields = new StringArrayNode(this.SourceDictionary);

		return this.fields;
	}

	public override ActionType CreateEntry() => ActionType.ResetForm;
}
