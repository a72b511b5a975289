/*
 * Stores the header, footer, date/time and slide-number display settings as plain mutable
 * properties. Nullable flags can record a value that was never set, as distinct from false.
 */
using System;

namespace GemBox.Presentation {

	internal sealed class HeaderFooterInformation : ValueTypeCollectionBase<HeaderFooterInformation> {
		
		bool _displayDateTime;
		/// <summary>
		/// Null means no value was recorded, as distinct from false.
		/// </summary>
		bool? _displayDateTimeAlways;
		DateTimeFormat? _dateTimeFormat;
		/// <summary>
		/// Text to show as the date instead of a generated one. It is kept apart from
		/// DateTimeFormat, and nothing here enforces which of the two applies.
		/// </summary>
		string _fixedDateTimeText;
		
		bool _displayFooter;
		bool _displayHeader;
		String _headerText;
		/// <summary>
		/// Three-state like DisplayDateTimeAlways: null means unset.
		/// </summary>
		bool? _displayHeaderAlways;
		
		bool _displaySlideNumber;

		public HeaderFooterInformation() {

		}

		public bool DisplayDateTime {
			get { return _displayDateTime; }
			set { _displayDateTime = value; }
		}

		public bool? DisplayDateTimeAlways {
			get { return _displayDateTimeAlways; }
			set { _displayDateTimeAlways = value; }
		}

		public DateTimeFormat? DateTimeFormat {
			get { return _dateTimeFormat; }
			set { _dateTimeFormat = value; }
		}

		public String FixedDateTimeText {
			get { return _fixedDateTimeText; }
			set { _fixedDateTimeText = value; }
		}

		public bool DisplayFooter {
			get { return _displayFooter; }
			set { _displayFooter = value; }
		}

		public bool DisplayHeader {
			get { return _displayHeader; }
			set { _displayHeader = value; }
		}

		public String HeaderText {
			get { return _headerText; }
			set { _headerText = value; }
		}

		public bool? DisplayHeaderAlways {
			get { return _displayHeaderAlways; }
			set { _displayHeaderAlways = value; }
		}

		public bool DisplaySlideNumber {
			get { return _displaySlideNumber; }
			set { _displaySlideNumber = value; }
		}
	}
}
