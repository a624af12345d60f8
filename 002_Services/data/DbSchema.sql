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
CREATE TABLE IF NOT EXISTS GenrpgCharacters (Id TEXT PRIMARY KEY, Data TEXT);

-- The public database row of each user, keyed by the user's DatabaseId.
CREATE TABLE IF NOT EXISTS DataUsers (Id INTEGER PRIMARY KEY AUTOINCREMENT, UserId TEXT, Name TEXT, Data TEXT);
CREATE TABLE IF NOT EXISTS VhorseDataUsers (Id INTEGER PRIMARY KEY AUTOINCREMENT, UserId TEXT, Name TEXT, Data TEXT);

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

-- Animals, their bids and events.
CREATE TABLE IF NOT EXISTS Animals (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT, OwnerId INTEGER, ChId TEXT, BreedTypeId INTEGER,
	MotherId INTEGER, FatherId INTEGER, Age INTEGER, Price INTEGER, Flags INTEGER, Data TEXT);
CREATE INDEX IF NOT EXISTS AnimalsOwner ON Animals (OwnerId);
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
