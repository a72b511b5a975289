/*
 * Holds the shared, mutable state for working over one GemBox DocumentModel: the document itself,
 * a few integer and boolean values, a current paragraph and list style, and dictionaries that map
 * document objects to strings or integers. The class computes nothing itself; callers read and
 * change the state through the getters, setters and two properties. Each getter returns the same
 * collection instance every time, so an entry one caller adds is seen by every later caller using
 * this context. The class enforces no call order.
 */
using System;
using System.Collections.Generic;
using GemBox.Document.Tables;

internal sealed class ExportContext
{
    /// <summary>
    /// Assigned only in the constructor and has no setter, so it stays fixed for the life of the
    /// context. It is not checked for null.
    /// </summary>
    private GemBox.Document.DocumentModel document;

    /// <summary>
    /// Starts at 0 because the constructor leaves it at its default. SetCounter stores any value,
    /// negative included.
    /// </summary>
    private int counter;

    /// <summary>
    /// Dictionary.Add throws ArgumentException if a comment already has an entry, while the indexer
    /// overwrites it. Callers must pick one, depending on whether a duplicate should fail or
    /// replace.
    /// </summary>
    private Dictionary<GemBox.Document.Comment, int> commentIds;

    private GemBox.Document.Paragraph currentParagraph;

    /// <summary>
    /// Maps one paragraph to a list of paragraphs. The lists are built by callers; the constructor
    /// creates only the empty outer dictionary.
    /// </summary>
    private Dictionary<GemBox.Document.Paragraph, IList<GemBox.Document.Paragraph>> paragraphGroups;

    /// <summary>
    /// Looks up a paragraph by integer key, the reverse direction of commentIds' object-to-int
    /// shape.
    /// </summary>
    private Dictionary<int, GemBox.Document.Paragraph> paragraphsById;

    /// <summary>
    /// Starts false; nothing in this class reads or changes it apart from its getter and setter.
    /// </summary>
    private bool flag;

    /// <summary>
    /// Starts at 0, and SetNestingLevel does no range check. Callers that step it up and down must
    /// keep the steps balanced themselves.
    /// </summary>
    private int nestingLevel;

    /// <summary>
    /// Kept apart from pictureAltNames, so one picture can have an entry in both maps with
    /// different strings.
    /// </summary>
    private Dictionary<GemBox.Document.Picture, string> pictureNames;

    private Dictionary<GemBox.Document.Picture, string> pictureAltNames;

    private int sequenceNumber;

    /// <summary>
    /// Null until a caller sets it.
    /// </summary>
    private GemBox.Document.ListStyle currentListStyle;

    /// <summary>
    /// SetNextListId never advances it, so a caller takes an id by reading it and storing the value
    /// plus one. Starting from 1, two such takes yield ids 1 and 2 and leave 3.
    /// </summary>
    private int nextListId;

    /// <summary>
    /// Compares names ignoring case, so after adding "Table1", Add("TABLE1") returns false and
    /// Contains("table1") returns true.
    /// </summary>
    private HashSet<string> usedNames;

    /// <summary>
    /// Uses the default ordinal, case-sensitive comparer, unlike usedNames: "a" and "A" are
    /// distinct keys here but the same entry there.
    /// </summary>
    private Dictionary<string, string> nameMap;

    private Dictionary<string, string> aliasMap;

    private Dictionary<GemBox.Document.CharacterFormat, string> characterFormatNames;

    private Dictionary<GemBox.Document.Field, string> fieldNames;

    private Dictionary<GemBox.Document.ListStyle, string> listStyleNames;

    private Dictionary<GemBox.Document.PageSetup, string> pageSetupNames;

    private Dictionary<GemBox.Document.ParagraphFormat, string> paragraphFormatNames;

    private Dictionary<GemBox.Document.Section, string> sectionNames;

    private Dictionary<GemBox.Document.Drawing.Shape, string> shapeNames;

    private Dictionary<GemBox.Document.Drawing.Group, string> groupNames;

    private Dictionary<GemBox.Document.Tables.TableCellFormat, string> tableCellFormatNames;

    private Dictionary<GemBox.Document.Tables.TableColumn, string> tableColumnNames;

    private Dictionary<GemBox.Document.Tables.TableCell, string> tableCellNames;

    private Dictionary<GemBox.Document.Tables.TableFormat, string> tableFormatNames;

    private Dictionary<GemBox.Document.Tables.TableRowFormat, string> tableRowFormatNames;

