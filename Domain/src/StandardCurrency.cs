/*
 * Currency ids numbered from 1, so zero has no name.
 */
namespace Domain
{
	public enum StandardCurrency
	{
		Tokens = 1,
		Money = 2,
	}
}
