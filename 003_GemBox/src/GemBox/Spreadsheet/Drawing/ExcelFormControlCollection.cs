using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Drawing;

namespace GemBox.Spreadsheet.Drawing
{
	/// <summary>
	/// Represents a worksheet form control collection.
	/// </summary>
	/// <seealso cref="ExcelFormControl"/>
	/// <seealso cref="ExcelDrawingCollection{T}"/>
	/// <seealso cref="ExcelWorksheet.DrawingObjects"/>
	/// <seealso cref="GemBox.Spreadsheet.Drawing"/>
	/// <seealso cref="IEnumerable"/>
	/// <seealso cref="IList"/>
	/// <seealso cref="ICollection"/>
	public class ExcelFormControlCollection : ExcelDrawingCollection<ExcelFormControl>
	{
		/// <summary>
		/// Holds the next candidate id for GenerateId. It only moves forward, apart from ResetIds.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int nextId = 1025;

		/// <summary>
		/// Maps each registered id to the first control registered with it. GenerateId uses it to
		/// skip ids already taken.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IDictionary<int, ExcelFormControl> controlsById = new Dictionary<int, ExcelFormControl>();

		/// <summary>
		/// The list is optional and is passed straight to the base collection, which decides what a
		/// null list means.
		/// </summary>
		internal ExcelFormControlCollection(DrawingOwner owner, IList<ExcelFormControl> list = null) : base(owner, list)
		{
		}

		/// <summary>
		/// Used when building a collection from another drawing collection. The id counter and the
		/// registration map start empty here and are not copied from the source.
		/// </summary>
		internal ExcelFormControlCollection(DrawingOwner owner, ExcelDrawingCollection<ExcelFormControl> source, IList<ExcelFormControl> list = null) : base(owner, source, list)
		{
		}

		/// <summary>
		/// Creates and adds a button form control to a worksheet based on the specified parameters.
		/// </summary>
		/// <param name="text">Button text.</param>
		/// <param name="left">The distance of the left side of the button from the left side of column A.</param>
		/// <param name="top">The distance of the top of the button from the top of row 1.</param>
		/// <param name="width">Button width.</param>
		/// <param name="height">Button height.</param>
		/// <param name="unit">The unit of measure.</param>
		/// <returns>ExcelFormControl.</returns>
		public Button AddButton(string text, double left, double top, double width, double height, LengthUnit unit)
		{
			// All AddX overloads delegate to the base Add and cast the result back. The cast
			// relies on Add returning the same instance it was given. If it returned any other
			// object, the cast would throw InvalidCastException.
			return (Button) Add(new Button(text), left, top, width, height, unit);
		}

		/// <summary>
		/// Creates and adds a button form control to a worksheet based on the specified parameters.
		/// </summary>
		/// <param name="text">Button text.</param>
		/// <param name="positionFrom">The position at which you want the button's top left corner to be located.</param>
		/// <param name="width">Button width.</param>
		/// <param name="height">Button height.</param>
		/// <param name="unit">The unit of measure.</param>
		/// <returns>ExcelFormControl.</returns>
		public Button AddButton(string text, AnchorCell positionFrom, double width, double height, LengthUnit unit)
		{
			return (Button) Add(new Button(text), positionFrom, width, height, unit);
		}

		/// <summary>
		/// Creates and adds a button form control to a worksheet based on the specified parameters.
		/// </summary>
		/// <param name="text">Button text.</param>
		/// <param name="positionFromCell">The cell to which you want the button's top left corner to be anchored.</param>
		/// <param name="width">Button width.</param>
		/// <param name="height">Button height.</param>
		/// <param name="unit">The unit of measure.</param>
		/// <returns>ExcelFormControl.</returns>
		public Button AddButton(string text, string positionFromCell, double width, double height, LengthUnit unit)
		{
			// The cell is given as a name string, so parsing it and rejecting invalid names is
			// left to the base Add overload.
			return (Button) Add(new Button(text), positionFromCell, width, height, unit);
		}

