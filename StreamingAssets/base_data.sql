-- The game's base data: the build runs this script into base_data.db (see src/Game.csproj, MakeBaseData).
PRAGMA user_version = 1;

CREATE TABLE character (id INTEGER PRIMARY KEY, name TEXT, price INTEGER, icon TEXT, wide_icon TEXT, skill_icon TEXT, bundle TEXT, prefab TEXT, tutorial TEXT, base_time INTEGER, growth_time INTEGER, add_time INTEGER,
	character_id INTEGER, store_id TEXT, max_health INTEGER DEFAULT 100, movement_ratio REAL DEFAULT 1.0, default_weapon TEXT DEFAULT '', better_char INTEGER DEFAULT -1, worse_char INTEGER DEFAULT -1,
	atk INTEGER DEFAULT 10, cri REAL DEFAULT 0.05, block INTEGER DEFAULT 0, eff REAL DEFAULT 1.0, move INTEGER DEFAULT 1, action INTEGER DEFAULT 1, description TEXT DEFAULT '', skill_description TEXT DEFAULT '', skin_description TEXT DEFAULT '', is_adult INTEGER DEFAULT 0);
INSERT INTO character (id, name, price, icon, wide_icon, skill_icon, bundle, prefab, tutorial, base_time, growth_time, add_time, character_id, store_id) VALUES
	(0, 'Hoplite', 0, 'icon_hoplite', 'wide_hoplite', 'skill_hoplite', 'Characters/UpgradeHoplite', 'Hoplite', 'TutorialHoplite', 600, 60, 60, 0, 'character_0'),
	(1, 'Archer', 150, 'icon_archer', 'wide_archer', 'skill_archer', 'Characters/UpgradeArcher', 'Archer', 'TutorialArcher', 600, 60, 60, 1, 'character_1'),
	(2, 'Oracle', 300, 'icon_oracle', 'wide_oracle', 'skill_oracle', 'Characters/UpgradeOracle', 'Oracle', 'TutorialOracle', 600, 60, 60, 2, 'character_2');

CREATE TABLE level_data (level INTEGER PRIMARY KEY, xp INTEGER, bonus_gem INTEGER, multiplier REAL, stamina INTEGER);
INSERT INTO level_data VALUES (0, 100, 1, 1.0, 3), (1, 150, 2, 1.1, 3), (2, 250, 3, 1.2, 4), (3, 400, 5, 1.35, 4), (4, 600, 8, 1.5, 5);

CREATE TABLE unlockables (id INTEGER PRIMARY KEY, progress REAL NOT NULL DEFAULT 0, status INTEGER NOT NULL DEFAULT 0, mission_desc TEXT, goal REAL);
INSERT INTO unlockables VALUES
	(0, 0, 1, 'unlock.default', 0), (1, 0, 0, 'unlock.kill', 500), (10, 0, 1, 'unlock.default', 0), (11, 0, 0, 'unlock.bounce', 300),
	(20, 0, 1, 'unlock.default', 0), (21, 0, 0, 'unlock.combo', 50),
	(100, 0, 0, 'almanac.kill', 10), (101, 0, 0, 'almanac.kill', 50), (102, 0, 0, 'almanac.kill', 10), (103, 0, 0, 'almanac.kill', 10);

CREATE TABLE skin (id INTEGER PRIMARY KEY, character_id INTEGER, name TEXT, effect_name TEXT, price INTEGER, animator TEXT, unlock_id INTEGER);
INSERT INTO skin VALUES
	(0, 0, 'Hoplite', '', 0, 'HopliteDefault', 0), (1, 0, 'Hoplite Overlord', 'overlord', 200, 'HopliteOverlord', 1),
	(10, 1, 'Archer', '', 0, 'ArcherDefault', 10), (11, 1, 'Archer Overlord', 'overlord', 200, 'ArcherOverlord', 11),
	(20, 2, 'Oracle', '', 0, 'OracleDefault', 20), (21, 2, 'Oracle Overlord', 'overlord', 200, 'OracleOverlord', 21);
