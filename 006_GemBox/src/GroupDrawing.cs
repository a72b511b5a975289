/*
 * Holds a list of child drawings, and GetContentElements descends depth-first through nested
 * groups to yield only their leaf content elements.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Document;
using External.Fixed.Content;

/// <summary>
/// Provides a drawing that groups child drawings.
/// </summary>
[DebuggerTypeProxy(typeof(GroupDrawingDebugView))]
internal sealed class GroupDrawing : DocumentNode
{
	#region Fields

	readonly GroupDrawingControlList children;

	#endregion Fields

	#region Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="GroupDrawing" /> class.
	/// </summary>
	internal GroupDrawing()
	{
		// The child list is created once, with this group as its owner.
		this.children = new GroupDrawingControlList(this);
	}

	#endregion Constructors

	#region Methods

	public GroupDrawingControlList GetChildren()
	{
		return this.children;
	}

	public override ContentKind GetKind()
	{
		return ContentKind.Group;
	}

	public IEnumerable<ContentElement> GetContentElements()
	{
		foreach (var item in GetChildren())
		{
			if (item is ContentElement contentElement)
			{
				yield return contentElement;
			}
			else
			{
				// A child that is not a ContentElement is taken to be a GroupDrawing, and any
				// other kind makes this cast throw.
				var group = (GroupDrawing)item;

				foreach (var element in group.GetContentElements())
				{
					yield return element;
				}
			}
		}
	}

	#endregion Methods
}
