/*
 * Service for showing an ad on a named screen, "MainMenu" by default.
 */
using Domain;

public interface IAdService : IService
{
    bool ShowAd(GameState gs, string screenName = "MainMenu");
}
