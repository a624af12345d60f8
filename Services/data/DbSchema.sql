-- Tables of the server's repository (Services.DbRepositoryFactory), run each time it starts.
-- One table per stored class, named <ClassName>s. Id is the key; Data holds the whole object as
-- JSON; every other column is a field that queries filter on, copied from the object on each
-- save. Numeric ids are handed out by the table (AUTOINCREMENT); text ids are given by the game.
-- A class not listed here gets a table of Id and Data when first used, and a column when a query
-- first filters on it.

PRAGMA journal_mode = WAL;

-- Accounts and characters: ids are text ("LocalUserId", "<userid>x1").
CREATE TABLE IF NOT EXISTS Users (Id TEXT PRIMARY KEY, DatabaseId INTEGER, Email TEXT, Name TEXT, NetworkId TEXT, Data TEXT);
CREATE TABLE IF NOT EXISTS VhorseUsers (Id TEXT PRIMARY KEY, DatabaseId INTEGER, Email TEXT, Name TEXT, NetworkId TEXT, Data TEXT);
CREATE TABLE IF NOT EXISTS GenrpgUsers (Id TEXT PRIMARY KEY, DatabaseId INTEGER, Email TEXT, Name TEXT, NetworkId TEXT, Data TEXT);
CREATE TABLE IF NOT EXISTS PelnevikCharacters (Id TEXT PRIMARY KEY, Data TEXT);
CREATE TABLE IF NOT EXISTS VhorseCharacters (Id TEXT PRIMARY KEY, Data TEXT);
CREATE TABLE IF NOT EXISTS GenrpgCharacters (Id TEXT PRIMARY KEY, Data TEXT);

-- The public database row of each user, keyed by the user's DatabaseId.
CREATE TABLE IF NOT EXISTS DataUsers (Id INTEGER PRIMARY KEY AUTOINCREMENT, UserId TEXT, Name TEXT, Data TEXT);
CREATE TABLE IF NOT EXISTS VhorseDataUsers (Id INTEGER PRIMARY KEY AUTOINCREMENT, UserId TEXT, Name TEXT, Data TEXT);
-- Vhorse's retirement owner (VhorseUserService.RetirementOwnerId, 3) holds retired and core animals,
-- so its row is kept and new users get the ids after it.
INSERT OR IGNORE INTO VhorseDataUsers (Id, UserId, Name, Data) VALUES (3, '', 'Retirement',
	'{"$type":"Domain.Vhorse.VhorseDataUser, Services","Id":3,"UserId":"","Name":"Retirement"}');

-- Friends: UserId owns the row.
CREATE TABLE IF NOT EXISTS Buddys (Id INTEGER PRIMARY KEY AUTOINCREMENT, UserId TEXT, BuddyId TEXT, Data TEXT);

-- Guilds (clubs). Raw queries join the member and animal tables as m and the guild table as g.
CREATE TABLE IF NOT EXISTS Guilds (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT, GuildTypeId INTEGER, OwnerId INTEGER, OwnerName TEXT, Data TEXT);
CREATE TABLE IF NOT EXISTS GuildMembers (Id INTEGER PRIMARY KEY AUTOINCREMENT, GuildId INTEGER, UserId INTEGER, Data TEXT);
CREATE TABLE IF NOT EXISTS GuildTiers (Id INTEGER PRIMARY KEY AUTOINCREMENT, GuildId INTEGER, Tier INTEGER, Data TEXT);
CREATE TABLE IF NOT EXISTS GuildApplications (Id INTEGER PRIMARY KEY AUTOINCREMENT, GuildId INTEGER, UserId INTEGER, Data TEXT);
CREATE TABLE IF NOT EXISTS PelnevikGuilds (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT, GuildTypeId INTEGER, OwnerId INTEGER, OwnerName TEXT, Data TEXT);
CREATE TABLE IF NOT EXISTS PelnevikGuildMembers (Id INTEGER PRIMARY KEY AUTOINCREMENT, GuildId INTEGER, UserId INTEGER, Data TEXT);
CREATE TABLE IF NOT EXISTS PelnevikGuildTiers (Id INTEGER PRIMARY KEY AUTOINCREMENT, GuildId INTEGER, Tier INTEGER, Data TEXT);
CREATE TABLE IF NOT EXISTS PelnevikGuildApplications (Id INTEGER PRIMARY KEY AUTOINCREMENT, GuildId INTEGER, UserId INTEGER, AnimalId INTEGER, Data TEXT);
CREATE TABLE IF NOT EXISTS PelnevikGuildAnimals (Id INTEGER PRIMARY KEY AUTOINCREMENT, GuildId INTEGER, AnimalId INTEGER, Data TEXT);
CREATE TABLE IF NOT EXISTS VhorseGuildAnimals (Id INTEGER PRIMARY KEY AUTOINCREMENT, GuildId INTEGER, AnimalId INTEGER, Data TEXT);

