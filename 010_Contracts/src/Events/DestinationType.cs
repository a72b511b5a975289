namespace Contracts.Events
{
    /// <summary>
    /// Indicates the funcational navigation path that a given user interface should synchronize with.
    /// For example, changing an attribute on a file in the project folder using a rule with a top level
    /// destination type indicates that the UI should change the funcational focus to the 'Home' navigation path.
    /// </summary>
	public enum DestinationType
	{
        /// <summary>
        /// Rules which execute on an attribute change for a particular project indicate that the UI should move
        /// the focus to the functional "Home" destination of the project to see the results
        /// </summary>
		Project,

        /// <summary>
        /// Rules which execute on an attribute change for a particular folder indicate that the UI should move
        /// the focus to the file manager with that folder being the current visible contents.
        /// </summary>
        Folder,

        /// <summary>
        /// Rules which execute on file events whose results affect a part of the UI that is not part of a project
        /// will cause the UI to move to the general 'Home' destination.
        /// </summary>
        Top,

        /// <summary>
        /// Events have no destination type - this enumeration value is useful for declaring variables
        /// </summary>
        None
	}
}
