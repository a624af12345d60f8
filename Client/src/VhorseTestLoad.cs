/*
 * Selects the Test environment and the "Vhorse" prefix before the base loader's Awake runs.
 */
using UnityEngine;
using Services;
using Domain;

public class VhorseTestLoad : BaseLoad
	{

		
		public override void Awake()
		{
			BaseInit.Env = "Test";
			BaseInit.GamePrefix = "Vhorse";

			base.Awake();

		}

		

	}
