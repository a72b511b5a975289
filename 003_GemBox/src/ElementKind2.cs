/// <summary>Table element kind.</summary>
internal enum ElementKind2
{
	/// <summary>Unknown.</summary>
	Unknown = -1,
	/// <summary>Table.</summary>
	Table,
	/// <summary>Table column</summary>
	TableColumn,
	/// <summary>Table row</summary>
	TableRow,
	/// <summary>Table cell</summary>
	TableCell,
	/// <summary>Text.</summary>
	Text
}
