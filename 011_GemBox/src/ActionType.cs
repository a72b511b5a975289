/// <summary>
/// Specifies the action subtypes.
/// </summary>
internal enum ActionType
{
	/// <summary>
	/// No action type.
	/// </summary>
	[Hash(null, false)]
	Unknown,

	/// <summary>
	/// Change the view to a specified destination (page, location, and magnification factor).
	/// </summary>
	[Hash("GoTo", false)]
	GoToPageView,

	/// <summary>
	/// Launch an application, usually to open a file.
	/// </summary>
	[Hash("Launch", false)]
	OpenFile,

	/// <summary>
	/// Begin reading an article thread.
	/// </summary>
	[Hash("Thread", false)]
	ReadArticle,

	/// <summary>
	/// Resolve a Uniform Resource Identifier (URI).
	/// </summary>
	[Hash("URI", false)]
	OpenWebLink,

	/// <summary>
	/// Play a sound.
	/// </summary>
	[Hash("Sound", false)]
	PlaySound,

	/// <summary>
	/// Set an annotation's Hidden flag.
	/// </summary>
	[Hash("Hide", false)]
	ShowHideField,

	/// <summary>
	/// Execute an interactive menu item.
	/// </summary>
	[Hash("Named", false)]
	ExecuteMenuItem,

	/// <summary>
	/// Send data to a uniform resource locator.
	/// </summary>
	SubmitForm,

	/// <summary>
	/// Set fields to their default values.
	/// </summary>
	ResetForm,

	/// <summary>
	/// Import field values from a file.
	/// </summary>
	[Hash("ImportData", false)]
	ImportFormData,

	/// <summary>
	/// Set the states of optional content groups.
	/// </summary>
	[Hash("SetOCGState", false)]
	SetLayerVisibility,

	/// <summary>
	/// Change the view of a 3D annotation.
	/// </summary>
	GoTo3DView,

	/// <summary>
	/// Execute a JavaScript script.
	/// </summary>
	[Hash("JavaScript", false)]
	RunJavaScript,

	/// <summary>
	/// Control the playing of multimedia content.
	/// </summary>
	[Hash("RichMediaExecute", false)]
	MultimediaOperation,
}
