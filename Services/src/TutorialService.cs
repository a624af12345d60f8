/*
 * Tracks a character's progress through data-defined tutorials and gates what the player may do
 * while one is running. The open tutorial is always found by scanning the character's Tutorials
 * list for the first entry not yet completed; every gate and step helper builds on that lookup.
 * StartTutorial opens or resumes an entry. FinishCurrentTutorialStep pays the step's rewards and
 * then either advances to the next step or calls FinishTutorial. Subclasses supply the arrow,
 * message and delay display and can override the hooks and gating checks.
 */
using System;
using System.Collections.Generic;
using Domain;
using Common;

namespace Services
{
    public abstract class TutorialService : ITutorialService
    {
        public Tutorial GetTutorialById(GameState gs, int tid) {
            if (gs == null || gs.data == null) return null;
            return gs.data.Get<Tutorial>(tid);
        }
        /// <summary>
        /// Returns the character's progress record for tutorial tid, matched by TutorialId, or null
        /// when the character has none yet.
        /// </summary>
        public CharacterTutorial GetCharacterTutorial(GameState gs, int tid) {
            if (gs == null || gs.ch == null) return null;
            if (gs.ch.Tutorials == null) return null;
            for (int i = 0; i < gs.ch.Tutorials.Count; i++) {
                if (gs.ch.Tutorials[i].TutorialId == tid) {
                    return gs.ch.Tutorials[i];
                }
            }
            return null;
        }
        /// <summary>
        /// The first entry in list order that is not completed counts as the open tutorial.
        /// StartTutorial refuses to open a different tutorial while one is unfinished, which keeps
        /// this first-match rule meaningful.
        /// </summary>
        public CharacterTutorial GetCurrentTutorial(GameState gs) {
            if (gs == null || gs.ch == null) return null;
            if (gs.ch.Tutorials == null) return null;
            for (int i = 0; i < gs.ch.Tutorials.Count; i++) {
                if (! gs.ch.Tutorials[i].Completed) return gs.ch.Tutorials[i];
            }
            return null;
        }
        /// <summary>
        /// A tutorial the character never started counts as not completed.
        /// </summary>
        public bool HaveCompletedTutorial(GameState gs, int tid) {
            CharacterTutorial ct = this.GetCharacterTutorial(gs, tid);
            if (ct != null && ct.Completed) return true;
            return false;
        }

        /// <summary>
        /// True only when the open tutorial's current step has at least one Command-type action.
        /// The step is looked up here only to rule out a missing step or a null action list.
        /// </summary>
        public bool HaveTutorialCommand(GameState gs) {
            if (gs == null) return false;
            CharacterTutorial currTut = this.GetCurrentTutorial(gs);
            if (currTut == null) return false;
            TutorialStep step = this.GetCurrentStep(gs, currTut);
            if (step == null || step.Actions == null) return false;
            IList<TutorialStepAction> actions = this.GetCurrentActions(gs, TutorialStepActionTypes.Command);
            if (actions != null && actions.Count > 0) return true;
            return false;
        }
        /// <summary>
        /// With no Command actions on the current step, every command is allowed. Otherwise the
        /// command passes only if some action names it. Example: with an action of Name "move" and
        /// Args "north", a "move" command whose key var is "north" is allowed, while key "south"
        /// matches nothing and is refused.
        /// </summary>
        public virtual bool CanPerformTutorialCommand(GameState gs, Command comm) {
            if (gs == null) return false;
            if (comm == null || string.IsNullOrEmpty(comm.Name)) return false;
            CharacterTutorial currTut = this.GetCurrentTutorial(gs);
            if (currTut == null) return false;
            TutorialStep step = this.GetCurrentStep(gs, currTut);
            if (step == null || step.Actions == null) return false;
            IList<TutorialStepAction> actions = this.GetCurrentActions(gs, TutorialStepActionTypes.Command);
            // An empty restriction list places no limit on commands, which is different from the
            // "none" action that blocks them all.
            if (actions == null || actions.Count < 1) return true;
            foreach (TutorialStepAction action in actions) {
                //don't allow anything
                if (action.Name == "none") {
                    return false;
                }
                //only the named command
                if (action.Name != comm.Name) {
                    continue;
                }
                //allow a specific key
                if (string.IsNullOrEmpty(action.Args)) return true;
                if (action.Args == comm.GetVar("key")) return true;
                continue;
            }
            return false;
        }

