using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using Domain;
using Xunit;
using Debug = UnityEngine.Debug;

namespace Games.Tests
{
	/// <summary>
	/// The session jobs: play locally, resume on restart, log out, sign up and log in on the game
	/// server, Facebook log-in, the keep-alive ping, and the checks the login and sign-up screens
	/// make.
	/// </summary>
	public class SessionTests
	{
		private const string Age = "You must be at least 13 years old to play this game.";

		// Only Combinat's Login and SignUp screens (Env Dev) offer play locally.
		[Theory]
		[InlineData("Login")]
		[InlineData("SignUp")]
		public void PlayLocallyReachesMainMenuAndRestartResumesIt(string screen)
		{
			Debug.Errors.Clear();
			PlayerRun p = new PlayerRun("CombinatMain");
			if (screen == "SignUp")
			{
				p.Do("click Login SignUpButton");
			}
			p.Do("check " + screen + " OldEnoughCheckBox true");
			string s = p.Do("click " + screen + " LocalPlayButton" + screen);
			Assert.Contains("[MainMenu]", s);
			Assert.Contains("PlayerNameText: Name: Local User", s);
			Assert.DoesNotContain("[" + screen + "]", s);
			Assert.Equal("LocalUserIdx1", p.GS.ch.Id);

			PlayerRun again = p.Resume();
			Assert.DoesNotContain("[Login]", again.Screens);
			Assert.Equal("LocalUserId", again.GS.user.Id);
			Assert.Equal(2, again.GS.user.LoginTimes);
			Assert.Empty(Debug.Errors);
		}

		[Fact]
		public void LogOutShowsLoginAndRestartStaysThere()
		{
			PlayerRun p = PlayerRun.PlayLocally();
			string s = p.Do("click MainMenu LogoutButton");
			Assert.Contains("[Login]", s);
			Assert.DoesNotContain("[MainMenu]", s);
			Assert.Null(p.GS.user);
			Assert.Null(p.GS.ch);

			PlayerRun again = new PlayerRun("CombinatMain", p.DataFolder);
			Assert.Contains("[Login]", again.Screens);
			Assert.DoesNotContain("[MainMenu]", again.Screens);
		}

		[Theory]
		[InlineData("Vhorse", "Alice")]
		[InlineData("Genrpg", "Gina")]
		[InlineData("Combinat", "Bob")]
		public void SignUpLogOutAndLogInOnTheGameServer(string prefix, string name)
		{
			Debug.Errors.Clear();
			string email = name.ToLower() + "@example.com";
			using (ServerRun srv = new ServerRun(prefix))
			{
				PlayerRun p = PlayerRun.NewUser(srv, prefix, name);
				string s = p.Screens;
				Assert.DoesNotContain("[SignUp]", s);
				Assert.Contains(name, p.GS.user.Name);
				if (prefix == "Vhorse")
				{
					Assert.Contains("[Quests]", s);
					Assert.Contains("QuestText: gettingstarted Step 1", s);
				}

				s = p.Do("click MainMenu LogoutButton");
				Assert.Contains("[Login]", s);
				Assert.DoesNotContain("[MainMenu]", s);
				Assert.Contains("1EmailInput: \"" + email + "\"", s);

				s = LogIn(p, null, "secret12");
				Assert.Contains("[MainMenu]", s);
				Assert.DoesNotContain("[Login]", s);
				string userId = p.GS.user.Id;

				// Online with stored credentials: the next start logs in again.
				PlayerRun again = p.Resume();
				Assert.DoesNotContain("[Login]", again.Screens);
				Assert.Equal(userId, again.GS.user.Id);
			}
			Assert.Empty(Debug.Errors);
		}

		// The Dev login of Genrpg and Combinat shows the button; there is no Facebook app id here,
		// so FacebookService.Init ends without logging in; with one, it waits for the SDK's init.
		[Theory]
		[InlineData("GenrpgMain")]
		[InlineData("CombinatMain", "DevFacebookAppId=1234")]
		public void FacebookLogInRunsThroughFacebookService(string start, params string[] settings)
		{
			Debug.Errors.Clear();
			PlayerRun p = new PlayerRun(start, null, settings);
			Assert.Contains(Age, p.Do("click Login FacebookLoginButton"));
			p.Do("check Login OldEnoughCheckBox true");
			string s = p.Do("click Login FacebookLoginButton");
			Assert.Contains("[Login]", s);
			Assert.DoesNotContain("[MainMenu]", s);
			Assert.Null(p.GS.user);
			Assert.Empty(Debug.Errors);
		}

		// Combinat's client pings; the RPG games replace the login hook that starts it.
		[Fact]
		public void PingIsSentWhenIdleAndAnswered()
		{
			using (ServerRun srv = new ServerRun("Combinat"))
			using (RecordingProxy proxy = new RecordingProxy(srv.Port))
			{
				PlayerRun p = new PlayerRun("CombinatMain", null, "DevSiteUrl=http://127.0.0.1:" + proxy.Port + "/Combinat");
				Assert.Contains("[MainMenu]", p.SignUp("Pingu", "pingu@example.com", "secret12"));
				p.Do("frames 60");
				Assert.DoesNotContain("Ping", proxy.Sent());
				Assert.Contains("SignUp", proxy.Sent());

				// 14 s after the last other command the next check sends Ping.
				DateTime until = DateTime.UtcNow.AddSeconds(40);
				while (!proxy.Answered().Contains("Ping") && DateTime.UtcNow < until)
				{
					Thread.Sleep(1000);
					p.Do("frames 40");
				}
				Assert.Contains("Ping", proxy.Sent());
				Assert.Contains("Ping", proxy.Answered());
				Assert.False(p.GS.fact.GetInstance<Services.ClientCommandService>().HaveCommands());
			}
		}

