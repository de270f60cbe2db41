/*
 * Lists three tokenizer modes whose int values, 0 to 2, are fixed explicitly.
 */
namespace SBStringList
{
	public enum TSBTokenizerMode : int
	{
		tAll = 0,
		tNext = 1,
		tRest = 2
	}
}