		/// <summary>
		/// Creates and adds a button form control to a worksheet based on the specified parameters.
		/// </summary>
		/// <param name="text">Button text.</param>
		/// <param name="positionFrom">The position at which you want the button's top left corner to be located.</param>
		/// <param name="positionTo">The position at which you want the button's bottom right corner to be located.</param>
		/// <returns>ExcelFormControl.</returns>
		public Button AddButton(string text, AnchorCell positionFrom, AnchorCell positionTo)
		{
			return (Button) Add(new Button(text), positionFrom, positionTo);
		}

		/// <summary>
		/// Creates and adds a button form control to a worksheet based on the specified parameters.
		/// </summary>
		/// <param name="text">Button text.</param>
		/// <param name="positionFromCell">The cell to which you want the button's top left corner to be anchored.</param>
		/// <param name="positionToCell">The cell to which you want the button's bottom right corner to be anchored.</param>
		/// <returns>ExcelFormControl.</returns>
		public Button AddButton(string text, string positionFromCell, string positionToCell)
		{
			return (Button) Add(new Button(text), positionFromCell, positionToCell);
		}

		/// <summary>
		/// Creates and adds a combo box form control to a worksheet based on the specified parameters.
		/// </summary>
		/// <param name="left">The distance of the left side of the combo box from the left side of column A.</param>
		/// <param name="top">The distance of the top of the combo box from the top of row 1.</param>
		/// <param name="width">Combo box width.</param>
		/// <param name="height">Combo box height.</param>
		/// <param name="unit">The unit of measure.</param>
		/// <returns>ExcelFormControl.</returns>
		public ComboBox AddComboBox(double left, double top, double width, double height, LengthUnit unit)
		{
			// A combo box is created without text, so this overload has no text parameter.
			return (ComboBox) Add(new ComboBox(), left, top, width, height, unit);
		}

		/// <summary>
		/// Creates and adds a combo box form control to a worksheet based on the specified parameters.
		/// </summary>
		/// <param name="positionFrom">The position at which you want the combo box's top left corner to be located.</param>
		/// <param name="width">Combo box width.</param>
		/// <param name="height">Combo box height.</param>
		/// <param name="unit">The unit of measure.</param>
		/// <returns>ExcelFormControl.</returns>
		public ComboBox AddComboBox(AnchorCell positionFrom, double width, double height, LengthUnit unit)
		{
			return (ComboBox) Add(new ComboBox(), positionFrom, width, height, unit);
		}

		/// <summary>
		/// Creates and adds a combo box form control to a worksheet based on the specified parameters.
		/// </summary>
		/// <param name="positionFromCell">The cell to which you want the combo box's top left corner to be anchored.</param>
		/// <param name="width">Combo box width.</param>
		/// <param name="height">Combo box height.</param>
		/// <param name="unit">The unit of measure.</param>
		/// <returns>ExcelFormControl.</returns>
		public ComboBox AddComboBox(string positionFromCell, double width, double height, LengthUnit unit)
		{
			return (ComboBox) Add(new ComboBox(), positionFromCell, width, height, unit);
		}

		/// <summary>
		/// Creates and adds a check box form control to a worksheet based on the specified parameters.
		/// </summary>
		/// <param name="text">Check box text.</param>
		/// <param name="left">The distance of the left side of the check box from the left side of column A.</param>
		/// <param name="top">The distance of the top of the check box from the top of row 1.</param>
		/// <param name="width">Check box width.</param>
		/// <param name="height">Check box height.</param>
		/// <param name="unit">The unit of measure.</param>
		/// <returns>ExcelFormControl.</returns>
		public CheckBox AddCheckBox(string text, double left, double top, double width, double height, LengthUnit unit)
		{
			return (CheckBox) Add(new CheckBox(text), left, top, width, height, unit);
		}

		/// <summary>
		/// Creates and adds a check box form control to a worksheet based on the specified parameters.
		/// </summary>
		/// <param name="text">Check box text.</param>
		/// <param name="positionFrom">The position at which you want the check box's top left corner to be located.</param>
		/// <param name="width">Check box width.</param>
		/// <param name="height">Check box height.</param>
		/// <param name="unit">The unit of measure.</param>
		/// <returns>ExcelFormControl.</returns>
		public CheckBox AddCheckBox(string text, AnchorCell positionFrom, double width, double height, LengthUnit unit)
		{
			return (CheckBox) Add(new CheckBox(text), positionFrom, width, height, unit);
		}

