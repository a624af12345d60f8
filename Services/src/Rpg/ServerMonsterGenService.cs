/*
 * Server-side monster generation that fills the BaseMonsterGenService hooks with StubWorldObject
 * data objects rather than rendered ones. Art loading creates a bare stub, and setup wraps it and
 * the generation data in a BaseWorldMonster stored back on the shared FullMonsterGenData.
 * Positioning hooks write into the stub's X, Z and Rot fields. Visibility, activation, cleanup,
 * finalizing and placement hooks do nothing. Monsters are deleted through a command that names
 * them by id.
 */
using Domain;
using Domain.ClientServer;
using Domain.Rpg;

namespace Services.Rpg
{
    public class ServerMonsterGenService: BaseMonsterGenService<BaseWorldMonster,StubWorldObject,BaseMonster>
    {
        #region Virtual Internal 

        protected override void SetupWorldMonster(GameState gs, FullMonsterGenData fmd)
        {

                if(fmd == null) return;  
                BaseWorldMonster wm = new BaseWorldMonster();
                // The cast gives null if ArtInstance is not a StubWorldObject, and the monster
                // then has no world object.
                wm.WorldObject = fmd.ArtInstance as StubWorldObject;
                wm.GenData = fmd.Md;
                fmd.Wm = wm;
            
        }

        protected override void LoadArtInstance(GameState gs, FullMonsterGenData fmd)
        {
            if(fmd == null) return;
            fmd.ArtInstance = new StubWorldObject();

            // AfterLoadArtInstance is called only after the stub is assigned, so it can read
            // fmd.ArtInstance.
            AfterLoadArtInstance(gs,fmd);
        }

        protected override void SetActive(GameState gs, IWorldMonster wm, bool active)
        {

        }
        
        protected override void DestroyWorldObject(GameState gs, StubWorldObject art)
        {
        }        
        protected override void StartCleanupProcess(GameState gs)
        {
        }


        #region All the Monster Query Ops
        

        public override void FinalizeMonster(GameState gs, IWorldMonster comp)
        {
        }
        public override void FinalizeAvatar(GameState gs, IWorldMonster comp)
        {
        }
        public override void ForcePlaceMonsters(GameState gs, IRoom room)
        {
        }
        
 
        

        protected override void SetInitialState(GameState gs, IWorldMonster wm, float x, float y, float rotDegrees)
        {
            // Returns without change if there is no game state, monster or world object.
            if(gs == null || wm == null || wm.WorldObject == null) return;
            
            StubWorldObject ctrl = wm.WorldObject as StubWorldObject;
            
            if(ctrl == null) return;

            ctrl.X = x;
            // The y argument is stored in Z, so the stub's ground plane is X/Z. The starting X and
            // Z are kept as well.
            ctrl.Z = y;
            ctrl.Rot = rotDegrees;
            ctrl.StartX = x;
            ctrl.StartZ = y;
            
        }
        

        public override void CullVisibilityNear(GameState gs, float x, float z, float maxDistance = 100.0f, int maxChanges = 20)
        {
            
        }
        
        public override void Create(GameState gs, MonsterGenData md, GameStateObjectDelegate handler)
        {
            // Passes creation straight to the base InnerCreate.
            InnerCreate(gs,md, handler);
            
        }


        #endregion
        public override void UpdateWorldObject(GameState gs, IWorldMonster wm, StubWorldObject sw, bool forceMove = false)
        {
            if(gs == null || wm == null || sw == null) return;
            StubWorldObject ctrl = wm.WorldObject as StubWorldObject;
            
            if(ctrl == null) return;
            // Copies speed, rotation and X/Z position from the incoming stub onto the monster's
            // own stub; forceMove is not used.
            ctrl.Speed = sw.Speed;
            ctrl.Rot = sw.Rot;
            ctrl.X = sw.X;
            ctrl.Z = sw.Z;
            

        }
        
        #endregion
        
        /// <summary>
        /// Delete the monster named by the command's monster id.
        /// </summary>
        /// <param name="gs"></param>
        /// <param name="comm"></param>
        /// <returns></returns>
        public Result DeleteMonsterComm(GameState gs, Command comm)
        {
            if (gs == null || gs.fact == null || comm == null)
            {
                return new Result("Missing DM data",false);
            }
            // The "monsterid" command variable is the id passed to FindMonster, and it is returned
            // as Data on success.
            string res = comm.GetVar("monsterid");
            IWorldMonster wm = FindMonster(gs,res);
            if(wm == null) return new Result("no such monster",false);
            Destroy(gs,wm);            
            return new Result(){Ok = true,Data = res};
        }
    }
}
