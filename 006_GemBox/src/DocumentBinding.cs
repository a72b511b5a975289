internal sealed partial class DocumentBinding : fqp<auf> {
	internal DocumentBinding(daw source) {
		// Stores the source as given; there is no null check.
		afet = source;
	}
}
