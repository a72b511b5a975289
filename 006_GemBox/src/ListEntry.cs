internal readonly partial struct ListEntry {
	/// <summary>
	/// Because the struct is readonly, these five values are fixed once stored here.
	/// </summary>
	public ListEntry(global::System.String text, GemBox.Document.Field startField, GemBox.Document.Field endField, bool isSeparate, object state) {
		atam = text;
		atao = startField;
		atap = endField;
		ataq = isSeparate;
		atar = state;
	}
}
