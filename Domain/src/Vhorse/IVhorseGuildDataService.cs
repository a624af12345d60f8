using Domain.Pelnevik;

namespace Domain.Vhorse
{
	/// <summary>
	/// The guild data service of the horse game; its members are those of IPelnevikGuildDataService.
	/// </summary>
	public interface IVhorseGuildDataService : IPelnevikGuildDataService
	{
	}
}