		/// <summary>
		/// Creates and adds a check box form control to a worksheet based on the specified parameters.
		/// </summary>
		/// <param name="text">Check box text.</param>
		/// <param name="positionFromCell">The cell to which you want the check box's top left corner to be anchored.</param>
		/// <param name="width">Check box width.</param>
		/// <param name="height">Check box height.</param>
		/// <param name="unit">The unit of measure.</param>
		/// <returns>ExcelFormControl.</returns>
		public CheckBox AddCheckBox(string text, string positionFromCell, double width, double height, LengthUnit unit)
		{
			return (CheckBox) Add(new CheckBox(text), positionFromCell, width, height, unit);
		}

		/// <summary>
		/// Creates and adds a spin button form control to a worksheet based on the specified parameters.
		/// </summary>
		/// <param name="left">The distance of the left side of the spin button from the left side of column A.</param>
		/// <param name="top">The distance of the top of the spin button from the top of row 1.</param>
		/// <param name="width">Spin button width.</param>
		/// <param name="height">Spin button height.</param>
		/// <param name="unit">The unit of measure.</param>
		/// <returns>ExcelFormControl.</returns>
		public SpinButton AddSpinButton(double left, double top, double width, double height, LengthUnit unit)
		{
			return (SpinButton) Add(new SpinButton(), left, top, width, height, unit);
		}

		/// <summary>
		/// Creates and adds a spin button form control to a worksheet based on the specified parameters.
		/// </summary>
		/// <param name="positionFrom">The position at which you want the spin button's top left corner to be located.</param>
		/// <param name="width">Spin button width.</param>
		/// <param name="height">Spin button height.</param>
		/// <param name="unit">The unit of measure.</param>
		/// <returns>ExcelFormControl.</returns>
		public SpinButton AddSpinButton(AnchorCell positionFrom, double width, double height, LengthUnit unit)
		{
			return (SpinButton) Add(new SpinButton(), positionFrom, width, height, unit);
		}

		/// <summary>
		/// Creates and adds a spin button form control to a worksheet based on the specified parameters.
		/// </summary>
		/// <param name="positionFromCell">The cell to which you want the spin button's top left corner to be anchored.</param>
		/// <param name="width">Spin button width.</param>
		/// <param name="height">Spin button height.</param>
		/// <param name="unit">The unit of measure.</param>
		/// <returns>ExcelFormControl.</returns>
		public SpinButton AddSpinButton(string positionFromCell, double width, double height, LengthUnit unit)
		{
			return (SpinButton) Add(new SpinButton(), positionFromCell, width, height, unit);
		}

		/// <summary>
		/// Creates and adds a spin button form control to a worksheet based on the specified parameters.
		/// </summary>
		/// <param name="positionFrom">The position at which you want the spin button's top left corner to be located.</param>
		/// <param name="positionTo">The position at which you want the spin button's bottom right corner to be located.</param>
		/// <returns>ExcelFormControl.</returns>
		public SpinButton AddSpinButton(AnchorCell positionFrom, AnchorCell positionTo)
		{
			// With two anchors the size comes from the anchor cells, so no width, height or unit
			// is passed.
			return (SpinButton) Add(new SpinButton(), positionFrom, positionTo);
		}

		/// <summary>
		/// Creates and adds a spin button form control to a worksheet based on the specified parameters.
		/// </summary>
		/// <param name="positionFromCell">The cell to which you want the spin button's top left corner to be anchored.</param>
		/// <param name="positionToCell">The cell to which you want the spin button's bottom right corner to be anchored.</param>
		/// <returns>ExcelFormControl.</returns>
		public SpinButton AddSpinButton(string positionFromCell, string positionToCell)
		{
			return (SpinButton) Add(new SpinButton(), positionFromCell, positionToCell);
		}

		/// <summary>
		/// Creates and adds an option button form control to a worksheet based on the specified parameters.
		/// </summary>
		/// <param name="text">Option button text.</param>
		/// <param name="left">The distance of the left side of the option button from the left side of column A.</param>
		/// <param name="top">The distance of the top of the option button from the top of row 1.</param>
		/// <param name="width">Option button width.</param>
		/// <param name="height">Option button height.</param>
		/// <param name="unit">The unit of measure.</param>
		/// <returns>ExcelFormControl.</returns>
		public OptionButton AddOptionButton(string text, double left, double top, double width, double height,
			LengthUnit unit)
		{
			return (OptionButton) Add(new OptionButton(text), left, top, width, height, unit);
		}

