/*
 * Changes which skin a character wears in a given slot, both in storage and on the in-memory
 * character. ChangeSkinTypeComm validates the command and replaces the stored skin row for that
 * slot under the character's appearance record. It then calls ChangeSkinType to swap the matching
 * entry in gs.ch.SkinTypes. A slot is meant to hold one skin, so an earlier entry for the same
 * slot is removed before the new one is added.
 */
using System.Collections.Generic;
using Domain;
using Common;
using Domain.Pelnevik;

namespace Services.Pelnevik
{
  public class CharacterSkinService : ICharacterSkinService
  {

        
        public Result ChangeSkinTypeComm(GameState gs, Command comm)
        {
                if (Params.Bad(gs, comm)) return Params.Failure(gs, comm);
                if (gs.ch == null) return new Result("No character found");

                // A missing or non-positive skinid stops here with "No skin selected", the same
                // message as an id that has no SkinType in gs.data.
                int skintypeid = comm.GetInt("skinid");

                if (skintypeid <= 0) return new Result("No skin selected");                

                SkinType stype = gs.data.Get<SkinType>(skintypeid);

                if(stype==null) return new Result("No skin selected");

                // If either repository is absent or the character has no appearance row, storage
                // is left as it is and only the in-memory list below changes.
                IQueryRepository<PelnevikCharacterAppearance> repo = gs.repoFact.Find<PelnevikCharacterAppearance>() as IQueryRepository<PelnevikCharacterAppearance>;

                if(repo != null)
                {
                    // Only the first appearance record matching the character id is used.
                    IList<PelnevikCharacterAppearance> cas = repo.QueryOnOneField("ChId",gs.ch.Id.ToString(),false);

                    if(cas.Count > 0)
                    {
                        PelnevikCharacterAppearance ca = cas[0];

                        long appId = ca.Id;

                        IQueryRepository<PelnevikCharacterSkinTypes> repoSkins = gs.repoFact.Find<PelnevikCharacterSkinTypes>() as IQueryRepository<PelnevikCharacterSkinTypes>;

                        if(repoSkins != null)
                        {
                            IList<PelnevikCharacterSkinTypes> skins = repoSkins.LoadAll(appId.ToString());

                            // Deletes every stored row in the new skin's slot, so a second change
                            // to the same slot replaces the skin instead of adding another.
                            foreach(PelnevikCharacterSkinTypes skin in skins)
                            {
                                if(skin.SkinType == stype.Slot)
                                    repoSkins.Delete(skin);
                            }

                            PelnevikCharacterSkinTypes csk = new PelnevikCharacterSkinTypes();
                            csk.Id = 0;
                            csk.CharacterId = appId;
                            csk.SkinType = stype.Slot;
                            csk.SkinNameId = stype.NameId;

                            repoSkins.Save(csk);
                        }

                    }
                }
                

                // Ok in the result comes only from the in-memory change, and Msg is "Ok" even when
                // the storage step above was skipped.
                bool changed = ChangeSkinType(gs, skintypeid);

                return new Result() { Ok = changed, Name = "ChangeSkinType", Msg = "Ok", Data = stype };
                
                
        }

        public bool ChangeSkinType(GameState gs, int skintypeid)
        {
            // Repeats the character, id and lookup checks so the method can be called without the
            // command wrapper.
            if (gs.ch == null)
            {
                return false; 
            }
            if (skintypeid <= 0)
            {
                return false; 
            }

            SkinType stype = gs.data.Get<SkinType>(skintypeid);
            if (stype == null)
            {
                return false; 
            }

            IList<SkinType> skinslist = gs.ch.SkinTypes;

            if (skinslist != null)
            {
                SkinType stype1 = new SkinType();
                // With several entries in the same slot, stype1 ends as the last of them, and only
                // that one is removed.
                foreach (SkinType item in skinslist)
                {
                    if (item.Slot == stype.Slot)
                    {
                        stype1 = item;//custom refresh support
                    }
                }
                if (stype1 != null)
                {
                    gs.ch.SkinTypes.Remove(stype1);//custom refresh support
                }
            }
            gs.ch.SkinTypes.Add(stype);

            return true;
        }

  }
}
