/*
 * Handles clicks on guild animal rows. A name like "ItemDetails17" yields id 17, which is sent as
 * a LoadFullAnimal command with an animalid var while the GuildAnimals screen shows a loading
 * note. TryParse leaves 0 for names without a numeric tail, and the id > 0 check then ignores the
 * click.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;
using Common;
using Domain;
using Services;

public class VhorseGuildAnimalsButtonHandler : BaseBehaviour {

	// Use this for initialization
	public VhorseGuildAnimalsButtonHandler() {

	}


	protected override void InnerOnClick(string nm) {
		if (string.IsNullOrEmpty(nm)) {
			return;
		}

		
		if(nm.IndexOf("ItemDetails") >= 0) {
			string idstr = nm.Replace("ItemDetails", string.Empty);

			long idnum = 0;
			long.TryParse(idstr, out idnum);

			if (idnum > 0) {
				ClientCommandService ccs = (ClientCommandService)gs.fact.GetInstance < ClientCommandService>();
				Command cmd = new Command();
				cmd.Name = "LoadFullAnimal";
				cmd.SetVar("animalid", idnum.ToString());
				ccs.GetData(gs, cmd, false);

				IScreenService ser = (IScreenService)gs.fact.GetInstance<IScreenService>();
				ser.SetText(gs, "GuildAnimals", "ErrorText", "Loading animal...");
			}

		}
		

	}
		


}
