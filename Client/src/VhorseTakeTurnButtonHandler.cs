/*
 * Handles the take-turn click. It gathers the Data of each loaded animal and asks
 * IAnimalUpdateService to take their turns. On success it sends a TakeAnimalTurn command and, if
 * the current tutorial step accepts that command, finishes the step and plays a chime. Status text
 * goes to the ErrorText of the enclosing VhorseTakeTurnScreenHandler when there is one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using Domain;
using Domain.Vhorse;
using Services;


public class VhorseTakeTurnButtonHandler : BaseBehaviour {
			
	public VhorseTakeTurnButtonHandler()
	{
	}
		
	protected override void InnerOnClick(string nm)
	{			
		// Without the factory no service can be resolved, so the click is ignored.
		if(gs.fact == null ){ return; }
		
		VhorseTakeTurnScreenHandler screen = GameObjectUtils.FindInParents<VhorseTakeTurnScreenHandler>(this.gameObject);
		
		if(nm == "TakeTurnButton")
		{
			if(gs.fullAnimals == null || gs.fullAnimals.Count < 1)
			{	
				return;
			}		
			
			List<Animal> items = new List<Animal>();
			
			// Entries with null Data are skipped, so items can be shorter than gs.fullAnimals.
			for(int i=0 ; i < gs.fullAnimals.Count; i++){
				if(gs.fullAnimals[i].Data != null){
					items.Add(gs.fullAnimals[i].Data);
				}
			}	

			IAnimalUpdateService srv = gs.fact.GetInstance<IAnimalUpdateService>();			
			StringBuilder sb = new StringBuilder();					
			bool success = srv.TakeAnimalTurns(gs,items,sb);
			
			if(!success){
				if(screen != null){
					screen.SetText("ErrorText", "Take Turn Failed!");
				}
			}
			else
			{
				if(screen != null){
					screen.SetText("ErrorText", "Taking turn, please wait....");
				}	
				
				ClientCommandService csrv = gs.fact.GetInstance<ClientCommandService>();
				Command cmd = new Command();
				cmd.Name = "TakeAnimalTurn";								
				// The command is sent only after the local turns succeeded, and the same cmd
				// object is then checked against the tutorial step.
				csrv.GetData(gs,cmd,false);	
				
				ITutorialService tServ = gs.fact.GetInstance<ITutorialService>();
				if(tServ.HaveTutorialCommand(gs)){
					if(tServ.CanPerformTutorialCommand(gs,cmd)){
						tServ.FinishCurrentTutorialStep(gs);
						IAudioService asv = gs.fact.GetInstance<IAudioService>();
						asv.PlaySound(gs, "chime", 1 , 1.0f);		
					}
				}
				
				
			}							
		}
	}
}
