/*
 * Three bracket states, with None as zero and the default value.
 */
namespace GemBox.Presentation;

enum BracketState
{
	None,
	Open,
	Close,
}
