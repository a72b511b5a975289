/*
 * Holds an XML meta document and a list of styles, each with a name, a display name, a parent
 * style name and an untyped style object.
 */
using System.Collections.Generic;
using System.Xml;

namespace GemBox.Spreadsheet.OpenDocument
{
	/*
	https://sourceforge.net/p/openoffice-org/source/ci/trunk/tree/oox/source/export/WorkbookFragment.cxx
	*/

	internal sealed class OdsExcelFilePreservationData
	{
		internal sealed class OdsPreservedStyle {
			public string Name;
			public string DisplayName;
			public string ParentStyleName;
			public object Style;
		}

		public XmlDocument MetaDocument;

		public List<OdsPreservedStyle> PreservedStyles = new List<OdsPreservedStyle>();
	}
}
