/*
 * Condition values: Invalid is -1, Includes 0 and DoesNotInclude 1.
 */
namespace SelteMex
{
	public enum Condition
	{
		Invalid = -1,
		Includes = 0,
		DoesNotInclude
	}
}
