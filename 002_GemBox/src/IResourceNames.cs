/// <summary>
/// Extends resource lookup so that the available resource names can be enumerated as strings.
/// </summary>
internal interface IResourceNames : IResourceLookup {
	System.Collections.Generic.IEnumerable<string> GetResourceNames();
}
