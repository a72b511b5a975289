internal sealed partial class FieldCode : ListBase {
	internal FieldCode(global::System.String code) {
		// Keeps the code text unchanged; a null value is not rejected here.
		ajit = code;
	}
}