		/// <summary>
		/// Creates and adds an option button form control to a worksheet based on the specified parameters.
		/// </summary>
		/// <param name="text">Option button text.</param>
		/// <param name="positionFrom">The position at which you want the option button's top left corner to be located.</param>
		/// <param name="width">Option button width.</param>
		/// <param name="height">Option button height.</param>
		/// <param name="unit">The unit of measure.</param>
		/// <returns>ExcelFormControl.</returns>
		public OptionButton AddOptionButton(string text, AnchorCell positionFrom, double width, double height,
			LengthUnit unit)
		{
			return (OptionButton) Add(new OptionButton(text), positionFrom, width, height, unit);
		}

		/// <summary>
		/// Creates and adds an option button form control to a worksheet based on the specified parameters.
		/// </summary>
		/// <param name="text">Option button text.</param>
		/// <param name="positionFromCell">The cell to which you want the option button's top left corner to be anchored.</param>
		/// <param name="width">Option button width.</param>
		/// <param name="height">Option button height.</param>
		/// <param name="unit">The unit of measure.</param>
		/// <returns>ExcelFormControl.</returns>
		public OptionButton AddOptionButton(string text, string positionFromCell, double width, double height,
			LengthUnit unit)
		{
			return (OptionButton) Add(new OptionButton(text), positionFromCell, width, height, unit);
		}

		/// <summary>
		/// Creates and adds a group box form control to a worksheet based on the specified parameters.
		/// </summary>
		/// <param name="text">Group box text.</param>
		/// <param name="left">The distance of the left side of the group box from the left side of column A.</param>
		/// <param name="top">The distance of the top of the group box from the top of row 1.</param>
		/// <param name="width">Group box width.</param>
		/// <param name="height">Group box height.</param>
		/// <param name="unit">The unit of measure.</param>
		/// <returns>ExcelFormControl.</returns>
		public GroupBox AddGroupBox(string text, double left, double top, double width, double height, LengthUnit unit)
		{
			// Group boxes added here take part in GetControlsInSameGroup. Adding one can move
			// existing controls of other kinds out of the ungrouped set.
			return (GroupBox) Add(new GroupBox(text), left, top, width, height, unit);
		}

		/// <summary>
		/// Creates and adds a group box form control to a worksheet based on the specified parameters.
		/// </summary>
		/// <param name="text">Group box text.</param>
		/// <param name="positionFrom">The position at which you want the group box's top left corner to be located.</param>
		/// <param name="width">Group box width.</param>
		/// <param name="height">Group box height.</param>
		/// <param name="unit">The unit of measure.</param>
		/// <returns>ExcelFormControl.</returns>
		public GroupBox
			AddGroupBox(string text, AnchorCell positionFrom, double width, double height, LengthUnit unit)
		{
			return (GroupBox) Add(new GroupBox(text), positionFrom, width, height, unit);
		}

		/// <summary>
		/// Creates and adds a group box form control to a worksheet based on the specified parameters.
		/// </summary>
		/// <param name="text">Group box text.</param>
		/// <param name="positionFromCell">The cell to which you want the group box's top left corner to be anchored.</param>
		/// <param name="width">Group box width.</param>
		/// <param name="height">Group box height.</param>
		/// <param name="unit">The unit of measure.</param>
		/// <returns>ExcelFormControl.</returns>
		public GroupBox AddGroupBox(string text, string positionFromCell, double width, double height, LengthUnit unit)
		{
			return (GroupBox) Add(new GroupBox(text), positionFromCell, width, height, unit);
		}

		/// <summary>
		/// Creates and adds a label form control to a worksheet based on the specified parameters.
		/// </summary>
		/// <param name="text">Label text.</param>
		/// <param name="left">The distance of the left side of the label from the left side of column A.</param>
		/// <param name="top">The distance of the top of the label from the top of row 1.</param>
		/// <param name="width">Label width.</param>
		/// <param name="height">Label height.</param>
		/// <param name="unit">The unit of measure.</param>
		/// <returns>ExcelFormControl.</returns>
		public Label AddLabel(string text, double left, double top, double width, double height, LengthUnit unit)
		{
			return (Label) Add(new Label(text), left, top, width, height, unit);
		}

