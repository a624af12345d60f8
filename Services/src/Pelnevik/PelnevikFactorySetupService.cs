/*
 * Registers the Pelnevik game's services in the object factory, so later lookups by interface or
 * class return these implementations. If the factory, repository factory or settings is null,
 * Setup returns before registering anything, including the base registrations. Otherwise the base
 * RPG registrations run first, and then each key below receives a newly built instance.
 */
using Domain;
using Domain.Rpg;

using Common;

using Domain.Pelnevik;
using Domain.Vhorse;
using Services.Guilds;
using Services.Rpg;
using Services.Vhorse;


namespace Services.Pelnevik
{
    public class PelnevikFactorySetupService : RpgFactorySetupService
    {
        public override void Setup(IObjectFactory fact, IRepositoryFactory repoFact, IGameSettings settings)
        {
            if (fact == null || repoFact == null || settings == null)
                return;

            // The base registrations run first, so any key that both the base and this method
            // register ends up with the instance injected here.
            base.Setup(fact, repoFact, settings);

            fact.Inject<IUserService>(new VhorseUserService());
            fact.Inject<ICharacterService>(new VhorseCharacterService());
            fact.Inject<IFriendService>(new PelnevikFriendService());

            fact.Inject<IGameDataService>(new PelnevikGameDataService());
            fact.Inject<IGameStateService>(new PelnevikGameStateService());
            fact.Inject<IAnimalDataService>(new AnimalDataService());
            fact.Inject<IVhorseEventDataService>(new VhorseEventDataService());

            // Several animal services are registered under their concrete class rather than an
            // interface, so callers must request the class itself.
            fact.Inject<AnimalBreedingService>(new AnimalBreedingService());
            fact.Inject<AnimalTrainingService>(new AnimalTrainingService());
            fact.Inject<AnimalNamingService>(new AnimalNamingService());
            fact.Inject<AnimalMovingService>(new AnimalMovingService());
            fact.Inject<AnimalMarketService>(new AnimalMarketService());
            fact.Inject<VhorseEventService>(new VhorseEventService());
            fact.Inject<IUserDataService>(new VhorseUserDataService());

            fact.Inject<ClientUserAnimalService>(new ClientUserAnimalService());

            fact.Inject<IGuildDataService>(new VhorseGuildDataService());
            fact.Inject<GuildService>(new VhorseGuildService());
            fact.Inject<IAnimalUpdateService>(new AnimalUpdateService());

            fact.Inject<IAddMonsterService>(new PelnevikAddMonsterService());
            fact.Inject<IAnimalService>(new AnimalService());
            fact.Inject<IWorldGenService>(new VhorseWorldGenService());
            fact.Inject<IWorldService>(new VhorseWorldService());
            fact.Inject<MonsterService>(new MonsterService());
            fact.Inject<ICharacterSkinService>(new CharacterSkinService());


            fact.Inject<IAnimalBidService>(new VhorseBidService());

            fact.Inject<IBuddyService>(new PelnevikBuddyService());

            // ICharacterService, PelnevikCharacterService and VhorseCharacterService each get a
            // separate VhorseCharacterService object, so the three keys share neither one instance
            // nor its fields.
            fact.Inject<PelnevikCharacterService>(new VhorseCharacterService());
            fact.Inject<VhorseCharacterService>(new VhorseCharacterService());
        }
    }
}
