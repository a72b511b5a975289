/*
 * Immutable pairing of a named source field with a target field, carrying a flag and a tag object
 * that the getters return unchanged.
 */
using GemBox.Document;

readonly partial struct FieldMapping
{
	public FieldMapping(string name, Field sourceField, Field targetField, bool isFlagged, object mapTag)
	{
		this.name = name;
		this.sourceField = sourceField;
		this.targetField = targetField;
		this.isFlagged = isFlagged;
		this.mapTag = mapTag;
	}

	public string GetName()
	{
		return this.name;
	}

	public Field GetSourceField()
	{
		return this.sourceField;
	}

	public Field GetTargetField()
	{
		return this.targetField;
	}

	public bool GetFlag()
	{
		return this.isFlagged;
	}

	/// <summary>
	/// Returns the mapTag object passed to the constructor.
	/// </summary>
	public object GetValue()
	{
		return this.mapTag;
	}
}