        /// <summary>
        /// Same check as HaveTutorialCommand, but it looks for Button-type actions instead.
        /// </summary>
        public bool HaveTutorialButton(GameState gs) {
            if (gs == null) return false;
            CharacterTutorial currTut = this.GetCurrentTutorial(gs);
            if (currTut == null) return false;
            TutorialStep step = this.GetCurrentStep(gs, currTut);
            if (step == null || step.Actions == null) return false;
            IList<TutorialStepAction> actions = this.GetCurrentActions(gs, TutorialStepActionTypes.Button);
            if (actions != null && actions.Count > 0) return true;
            return false;
        }

        public virtual bool CanClickButton(GameState gs, string buttonName) {
            return true;
        }

        public virtual void OnClickButton(GameState gs, string buttonName) {

        }
        /// <summary>
        /// Returns null for a completed tutorial, so callers treat a finished tutorial as having no
        /// current step.
        /// </summary>
        public TutorialStep GetCurrentStep(GameState gs, CharacterTutorial ct) {
            if (gs == null || gs.data == null || ct == null) return null;
            if (ct.Completed) return null;
            Tutorial t = gs.data.Get<Tutorial>(ct.TutorialId);
            if (t == null) return null;
            return t.GetStep(ct.CurrentTutorialStepId);
        }

        public abstract void ShowArrow(GameState gs, string dir, float x, float y);
        public abstract void HideAllArrows(GameState gs);
        public abstract void ShowMessage(GameState gs, string msg, float x, float y);
        public abstract void HideMessage(GameState gs);
        public abstract void StartDelay(GameState gs, float delaySeconds);

        /// <summary>
        /// Reads the tutorial name from the command's "tutorialname" var and names the result so
        /// the caller can tell which command produced it.
        /// </summary>
        public virtual Result StartTutorialComm(GameState gs, Command comm) {
            if (Params.Bad(gs, comm)) return Params.Failure(gs, comm);
            string tutorialName = comm.GetVar("tutorialname");
            Result r = StartTutorial(gs, tutorialName);
            if (r != null) r.Name = "StartTutorial";
            return r;
        }

        /// <summary>
        /// Refusals (unknown tutorial, a different tutorial already open, already completed) return
        /// a message result with Ok set true. On success the result's Data holds the progress
        /// record.
        /// </summary>
        public virtual Result StartTutorial(GameState gs, string name, bool allowRestart=false) {
            if (Params.GSBad(gs)) {
                return Params.GSFailure(gs);
            }
            
            Tutorial tut = gs.data.GetTutorial(name);
            if (tut == null) return new Result("That tutorial doesn't exist", false){Ok=true};
            int tid = tut.Id;

            CharacterTutorial currTut = this.GetCurrentTutorial(gs);
            if (currTut != null && currTut.TutorialId != tid) {
                return new Result("You're already doing a tutorial!", false){Ok=true};
            }

            CharacterTutorial ct = null;
            ct = this.GetCharacterTutorial(gs, tid);
            // Unless allowRestart is set, a completed tutorial cannot be started again.
            if (!allowRestart && ct != null && ct.Completed) return new Result("You've already completed this tutorial", false){Ok=true};

            bool restartingTutorial = false;
            // An existing record is reopened. A completed one restarts at step 1, while an
            // unfinished one resumes at its stored step. Either way the hook is told this is a
            // restart.
            if (!restartingTutorial && ct != null) {
                restartingTutorial = true;
                if (ct.Completed) ct.CurrentTutorialStepId = 1;
                ct.Completed = false;
            }
            // First start: a new record at step 1 is appended to the character's list, and the
            // list is created if the character has none.
            if (ct == null) {
                ct = new CharacterTutorial{ TutorialId = tid };
                ct.CurrentTutorialStepId = 1;
                ct.Completed = false;
                if (gs.ch.Tutorials == null) gs.ch.Tutorials = new List<CharacterTutorial>();
                gs.ch.Tutorials.Add(ct);
            }

            // The hook runs before the current step starts, so the step sees the record already
            // opened.
            OnStartTutorial(gs, tut, restartingTutorial);
            this.StartCurrentTutorialStep(gs);
            return new Result(){
                Name = "StartTutorial",
                Ok=true,
                Data = ct
            };
        }

