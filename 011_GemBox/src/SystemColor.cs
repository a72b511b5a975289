/// <summary>
/// Specifies a set of enumerated system-color constants
/// that identify Microsoft Windows display elements.
/// </summary>
internal enum SystemColor
{
	/// <summary>
	/// The border color of the active window. Equivalent to the Windows constant COLOR_ACTIVEBORDER.
	/// </summary>
	ActiveBorder = 0,
	/// <summary>
	/// The color of the title bar for the active window. Equivalent to the Windows constant COLOR_ACTIVECAPTION.
	/// </summary>
	ActiveCaption = 1,
	/// <summary>
	/// The color of the title text of the active window. Equivalent to the Windows constant COLOR_CAPTIONTEXT.
	/// </summary>
	ActiveCaptionText = 2,
	/// <summary>
	/// The color of the application workspace. The application workspace is the area in a multiple-document view that is not being occupied by documents. Equivalent to the Windows constant COLOR_APPWORKSPACE.
	/// </summary>
	AppWorkspace = 3,
	/// <summary>
	/// The face shading color on command buttons. Equivalent to the Windows constant COLOR_BTNFACE.
	/// </summary>
	ButtonFace = 4,
	/// <summary>
	/// The highlight color of command buttons.
	/// </summary>
	ButtonHighlight = 5,
	/// <summary>
	/// The shadow color of command buttons. Equivalent to the Windows constant COLOR_BTNSHADOW.
	/// </summary>
	ButtonShadow = 6,
	/// <summary>
	/// The face color of a 3-D element. Equivalent to the Windows constant COLOR_3DFACE.
	/// </summary>
	Control = 7,
	/// <summary>
	/// The shaded edge color of a 3-D element. Equivalent to the Windows constant COLOR_3DSHADOW.
	/// </summary>
	ControlDark = 8,
	/// <summary>
	/// The shadow color of a 3-D element.
	/// </summary>
	ControlDarkDark = 9,
	/// <summary>
	/// The highlight color of a 3-D element. Equivalent to the Windows constant COLOR_3DHILIGHT.
	/// </summary>
	ControlLight = 10,
	/// <summary>
	/// The highlight color of a 3-D element. Equivalent to the Windows constant COLOR_3DHIGHLIGHT.
	/// </summary>
	ControlLightLight = 11,
	/// <summary>
	/// The color of text in a 3-D element. Equivalent to the Windows constant
	/// and Control.DefaultForeColor COLOR_BTNTEXT.
	/// </summary>
	ControlText = 12,
	/// <summary>
	/// The color of the desktop. Equivalent to the Windows constant COLOR_DESKTOP.
	/// </summary>
	Desktop = 13,
	/// <summary>
	/// Right side color in the color gradient of an active window's title bar.ActiveCaption specifies the left side color. Equivalent to the Windows constant COLOR_GRADIENTACTIVECAPTION.
	/// </summary>
	GradientActiveCaption = 14,
	/// <summary>
	/// Right side color in the color gradient of an inactive window's title bar.InactiveCaption specifies the left side color.
	/// </summary>
	GradientInactiveCaption = 15,
	/// <summary>
	/// The grayed (disabled) text color. Equivalent to the Windows constant COLOR_GRAYTEXT.
	/// </summary>
	GrayText = 16,
	/// <summary>
	/// The background color of selected items. Equivalent to the Windows constant COLOR_HIGHLIGHT.
	/// </summary>
	Highlight = 17,
	/// <summary>
	/// The foreground color of selected items. Equivalent to the Windows constant COLOR_HIGHLIGHTTEXT.
	/// </summary>
	HighlightText = 18,
	/// <summary>
	/// The color used to designate a hot-tracked item. Single-clicking a hot-tracked item executes the item.
	/// </summary>
	HotTrack = 19,
	/// <summary>
	/// The color of an inactive window's border. Equivalent to the Windows constant COLOR_INACTIVEBORDER.
	/// </summary>
	InactiveBorder = 20,
	/// <summary>
	/// The color of an inactive window's title bar. Equivalent to the Windows constant COLOR_INACTIVECAPTION.
	/// </summary>
	InactiveCaption = 21,
	/// <summary>
	/// The color of an inactive window's title bar text. Equivalent to the Windows constant COLOR_INACTIVECAPTIONTEXT.
	/// </summary>
	InactiveCaptionText = 22,
	/// <summary>
	/// The background color for tooltips. Equivalent to the Windows constant COLOR_INFOBK.
	/// </summary>
	Info = 23,
	/// <summary>
	/// The color of text for tooltips. Equivalent to the Windows constant COLOR_INFOTEXT.
	/// </summary>
	InfoText = 24,
	/// <summary>
	/// The background color for the menu bar. Equivalent to the Windows constant COLOR_MENU.
	/// </summary>
	Menu = 25,
	/// <summary>
	/// The background color for the menu bar when menus appear as flat menus. MenuBar specifies the left side of the gradient. MenuHighlight specifies the right side of the gradient. Equivalent to the Windows constant COLOR_MENUBAR.
	/// </summary>
	MenuBar = 26,
	/// <summary>
	/// The highlight color for menu items when the menu appears as a flat menu. The Menu property specifies the left side of the highlight color when the menu appears as a gradient, and MenuBarspecifies the right side of a gradient menu. Equivalent to the Windows constant COLOR_MENUHILIGHT.
	/// </summary>
	MenuHighlight = 27,
	/// <summary>
	/// The color of the text for the menu. Equivalent to the Windows constant COLOR_MENUTEXT.
	/// </summary>
	MenuText = 28,
	/// <summary>
	/// The color of the scroll bar's background. Equivalent to the Windows constant COLOR_SCROLLBAR.
	/// </summary>
	ScrollBar = 29,
	/// <summary>
	/// The window background color. Equivalent to the Windows constant COLOR_WINDOW.
	/// </summary>
	Window = 30,
	/// <summary>
	/// The color of the frame around windows. Equivalent to the Windows constant COLOR_WINDOWFRAME.
	/// </summary>
	WindowFrame = 31,
	/// <summary>
	/// The color of the text within windows. Equivalent to the Windows constant COLOR_WINDOWTEXT.
	/// </summary>
	WindowText = 32,
}
