/*
 * Builds a rule matrix from a parameter string. The short constructor accepts only type 1. The
 * main constructor splits a string from subparams into groups of entries, each entry being a
 * parameter name followed by up to five numbers. Entries before any token starting with 't' become
 * the default value; entries after such a token are stored for every index that token's ranges
 * flag. When no string is given, or it yields no entries, a single fallback entry with the widest
 * bounds becomes the default. GetParameterIndex checks names and also picks the fallback.
 */
using System;
using System.Collections.Generic;

internal sealed class RuleParser : ProcessingMatrix {
    /// <summary>
    /// Any type other than 1 throws InvalidOperationException, after the base constructor has
    /// already run.
    /// </summary>
    public RuleParser(int rows, int columns, byte type) : base(rows, columns, type) {
        if (type != 1)
            throw new InvalidOperationException(StringTable.GetLabel(-535670537));
    }

    /// <summary>
    /// In each entry, plan's value plus one bounds two fields, columns bounds two others and
    /// networkID bounds one.
    /// </summary>
    public RuleParser(int rows, int columns, int networkID, hmf plan, byte type, ArgumentDictionary subparams) : base(rows, columns, type)
    {
        int i;
        dnk[] items;
        int nextParam = -1;
        int paramIndex;
        dnk newSMX;

        // Null means no entry string was supplied; an empty string, or one holding only 't'
        // tokens, is handled after the loop.
        string initVal = subparams.FindValue(StringTable.GetLabel(-535670780));

        if (initVal == null) 
        {
            // The fallback name depends on a second key: if it is absent, the name mapped to index
            // 1 is used, otherwise the one mapped to 0; the two later fallbacks repeat this
            // choice.
            if (subparams.FindValue(StringTable.GetLabel(-535670735)) == null)
            {
                paramIndex = GetParameterIndex(StringTable.GetLabel(-535561985));
            } else
                paramIndex = GetParameterIndex(StringTable.GetLabel(-535670740));

            if (paramIndex == -1) 
            {
                throw new ArgumentException(StringTable.GetLabel(-535670696) + initVal + StringTable.GetLabel(-535606213));
            }

            // The fallback entry takes the widest bounds: 0 to columns, 0 to plan's value plus
            // one, and networkID.
            items = new dnk[1];
            items[0] = new dnk(paramIndex, 0, columns, 0, plan.__n8d628a4ea46304429bafc519() + 1, networkID);
            SetDefaultValue(items);

        }
        else
        {
            string term;
            bool startingMatchX = false;
            bool[] nonExclusiveIndexes = null;

            FormatLexer.StringTokenizer st = new FormatLexer.StringTokenizer(initVal);
            // Stays 0 while the default group is being read and becomes 2 once a 't' token has
            // chosen target indexes.
            byte parseEntry = 0;

            term = null;

            // Holds the entries of the group being read; newSMX always points at the last one, so
            // that numbers can be written into it.
            List<dnk> parameters = new List<dnk>(10);
            int value = 0;

            newSMX = null;

            while (st.ccco())
            {
                term = st.cccm();
                // A 't' token closes the current group and opens a new one; a group with no
                // entries is dropped without storing anything.
                if (term[0] == 't')
                {
                    if (parameters.Count > 0)
                    {
                        // Before the group is stored, its last entry has apwu, apwx and apww set
                        // back to columns, networkID and plan's value plus one, replacing any
                        // numbers parsed for them.
                        newSMX.apwu = columns;
                        newSMX.apwx = networkID;
                        newSMX.apww = plan.__n8d628a4ea46304429bafc519() + 1;

                        items = new dnk[parameters.Count];
                        // Each group is copied into a new array, so clearing the list afterwards
                        // does not touch stored entries.
                        parameters.CopyTo(items);

                        if (parseEntry == 0)
                        {
                            SetDefaultValue(items);
                        }
                        else if (parseEntry == 2)
                        {
                            // The same array is stored at every index that the current flags mark
                            // true.
                            for (i = nonExclusiveIndexes.Length - 1; i >= 0; i--)
                            {
                                if (nonExclusiveIndexes[i] == true)
                                {
                                    SetColumnValue(i, items);
                                }
                            }
                        }
                    }
                    parameters.Clear();
                    nextParam = -1;
                    startingMatchX = false;
                    // ParseRanges reads the flags from the token, using rowCount; they stay in
                    // effect until the next 't' token.
                    nonExclusiveIndexes = ParseRanges(term, rowCount);
                    parseEntry = 2;
                    continue;

                }

                // Numbers after a name are optional: a token that is not an integer but is an
                // accepted name ends number mode, so it starts a new entry below. For example,
                // name, 2, name gives the first entry one number and the second none.
                if (startingMatchX && !int.TryParse(term, out value) && GetParameterIndex(term) != -1)
                {
                    startingMatchX = false;
                }
                if (startingMatchX)
                {
                    try
                    {
                        // At this point the token is an integer or an unknown word; an unknown
                        // word throws an ArgumentException that quotes the whole string, and a
                        // digit string outside the int range raises OverflowException, which this
                        // catch does not handle.
                        value = int.Parse(term);
                    }
                    catch (System.FormatException)
                    {
                        throw new System.ArgumentException(StringTable.GetLabel(-535670661) + initVal);
                    }
                    // The position of a number after its name picks the field it sets, in the
                    // order apwv, apwt, apwx, apww, apwu. The first two fields reject values out
                    // of range; the last three reject negatives but clamp large values, so with
                    // networkID 8, a third number of 20 stores 8.
                    switch (nextParam)
                    {
                        case 0:
                            if (value < 0 || value > plan.__n8d628a4ea46304429bafc519() + 1)
                            {
                                throw new System.ArgumentException(StringTable.GetLabel(-535669830) + value.ToString());
                            }
                            newSMX.apwv = value;
                            break;
                        case 1:
                            if (value < 0 || value > columns)
                            {
                                throw new ArgumentException(StringTable.GetLabel(-535669816) + value.ToString());
                            }
                            newSMX.apwt = value;
                            break;
                        case 2:
                            if (value < 0)
                            {
                                throw new ArgumentException(StringTable.GetLabel(-535669785) + value.ToString());
                            }
                            if (value > networkID)
                            {
                                value = networkID;
                            }

                            newSMX.apwx = value;
                            break;
                        case 3:
                            if (value < 0)
                            {
                                throw new ArgumentException(StringTable.GetLabel(-535669963) + value.ToString());
                            }
                            if (value > plan.__n8d628a4ea46304429bafc519() + 1)
                            {
                                value = plan.__n8d628a4ea46304429bafc519() + 1;
                            }

                            newSMX.apww = value;
                            break;
                        case 4:
                            if (value < 0)
                            {
                                throw new ArgumentException(StringTable.GetLabel(-535669951) + value.ToString());
                            }
                            if (value > columns)
                            {
                                value = columns;
                            }

                            newSMX.apwu = value;
                            break;
                    }

                    // After the fifth number the entry is full and number mode ends, so a sixth
                    // numeric token reaches the name check below and throws as an unknown name.
                    if (nextParam < 4)
                    {
                        ++nextParam;
                        startingMatchX = true;
                    }
                    else if (nextParam == 4)
                    {
                        nextParam = 0;
                        startingMatchX = false;
                    }
                    else
                    {
                        throw new InvalidOperationException(StringTable.GetLabel(-535670114) + initVal);
                    }

                    continue;
                }

                // Outside number mode every token must be an accepted name; each one starts a new
                // entry with the widest bounds and returns the count to the first field.
                if (!startingMatchX)
                {
                    paramIndex = GetParameterIndex(term);
                    
                    if (paramIndex == -1)
                    {
                        throw new ArgumentException(StringTable.GetLabel(-535670696) + term + StringTable.GetLabel(-535606213));
                    }

                    startingMatchX = true;
                    nextParam = 0;

                    // Both branches build the same entry.
                    if (parameters.Count == 0)
                        newSMX = new dnk(paramIndex, 0, columns, 0, plan.__n8d628a4ea46304429bafc519() + 1, networkID);
                    else
                        newSMX = new dnk(paramIndex, 0, columns, 0, plan.__n8d628a4ea46304429bafc519() + 1, networkID);

                    parameters.Add(newSMX);
                }
            }

            // With no entries at all, the single fallback entry becomes the default and the
            // constructor returns, skipping the check for an unset default further down.
            if (parameters.Count == 0)
            {
                if (subparams.FindValue(StringTable.GetLabel(-535670735)) == null)
                {
                    paramIndex = GetParameterIndex(StringTable.GetLabel(-535561985));
                }
                else
                    paramIndex = GetParameterIndex(StringTable.GetLabel(-535670740));

                if (paramIndex == -1)
                {
                    throw new ArgumentException(StringTable.GetLabel(-535670696) + initVal + StringTable.GetLabel(-535606213));
                }

                items = new dnk[1];
                items[0] = new dnk(paramIndex, 0, columns, 0, plan.__n8d628a4ea46304429bafc519() + 1, networkID);
                SetDefaultValue(items);
                return;

            }
                else
            {
                // Stores the last group in the same way that a 't' token would.
                newSMX.apwu = columns;
                newSMX.apwx = networkID;
                newSMX.apww = plan.__n8d628a4ea46304429bafc519() + 1;

                items = new dnk[parameters.Count];
                parameters.CopyTo(items);

                if (parseEntry == 0)
                {
                    SetDefaultValue(items);
                }
                else if (parseEntry == 2)
                {
                    for (i = nonExclusiveIndexes.Length - 1; i >= 0; i--)
                    {
                        if (nonExclusiveIndexes[i] == true)
                        {
                            SetColumnValue(i, items);
                        }
                    }
                }
            }

            // Reached only when every group came after a 't' token, so no default has been set.
            if (GetDefaultValue() == null)
            {
                int whiteSpaceLeft = 0;

                // Counts the cells of the base matrix that are still 0, across all rows and
                // columns.
                for (i = rows - 1; i >= 0; --i)
                    for (var j = columns - 1; j >= 0; --j)
                        if (cells[i][j] == 0)
                            ++whiteSpaceLeft;


                // If any cell is still 0, the fallback entry becomes the default.
                if (whiteSpaceLeft != 0)
                {
                    if (subparams.FindValue(StringTable.GetLabel(-535670735)) == null)
                    {
                        paramIndex = GetParameterIndex(StringTable.GetLabel(-535561985));
                    }
                    else
                        paramIndex = GetParameterIndex(StringTable.GetLabel(-535670740));

                    if (paramIndex == -1)
                    {
                        throw new ArgumentException(StringTable.GetLabel(-535670696) + initVal + StringTable.GetLabel(-535606213));
                    }

                    items = new dnk[1];
                    items[0] = new dnk(paramIndex, 0, columns, 0, plan.__n8d628a4ea46304429bafc519() + 1, networkID);
                    SetDefaultValue(items);
                }
                else
                {
                    // When every cell is set, the value GetNamedValue returns for (0,0) becomes
                    // the default, and its own assignment is undone according to the code stored
                    // in that cell.
                    SetDefaultValue(GetNamedValue(0, 0));
                    switch (cells[0][0])
                    {
                        // Code 2 clears every cell in row 0 that holds 2 and nulls
                        // columnValues[0].
                        case 2:
                            {
                                for (int k = columns - 1; k >= 0; k--)
                                {
                                    if (cells[0][k] == 2)
                                        cells[0][k] = 0;
                                }
                                columnValues[0] = null;
                            }
                            break;
                        // Code 1 clears every cell in column 0 that holds 1 and nulls
                        // rowValues[0].
                        case 1:
                            {
                                for (int k = rows - 1; k >= 0; k--)
                                {
                                    if (cells[k][0] == 1)
                                        cells[k][0] = 0;
                                }
                                rowValues[0] = null;
                            }
                            break;
                        // Code 3 clears only cell (0,0) and nulls one namedValues entry.
                        case 3:
                            {
                                cells[0][0] = 0;
                                namedValues[StringTable.GetLabel(-535683413)] = null;
                            }
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses ordinal, case-sensitive string.Equals to map five label names to indexes 0 to 4; any
    /// other name gives -1, and a null argument throws NullReferenceException.
    /// </summary>
    private int GetParameterIndex(string subTypeName)
    {
        if (subTypeName.Equals(StringTable.GetLabel(-535561985)))
            return 1;

        if (subTypeName.Equals(StringTable.GetLabel(-535670740)))
            return 0;

        if (subTypeName.Equals(StringTable.GetLabel(-535670104)))
            return 3;

        if (subTypeName.Equals(StringTable.GetLabel(-535670105)))
            return 4;
        
        if (subTypeName.Equals(StringTable.GetLabel(-535670058)))
            return 2;

        return -1;
    }
}
