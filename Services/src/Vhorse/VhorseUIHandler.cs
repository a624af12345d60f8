/*
 * Vhorse UI handler that takes all its behaviour unchanged from the RPG UI handler.
 */
using Common;
using Domain;
using Domain.Rpg;
using Services.Rpg;
using Domain.Vhorse;

namespace Services.Vhorse
{
	public class VhorseUIHandler : Services.Rpg.RpgUIHandler
	{
	}
}
