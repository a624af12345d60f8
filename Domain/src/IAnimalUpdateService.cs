/*
 * Contract running turns for a list of animals, given a StringBuilder.
 */
using System.Collections.Generic;
using System.Text;
using Domain.Vhorse;

namespace Domain
{
	public interface IAnimalUpdateService
	{
		bool TakeAnimalTurns(GameState gs, IList<Animal> animals, StringBuilder sb);
	}
}
