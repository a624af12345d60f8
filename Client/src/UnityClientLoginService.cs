/*
 * Sends logins from the network named "Facebook" through the network service instead of the normal
 * login, and wraps the base logout and after-login steps with network logout, notification setup
 * and a login action log.
 */
using Domain;
using Services;

public class UnityClientLoginService : ClientLoginService
{
  private int logoutDepth = 0;

  public override bool InterceptInitialLogin(GameState gs, string networkId, string networkName, string password, string email, string name)
  {
    if (gs == null || gs.fact == null)
      return false;

    var screenService = gs.fact.GetInstance<IScreenService>();

    if (networkName == "Facebook")
    {
      screenService.ShowScreen(gs, "Loading", true);

      var networkService = gs.fact.GetInstance<INetworkService>();
      networkService.Init(gs);  //this will call back to login on success

      return true;  //we're in control now
    }

    return false;
  }

  public override void OnLogout(GameState gs, string msg = "")
  {
    // The depth counter makes any re-entrant OnLogout call made while this one is still running
    // return at once, so network and base logout run once per outer call.
    logoutDepth++;
    if (logoutDepth > 1)
    {
      logoutDepth--;
      return;
    }

    if (gs != null && gs.fact != null)
    {
      var networkService = gs.fact.GetInstance<INetworkService>();
      networkService.Logout();
    }

    base.OnLogout(gs, msg);

    logoutDepth--;
  }

  public override void AfterUserLogin(GameState gs)
  {
    if (gs == null || gs.fact == null)
      return;

    // Base login handling finishes before the network service is told of the login.
    base.AfterUserLogin(gs);

    var networkService = gs.fact.GetInstance<INetworkService>();
    networkService.AfterUserLogin(gs);

    var notifHandler = gs.fact.GetInstance<INotificationHandler>();
    if (notifHandler != null)
      notifHandler.Initialize();

    var logService = gs.fact.GetInstance<ILogService>();
    logService.AddPlayerActionLog(gs, "ClientLogin", "true", false, false);
  }

}
