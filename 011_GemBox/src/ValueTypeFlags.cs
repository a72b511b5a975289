/*
 * Bit values for accepted value kinds: Boolean 1, Integer 2, Number 4, Expression 8;
 * IntegerOrNumber is 6, BooleanOrIntegerOrNumber 7, Any 15.
 */
#nullable disable

using System;

enum ValueTypeFlags : int
{
	None = 0,
	Boolean = 1 << 0,
	Integer = 1 << 1,
	Number = 1 << 2,
	Expression = 1 << 3,
	BooleanOrInteger = Boolean | Integer,
	IntegerOrNumber = Integer | Number,
	BooleanOrIntegerOrNumber = Boolean | IntegerOrNumber,
	Any = Boolean | IntegerOrNumber | Expression,
}
