/*
 * Serves animal data on the client side. The load methods send a named command through
 * ClientCommandService and return null, so their results do not come back from these calls.
 * LoadSimple is the only lookup answered locally, from the game data's core animal list and then
 * from the game state's full animals. Each write method returns false without sending anything,
 * and the eligible-animals and list loads return empty lists.
 */
using Domain.Vhorse;
using Services;
using Services.Vhorse;
using Domain;
using System.Collections.Generic;
using Domain.Rpg;
using UnityEngine;

public class VhorseUnityAnimalDataService:BaseAnimalDataService
{
	public VhorseUnityAnimalDataService()
	{
	}

	/// <summary>
	/// The query parameters go to the server unchanged as the command's data.
	/// </summary>
	public override IList<Animal> GlobalSearch(GameState gs, IList<QueryParams> parameters)
	{
		ClientCommandService ccs = gs.fact.GetInstance<ClientCommandService>();
		Command comm = new Command();

		comm.Name = "GlobalSearch";
		comm.Data = parameters;
		ccs.GetData(gs,comm);

		return null;
	}
	public override IList<Animal> LoadChildren(GameState gs, long animalId)
	{
		ClientCommandService ccs = gs.fact.GetInstance<ClientCommandService>();
		Command comm = new Command();

		comm.Name = "LoadChildren";
		// The id is sent as a decimal string, so 42 becomes "42".
		comm.SetVar("animalid",animalId+"");
		ccs.GetData(gs,comm);

		return null;
	}

	public override IList<Animal> LoadFromList(GameState gs, IList<long> horseIds)
	{
		return new System.Collections.Generic.List<Animal>();
	}

	public override AnimalFull LoadFull(GameState gs, long animalId)
	{
		ClientCommandService ccs = gs.fact.GetInstance<ClientCommandService>();
		Command comm = new Command();

		comm.Name = "LoadFullAnimal";
		comm.SetVar("animalid",animalId+"");

		ccs.GetData(gs,comm);
		return null;
	}

	public override IList<Animal> LoadUserAnimals(GameState gs, long ownerId, string ChId)
	{

		ClientCommandService ccs = gs.fact.GetInstance<ClientCommandService>();
		Command comm = new Command();

		comm.Name = "LoadUserAnimals";
		comm.SetVar("userid",ownerId+"");
		// The character id goes as given, including null or empty.
		comm.SetVar("chid",ChId);
		ccs.GetData(gs,comm);

		return null;
	}
	public override Animal LoadSimple(GameState gs, long horseId)
	{
		if (gs == null)
		{
			return null;
		}

		VhorseGameData data = gs.data as VhorseGameData;

		if (data == null)
		{
			return null;
		}

		// The core list is searched first, so if id 7 is in both sources, the core list's entry is
		// returned.
		if (data.CoreAnimalList != null)
		{
			Animal an = data.CoreAnimalList.Find(delegate(Animal x) {
					return x.Id == horseId;
			});
			if (an != null)
			{
				return an;
			}
		}

		if (gs.fullAnimals != null)
		{
			foreach (AnimalFull aF in gs.fullAnimals)
			{
				// Full animals whose Data is null are skipped rather than matched.
				if (aF.Data!=null && aF.Data.Id == horseId)
				{
					return aF.Data;
				}
			}
		}


		return null;
	}


	/// <summary>
	/// Saves and value changes are not made from here; each reports false.
	/// </summary>
	public override bool Save(GameState gs, Animal horse)
	{
		return false;
	}


	public override bool SaveWithExtraRestrictions(GameState gs, Animal animal, List<QueryParams> extraParamsToCheck)
	{
		return false;
	}

	public override bool SetValue(GameState gs, long animalId, string fieldName, string val)
	{
		return false;
	}

	public override bool AddAmount(GameState gs, long animalId, string fieldName, double val)
	{
		return false;
	}

	public override IList<Animal> LoadeligibleEventAnimals(GameState gs, IList<AnimalFull> list, long eventId)
	{
		return new System.Collections.Generic.List<Animal>();
	}

	public override VhorseCharacterPublicView LoadViewingChar (GameState gs, long DataBaseUserId, string charId)
	{



		return null;
	}
}
