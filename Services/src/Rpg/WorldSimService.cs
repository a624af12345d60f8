/*
 * Runs one tick of world simulation for a WorldSimGameState. It reloads game data and rebuilds the
 * in-memory list of full worlds from the data's world stubs. It then applies newly logged player
 * actions and runs the creature and vegetation simulations, before writing worlds, zone lists and
 * dirty action lists back. Collaborating services are resolved from the state's factory on each
 * call rather than held in fields. The one piece of instance state is a flag that makes the tick
 * skip saving if RefreshGameData is called after the tick resets it.
 */
using System.Collections.Generic;
using Common;
using Domain;
using Domain.Rpg;
using Services.Rpg.WorldSim;

namespace Services.Rpg
{
    /// <summary>
    /// This service is for simulating time passing and the results of that (even when its only a part of the whole world that's changing)
    /// </summary>
    public class WorldSimService : IService
    {
        public string WorldSimQueueName = "WorldSimQueue";

        public float FactionMemberKillStrengthValue = 0.0001f;

        // To avoid saving data when we dont need to
        private bool _refreshGameData = false;

        /// <summary>
        /// Returns true only when the factory, repository factory, settings, RpgGameData game data,
        /// world list and action dictionary are all present. The update steps share this
        /// precondition, so a tick in which LoadWorlds returned before creating the action
        /// dictionary does no simulation.
        /// </summary>
        public static bool OkWorldSimGameState(WorldSimGameState gs)
        {
            if (!(gs != null && gs.fact != null && gs.repoFact != null && gs.settings != null) || gs.data == null) return false;
            RpgGameData gd = gs.data as RpgGameData;
            if (gd == null) return false;
            if (gs.worlds == null || gs.actions == null) return false;
            return true;
        }

        public void LoadWorlds(GameState gsIn)
        {
            // Any state that is not a WorldSimGameState is ignored entirely.
            if (!(gsIn is WorldSimGameState)) return;
            WorldSimGameState gs = gsIn as WorldSimGameState;

            if (gs.worlds == null) gs.worlds = new List<FullWorld>();
            if (!(gs.data is RpgGameData)) return;
            RpgGameData gd = gs.data as RpgGameData;
            // Without world stubs it returns here, before the action dictionary is created and
            // before the world list is replaced.
            if (gd.WorldStubs == null) return;
            // gs.worlds cannot b null



            if (gs.actions == null) gs.actions = new Dictionary<string, WorldSimActionList>();

            IWorldService ws = gs.fact.GetInstance<IWorldService>();
            IZoneService zs = gs.fact.GetInstance<IZoneService>();
            WorldSimActionService was = gs.fact.GetInstance<WorldSimActionService>();

            // Make sure we wont save things we fail to load.
            gs.worlds = new List<FullWorld>();

            foreach (WorldStub ws2 in gd.WorldStubs)
            {
                World w = ws.LoadWorld(gs, ws2.Id);
                if (w == null) continue;
                ZoneList zl = zs.LoadZoneList(gs, ws2.Id);
                // A world with no zone list or no zone data is dropped whole rather than kept
                // without zones.
                if (zl == null || zl.Data == null)
                {

                    continue;
                }

                FullWorld fw = new FullWorld();
                fw.world = w;
                fw.zones = zl;
                gs.worlds.Add(fw);
            }
        }

        public void SaveWorlds(GameState gsIn)
        {
            if (!(gsIn is WorldSimGameState)) return;
            WorldSimGameState gs = gsIn as WorldSimGameState;

            if (gs.worlds == null) gs.worlds = new List<FullWorld>();
            if (!(gs.data is RpgGameData)) return;
            RpgGameData gd = gs.data as RpgGameData;


            IWorldService ws = gs.fact.GetInstance<IWorldService>();
            IZoneService zs = gs.fact.GetInstance<IZoneService>();
            WorldSimActionService was = gs.fact.GetInstance<WorldSimActionService>();

            // Check the time to see what has changed

            // Write out the world and zone we have
            if (gs.worlds != null)
            {
                // For all worlds
                foreach (FullWorld fw in gs.worlds)
                {


                    if (fw.world != null)
                    {
                        // Reloads the stored copy to compare save times, and the continue skips
                        // both the world and its zone list. For example, stored LastSaveTime 200
                        // against 150 in memory means nothing is written for that world. Equal
                        // times still save, because the test is strictly greater.
                        World nw = ws.LoadWorld(gs, fw.world.Id);
                        if (nw != null && nw.LastSaveTime > fw.world.LastSaveTime)
                        {
                            continue;
                        }
                        ws.SaveWorld(gs, fw.world);

                        if (fw.zones != null)
                        {
                            ZoneList zl = zs.LoadZoneList(gs, fw.world.Id);
                            // This check runs after the world has already been saved, so a newer
                            // stored zone list skips only the zone write.
                            if (zl != null && zl.LastSaveTime > fw.zones.LastSaveTime)
                            {
                                continue;
                            }
                            zs.SaveZoneList(gs, fw.zones);
                        }

                    }
                }
            }
            // Write out the dirty zones
            if (gs.actions != null)
            {
                foreach (string k in gs.actions.Keys)
                {
                    WorldSimActionList wal = gs.actions[k];
                    // Only action lists marked dirty are written, and each is marked clean before
                    // its write is attempted.
                    if (wal.IsDirty)
                    {
                        wal.IsDirty = false;
                        was.SaveCompletedActionsList(gs, gs.actions[k]);
                    }
                }
            }
        }
        /// <summary>
        /// Only sets the flag, and the parameter is not used. A call during a tick, after
        /// ExecuteWorldSimTick resets the flag, makes that tick skip SaveWorlds.
        /// </summary>
        public void RefreshGameData(GameState gs)
        {
            _refreshGameData = true;
        }

