using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Services;
using Domain;
using Common;

/// <summary>
/// Generates a list of the created UIs
/// 
/// Parameters:
///
/// gs - The current <GameState>
/// 
/// list - The list of created UIs that we are adding to
/// </summary>
public class CombinatGenUIList : BaseGenUIList {
	/// <summary>
	/// Generates a list of the created UIs
	/// 
	/// Parameters:
	///
	/// gs - The current <GameState>
	/// 
	/// list - The list of created UIs that we are adding to
	/// </summary>
	public override IList<ScreenGenData> GetGenList(GameState gs) {
		// A null base list is replaced with an empty one, so callers always get a non-null list;
		// no entries are added here.
		IList<ScreenGenData> list = base.GetGenList(gs);
		if (list == null) {
			list = new List<ScreenGenData>();
		}

		return list;
	}
}
