/*
 * Builds the "While you were away" log: one row per character notification, with its text filled
 * from a template and up to four buttons. Each row's remove button is stored in removeButton at
 * the row index, which the button name also carries, so VhorsePlayerLogButtonHandler can find it.
 * Button names encode the target id for that handler to parse.
 */
using UnityEngine;
using System.Collections;
using System;
using Domain;
using Domain.Rpg;
using Domain.Vhorse;

using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

public class VhorsePlayerLogScreenHandler : PageScreenHandler 
{
	public GameObject[] removeButton;


		public VhorsePlayerLogScreenHandler() {}
		
		public override string GetScreenName() 
		{
			return "PlayerLog";
		}
		
		public override void ShowData(object obj = null) 
		{
				base.ShowData(obj);
				SetText("ErrorText", string.Empty);
				SetText("Header", "While you were away");


				// Only the first page is built; startPos is not used in ShowPage.
				ShowPage(0);
				VhorseGameData data = gs.data as VhorseGameData;
				if (data==null) {
					Debug.Log("null data");
					return;
				}
				
		}
		
		public override void ShowPage(int startPos) 
		{
				GameObject pc = GetPageCont();
				GameObjectUtils.DestroyAllChildren(pc);

				GameObject cont = GameObjectUtils.FindChild (gameObject, "PageCont");
				if (cont==null) {return;}
				GameObjectUtils.DestroyAllChildren(cont);



				UIFactory fact = new UIFactory();
				GameObject o=null;		

				int xpos=-230;
				// ypos is lowered by 40 before each row, so rows sit at 220, 180, 140 and so on.
				int ypos = 260;
				int w = 400;
				int h = 34;

				IAnimalDataService animalData = gs.fact.GetInstance<IAnimalDataService>();
				IVhorseEventDataService vEventData = gs.fact.GetInstance<IVhorseEventDataService>();
				IUserDataService userData = gs.fact.GetInstance<IUserDataService>();

				string str="";
				string actionName1 = "???";
				string actionName2 = "???";
				string nm = string.Empty;

				IList<CharacterNotification> CharacterNotifications=null;
				CharacterNotifications = gs.ch.CharacterNotifications;
				
				// A null list is treated as empty, which yields a zero-length removeButton array.
				if (CharacterNotifications==null) {
					CharacterNotifications = new List<CharacterNotification>();
				}
				removeButton = new GameObject[CharacterNotifications.Count];
				int j = 0;
				foreach (CharacterNotification note in CharacterNotifications) {
						str = string.Empty;
						// The notification type supplies the text template and the NameId that
						// picks the second action's label and button.
						NotificationType nt = gs.data.Get<NotificationType>(note.NotificationTypeId);
						str = nt.Description;
						string nm2 = nt.NameId;
						long actionId1 = note.ActionId1;
						long actionId2 = note.ActionId2;
						string amount = note.Amount;
						long noteId = note.Id;
						string actionButton = "x";
					
						// actionName1 only shows whether a first action id exists, not that
						// animal's name.
						if (actionId1!=0) {
							actionName1 = "An Animal";
						} else {
							actionName1 = "N/A";
						}
						// actionName2 is declared outside the loop, so a row that sets no new name
						// shows the value left by an earlier row, or "???" on the first.
						if (actionId2!=0) {
								if (nm2=="eventfinish"){
									actionName2 = "an Event";
									// For a finished event the amount is shown as "#" plus its
									// value, and the button opens event actionId2.
									amount = "#"+amount;
									actionButton = "EventDetails"+actionId2;
								}

								if (nm2 == "animalsold" || nm2 == "studsold" || 
								    nm2 == "animalbid" || nm2 == "acceptbid" ||
								    nm2 == "buddyrequest"){
									actionName2 = "A buyer";
									actionButton = "OwnerButton"+actionId2;
								}

								if (nm2=="animalstud") {
									// The stud's animal is loaded while the row is built; if it
									// cannot be loaded the action button name stays "x".
									Animal ani = animalData.LoadSimple(gs,actionId2);
									if (ani!=null) {
											actionName2 = ani.Name;
											actionButton = "ViewHorseButton"+actionId2;
									} else {
											actionButton = "x";
									}
								}
						}
						ypos -= 40;

						// The template's "ActionName1", "ActionName2" and "amount" placeholders
						// are replaced with the values chosen above.
						str = str.Replace("ActionName1",actionName1);
						str = str.Replace("ActionName2",actionName2);
						str = str.Replace("amount",amount);
				
						// The name "RemoveButton{noteId}_{j}" carries both ids back to the click
						// handler; the button sits 20 left of the text at x -250.
						removeButton[j] = fact.Create (gs, "Button", pc, "RemoveButton"+note.Id+"_"+j, 
						                               new Rect(xpos-20, ypos, 32,32), 
						                               string.Empty, "VhorsePlayerLogButtonHandler", "CheckMark");

						 o = fact.Create (gs, "Label", pc, "message" + note.Id, 
						                 new Rect (xpos, ypos, w, h), str, string.Empty, "left", Color.white);	

						// Buddy requests get no horse button; for others a zero actionId1 makes
						// "ViewHorseButton0", which the handler reports as an error.
						if (nm2!="buddyrequest") {
							o = fact.Create (gs, "Button", pc, "ViewHorseButton" + actionId1, 
							                 new Rect (xpos*-1-20, ypos, 32, 32), 
							                 string.Empty, "VhorsePlayerLogButtonHandler", "ButtonHorse");
						}

						// The action button sits at x 250, to the right of the horse button at
						// 210.
						if (actionId2!=0 || actionButton!="x") {
							o = fact.Create (gs, "Button", pc, actionButton, 
							                 new Rect (xpos*-1+20, ypos, 32, 32), 
							                 string.Empty, "VhorsePlayerLogButtonHandler", "ButtonPlay");
						}
						j ++;
				}

		}
}