		/// <summary>
		/// Creates and adds a label form control to a worksheet based on the specified parameters.
		/// </summary>
		/// <param name="text">Label text.</param>
		/// <param name="positionFrom">The position at which you want the label's top left corner to be located.</param>
		/// <param name="width">Label width.</param>
		/// <param name="height">Label height.</param>
		/// <param name="unit">The unit of measure.</param>
		/// <returns>ExcelFormControl.</returns>
		public Label AddLabel(string text, AnchorCell positionFrom, double width, double height, LengthUnit unit)
		{
			return (Label) Add(new Label(text), positionFrom, width, height, unit);
		}

		/// <summary>
		/// Creates and adds a label form control to a worksheet based on the specified parameters.
		/// </summary>
		/// <param name="text">Label text.</param>
		/// <param name="positionFromCell">The cell to which you want the label's top left corner to be anchored.</param>
		/// <param name="width">Label width.</param>
		/// <param name="height">Label height.</param>
		/// <param name="unit">The unit of measure.</param>
		/// <returns>ExcelFormControl.</returns>
		public Label AddLabel(string text, string positionFromCell, double width, double height, LengthUnit unit)
		{
			return (Label) Add(new Label(text), positionFromCell, width, height, unit);
		}

		/// <summary>
		/// Creates and adds a label form control to a worksheet based on the specified parameters.
		/// </summary>
		/// <param name="text">Label text.</param>
		/// <param name="positionFrom">The position at which you want the label's top left corner to be located.</param>
		/// <param name="positionTo">The position at which you want the label's bottom right corner to be located.</param>
		/// <returns>ExcelFormControl.</returns>
		public Label AddLabel(string text, AnchorCell positionFrom, AnchorCell positionTo)
		{
			return (Label) Add(new Label(text), positionFrom, positionTo);
		}

		/// <summary>
		/// Creates and adds a label form control to a worksheet based on the specified parameters.
		/// </summary>
		/// <param name="text">Label text.</param>
		/// <param name="positionFromCell">The cell to which you want the label's top left corner to be anchored.</param>
		/// <param name="positionToCell">The cell to which you want the label's bottom right corner to be anchored.</param>
		/// <returns>ExcelFormControl.</returns>
		public Label AddLabel(string text, string positionFromCell, string positionToCell)
		{
			return (Label) Add(new Label(text), positionFromCell, positionToCell);
		}

		/// <summary>
		/// Creates and adds a scroll bar form control to a worksheet based on the specified parameters.
		/// </summary>
		/// <param name="left">The distance of the left side of the scroll bar from the left side of column A.</param>
		/// <param name="top">The distance of the top of the scroll bar from the top of row 1.</param>
		/// <param name="width">Scroll bar width.</param>
		/// <param name="height">Scroll bar height.</param>
		/// <param name="unit">The unit of measure.</param>
		/// <returns>ExcelFormControl.</returns>
		public ScrollBar AddScrollBar(double left, double top, double width, double height, LengthUnit unit)
		{
			return (ScrollBar) Add(new ScrollBar(), left, top, width, height, unit);
		}

		/// <summary>
		/// Creates and adds a scroll bar form control to a worksheet based on the specified parameters.
		/// </summary>
		/// <param name="positionFrom">The position at which you want the scroll bar's top left corner to be located.</param>
		/// <param name="width">Scroll bar width.</param>
		/// <param name="height">Scroll bar height.</param>
		/// <param name="unit">The unit of measure.</param>
		/// <returns>ExcelFormControl.</returns>
		public ScrollBar AddScrollBar(AnchorCell positionFrom, double width, double height, LengthUnit unit)
		{
			return (ScrollBar) Add(new ScrollBar(), positionFrom, width, height, unit);
		}

		/// <summary>
		/// Creates and adds a scroll bar form control to a worksheet based on the specified parameters.
		/// </summary>
		/// <param name="positionFromCell">The cell to which you want the scroll bar's top left corner to be anchored.</param>
		/// <param name="width">Scroll bar width.</param>
		/// <param name="height">Scroll bar height.</param>
		/// <param name="unit">The unit of measure.</param>
		/// <returns>ExcelFormControl.</returns>
		public ScrollBar AddScrollBar(string positionFromCell, double width, double height, LengthUnit unit)
		{
			return (ScrollBar) Add(new ScrollBar(), positionFromCell, width, height, unit);
		}