-- Animals, their bids and events.
CREATE TABLE IF NOT EXISTS Animals (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT, OwnerId INTEGER, ChId TEXT, BreedTypeId INTEGER,
	MotherId INTEGER, FatherId INTEGER, Age INTEGER, Price INTEGER, Flags INTEGER, Data TEXT);
CREATE INDEX IF NOT EXISTS AnimalsOwner ON Animals (OwnerId);
-- The core animals every horse game loads at setup (owner 3, the retirement owner): the foundation
-- pair (1, 2) and the wild pair (3, 4) that caught and claimed horses descend from.
INSERT OR IGNORE INTO Animals (Id, Name, OwnerId, ChId, BreedTypeId, MotherId, FatherId, Age, Price, Flags, Data) VALUES (1, 'Foundation Mare', 3, '', 1, 0, 0, 120, 0, 1,
	'{"$type":"Domain.Vhorse.Animal, Services","Id":1,"Name":"Foundation Mare","SpeciesTypeId":1,"BreedTypeId":1,"AnimalSkinId":0,"ColorName":"","OwnerId":3,"OwnerName":"","ChId":"","BreederId":3,"MotherId":0,"FatherId":0,"Age":120,"Energy":100,"Exp":0,"Price":0,"Flags":1,"AnimalLayers":[{"AnimalLayerTypeId":1,"AnimalTexturesId":2},{"AnimalLayerTypeId":2,"AnimalTexturesId":11},{"AnimalLayerTypeId":3,"AnimalTexturesId":41},{"AnimalLayerTypeId":4,"AnimalTexturesId":53},{"AnimalLayerTypeId":5,"AnimalTexturesId":65},{"AnimalLayerTypeId":6,"AnimalTexturesId":11}],"Stats":[{"AnimalStatTypeId":1,"Base":50.0,"Bonus":0.0},{"AnimalStatTypeId":2,"Base":50.0,"Bonus":0.0},{"AnimalStatTypeId":3,"Base":50.0,"Bonus":0.0},{"AnimalStatTypeId":4,"Base":50.0,"Bonus":0.0},{"AnimalStatTypeId":5,"Base":50.0,"Bonus":0.0},{"AnimalStatTypeId":6,"Base":50.0,"Bonus":0.0}],"AnimalSuitabilities":[{"BreedEventSuitabilityId":1,"SuitabilityAmount":5.0},{"BreedEventSuitabilityId":2,"SuitabilityAmount":5.0},{"BreedEventSuitabilityId":3,"SuitabilityAmount":5.0},{"BreedEventSuitabilityId":4,"SuitabilityAmount":5.0},{"BreedEventSuitabilityId":5,"SuitabilityAmount":5.0}]}');