CREATE VIEW skin_with_unlockables AS SELECT s.*, u.progress, u.status, u.mission_desc, u.goal FROM skin s JOIN unlockables u ON u.id = s.unlock_id;

CREATE TABLE bundle_content (bundle_id INTEGER, store_id TEXT, amount INTEGER);
INSERT INTO bundle_content VALUES (6, 'currency_gem', 50), (6, 'currency_coin', 1000), (6, 'relic_0', 1), (7, 'currency_gem', 200), (7, 'character_1', 1);

CREATE TABLE collectibles (id INTEGER PRIMARY KEY, name TEXT, description TEXT, icon TEXT);
INSERT INTO collectibles VALUES (0, 'collectible.egg', 'collectible.egg.desc', 'icon_egg'), (1, 'collectible.feather', 'collectible.feather.desc', 'icon_feather');

CREATE TABLE news (id INTEGER PRIMARY KEY, image_url TEXT, title TEXT, message TEXT, detail_dialog TEXT, add_param TEXT, click_action TEXT, click_message TEXT, validity_start INTEGER, validity_end INTEGER);
INSERT INTO news VALUES
	(1, 'news_welcome', 'Welcome', 'Fight the horde!', 'NewsDialog', '', 'shop shop_promotion', 'Open shop', 0, 4102444800),
	(2, 'news_old', 'Old news', 'This one has ended.', 'NewsDialog', '', 'stage 1', 'Play', 0, 1000);

CREATE TABLE event_quest (id INTEGER PRIMARY KEY, image_url TEXT, type INTEGER, target_id TEXT, goal_1 INTEGER, goal_2 INTEGER, goal_3 INTEGER,
	reward_1 TEXT, reward_2 TEXT, reward_3 TEXT, amount_1 INTEGER, amount_2 INTEGER, amount_3 INTEGER, validity_start INTEGER, validity_end INTEGER);
INSERT INTO event_quest VALUES (1, 'quest_eggs', 1, 'collectible_0', 10, 50, 100, 'currency_coin', 'currency_gem', 'relic_1', 500, 20, 1, 0, 4102444800);

CREATE TABLE promotions (id INTEGER PRIMARY KEY, promotion_type INTEGER, target_id INTEGER, value REAL, validity_start INTEGER, validity_end INTEGER);
INSERT INTO promotions VALUES (1, 3, 1, 0.2, 0, 4102444800), (2, 6, -1, 0.5, 0, 1000);

CREATE TABLE zombie (id INTEGER PRIMARY KEY, name TEXT, prefab TEXT);
INSERT INTO zombie VALUES (0, 'Walker', 'ZombieWalker'), (1, 'Runner', 'ZombieRunner'), (2, 'Knight', 'ZombieKnight'), (3, 'Golden', 'ZombieGolden'), (4, 'Lich King', 'ZombieLichKing'),
	(5, 'Bomber', 'ZombieBomber'), (6, 'Mortar', 'ZombieMortar'), (7, 'Spitter', 'ZombieSpitter');

CREATE TABLE zombie_skin (id INTEGER PRIMARY KEY, zombie_id INTEGER, name TEXT, desc TEXT, animator TEXT, x REAL, y REAL, scale REAL, icon TEXT, condition INTEGER, weight REAL);
INSERT INTO zombie_skin VALUES
	(0, 0, 'Walker', 'zombie.walker', 'WalkerDefault', 0, 0, 1, 'icon_walker', 0, 10), (1, 0, 'Pale Walker', 'zombie.walker.pale', 'WalkerPale', 0, 0, 1, 'icon_walker_pale', 20, 2),
	(2, 1, 'Runner', 'zombie.runner', 'RunnerDefault', 0, 0, 1, 'icon_runner', 0, 10), (20, 2, 'Knight', 'zombie.knight', 'KnightDefault', 0, 0.1, 1.1, 'icon_knight', 0, 10),
	(4, 3, 'Golden', 'zombie.golden', 'GoldenDefault', 0, 0, 1, 'icon_golden', 0, 10), (40, 4, 'Lich King', 'zombie.lich', 'LichDefault', 0, 0.5, 2, 'icon_lich', 0, 10),
	(50, 5, 'Bomber', 'zombie.bomber', 'BomberDefault', 0, 0, 1, 'icon_bomber', 0, 10), (60, 6, 'Mortar', 'zombie.mortar', 'MortarDefault', 0, 0, 1, 'icon_mortar', 0, 10),
	(70, 7, 'Spitter', 'zombie.spitter', 'SpitterDefault', 0, 0, 1, 'icon_spitter', 0, 10);

