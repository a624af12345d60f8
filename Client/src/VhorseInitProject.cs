/*
 * Sets the game prefix to "Vhorse" before running the shared OnAwake start-up.
 */
using UnityEngine;

public class VhorseInitProject : InitProject
	{
		void Awake()
		{
			BaseInit.GamePrefix = "Vhorse";

			OnAwake();
		}

		public override void SetupAssetBundles()
		{
			
		}


	}
