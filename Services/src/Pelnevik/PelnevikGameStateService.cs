/*
 * Extends the RPG game state service so user animals are loaded and saved along with the other
 * user data. Each override runs the base step first. Only then does it check the state, factory
 * and user, and it returns silently if any of them is null.
 */
using Domain;
using Common;
using Domain.Rpg;
using Services.Rpg;
using Domain.Pelnevik;
using Domain.Vhorse;

namespace Services.Pelnevik
{
    public class PelnevikGameStateService : RpgGameStateService
    {
        public override void ClearEditorUserData(EditorGameState gs)
        {
            base.ClearEditorUserData(gs);
        }

        public override void DeleteEditorUserData(EditorGameState gs, IUserStub stub)
        {
            base.DeleteEditorUserData(gs, stub);
        }

        public override void LoadEditorUserData(EditorGameState gs, string userId)
        {
            base.LoadEditorUserData(gs, userId);
            if (gs == null || gs.fact == null || gs.user == null)
                return;
            IAnimalDataService anService = gs.fact.GetInstance<IAnimalDataService>();
            // Animals are looked up by the user's DatabaseId and kept on gs.editorAnimals, which
            // SaveEditorUserData later writes back.
            gs.editorAnimals = anService.LoadUserAnimals(gs, gs.user.DatabaseId,"");
            
        }

        public override void SaveEditorUserData(EditorGameState gs)
        {
            base.SaveEditorUserData(gs);
            if (gs == null || gs.fact == null || gs.user == null)
                return;

            IAnimalDataService anService = gs.fact.GetInstance<IAnimalDataService>();
            if (gs.editorAnimals != null)
            {
                // Each animal is saved on its own through the animal data service; a null list
                // saves nothing.
                foreach (Animal animal in gs.editorAnimals)
                {
                    // the animaldata service will alert the animal of updates.
                    anService.Save(gs, animal);
                }
            }

        }

        public override void SaveUserData(GameState gs)
        {
            base.SaveUserData(gs);

            if (gs == null || gs.fact == null || gs.user == null)
                return;

            IAnimalDataService anService = gs.fact.GetInstance<IAnimalDataService>();

            if (gs.animals != null)
            {
                // Play-time saves write gs.animals, not the editor list.
                for (var i = 0; i < gs.animals.Count; i++)
                {
                    // the animaldata service will alert the animal of updates.

                    anService.Save(gs, gs.animals[i]);
                    
                }
            }

        }
    }
}
