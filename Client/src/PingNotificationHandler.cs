/*
 * Runs a loop once a second that sends a "Ping" command through ClientCommandService when the
 * client has been idle. The loop skips sending when there is no user, the user is the local id,
 * the service is not available yet, a tutorial is running, or commands are still queued. A ping
 * needs at least 7 seconds since the last ping and 14 seconds since the last other command. Until
 * 500 seconds have passed since the last ping, the gap between pings must also be at least half
 * the idle time.
 */
using UnityEngine;
using System.Collections;
using System;
using Domain;
using Services;

public class PingNotificationHandler:BaseBehaviour, INotificationHandler {
	DateTime LastPingTime = DateTime.UtcNow;
	int minTime = 7;
	int minSinceCommandTime = 14;

	int maxTimeSincePing = 500;
	
	void Start () {
	
	}

	/// <summary>
	/// Nothing starts the loop except this call, because Start is empty.
	/// </summary>
	public void Initialize() {
		StartCoroutine(InnerPing());
	}

	IEnumerator InnerPing() {
		ClientCommandService ccs = null;

		yield return 1;

		ITutorialService ts = null;

		while(true) {
			yield return new WaitForSeconds(1);
			
			if (gs.user == null) {
				continue;
			}

			if (gs.user.Id == "LocalUserId") {
				continue;
			}

			if (ccs == null && gs.fact != null) {
				ccs = gs.fact.GetInstance<ClientCommandService>();
			}

			if (ccs == null) {
				continue;
			}

			if (ts == null && gs.fact != null) {
				ts = gs.fact.GetInstance<ITutorialService>();
			}

			if (ts != null && ts.GetCurrentTutorial(gs) != null) {
				continue;
			}
			
			DateTime now = DateTime.UtcNow;

			DateTime lastSendTime = ccs.GetLastSendTimeBesidesPing(gs);

			TimeSpan diff = (now - lastSendTime);

			TimeSpan diff2 = (now - LastPingTime);

			double timeSinceCommand = diff.TotalSeconds;
			double timeSincePing = diff2.TotalSeconds;

			if (timeSincePing < minTime || timeSinceCommand < minSinceCommandTime) {
				continue;
			}
			
			// For example, after 60 seconds of idle time a ping sent 20 seconds ago is too recent,
			// since 20 < 30. The next ping goes out once 30 seconds have passed.
			if (timeSincePing < maxTimeSincePing && timeSincePing < (timeSinceCommand/2)) {
				continue;
			}
			
			if (ccs.HaveCommands()) {
				continue;
			}

			LastPingTime = DateTime.UtcNow;

			Domain.Command comm = new Domain.Command();
			comm.Name = "Ping";

			ccs.GetData(gs, comm, false);
		}
	}
}
