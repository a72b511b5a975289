/// <summary>
/// Abstract source that lists names and resolves a FontSource into FontFamilyInfo.
/// </summary>
internal abstract class SymbolProvider {
	
	public abstract global::System.Collections.Generic.IEnumerable<string> GetNames();
	
	public abstract FontFamilyInfo Resolve(FontSource source);
	
}