INSERT OR IGNORE INTO Animals (Id, Name, OwnerId, ChId, BreedTypeId, MotherId, FatherId, Age, Price, Flags, Data) VALUES (2, 'Foundation Stallion', 3, '', 1, 0, 0, 120, 0, 0,
	'{"$type":"Domain.Vhorse.Animal, Services","Id":2,"Name":"Foundation Stallion","SpeciesTypeId":1,"BreedTypeId":1,"AnimalSkinId":0,"ColorName":"","OwnerId":3,"OwnerName":"","ChId":"","BreederId":3,"MotherId":0,"FatherId":0,"Age":120,"Energy":100,"Exp":0,"Price":0,"Flags":0,"AnimalLayers":[{"AnimalLayerTypeId":1,"AnimalTexturesId":3},{"AnimalLayerTypeId":2,"AnimalTexturesId":11},{"AnimalLayerTypeId":3,"AnimalTexturesId":43},{"AnimalLayerTypeId":4,"AnimalTexturesId":61},{"AnimalLayerTypeId":5,"AnimalTexturesId":74},{"AnimalLayerTypeId":6,"AnimalTexturesId":11}],"Stats":[{"AnimalStatTypeId":1,"Base":50.0,"Bonus":0.0},{"AnimalStatTypeId":2,"Base":50.0,"Bonus":0.0},{"AnimalStatTypeId":3,"Base":50.0,"Bonus":0.0},{"AnimalStatTypeId":4,"Base":50.0,"Bonus":0.0},{"AnimalStatTypeId":5,"Base":50.0,"Bonus":0.0},{"AnimalStatTypeId":6,"Base":50.0,"Bonus":0.0}],"AnimalSuitabilities":[{"BreedEventSuitabilityId":1,"SuitabilityAmount":5.0},{"BreedEventSuitabilityId":2,"SuitabilityAmount":5.0},{"BreedEventSuitabilityId":3,"SuitabilityAmount":5.0},{"BreedEventSuitabilityId":4,"SuitabilityAmount":5.0},{"BreedEventSuitabilityId":5,"SuitabilityAmount":5.0}]}');
INSERT OR IGNORE INTO Animals (Id, Name, OwnerId, ChId, BreedTypeId, MotherId, FatherId, Age, Price, Flags, Data) VALUES (3, 'Wild Mare', 3, '', 3, 0, 0, 120, 0, 1,
	'{"$type":"Domain.Vhorse.Animal, Services","Id":3,"Name":"Wild Mare","SpeciesTypeId":1,"BreedTypeId":3,"AnimalSkinId":0,"ColorName":"","OwnerId":3,"OwnerName":"","ChId":"","BreederId":3,"MotherId":0,"FatherId":0,"Age":120,"Energy":100,"Exp":0,"Price":0,"Flags":1,"AnimalLayers":[{"AnimalLayerTypeId":1,"AnimalTexturesId":2},{"AnimalLayerTypeId":2,"AnimalTexturesId":11},{"AnimalLayerTypeId":3,"AnimalTexturesId":11},{"AnimalLayerTypeId":4,"AnimalTexturesId":53},{"AnimalLayerTypeId":5,"AnimalTexturesId":65},{"AnimalLayerTypeId":6,"AnimalTexturesId":11}],"Stats":[{"AnimalStatTypeId":1,"Base":50.0,"Bonus":0.0},{"AnimalStatTypeId":2,"Base":50.0,"Bonus":0.0},{"AnimalStatTypeId":3,"Base":50.0,"Bonus":0.0},{"AnimalStatTypeId":4,"Base":50.0,"Bonus":0.0},{"AnimalStatTypeId":5,"Base":50.0,"Bonus":0.0},{"AnimalStatTypeId":6,"Base":50.0,"Bonus":0.0}],"AnimalSuitabilities":[{"BreedEventSuitabilityId":1,"SuitabilityAmount":5.0},{"BreedEventSuitabilityId":2,"SuitabilityAmount":5.0},{"BreedEventSuitabilityId":3,"SuitabilityAmount":5.0},{"BreedEventSuitabilityId":4,"SuitabilityAmount":5.0},{"BreedEventSuitabilityId":5,"SuitabilityAmount":5.0}]}');
