/// <summary>
/// Treats a PdfVersion as the integer major * 10 + minor, so 17 splits into 1 and 7, and Combine(2,
/// 0) gives 20.
/// </summary>
internal static class ValueExtensions {
	
	public static void Split(this PdfVersion version, out int major, out int minor) {
		int value = (int) version;
		major = value / 10;
		minor = value % 10;
	}
	
	public static PdfVersion Combine(int major, int minor) {
		return (PdfVersion) (major * 10 + minor);
	}
	
	public static int Difference(this PdfVersion first, PdfVersion second) {
		return (int) first - (int) second;
	}
	
	/// <summary>
	/// A null version counts as the enum's zero value. Max of null and a positive version returns
	/// the version, and Max of two nulls returns null.
	/// </summary>
	public static int Difference(this global::System.Nullable<PdfVersion> first, global::System.Nullable<PdfVersion> second) {
		return (int) first.GetValueOrDefault() - (int) second.GetValueOrDefault();
	}
	
	public static global::System.Nullable<PdfVersion> Max(this global::System.Nullable<PdfVersion> first, global::System.Nullable<PdfVersion> second) {
		if (ValueExtensions.Difference(first, second) < 0) {
			return second;
		}
		
		return first;
	}
	
	public static PdfVersion Max(this PdfVersion first, PdfVersion second) {
		if (first.CompareTo(second) < 0) {
			return second;
		}
		
		return first;
	}
	
}
