/*
 * Interface for anything keyed by a long Id that can be read and set.
 */
namespace Domain
{
	public interface ILongId
	{
		long Id { get; set; }
	}
}