        public virtual void OnStartTutorial(GameState gs, Tutorial tut, bool restartingTutorial=false) {
            if (gs == null || gs.fact == null || tut == null) return;
        }

        /// <summary>
        /// Reads the tutorial id from the command's "tutorialid" int var.
        /// </summary>
        public virtual Result FinishTutorialComm(GameState gs, Command comm) {
            if (Params.Bad(gs, comm)) return Params.Failure(gs, comm);
            int tid = comm.GetInt("tutorialid");
            Result r = FinishTutorial(gs, tid);
            if (r != null) r.Name = "FinishTutorial";
            return r;
        }

        /// <summary>
        /// Refuses when the named tutorial is not the open one or when its current step cannot be
        /// the last. Any exception is added to gs.rs and the method returns null instead of a
        /// result.
        /// </summary>
        public virtual Result FinishTutorial(GameState gs, int tid) {
            try {
                if (Params.GSBad(gs)) return Params.GSFailure(gs);

                Tutorial tut = gs.data.Get<Tutorial>(tid);
                if (tut == null) return new Result("That tutorial doesn't exist", false);

                CharacterTutorial currTut = this.GetCurrentTutorial(gs);
                if (currTut == null) return new Result("You aren't doing this tutorial!", false){Ok=true};

                if (currTut.TutorialId != tid) return new Result("You aren't on this tutorial!", false){Ok=true};

                if (currTut != null && currTut.Completed) return new Result("You already completed this tutorial!", false){Ok=true};

                // If the stored step id does not resolve to a step, the last-step check is skipped
                // and the tutorial is finished anyway.
                TutorialStep tstep = tut.GetStep(currTut.CurrentTutorialStepId);
                if (tstep != null) {
                    if (! this.CanBeLastStep(tstep))
                        return new Result("This isn't the end of the tutorial.", false){Ok=true};
                }

                // The record is marked completed before the hook and the log entry run, so both
                // see the tutorial as finished.
                currTut.Completed = true;
                OnFinishTutorial(gs, tut);

                ILogService log = gs.fact.GetInstance<ILogService>();
                log.AddPlayerActionLog(gs, "Tutorial", tid.ToString(), false, false);

                return new Result(){
                    Ok=true,
                    Data = currTut
                };
            } catch (Exception ex) {
                gs.rs.AddResult(new Result("exception in FinishTutorial: " + ex.Message + "\n" + ex.StackTrace, false));
            }
            return null;
        }

        public virtual bool CanBeLastStep(TutorialStep step) {
            return true;
        }

        public virtual void OnFinishTutorial(GameState gs, Tutorial tut) {
            if (gs == null || gs.fact == null || tut == null) return;
        }

        public virtual bool StartCurrentTutorialStep(GameState gs) {
            return true;
        }