CREATE TABLE almanac_reward (id INTEGER PRIMARY KEY, skin_id INTEGER, reward INTEGER, unlock_id INTEGER);
INSERT INTO almanac_reward VALUES (0, 0, 5, 100), (1, 0, 10, 101), (2, 2, 5, 102), (3, 20, 5, 103);
CREATE VIEW almanac_reward_with_unlockables AS SELECT a.*, u.progress, u.status, u.mission_desc, u.goal FROM almanac_reward a JOIN unlockables u ON u.id = a.unlock_id;

CREATE TABLE achievement (id TEXT PRIMARY KEY, google_id TEXT);
INSERT INTO achievement VALUES ('complete_almanac', 'ach_complete_almanac'), ('die_100', 'ach_die_100'), ('hades_100', 'ach_hades_100'), ('kill_100000', 'ach_kill_100000'),
	('poseidon_100', 'ach_poseidon_100'), ('watch_100', 'ach_watch_100'), ('youre_special', 'ach_youre_special'), ('zeus_100', 'ach_zeus_100');

CREATE TABLE relic (id INTEGER PRIMARY KEY, name TEXT, description TEXT, icon TEXT, relic TEXT);
INSERT INTO relic VALUES
	(0, 'relic.static_field', 'relic.static_field.desc', 'icon_static_field', 'Relics/StaticField'), (1, 'relic.chain_lightning', 'relic.chain_lightning.desc', 'icon_chain_lightning', 'Relics/ChainLightning'),
	(2, 'relic.life_on_hit', 'relic.life_on_hit.desc', 'icon_life_on_hit', 'Relics/LifeOnHit'), (3, 'relic.stun_on_hit', 'relic.stun_on_hit.desc', 'icon_stun_on_hit', 'Relics/StunOnHit'),
	(4, 'relic.thunder', 'relic.thunder.desc', 'icon_thunder', 'Relics/ThunderStrike'), (5, 'relic.berserker', 'relic.berserker.desc', 'icon_berserker', 'Relics/Berserker');

CREATE TABLE relic_inventory (id INTEGER PRIMARY KEY, relic_id INTEGER, star INTEGER, xp INTEGER);

CREATE TABLE chest (id INTEGER PRIMARY KEY, store_id TEXT, name TEXT, desc TEXT, icon TEXT, open_chest_effect TEXT, price INTEGER, weight_1 INTEGER, weight_2 INTEGER, weight_3 INTEGER, weight_4 INTEGER, weight_5 INTEGER);
INSERT INTO chest VALUES (0, 'chest_normal', 'chest.normal', 'chest.normal.desc', 'icon_chest_normal', 'UI/Economy/OpenChestNormal', 30, 60, 25, 10, 4, 1),
	(1, 'chest_pandora', 'chest.pandora', 'chest.pandora.desc', 'icon_chest_pandora', 'UI/Economy/OpenChestPandora', 100, 0, 40, 35, 20, 5);

CREATE TABLE chest_table (chest_id INTEGER, relic_id INTEGER, weight REAL);
INSERT INTO chest_table VALUES (0, 0, 30), (0, 1, 30), (0, 2, 20), (0, 3, 15), (0, 5, 5), (1, 1, 20), (1, 2, 20), (1, 3, 20), (1, 4, 20), (1, 5, 20);

-- Stages (StageManager, StageGenerator): worlds hold stages id*10 to id*10+9, the last one the boss stage; world 999 is the event world.
CREATE TABLE world (id INTEGER PRIMARY KEY, name TEXT, type INTEGER, icon TEXT, icon_boss TEXT, icon_wide TEXT);
INSERT INTO world VALUES (0, 'world.graveyard', 0, 'map_graveyard', 'boss_graveyard', 'wide_graveyard'), (1, 'world.forest', 0, 'map_forest', 'boss_forest', 'wide_forest'),
	(999, 'world.event', 1, 'map_event', 'boss_event', 'wide_event');
