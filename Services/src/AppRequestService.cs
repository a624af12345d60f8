using Domain;

namespace Services
{
	/// <summary>
	/// Handles requests the player got through the social network (invitations, match requests):
	/// each is sent to the server, which acts on its data and keeps it among the completed requests.
	/// </summary>
	public class AppRequestService : IService
	{
		public void ProcessRequest(GameState gs, string requestId, string data)
		{
			if (gs == null || gs.fact == null || string.IsNullOrEmpty(requestId))
			{
				return;
			}
			Command comm = new Command();
			comm.Name = "ProcessAppRequest";
			comm.SetVar("requestid", requestId);
			comm.SetVar("data", data);
			ClientCommandService commserv = gs.fact.GetInstance<ClientCommandService>();
			commserv.GetData(gs, comm, false);
		}
	}
}
