/// <summary>
/// Lazily builds and caches five ContentList views over one FieldSnapshot. Each view wraps an
/// OptionalContentUsage that pairs the snapshot's dictionary with a different usage key: apbl,
/// ViewUsageKey, ExportUsageKey, LanguageUsageKey or apbo. Each getter creates its view on the
/// first call, stores it in its own field and returns that same instance afterwards.
/// </summary>
internal sealed class FilterSetProvider : ContentList {

	private ContentList firstFilter;
	private ContentList secondFilter;
	private ContentList thirdFilter;
	private ContentList fourthFilter;
	private ContentList fifthFilter;

	internal FilterSetProvider(FieldSnapshot table) : base(table) {
	}

	private PdfDictionary GetFilterDictionary() {
		return ((FieldSnapshot)base.apbs).__n134d211ec1f5141df25a11ca();
	}

	public ContentList GetFirstFilter() {
		// The dictionary is read only here, on the first call. Later calls return the cached list
		// even if the snapshot would now yield a different dictionary.
		if (this.firstFilter is null)
			this.firstFilter = new ContentList(new OptionalContentUsage(this.GetFilterDictionary(),
				OptionalContentUsage.apbl));

		return this.firstFilter;
	}

	public ContentList GetSecondFilter() {
		if (this.secondFilter is null)
			this.secondFilter = new ContentList(new OptionalContentUsage(this.GetFilterDictionary(),
				OptionalContentUsage.ViewUsageKey));

		return this.secondFilter;
	}

	public ContentList GetThirdFilter() {
		if (this.thirdFilter is null)
			this.thirdFilter = new ContentList(new OptionalContentUsage(this.GetFilterDictionary(),
				OptionalContentUsage.ExportUsageKey));

		return this.thirdFilter;
	}

	public ContentList GetFourthFilter() {
		if (this.fourthFilter is null)
			this.fourthFilter = new ContentList(new OptionalContentUsage(this.GetFilterDictionary(),
				OptionalContentUsage.LanguageUsageKey));

		return this.fourthFilter;
	}

	public ContentList GetFifthFilter() {
		if (this.fifthFilter is null)
			this.fifthFilter = new ContentList(new OptionalContentUsage(this.GetFilterDictionary(),
				OptionalContentUsage.apbo));

		return this.fifthFilter;
	}

}