        /// <summary>
        /// Completes the open tutorial's current step. Rewards with a positive Quantity go to the
        /// character, and the step's ExpReward is added as currency. Then the tutorial moves on to
        /// the step named by NextId, or finishes when that id resolves to no step. The character is
        /// saved last so the rewards and the new step id are stored together.
        /// </summary>
        public bool FinishCurrentTutorialStep(GameState gs) {
            if (Params.GSBad(gs)) return false;
            CharacterTutorial currTut = this.GetCurrentTutorial(gs);
            if (currTut == null) return false;
            Tutorial tut = gs.data.Get<Tutorial>(currTut.TutorialId);
            if (tut == null) return false;
            TutorialStep step = tut.GetStep(currTut.CurrentTutorialStepId);
            if (step == null) return false;

            EntityService entityService = gs.fact.GetInstance<EntityService>();
            foreach (TutorialRewards reward in step.Rewards) {
                if (reward.Quantity > 0) {
                    entityService.GiveReward(gs, reward.EntityTypeId, reward.EntityKey, reward.Quantity, false);
                }
            }

            CurrencyService currencyService = gs.fact.GetInstance<CurrencyService>();
            currencyService.AddCurrency(gs, 3, step.ExpReward, 0, 0, 0, 0L, "", false, true, false, "");

            TutorialStep nextStep = tut.GetStep(step.NextId);
            if (nextStep == null) {
                // At this point the record is still open and still points at the step just done,
                // so FinishTutorial checks CanBeLastStep against that step.
                this.FinishTutorial(gs, tut.Id);
            } else {
                currTut.CurrentTutorialStepId = nextStep.Id;
                this.StartCurrentTutorialStep(gs);
            }

            ICharacterService charService = gs.fact.GetInstance<ICharacterService>();
            charService.Save(gs.ch, gs.repoFact, "");
            return true;
        }

        /// <summary>
        /// Always returns a list and never null, empty when there is no open tutorial or step.
        /// Passing TutorialStepActionTypes.None returns every action of the current step.
        /// </summary>
        public IList<TutorialStepAction> GetCurrentActions(GameState gs, TutorialStepActionTypes atype) {
			IList<TutorialStepAction> actions = new List<TutorialStepAction>();
            if (gs == null || gs.data == null) return actions;

            CharacterTutorial currTut = this.GetCurrentTutorial(gs);
            if (currTut == null) return actions;

            Tutorial t = gs.data.Get<Tutorial>(currTut.TutorialId);
            if (t == null) return actions;

            TutorialStep step = t.GetStep(currTut.CurrentTutorialStepId);
            if (step == null) return actions;
            if (step.Actions == null || step.Actions.Count < 1) return actions;
            foreach (TutorialStepAction action in step.Actions) {
                if (atype == TutorialStepActionTypes.None || action.ActionType == atype) {
                    actions.Add(action);
                }
            }
            return actions;
        }

        /// <summary>
        /// Not being in a tutorial allows any move. Any CombatMoveBlock action blocks all moves.
        /// With CombatMove actions present, only a listed piece may move. Example: actions named
        /// "3" and "7" allow pieceId 7 and refuse pieceId 5. A "none" name, in any letter case,
        /// refuses every piece.
        /// </summary>
        public bool CanMovePiece(GameState gs, int pieceId) {
            if (gs == null || gs.fact == null || gs.user == null || gs.ch == null) return false;
            CharacterTutorial currTut = this.GetCurrentTutorial(gs);
            if (currTut == null) return true; //not in a tut

            IList<TutorialStepAction> actions = this.GetCurrentActions(gs, TutorialStepActionTypes.CombatMoveBlock);
            if (actions != null && actions.Count > 0) return false;

            actions = this.GetCurrentActions(gs, TutorialStepActionTypes.CombatMove);
            if (actions == null || actions.Count < 1) return true; //no cant move block
            bool ok = false;
            foreach (TutorialStepAction action in actions) {
                if (action.Name == null) continue;
                if (action.Name.ToLower() == "none") return false; //cant move any
                if (action.Name == pieceId.ToString()) {
                    ok = true;
                    break;
                }
            }
            return ok;
        }
    }
}