        /// <summary>
        /// Do the sim for all worlds
        /// </summary>
        /// <param name="gs">the game state to simulate</param>
        public void ExecuteWorldSimTick(WorldSimGameState gs)
        {
            // Without a factory, repository factory or settings, the tick does nothing at all,
            // including no load and no save.
            if (!(gs != null && gs.fact != null && gs.repoFact != null) || gs.settings == null) return;
            IGameDataService gds = gs.fact.GetInstance<IGameDataService>();

            // Resetting the flag here means only a refresh requested during this tick's load and
            // update stops the save.
            _refreshGameData = false;
            // update in case of change
            gs.data = gds.GetGameData(gs.fact, gs.repoFact, gs.settings, false);

            LoadWorlds(gs);

            // Get all the actions from the latest set of them
            IList<WorldSimAction> actions = GetLatestPlayerActions(gs);
            // Parse the latest actions against the current game Data


            UpdateWorlds(gs, actions);

            // Check flag - if a refresh was requested, don't save
            if (_refreshGameData)
            {
                return;
            }

            _refreshGameData = false;
            SaveWorlds(gs);
        }

        protected IList<WorldSimAction> GetLatestPlayerActions(GameState gs)
        {
            // A missing factory or repository factory yields an empty list, so processing
            // continues with no actions.
            if (!(gs != null && gs.fact != null) || gs.repoFact == null) return new List<WorldSimAction>();
            IWorldSimLogService scheduler = gs.fact.GetInstance<IWorldSimLogService>();

            return scheduler.GetNewActions(gs);
        }


        protected void UpdateWorlds(WorldSimGameState gs, IList<WorldSimAction> actions)
        {
            if (!OkWorldSimGameState(gs)) return;

            // Player actions are applied before the creature, vegetation and faction steps run.
            ProcessActions(gs, actions);

            UpdateCreatures(gs);

            UpdateVegetation(gs);

            UpdateFactions(gs);
        }

        protected void ProcessActions(WorldSimGameState gs, IList<WorldSimAction> actions)
        {
            if (gs == null || gs.fact == null) return;
            WorldSimActionService wsas = gs.fact.GetInstance<WorldSimActionService>();

            wsas.ProcessNewActions(gs, actions);
        }

        protected void UpdateCreatures(WorldSimGameState gs)
        {
            // The RpgGameData check repeats one already made inside OkWorldSimGameState; the
            // actual work is delegated to CreatureSimService from the factory.
            if (!OkWorldSimGameState(gs)) return;
            RpgGameData gd = gs.data as RpgGameData;
            if (gd == null) return;

            CreatureSimService creatureSim = gs.fact.GetInstance<CreatureSimService>();
            creatureSim.Update(gs);
        }

        protected void UpdateVegetation(WorldSimGameState gs)
        {
            // Same guard as the creature step, with the work delegated to PlantSimService from the
            // factory.
            if (!OkWorldSimGameState(gs)) return;
            RpgGameData gd = gs.data as RpgGameData;
            if (gd == null) return;

            PlantSimService plantSim = gs.fact.GetInstance<PlantSimService>();
            plantSim.Update(gs);
        }

        protected void UpdateFactions(WorldSimGameState gs)
        {
            if (!OkWorldSimGameState(gs)) return;
            RpgGameData gd = gs.data as RpgGameData;
            if (gd == null) return; // NO factions
        }
    }
}