CREATE TABLE stage (id INTEGER PRIMARY KEY, world_id INTEGER, name TEXT, type INTEGER, req_char INTEGER, req_level INTEGER, cost INTEGER, coin INTEGER, exp INTEGER, scene TEXT);
INSERT INTO stage VALUES (0, 0, 'stage.1_1', 0, -1, -1, 1, 100, 20, 'MainScene'), (1, 0, 'stage.1_2', 0, -1, -1, 1, 150, 30, 'MainScene'),
	(9, 0, 'stage.1_boss', 0, -1, -1, 2, 300, 60, 'MainScene'), (10, 1, 'stage.2_1', 0, 1, 2, 1, 200, 40, 'MainScene'),
	(19, 1, 'stage.2_boss', 0, -1, -1, 2, 500, 100, 'MainScene'), (9990, 999, 'stage.event_1', 1, -1, -1, 1, 300, 50, 'MainScene'),
	(9991, 999, 'stage.defend', 1, -1, -1, 1, 200, 40, 'DefendScene'), (9992, 999, 'stage.timed', 1, -1, -1, 1, 200, 40, 'TimedScene');
CREATE TABLE stage_data (stage_id INTEGER PRIMARY KEY, boss_id INTEGER, display INTEGER, game TEXT);
INSERT INTO stage_data VALUES (0, 2, 0, 'NormalMode'), (1, 2, 0, 'NormalMode'), (9, 2, 0, 'BossMode'), (10, 4, 1, 'NormalMode'), (19, 4, 1, 'LichKingMode'), (9990, 4, 2, 'NormalMode');

-- Missions (MissionManager): one per unlockables row still locked; goal, progress and text come from that row.
CREATE TABLE mission (id INTEGER PRIMARY KEY, topic TEXT, only_greater INTEGER, save_progress INTEGER);
INSERT INTO mission VALUES (1, 'Kill', 0, 1), (11, 'Bounce', 0, 1), (21, 'Combo', 1, 0), (100, 'KillSkin0', 0, 1), (101, 'KillSkin0', 0, 1), (102, 'KillSkin2', 0, 1), (103, 'KillSkin20', 0, 1);
CREATE VIEW mission_with_unlockables AS SELECT m.*, u.goal, u.progress, u.status, u.mission_desc AS description FROM mission m JOIN unlockables u ON u.id = m.id;

-- Store: gem packs and bundles on the market, and the Soomla goods (StoreAsset): characters, skins, chests and the goods of store_good.
CREATE TABLE currency_pack (id INTEGER PRIMARY KEY, pid TEXT, name TEXT, description TEXT, icon TEXT, value INTEGER, price REAL, price_string TEXT);
INSERT INTO currency_pack VALUES (1, 'gem_pack_1', 'pack.gem_1', 'pack.gem.desc', 'icon_gem_1', 100, 0.99, '$0.99'), (2, 'gem_pack_2', 'pack.gem_2', 'pack.gem.desc', 'icon_gem_2', 550, 4.99, '$4.99'),
	(3, 'gem_pack_3', 'pack.gem_3', 'pack.gem.desc', 'icon_gem_3', 1200, 9.99, '$9.99');
