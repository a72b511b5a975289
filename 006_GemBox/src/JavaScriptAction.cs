/*
 * Wraps a PDF action dictionary that runs JavaScript and declares one key, the script, held as a
 * string or stream. The static constructor builds that key descriptor and registers a factory so
 * DataSource2 can wrap matching dictionaries as this type. Create makes a new dictionary and sets
 * its action name through Initialize. Script text passes through PdfTextConverter both ways.
 */
using System;

internal sealed class JavaScriptAction : PdfObjectWrapper
{
	static readonly PdfKeyDescriptor scriptKey;

	static JavaScriptAction()
	{
		scriptKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865088462), PdfObjectType2.String | PdfObjectType2.Stream, 438, PdfVersion.PDF_1_0, PdfRequirement.Required, default(PdfRequirement?));
		DataSource2.Register(TypeFactory.Create<JavaScriptAction>(dictionary => new JavaScriptAction(dictionary)));
	}

	JavaScriptAction(PdfDictionary dictionary)
		: base(dictionary)
	{ }

	internal static JavaScriptAction Create()
	{
		var action = new JavaScriptAction(CreateDefaultOwner());
		action.Initialize();
		return action;
	}

	internal override void Initialize()
	{
		SetNameEntry(ActionType.RunJavaScript);
	}

	public override ActionType CreateEntry()
	{
		return ActionType.RunJavaScript;
	}

	public string GetScript()
	{
		return PdfTextConverter.ToText(Dictionary.GetInheritableValue(scriptKey));
	}

	public void SetScript(string script)
	{
		// A null or empty script is rejected, because the script key is marked as required.
		if (string.IsNullOrEmpty(script))
			throw new ArgumentException(ResourceStrings.GetString(-1865300874));

		Dictionary.SetInheritableValue(scriptKey, PdfTextConverter.FromText(script, null, 256));
	}
}
