/*
 * Implements ILocationGenService with a Generate that ignores its inputs and always returns null.
 */
using Domain;
using Domain.Rpg;

namespace Services.Rpg
{
    /// <summary>
    /// Responsible for processing generation.
    /// </summary>
    public class LocationGenService : ILocationGenService,IService
    {
        public virtual Location Generate(GameState gs, int locationId,int zoneId)
        {
            return null;
        }
    }
}
