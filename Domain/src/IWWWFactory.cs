/*
 * Factory contract supplying IWWW instances through GetWWW.
 */
namespace Domain
{
	public interface IWWWFactory
	{
		IWWW GetWWW();
	}
}
