/*
 * A shared singleton factory that creates a new PixelSettings on each Create call. It reports
 * fixed texts from StringTable, and its name and alias lists from blj.zyj and blj.zyk.
 */
using System.Collections.Generic;

internal sealed class NameProvider : IFactory<PixelSettings>, IDocumentNode {
	private static readonly NameProvider instance = new NameProvider();

	public static NameProvider GetInstance() {
		return instance;
	}

	public string __n6f32276defb12aad013cbbe5() {
		return StringTable.bvwc(-1060733104);
	}

	public PixelSettings Create() {
		return new PixelSettings();
	}

	public string GetDescription() {
		return StringTable.bvwc(-1060736854);
	}

	public IEnumerable<string> GetNames() {
		return blj.zyj;
	}

	public IEnumerable<string> GetAliases() {
		return blj.zyk;
	}
}