		[Fact]
		public void LoginAndSignUpChecksShowTheirMessages()
		{
			using (ServerRun srv = new ServerRun("Vhorse"))
			{
				PlayerRun p = new PlayerRun("VhorseMain", null, srv.SiteUrl("Vhorse"));
				Assert.Contains(Age, p.Do("click Login LoginButton"));
				p.Do("check Login OldEnoughCheckBox true");
				Assert.Contains("StatusText: Please enter your e-mail address.", p.Do("click Login LoginButton"));
				Assert.Contains("StatusText: Please enter a valid e-mail address.", LogIn(p, "nobody", "secret12"));
				Assert.Contains("StatusText: Passwords must be at least", LogIn(p, "nobody@example.com", "abc"));
				string s = LogIn(p, "nobody@example.com", "secret12");
				Assert.Contains("StatusText: Wrong e-mail or password.", s);
				Assert.DoesNotContain("[MainMenu]", s);

				p.Do("click Login SignUpButton");
				Assert.Contains(Age, p.Do("click SignUp SignUpButton"));
				p.Do("check SignUp OldEnoughCheckBox true");
				Assert.Contains("StatusText: Please enter a screen name.", p.Do("click SignUp SignUpButton"));
				Assert.Contains("StatusText: Passwords must be at least", p.SignUp("Dora", "dora@example.com", "abc"));
				Assert.Contains("StatusText: Please enter your e-mail address.", p.SignUp("Dora", "", "secret12"));
				Assert.Contains("[MainMenu]", p.SignUp("Dora", "dora@example.com", "secret12"));
				p.Do("click MainMenu LogoutButton");

				// The account exists now; another password is refused, and so is a second sign-up.
				// The Login button holds back a send within 3 s of the last one.
				Thread.Sleep(3100);
				s = LogIn(p, "dora@example.com", "secret13");
				Assert.Contains("StatusText: Wrong e-mail or password.", s);
				Assert.Null(p.GS.user);
				p.Do("click Login SignUpButton");
				Assert.Contains("StatusText: An account with that e-mail address already exists.", p.SignUp("Dora2", "dora@example.com", "secret12"));
			}
		}

		/// <summary>
		/// Fills the Login screen (the e-mail only when given) and clicks its button.
		/// </summary>
		private static string LogIn(PlayerRun p, string email, string password)
		{
			if (email != null)
			{
				p.Do("type Login 1EmailInput " + email);
			}
			p.Do("type Login 2PasswordInput " + password);
			p.Do("check Login OldEnoughCheckBox true");
			return p.Do("click Login LoginButton");
		}

		/// <summary>
		/// Passes the client's posts on to the game server and notes the command names sent and the
		/// result names answered.
		/// </summary>
		private class RecordingProxy : IDisposable
		{
			public int Port;
			private HttpListener _listener = new HttpListener();
			private HttpClient _client = new HttpClient();
			private List<string> _sent = new List<string>();
			private List<string> _answered = new List<string>();

			public RecordingProxy(int serverPort)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				Port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				_listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
				_listener.Start();
				Thread t = new Thread(() => Serve(serverPort));
				t.IsBackground = true;
				t.Start();
			}

			public string Sent()
			{
				lock (_sent)
				{
					return String.Join(" ", _sent);
				}
			}

			public string Answered()
			{
				lock (_sent)
				{
					return String.Join(" ", _answered);
				}
			}

			private void Serve(int serverPort)
			{
				CommandResultSerializer ser = new CommandResultSerializer();
				while (_listener.IsListening)
				{
					HttpListenerContext ctx;
					try
					{
						ctx = _listener.GetContext();
					}
					catch (HttpListenerException)
					{
						return;
					}
					string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
					NameValueCollection form = HttpUtility.ParseQueryString(body);
					StringContent content = new StringContent(body, Encoding.UTF8, "application/x-www-form-urlencoded");
					string text = _client.PostAsync("http://127.0.0.1:" + serverPort + ctx.Request.Url.PathAndQuery, content).Result.Content.ReadAsStringAsync().Result;
					lock (_sent)
					{
						foreach (Command comm in ser.DeserializeCommands(form["Data"]))
						{
							_sent.Add(comm.Name);
						}
						foreach (Result res in ser.DeserializeResults(text))
						{
							_answered.Add(res.Name);
						}
					}
					byte[] bytes = Encoding.UTF8.GetBytes(text);
					ctx.Response.ContentLength64 = bytes.Length;
					ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
					ctx.Response.Close();
				}
			}

			public void Dispose()
			{
				_listener.Stop();
			}
		}
	}
}
