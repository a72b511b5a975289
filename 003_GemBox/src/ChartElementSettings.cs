/*
 * Data label settings that also carry a layout and an owner. The override copies the base settings
 * and then pushes Layout and the owner into the other object when it is a ChartElementSettings;
 * with dontOverwrite, that object keeps any non-null values it already has.
 */
using GemBox.Spreadsheet.Charts;

sealed class ChartElementSettings : DataLabelSettings {

	public ChartElementSettings() {}

	public ChartElementLayout Layout { get; set; }

	private StyleTextBuilder owner;

	public StyleTextBuilder GetOwner() => owner;

	public void SetOwner(StyleTextBuilder value) => owner = value;

	public override void __n4afca775bfc1fb22cfec73e6(DataLabelSettings otherParameters, bool dontOverwrite = false) {
		base.__n4afca775bfc1fb22cfec73e6(otherParameters, dontOverwrite);

		if (otherParameters is ChartElementSettings p) {
			if (!dontOverwrite || p.Layout == null)
				p.Layout = Layout;

			if (!dontOverwrite || p.GetOwner() == null)
				p.SetOwner(GetOwner());
		}
	}
}
