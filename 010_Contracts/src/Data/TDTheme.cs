namespace Contracts.Data {
	/// <summary>
	/// Size holds width and height in one string, for example "64x64".
	/// </summary>
	public class TDTheme {
		public TDTheme(string name, string size) {
			Name = name;
			Size = size;
		}
		public TDTheme() { }

		/// <summary>
		/// The name of the theme.
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// The width and height of the theme.
		/// format: "SIZExSIZE"
		/// </summary>
		public string Size { get; set; }
	}
}
