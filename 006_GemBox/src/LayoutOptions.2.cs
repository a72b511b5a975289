/*
 * Keeps layout settings behind get/set method pairs and passes the whole instance to a new Builder
 * on request.
 */
using System;

internal partial class LayoutOptions : OptionsBase
{
	public LayoutOptions()
	{
	}

	public Template GetTemplate() => this.template;

	public void SetTemplate(Template value) => this.template = value;

	public Color GetHost() => this.host;

	public void SetHost(Color value) => this.host = value;

	public bool IsEnabled() => this.enabled;

	public void SetEnabled(bool value) => this.enabled = value;

	/// <summary>
	/// Each call runs the factory again when one is set; without one, a fresh Content is returned.
	/// </summary>
	public Content GetContent() => this.contentFactory == null ? new Content() : this.contentFactory.Invoke();

	public void SetContentFactory(System.Func<Content> value) => this.contentFactory = value;

	public override Handler CreateBuilder() => new Builder(this);
}