    /// <summary>
    /// Creates every collection empty. counter, flag, nestingLevel and sequenceNumber keep their
    /// defaults, and both current references stay null.
    /// </summary>
    public ExportContext(GemBox.Document.DocumentModel document)
    {
        commentIds = new Dictionary<GemBox.Document.Comment, int>();
        paragraphGroups = new Dictionary<GemBox.Document.Paragraph, IList<GemBox.Document.Paragraph>>();
        paragraphsById = new Dictionary<int, GemBox.Document.Paragraph>();
        pictureNames = new Dictionary<GemBox.Document.Picture, string>();
        pictureAltNames = new Dictionary<GemBox.Document.Picture, string>();
        // The first id handed out is 1, not 0.
        nextListId = 1;
        // OrdinalIgnoreCase compares characters without culture rules, so the result does not
        // depend on the current locale.
        usedNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        nameMap = new Dictionary<string, string>();
        aliasMap = new Dictionary<string, string>();
        characterFormatNames = new Dictionary<GemBox.Document.CharacterFormat, string>();
        fieldNames = new Dictionary<GemBox.Document.Field, string>();
        listStyleNames = new Dictionary<GemBox.Document.ListStyle, string>();
        pageSetupNames = new Dictionary<GemBox.Document.PageSetup, string>();
        paragraphFormatNames = new Dictionary<GemBox.Document.ParagraphFormat, string>();
        sectionNames = new Dictionary<GemBox.Document.Section, string>();
        shapeNames = new Dictionary<GemBox.Document.Drawing.Shape, string>();
        groupNames = new Dictionary<GemBox.Document.Drawing.Group, string>();
        tableCellFormatNames = new Dictionary<GemBox.Document.Tables.TableCellFormat, string>();
        tableColumnNames = new Dictionary<GemBox.Document.Tables.TableColumn, string>();
        tableCellNames = new Dictionary<GemBox.Document.Tables.TableCell, string>();
        tableFormatNames = new Dictionary<GemBox.Document.Tables.TableFormat, string>();
        tableRowFormatNames = new Dictionary<GemBox.Document.Tables.TableRowFormat, string>();
        this.document = document;
    }

    public GemBox.Document.DocumentModel GetDocument()
    {
        return document;
    }

    public int GetCounter()
    {
        return counter;
    }

    public void SetCounter(int value)
    {
        counter = value;
    }

    /// <summary>
    /// Returns the live dictionary, not a copy, so changes made through it go into this context.
    /// </summary>
    public Dictionary<GemBox.Document.Comment, int> GetCommentIds()
    {
        return commentIds;
    }

    public GemBox.Document.Paragraph CurrentParagraph
    {
        get
        {
            return currentParagraph;
        }
        set
        {
            currentParagraph = value;
        }
    }

    public Dictionary<GemBox.Document.Paragraph, IList<GemBox.Document.Paragraph>> GetParagraphGroups()
    {
        return paragraphGroups;
    }

    public Dictionary<int, GemBox.Document.Paragraph> GetParagraphsById()
    {
        return paragraphsById;
    }

    public bool GetFlag()
    {
        return flag;
    }

    public void SetFlag(bool value)
    {
        flag = value;
    }

    public int GetNestingLevel()
    {
        return nestingLevel;
    }

    public void SetNestingLevel(int value)
    {
        nestingLevel = value;
    }

    public Dictionary<GemBox.Document.Picture, string> GetPictureNames()
    {
        return pictureNames;
    }

    public Dictionary<GemBox.Document.Picture, string> GetPictureAltNames()
    {
        return pictureAltNames;
    }

    /// <summary>
    /// Starts at 0 and has no increment helper; a read followed by a set is not atomic if the
    /// context is used from several threads.
    /// </summary>
    public int GetSequenceNumber()
    {
        return sequenceNumber;
    }

    public void SetSequenceNumber(int value)
    {
        sequenceNumber = value;
    }

    public GemBox.Document.ListStyle CurrentListStyle
    {
        get
        {
            return currentListStyle;
        }
        set
        {
            currentListStyle = value;
        }
    }

    public int GetNextListId()
    {
        return nextListId;
    }

    public void SetNextListId(int value)
    {
        nextListId = value;
    }

    /// <summary>
    /// The same set instance every call; clearing it drops every name recorded so far for all
    /// callers.
    /// </summary>
    public HashSet<string> GetUsedNames()
    {
        return usedNames;
    }

    public Dictionary<string, string> GetNameMap()
    {
        return nameMap;
    }

    public Dictionary<string, string> GetAliasMap()
    {
        return aliasMap;
    }

    public Dictionary<GemBox.Document.CharacterFormat, string> GetCharacterFormatNames()
    {
        return characterFormatNames;
    }

    public Dictionary<GemBox.Document.Field, string> GetFieldNames()
    {
        return fieldNames;
    }

    public Dictionary<GemBox.Document.ListStyle, string> GetListStyleNames()
    {
        return listStyleNames;
    }

    public Dictionary<GemBox.Document.PageSetup, string> GetPageSetupNames()
    {
        return pageSetupNames;
    }

    public Dictionary<GemBox.Document.ParagraphFormat, string> GetParagraphFormatNames()
    {
        return paragraphFormatNames;
    }

    public Dictionary<GemBox.Document.Section, string> GetSectionNames()
    {
        return sectionNames;
    }

    public Dictionary<GemBox.Document.Drawing.Shape, string> GetShapeNames()
    {
        return shapeNames;
    }

    public Dictionary<GemBox.Document.Drawing.Group, string> GetGroupNames()
    {
        return groupNames;
    }

    public Dictionary<GemBox.Document.Tables.TableCellFormat, string> GetTableCellFormatNames()
    {
        return tableCellFormatNames;
    }

    public Dictionary<GemBox.Document.Tables.TableColumn, string> GetTableColumnNames()
    {
        return tableColumnNames;
    }

    public Dictionary<GemBox.Document.Tables.TableCell, string> GetTableCellNames()
    {
        return tableCellNames;
    }

    public Dictionary<GemBox.Document.Tables.TableFormat, string> GetTableFormatNames()
    {
        return tableFormatNames;
    }

    /// <summary>
    /// Like the other getters for maps keyed by table objects, this returns the live dictionary the
    /// constructor created.
    /// </summary>
    public Dictionary<GemBox.Document.Tables.TableRowFormat, string> GetTableRowFormatNames()
    {
        return tableRowFormatNames;
    }
}
