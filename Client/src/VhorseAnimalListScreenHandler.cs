/*
 * Shows the player's pasture or stables, or animal search results, five to a page. ShowData picks
 * the source from its argument: an animal list is a search result, "none" shows zero results,
 * "current" repeats the last list type (stables by default), and "pasture" or "stables" filter
 * gs.fullAnimals. It goes back to the first page when the user or the list type changes, or when
 * the page no longer fits the list. ShowPage then clears the container and draws rows through
 * ShowOneAnimal, whose buttons are bound to VhorseAnimalListButtonHandler.
 */
using Domain;
using Domain.Rpg;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Domain;

using Domain.Vhorse;
using Services;
using Services.Vhorse;

public class VhorseAnimalListScreenHandler : PageScreenHandler
	{
		/// <summary>
		/// This field is static, so every instance shares the last list type and a later "current"
		/// call can find it.
		/// </summary>
		public static string listType = string.Empty;
		public override string GetScreenName() 
		{
			return "AnimalList"; 
		} 
		
		
		/// <summary>
		/// The list is kept between calls. A later "current" call for a search reaches the search
		/// branch with no new list and pages the old results again.
		/// </summary>
		IList<Animal> list;
		
		
		long lastUserId = 0;	
		
		string lastlistType = string.Empty;
		
		public override void ShowData(object obj = null) 
		{
			SetText("ErrorText", string.Empty);
			
			if (gs.user == null) {
				return;
			}
			
			GameObject cont = GetPageCont();
			
			GameObjectUtils.DestroyAllChildren(cont);
			
			string nlistType = obj as string;
			
			
			NumPerPage = 5;
			
			if (obj is IList<Animal>) {
				listType = "search";
				nlistType = listType;
				if (list == null) {
					StartPos = 0;
				}
			} else if (nlistType == "none") {
				SetText("ErrorText", "No Results Found");
				SetText("Header", "0 Results");
				GameObjectUtils.DestroyAllChildren(cont);
				return;
			}
			
			if (nlistType == "current") {
				if (string.IsNullOrEmpty(listType)) {
					listType = "stables";
				}
				nlistType = listType;
			}
			
			if (gs.user.DatabaseId != lastUserId) {
				StartPos = 0;
			}
			lastUserId = gs.user.DatabaseId;
			
			if (gs.user.DatabaseId != lastUserId) {
				StartPos = 0;
			}
			
			lastUserId = gs.user.DatabaseId;
			
			// An argument that is neither a string nor an animal list leaves nlistType null, so
			// the stored list is shown unchanged.
			if (nlistType != null) {
				listType = nlistType;

				if (nlistType == "pasture" || nlistType == "stables") {
					
				
					if (nlistType == "pasture") {
						SetText("Header", "Your Pasture");
					} else {
						SetText("Header", "Your Stables");
					}
					
					if (nlistType != listType) {
						StartPos = 0;
					}
					
					// Pasture animals have flag 2 set and stable animals do not. Each row must
					// also belong to this user and character and have a non-negative age.
					bool haveFlag = (nlistType == "pasture");
					list = new List<Animal>();

					if (gs.fullAnimals != null)
					foreach (AnimalFull af in gs.fullAnimals) {
						Animal h = af.Data;
						if (h == null) {
							continue;
						}
						if (h.OwnerId != gs.user.DatabaseId) {
							continue;
						}

						if (h.ChId != gs.ch.Id) {
							continue;
						}

						if (haveFlag != h.HasFlag(2)) {
							continue;
						}

						
						if (h.Age < 0) {
							continue;
						}
						
						list.Add(h);
				}	
				} else {
					if (obj is IList<Animal>) {
						list = obj as IList<Animal>;
					}
				
					if (list == null) {
						StartPos = 0;
					}

					// Reached only for search results; a missing list counts as zero.
					SetText("Header", (list == null ? 0 : list.Count) + " Results");
					listType = "search";
				}
			}
			
			
			if (lastlistType != listType) {
				StartPos = 0;
			}
			
			// With StartPos 2 and 5 per page the bound is 10, so an 8-animal list goes back to the
			// first page.
			if (list == null || list.Count < StartPos * NumPerPage) {
				StartPos = 0;
			}
			lastlistType = listType;
			
			MaxNum = list == null ? 0 : list.Count;
			
			ShowPage(StartPos);
			
		} 
		
		
		public override void ShowPage (int startPos)
		{
			GameObject cont = GetPageCont();
			
			GameObjectUtils.DestroyAllChildren(cont);
			
			if (list == null || StartPos >= list.Count) {
				return;
			}
			
			if (startPos < 0) {
				startPos = 0;
			}
			StartPos  = startPos;
			

			// A startPos of 5 draws items 5 to 9 at page positions 0 to 4, or fewer when the list
			// ends sooner.
			for (int b = startPos; b < startPos + NumPerPage && b < list.Count; b++) {
				ShowOneAnimal(list[b],b-startPos);				
			}
			
			
			ShowPrevNextButtons();
			
			return;
		}	

		
		protected void ShowOneAnimal(Animal animal, int pagePos) 
		{
			
			if (animal == null) {
				return;
			}
			
			GameObject cont =  GameObjectUtils.FindChild(transform.gameObject, "PageCont"); 
			if (cont == null){
				return;
			}
			
			int startx = -250;
			int nexty = 220;			
			int longSize = 500;	
			int inc = 64;	
			
			VhorseGameData gd = gs.data as VhorseGameData;
			string bdname = string.Empty;
			
			
			if (gd != null) {
				BreedType bd = gd.Get<BreedType>(animal.BreedTypeId);
				
				if (bd != null) {
					bdname = bd.Name;
				}	
			}
			
			int horseserTurn = gd.TurnsPerYear;			
			
			GameObject gobj = null;
			
			
			
			// Rows are 104 units apart starting from y 220, so pagePos 2 sits at 12.
			nexty -= pagePos * (inc + 40);
			
			GameObject gparent = GetPageCont();
			
			string texty = (string.IsNullOrEmpty(animal.Name) ? "Unnamed" : animal.Name) 
						    + (animal.SpeciesTypeId == 1 ? " (Horse)" : " (Animal)");
			// Age is counted in turns: if TurnsPerYear were 12, Age 30 reads "2Yr 6Mo". At 24
			// turns or more, flag 1 selects Mare over Stallion; below that it selects Filly over
			// Colt.
			string texty2 = "" + (animal.Age / horseserTurn) + "Yr " + (animal.Age % horseserTurn) + "Mo " + bdname +  " "
				+
				(animal.Age >= 24 ? (animal.HasFlag(1)) ? "Mare"
				                            : "Stallion" : (animal.HasFlag(1)) ?  "Filly" : "Colt");
			
			UIFactory fact = new UIFactory();
			
			// The name must keep the 15-character "ViewHorseButton" prefix, which the list button
			// handler strips off to read the id.
			gobj = fact.Create(gs, "Button", gparent, "ViewHorseButton" + animal.Id,
			                   new Rect(startx, nexty,+ inc,+ inc),
			                   string.Empty,"VhorseAnimalListButtonHandler","ButtonHorse");
			

			gobj  = fact.Create(gs, "Label", gparent, "ViewHorseLabel" + animal.Id,
			                    new Rect(startx + 44, nexty + 16, longSize,78),
			                    texty, string.Empty, "left");
			


			gobj  = fact.Create(gs, "Label", gparent, "bViewHorseLabel" + animal.Id,
			                    new Rect(startx + 44, nexty - 18, longSize, 52),
			                    texty2, string.Empty, "left");
			
			
			if (gobj == null) {
				return;
			}
			
		}
		
		
		
		
	}
