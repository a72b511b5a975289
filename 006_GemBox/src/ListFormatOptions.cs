internal  sealed  class  ListFormatOptions  {
 
		private string displayName;

		private bool isEnabled = false;

		private bool isVisible = false;

		private bool isLocked = false;


		private string prefixText = ResourceStrings.GetString(-1865009840);
		private string suffixText = ResourceStrings.GetString(-1865009850);
		private string fontName = ResourceStrings.GetString(-1865009840);
		private string fontColor = ResourceStrings.GetString(-1865009840);
		private string alignment = ResourceStrings.GetString(-1865009840);


		public ListFormatOptions() {
		}


		public string GetPrefixText() {
			return prefixText;
		}

		public void SetPrefixText(string value) {
			prefixText = value;
		}

		public string DisplayName {
			get { return displayName; }
			set { displayName = value; }
		}

		public string GetSuffixText() {
			return suffixText;
		}
		public void SetSuffixText(string value) {
			suffixText = value;
		}
		public bool GetIsEnabled() {
			return isEnabled;
		}
		public void SetIsEnabled(bool value) {
			isEnabled = value;
		}
		public bool GetIsVisible() {
			return isVisible;
		}
		public void SetIsVisible(bool value) {
			isVisible = value;
		}
		public bool GetIsLocked() {
			return isLocked;
		}
		public void SetIsLocked(bool value) {
			isLocked = value;
		}
		public string GetFontName() {
			return fontName;
		}
		public void SetFontName(string value) {
			fontName = value;
		}
		public string GetFontColor() {
			return fontColor;
		}
		public void SetFontColor(string value) {
			fontColor = value;
		}
		public string GetAlignment() {
			return alignment;
		}
		public void SetAlignment(string value) {
			alignment = value;
		}

		/// <summary>
		/// Shallow copy. Every field is a string or a bool, so the copy shares no state that can
		/// change.
		/// </summary>
		internal  ListFormatOptions Clone() {
			return (ListFormatOptions) MemberwiseClone();
		}
	}
