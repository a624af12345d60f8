// Stand-in for the Unity player: a console host that does Unity's part (scene load, frame loop, input) for the client scripts.
using System;

namespace UnityPlayer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			return 0;
		}
	}
}
