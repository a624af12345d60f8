/*
 * Selects the Live environment and the "Vhorse" prefix before the base loader's Awake runs.
 */
using UnityEngine;
using Services;
using Domain;

public class VhorseLiveLoad : BaseLoad
	{		
		public override void Awake()
		{
			BaseInit.Env = "Live";
			BaseInit.GamePrefix = "Vhorse";

			base.Awake();

		}


	}
