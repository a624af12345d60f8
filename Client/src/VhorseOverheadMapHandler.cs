/*
 * Overhead map handler that turns the minimap on and moves it down before running the base setup.
 */
using UnityEngine;
using System.Xml.Serialization;
using Domain;
using Services;

using Domain.Rpg;

/// <summary>
/// Vhorse Behaviour for OverheadMapHandler
/// </summary>
public class VhorseOverheadMapHandler : OverheadMapHandler
{

		public VhorseOverheadMapHandler() {}

		
		protected override void InnerSetup() 
		{
				// The shift is one and a half icon button heights downward, set before
				// base.InnerSetup runs.
				MinimapYShift = -BaseUIGen.IconButtonHeight*1.5f;
				ShowMinimap = true;
				base.InnerSetup();
		}
}
