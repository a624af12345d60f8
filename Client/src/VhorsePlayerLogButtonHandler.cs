/*
 * Handles clicks on player log rows by button-name prefix, with the row's id encoded after the
 * prefix. Horse, event and owner buttons start a load through the matching data service and report
 * progress in the log's ErrorText. Remove buttons send a removal command to the server, drop the
 * matching notification from the character's list, update the HUD count and change the row's
 * button sprite. The removeButton array of the parent PlayerLog screen supplies that button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;
using Services;


public class VhorsePlayerLogButtonHandler : BaseBehaviour 
{

	protected override void InnerOnClick(string nm)
	{
			VhorsePlayerLogScreenHandler s = GameObjectUtils.FindInParents<VhorsePlayerLogScreenHandler>(gameObject);
			VhorseGameData data = gs.data as VhorseGameData;
			if (gs.fact==null ||  s==null || data==null) {return;}
			IScreenService scr = gs.fact.GetInstance<IScreenService>();
			
			
			if (nm.IndexOf("ViewHorseButton")==0) {
					// 15 is the length of "ViewHorseButton"; "ViewHorseButton42" loads animal 42
					// and "ViewHorseButton0" shows the error text.
					string nm2 = nm.Substring(0,15);
					// Int32.Parse throws a FormatException when the suffix is not a number.
					int id = Int32.Parse(nm.Remove(0,15)); 

					if (id < 1) {
						scr.SetText(gs, "PlayerLog", "ErrorText", "Error with selected horse");
						
					} else {
						scr.SetText(gs, "PlayerLog", "ErrorText", "Loading animal...");
						
						IAnimalDataService aserv = gs.fact.GetInstance<IAnimalDataService>();
						aserv.LoadFull(gs,id);
					}
					return;
			}

			if (nm.IndexOf("EventDetails")==0) {
					string nm2 = nm.Replace("EventDetails", string.Empty); 
					long id = 0;
					
					// A suffix that does not parse leaves id at 0, which shows "Unknown event".
					long.TryParse(nm2, out id);
					Debug.Log("eventid: "+id+" -- "+nm2);

					if (id > 0) {
						IVhorseEventDataService serv = gs.fact.GetInstance<IVhorseEventDataService>();
						serv.LoadFullEvent(gs,id);	
						
						scr.SetText(gs, "PlayerLog", "ErrorText", "Loading event...");
					} else {
						scr.SetText(gs, "PlayerLog", "ErrorText", "Unknown event");
					}
			}

			if (nm.IndexOf("OwnerButton")==0) {
					string nm2 = nm.Replace("OwnerButton", string.Empty); 
					long id = 0;
					
					long.TryParse(nm2, out id);
					if (id > 0) {
						IUserDataService userData = gs.fact.GetInstance<IUserDataService>();
						userData.LoadFullUser(gs,id, string.Empty);
						scr.SetText(gs, "PlayerLog", "ErrorText", "Loading user...");
					} else {
						// The log screen builds an owner button for each notification with a
						// second action id, and id 0 shows "System Horse".
						scr.SetText(gs, "PlayerLog", "ErrorText", "System Horse");
					}
				return;
			}

			if (nm.IndexOf("RemoveButton")==0) {
					// Names follow "RemoveButton{noteId}_{row}", so "RemoveButton57_3" gives idstr
					// "57" and cnt 3.
					string nm2 = nm.Replace("RemoveButton", string.Empty); 

					// The first underscore splits the note id from the row index.
					int pos1 = nm2.IndexOf("_"); 
					int cnt = 0;

					long id = 0;
					string idstr = nm2.Substring(0, pos1);
					
					int length = nm2.Length - (pos1 + 1);
					string cntStr = nm2.Substring(pos1 + 1, length);

					int.TryParse(cntStr, out cnt);
					scr.SetText(gs, "PlayerLog", "ErrorText", "Removing Notification...");
					
					if (id >= 0) {
							string n2 = "message"+id;
							string message = scr.GetText(gs, "PlayerLog", n2);

							ClientCommandService ss = gs.fact.GetInstance<ClientCommandService>(); 
							Command cmd = new Command();
							cmd.Name="RemoveNotification";
							// The server is told the note id as text, in the same form as idstr.
							cmd.SetVar("note",idstr);
							ss.GetData(gs, cmd);

							// cnt is the row index the log screen used when it filled
							// removeButton, so it selects this row's button.
							GameObject elem = GameObjectUtils.FindChild(s.removeButton[cnt], nm+"BG");

							scr.SetText(gs, "PlayerLog", "ErrorText", string.Empty);

							if (gs.ch.CharacterNotifications ==null) { gs.ch.CharacterNotifications = new List<CharacterNotification>(); }
							IList<CharacterNotification>CharacterNotifications = gs.ch.CharacterNotifications;

							CharacterNotification f = new CharacterNotification();
							long count = 0;
							foreach (CharacterNotification note in CharacterNotifications) {
								// Matching compares the Id as text against idstr; with duplicate
								// ids the last match wins.
								if (note.Id.ToString()==idstr) {
									f = note;
								}
								count ++;
							}
							
							if (f!=null) {
								gs.ch.CharacterNotifications.Remove(f);
							}


							int noteCount = gs.ch.CharacterNotifications.Count;
							// The HUD counter is refreshed from the local list after the removal.
							scr.SetText(gs, "HUD", "NoteText", noteCount+string.Empty);

							if (elem==null) {
								Debug.Log("no elem"+cnt);
							} else {
									UISprite sprite  = elem.GetComponent<UISprite>();
									if (sprite!=null) {
										// The row's button switches to the "ButtonNo" sprite; the
										// row itself stays on screen until the log is redrawn.
										sprite.spriteName = "ButtonNo";
										sprite.MakePixelPerfect();
									}
							}
					}
					return;
			}
	}
}
