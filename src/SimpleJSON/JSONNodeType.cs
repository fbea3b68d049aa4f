/*
 * Lists the kinds of JSON node; Array is 1, so members number 1 through 7.
 */
namespace SimpleJSON
{
	public enum JSONNodeType
	{
		Array = 1,
		Object,
		String,
		Number,
		NullValue,
		Boolean,
		None
	}
}