INSERT OR IGNORE INTO Animals (Id, Name, OwnerId, ChId, BreedTypeId, MotherId, FatherId, Age, Price, Flags, Data) VALUES (4, 'Wild Stallion', 3, '', 3, 0, 0, 120, 0, 0,
	'{"$type":"Domain.Vhorse.Animal, Services","Id":4,"Name":"Wild Stallion","SpeciesTypeId":1,"BreedTypeId":3,"AnimalSkinId":0,"ColorName":"","OwnerId":3,"OwnerName":"","ChId":"","BreederId":3,"MotherId":0,"FatherId":0,"Age":120,"Energy":100,"Exp":0,"Price":0,"Flags":0,"AnimalLayers":[{"AnimalLayerTypeId":1,"AnimalTexturesId":7},{"AnimalLayerTypeId":2,"AnimalTexturesId":11},{"AnimalLayerTypeId":3,"AnimalTexturesId":11},{"AnimalLayerTypeId":4,"AnimalTexturesId":58},{"AnimalLayerTypeId":5,"AnimalTexturesId":71},{"AnimalLayerTypeId":6,"AnimalTexturesId":76}],"Stats":[{"AnimalStatTypeId":1,"Base":50.0,"Bonus":0.0},{"AnimalStatTypeId":2,"Base":50.0,"Bonus":0.0},{"AnimalStatTypeId":3,"Base":50.0,"Bonus":0.0},{"AnimalStatTypeId":4,"Base":50.0,"Bonus":0.0},{"AnimalStatTypeId":5,"Base":50.0,"Bonus":0.0},{"AnimalStatTypeId":6,"Base":50.0,"Bonus":0.0}],"AnimalSuitabilities":[{"BreedEventSuitabilityId":1,"SuitabilityAmount":5.0},{"BreedEventSuitabilityId":2,"SuitabilityAmount":5.0},{"BreedEventSuitabilityId":3,"SuitabilityAmount":5.0},{"BreedEventSuitabilityId":4,"SuitabilityAmount":5.0},{"BreedEventSuitabilityId":5,"SuitabilityAmount":5.0}]}');
CREATE TABLE IF NOT EXISTS AnimalBidss (Id INTEGER PRIMARY KEY AUTOINCREMENT, AnimalId INTEGER, BidderId INTEGER, Data TEXT);
CREATE TABLE IF NOT EXISTS Events (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT, HostId INTEGER, EventTypeId INTEGER, SpeciesTypeId INTEGER,
	ClassTypeId INTEGER, BreedTypeId INTEGER, Completed INTEGER, Data TEXT);

-- The public look of characters: appearance rows by user and character, their skins and equipment
-- by appearance row (CharacterId).
CREATE TABLE IF NOT EXISTS PelnevikCharacterAppearances (Id INTEGER PRIMARY KEY AUTOINCREMENT, UserId INTEGER, ChId TEXT, Data TEXT);
CREATE TABLE IF NOT EXISTS PelnevikCharacterSkinTypess (Id INTEGER PRIMARY KEY AUTOINCREMENT, CharacterId INTEGER, Data TEXT);
CREATE TABLE IF NOT EXISTS PelnevikCharacterEquipments (Id INTEGER PRIMARY KEY AUTOINCREMENT, CharacterId INTEGER, Data TEXT);
CREATE TABLE IF NOT EXISTS VhorseCharacterAppearances (Id INTEGER PRIMARY KEY AUTOINCREMENT, UserId INTEGER, ChId TEXT, Data TEXT);
CREATE TABLE IF NOT EXISTS VhorseCharacterSkinTypess (Id INTEGER PRIMARY KEY AUTOINCREMENT, CharacterId INTEGER, Data TEXT);
CREATE TABLE IF NOT EXISTS VhorseCharacterEquipments (Id INTEGER PRIMARY KEY AUTOINCREMENT, CharacterId INTEGER, Data TEXT);

-- Worlds and their zones, kept under ids the world services compose ("World1").
CREATE TABLE IF NOT EXISTS Worlds (Id TEXT PRIMARY KEY, Data TEXT);
CREATE TABLE IF NOT EXISTS ZoneLists (Id TEXT PRIMARY KEY, Data TEXT);
CREATE TABLE IF NOT EXISTS Maps (Id TEXT PRIMARY KEY, Data TEXT);
CREATE TABLE IF NOT EXISTS WorldSimActionLists (Id TEXT PRIMARY KEY, Data TEXT);
