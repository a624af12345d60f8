/*
 * Currency type subclass that adds no fields or methods.
 */
namespace Domain.Pelnevik
{
	public class PelnevikCurrencyType : CurrencyType
	{
	}
}