		/// <summary>
		/// Returns the controls of the same runtime type as the given control that belong to the
		/// same grouping. A control counts as inside a group box when that group box's cqnl call
		/// returns true for it. The control passed in is included in the result whenever it is part
		/// of this collection.
		/// </summary>
		internal IList<T> GetControlsInSameGroup<T>(T control) where T : ExcelFormControl
		{
			// Only the first group box whose cqnl accepts the control is used. If more than one
			// group box accepts it, the later ones are ignored, so the group box order in the
			// collection decides the grouping.
			GroupBox group = this.Where(item => item is GroupBox).Cast<GroupBox>()
				.FirstOrDefault(groupBox => groupBox.cqnl(control));
			// When no group box accepts the control, it is treated as ungrouped. Its peers are
			// then every control of the same type that no group box accepts, so all loose controls
			// of one kind on the sheet form a single group.
			if (group == null)
			{
				// This is a deferred query, so it is evaluated again for each item tested below.
				// With many controls and group boxes the cost grows roughly as their product.
				IEnumerable<GroupBox> groupBoxes = this.Where(item => item is GroupBox).Cast<GroupBox>();
				// The type is matched exactly with GetType rather than with "is T". A subclass of
				// T does not match its base, and T itself can be a base type while the filter
				// still uses the control's concrete type.
				return this.Where(item => item.GetType() == control.GetType()).Cast<T>()
					.Where(item => groupBoxes.All(groupBox => !groupBox.cqnl(item))).ToList();
			}

			// Only controls of the same concrete type in the chosen group box are returned.
			// Controls of other kinds in that box, such as labels next to option buttons, are left
			// out.
			return this.Where(item => item.GetType() == control.GetType()).Cast<T>()
				.Where(item => group.cqnl(item)).ToList();
		}

		/// <summary>
		/// Returns the lowest free id that is not below the current counter. The counter starts at
		/// 1025 and only moves forward past ids that are already registered. The id is not reserved
		/// here, so calling this twice without a RegisterControl in between gives the same value
		/// both times. For example, if 1025 and 1026 are registered and the counter is 1025, the
		/// loop stops at 1027. The counter then stays at 1027 until that id is taken.
		/// </summary>
		internal int GenerateId()
		{
			// An id that is freed by UnregisterControl after the counter has passed it is never
			// handed out again, because the counter is never lowered except by ResetIds.
			while (controlsById.ContainsKey(nextId))
				++nextId;
			return nextId;
		}

		/// <summary>
		/// Records a control under the id returned by its cqlq call. If another control already
		/// holds that id, the first registration is kept and this one is silently skipped. So two
		/// controls sharing an id leave only the first one findable here. Registering the same
		/// control twice has no effect.
		/// </summary>
		internal void RegisterControl(ExcelFormControl control)
		{
			if (controlsById.ContainsKey(control.cqlq()))
				return;
			// This runs after the ContainsKey check, so Dictionary.Add cannot throw for a
			// duplicate key here.
			controlsById.Add(control.cqlq(), control);
		}

		/// <summary>
		/// Removes whatever entry is stored under this control's id, even if that entry belongs to
		/// a different control that registered the same id first. Removing an id that is not
		/// present does nothing.
		/// </summary>
		internal void UnregisterControl(ExcelFormControl control)
		{
			// The id is read when this runs. If the control's id changed after it was registered,
			// the old entry stays in the map and keeps that id marked as used.
			controlsById.Remove(control.cqlq());
		}

		/// <summary>
		/// Puts id handling back to its starting state. The counter returns to 1025 and every
		/// registration is dropped. Controls already in the collection keep the ids they have, so
		/// they must be registered again before GenerateId can avoid those values.
		/// </summary>
		internal void ResetIds()
		{
			// This must match the field's initial value so that a reset collection hands out the
			// same ids as a new one.
			nextId = 1025;
			// Clearing must go together with resetting the counter. Otherwise GenerateId would
			// skip over ids from stale entries that no longer belong to any control.
			controlsById.Clear();
		}
	}
}