CREATE TABLE bundle_pack (id INTEGER PRIMARY KEY, pid TEXT, name TEXT, description TEXT, icon TEXT, value INTEGER, price REAL, price_string TEXT);
INSERT INTO bundle_pack VALUES (6, 'starter_pack', 'bundle.starter', 'bundle.starter.desc', 'bundle_starter', 6, 1.99, '$1.99'), (7, 'archer_pack', 'bundle.archer', 'bundle.archer.desc', 'bundle_archer', 7, 9.99, '$9.99');
CREATE TABLE store_good (store_id TEXT PRIMARY KEY, name TEXT, price INTEGER, lifetime INTEGER);
INSERT INTO store_good VALUES ('blessing_zeus', 'Zeus', 10, 0), ('blessing_poseidon', 'Poseidon', 10, 0), ('blessing_hades', 'Hades', 10, 0), ('ticket_1', 'Archer Ticket', 0, 0), ('ticket_2', 'Oracle Ticket', 0, 0);
CREATE VIEW virtual_good AS SELECT store_id, name, price, 1 AS lifetime FROM character UNION ALL SELECT 'characterSkin_' || id, name, price, 1 FROM skin
	UNION ALL SELECT store_id, name, price, 0 FROM chest UNION ALL SELECT 'collectible_' || id, name, 0, 0 FROM collectibles UNION ALL SELECT * FROM store_good;
INSERT INTO promotions VALUES (3, 4, 6, 0, 0, 4102444800);

-- Fortune wheel prizes (FortuneWheelManager).
CREATE TABLE fortune_wheel (id INTEGER PRIMARY KEY, name TEXT, store_id TEXT, icon_scale REAL, icon_offset_x REAL, icon_offset_y REAL, count INTEGER, weight REAL);
INSERT INTO fortune_wheel VALUES (0, 'wheel.coin', 'currency_coin', 1, 0, 0, 500, 40), (1, 'wheel.gem', 'currency_gem', 1, 0, 0, 5, 20), (2, 'wheel.zeus', 'blessing_zeus', 1, 0, 0, 1, 15),
	(3, 'wheel.poseidon', 'blessing_poseidon', 1, 0, 0, 1, 15), (4, 'wheel.chest', 'chest_normal', 0.8, 0, 0.1, 1, 10);

-- Relic of plain stat buffs (BuffStat), found in the pandora chest; missions' achievements (MissionManager: topic_id).
INSERT INTO relic VALUES (6, 'relic.swiftness', 'relic.swiftness.desc', 'icon_swiftness', 'Relics/Swiftness');
INSERT INTO chest_table VALUES (1, 6, 20);
INSERT INTO achievement VALUES ('Kill_1', 'ach_kill_500'), ('Combo_21', 'ach_combo_50');
-- Oracle on promotion: each ticket_2 held takes a third off its price.
INSERT INTO promotions VALUES (4, 0, 2, 0, 0, 4102444800);
-- Relics of status effects, auras, pickups, day and night, score and fever (Resources/Relics), in both chests.
INSERT INTO relic VALUES (7, 'relic.venom', 'relic.venom.desc', 'icon_venom', 'Relics/Venom'), (8, 'relic.frost', 'relic.frost.desc', 'icon_frost', 'Relics/Frost'), (9, 'relic.phoenix', 'relic.phoenix.desc', 'icon_phoenix', 'Relics/Phoenix'),
	(10, 'relic.volley', 'relic.volley.desc', 'icon_volley', 'Relics/Volley'), (11, 'relic.magnet', 'relic.magnet.desc', 'icon_magnet', 'Relics/Magnet'), (12, 'relic.eclipse', 'relic.eclipse.desc', 'icon_eclipse', 'Relics/Eclipse'),
	(13, 'relic.moon', 'relic.moon.desc', 'icon_moon', 'Relics/Moon'), (14, 'relic.fortune', 'relic.fortune.desc', 'icon_fortune', 'Relics/Fortune'), (15, 'relic.frenzy', 'relic.frenzy.desc', 'icon_frenzy', 'Relics/Frenzy'),
	(16, 'relic.plague', 'relic.plague.desc', 'icon_plague', 'Relics/Plague'), (17, 'relic.owl', 'relic.owl.desc', 'icon_owl', 'Relics/Owl');
INSERT INTO chest_table VALUES (0, 7, 10), (0, 8, 10), (0, 10, 10), (0, 11, 10), (0, 12, 5), (0, 14, 5), (0, 15, 5),
	(1, 7, 10), (1, 8, 10), (1, 9, 10), (1, 10, 10), (1, 11, 10), (1, 12, 10), (1, 13, 10), (1, 14, 10), (1, 15, 10), (1, 16, 10), (1, 17, 10);
