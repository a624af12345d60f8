/*
 * Enumeration of load and save actions; Save, zero, is its only value.
 */
namespace Domain.ClientServer
{
	public enum LoadSaveAction
	{
		Save,
	}
}
