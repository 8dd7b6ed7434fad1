-- The content database the game reads through DataModelAccess: the tables and columns it reads,
-- and the game's content.
-- Object ids: 1xxxxxx character, 2 creature, 3 mount, 4 item, 7000xxx coins, 70002xx diamonds,
-- 8 energy, 9000201-9000299 continues (price by continues used).
-- object_type (shop, reward): 1 item, 2 mount, 5 creature, 7 coins, 8 diamonds, 9 energy, 10 continue.
-- payment_type: 0 real money, 1 diamonds, 2 coins. reward_type: 1 friend invite, 2 gift,
-- 3 Facebook login, 6 boss defeated. creature faction: 1 ruby, 2 sapphire, 3 emerald;
-- ability_id: 1 invincible, 2 multiplier, 3 warp, 4 magnet, 5 fever (value = ability_value / 10).
-- Mission star_condition "(a,b)" holds RunnerStatType numbers: 1 distance, 2 all coins,
-- 3 jumps, 4 obstacles destroyed, 5 points, 6 bosses defeated; star_value "(n,m)" their goals.
-- The main goal (star1) lists its objective first, then the distance. A boss id begins with 50001 to
-- 50004, its stage 1 to 4.

CREATE TABLE config (id INTEGER PRIMARY KEY, key TEXT, value TEXT);
INSERT INTO config VALUES (1, 'VERSION', '1'), (2, 'ASSET_URL', 'assets/');

CREATE TABLE constant (id INTEGER PRIMARY KEY, key TEXT, value TEXT);
INSERT INTO constant VALUES
(1, 'energy-recharge-rate', '300'), (2, 'point_perfect_win', '3'), (3, 'point_win', '2'),
(4, 'point_lose', '1'), (5, 'point_perfect_lose', '0'), (6, 'initial_player_hp', '100'),
(7, 'level_up_hp_increase', '10'), (8, 'max_player_level', '50'), (9, 'max_inbox_rewards', '50'),
(10, 'glow_start_from_max_ap', '3'), (11, 'min_glow_size', '1.0'), (12, 'max_glow_size', '1.5');

CREATE TABLE tutorial_key_value (key TEXT, value TEXT);
INSERT INTO tutorial_key_value VALUES ('Register', 'TitleScene');

CREATE TABLE asset_bundles (id INTEGER PRIMARY KEY, priority INTEGER, iphone_hash TEXT, android_hash TEXT, osxeditor_hash TEXT);
INSERT INTO asset_bundles VALUES
(10000101, 1, '', '', ''), (10000201, 1, '', '', ''), (1000101, 2, '', '', ''),
(2000101, 3, '', '', ''), (2000201, 3, '', '', ''), (2000301, 3, '', '', ''),
(3000101, 3, '', '', ''), (3000201, 3, '', '', ''), (5000101, 3, '', '', '');

CREATE TABLE map (id INTEGER PRIMARY KEY, asset_bundle_id INTEGER, event_id INTEGER, key_name TEXT, key_description TEXT);
INSERT INTO map VALUES (1, 10000201, 0, 'map_name_1', 'map_desc_1');

CREATE TABLE area (id INTEGER PRIMARY KEY, bgm_id INTEGER, boss_start INTEGER, boss_end INTEGER, start_point INTEGER,
	end_point INTEGER, release_area_id INTEGER, release_map_id INTEGER, key_name TEXT, key_description TEXT);
INSERT INTO area VALUES (1, 1, 3, 3, 1, 3, 0, 1, 'area_name_1', 'area_desc_1');

CREATE TABLE boss (id INTEGER PRIMARY KEY, asset_bundle_id INTEGER, attack_pattern INTEGER, attack_speed INTEGER,
	health INTEGER, movement_pattern INTEGER, blue_fact_bronze INTEGER, blue_fact_silver INTEGER, blue_fact_gold INTEGER,
	green_fact_bronze INTEGER, green_fact_silver INTEGER, green_fact_gold INTEGER, red_fact_bronze INTEGER,
	red_fact_silver INTEGER, red_fact_gold INTEGER, key_name TEXT, key_description TEXT);
INSERT INTO boss VALUES (5000101, 5000101, 1, 1, 10, 1, 3, 2, 1, 3, 2, 1, 3, 2, 1, 'boss_name_1', 'boss_desc_1');

CREATE TABLE mission (id INTEGER PRIMARY KEY, area_id INTEGER, boss_id INTEGER, level_design_id INTEGER, max_coin INTEGER,
	mission_start_point INTEGER, mission_end_point INTEGER, mission_image_id INTEGER, reward_id INTEGER, speed_lvl INTEGER,
	star1_condition TEXT, star1_value TEXT, star2_condition TEXT, star2_value TEXT, star3_condition TEXT, star3_value TEXT,
	key_name TEXT, key_description TEXT);
INSERT INTO mission VALUES
(1, 1, 0, 1, 200, 0, 500, 0, 0, 1, '(2,1)', '(50,500)', '(2,3)', '(100,10)', '(5,2)', '(3000,150)', 'mission_name_1', 'mission_desc_1'),
(2, 1, 0, 1, 300, 0, 800, 0, 0, 1, '(4,1)', '(5,800)', '(2,4)', '(150,10)', '(5,4)', '(5000,15)', 'mission_name_2', 'mission_desc_2'),
(3, 1, 5000101, 1, 400, 0, 1000, 0, 3, 2, '(6,1)', '(1,1000)', '(2,6)', '(200,1)', '(5,6)', '(8000,1)', 'mission_name_3', 'mission_desc_3');

CREATE TABLE mission_popup_text (id INTEGER PRIMARY KEY, mission_id INTEGER, start_distance INTEGER, end_distance INTEGER, key_description TEXT);
INSERT INTO mission_popup_text VALUES (1, 1, 20, 80, 'popup_desc_1'), (2, 3, 900, 980, 'popup_desc_2');

CREATE TABLE character (id INTEGER PRIMARY KEY, asset_bundle_id INTEGER, base_type INTEGER, level INTEGER, lvl_up_chara_id INTEGER,
	lvl_up_cost INTEGER, score_multiplier INTEGER, skill_1_type INTEGER, skill_1_value INTEGER, skill_2_type INTEGER,
	skill_2_value INTEGER, skill_3_type INTEGER, skill_3_value INTEGER, skill_4_type INTEGER, skill_4_value INTEGER,
	skill_5_type INTEGER, skill_5_value INTEGER, key_name TEXT, key_description TEXT);
INSERT INTO character VALUES (1000101, 1000101, 1, 1, 0, 0, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 'character_name_1000101', 'character_desc_1000101');

CREATE TABLE character_growth (id INTEGER PRIMARY KEY, level INTEGER, cost INTEGER, quantity INTEGER, curve TEXT);
INSERT INTO character_growth VALUES (1, 1, 0, 1, 'linear'), (2, 2, 500, 1, 'linear');
CREATE TABLE character_skills (id INTEGER PRIMARY KEY, skill_type INTEGER);
INSERT INTO character_skills VALUES (1, 1);

CREATE TABLE creature (id INTEGER PRIMARY KEY, ability_id INTEGER, ability_points INTEGER, ability_value INTEGER,
	asset_bundle_id INTEGER, base_type INTEGER, display_order INTEGER, faction INTEGER, initial_ability_points INTEGER,
	level INTEGER, flying_coin_bonus REAL, score_multiplier REAL, key_rarity TEXT, key_name TEXT, key_description TEXT);
INSERT INTO creature VALUES
(2000101, 2, 10, 20, 2000101, 1, 1, 1, 0, 1, 1.0, 1.1, 'metadata_creature_rarity_common', 'creature_name_2000101', 'creature_desc_2000101'),
(2000201, 4, 12, 50, 2000201, 2, 2, 2, 0, 1, 1.5, 1.2, 'metadata_creature_rarity_rare', 'creature_name_2000201', 'creature_desc_2000201'),
(2000301, 1, 15, 30, 2000301, 3, 3, 3, 0, 1, 2.0, 1.5, 'metadata_creature_rarity_superrare', 'creature_name_2000301', 'creature_desc_2000301');

CREATE TABLE creature_growth (id INTEGER PRIMARY KEY, level INTEGER, cost INTEGER, quantity INTEGER, curve TEXT);
INSERT INTO creature_growth VALUES (1, 1, 0, 1, 'linear'), (2, 2, 300, 2, 'linear');

CREATE TABLE mount (id INTEGER PRIMARY KEY, asset_bundle_id INTEGER, base_type INTEGER, level INTEGER, lvl_up_mount_id INTEGER,
	lvl_up_cost INTEGER, score_multiplier INTEGER, skill_1_type INTEGER, skill_1_value INTEGER, skill_2_type INTEGER,
	skill_2_value INTEGER, skill_3_type INTEGER, skill_3_value INTEGER, skill_4_type INTEGER, skill_4_value INTEGER,
	skill_5_type INTEGER, skill_5_value INTEGER, key_name TEXT, key_description TEXT);
INSERT INTO mount VALUES
(3000101, 3000101, 1, 1, 0, 0, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0, 0, 'mount_name_3000101', 'mount_desc_3000101'),
(3000201, 3000201, 2, 1, 0, 0, 2, 4, 20, 2, 1, 0, 0, 0, 0, 0, 0, 'mount_name_3000201', 'mount_desc_3000201');

CREATE TABLE mount_growth (id INTEGER PRIMARY KEY, level INTEGER, cost INTEGER, quantity INTEGER, curve TEXT);
INSERT INTO mount_growth VALUES (1, 1, 0, 1, 'linear'), (2, 2, 1000, 1, 'linear');
CREATE TABLE mount_skills (id INTEGER PRIMARY KEY, skill_type INTEGER);
INSERT INTO mount_skills VALUES (1, 1), (2, 2), (3, 3), (4, 4);

CREATE TABLE item (id INTEGER PRIMARY KEY, sprite_name TEXT, key_name TEXT, key_description TEXT);
INSERT INTO item VALUES
(4000101, 'Tornado', 'item_name_4000101', 'item_desc_4000101'),
(4000102, 'Shield', 'item_name_4000102', 'item_desc_4000102'),
(4000103, 'SilverCoins', 'item_name_4000103', 'item_desc_4000103'),
(4000104, 'AttackBoost', 'item_name_4000104', 'item_desc_4000104'),
(4000105, 'SuperTornado', 'item_name_4000105', 'item_desc_4000105'),
(9000201, 'Continue', 'shop_name_continue', 'shop_desc_continue'),
(9000202, 'Continue', 'shop_name_continue', 'shop_desc_continue'),
(9000203, 'Continue', 'shop_name_continue', 'shop_desc_continue');

CREATE TABLE shop (id INTEGER PRIMARY KEY, object_id INTEGER, object_type INTEGER, payment_type INTEGER, price INTEGER, num INTEGER,
	unlocked_aft_mission_id INTEGER, opened_at TEXT, closed_at TEXT, key_name TEXT, key_description TEXT);
INSERT INTO shop VALUES
(1, 4000101, 1, 2, 300, 1, 0, '2014-01-01 00:00:00', '2099-12-31 23:59:59', 'item_name_4000101', 'item_desc_4000101'),
(2, 4000102, 1, 2, 300, 1, 0, '2014-01-01 00:00:00', '2099-12-31 23:59:59', 'item_name_4000102', 'item_desc_4000102'),
(3, 4000103, 1, 2, 300, 1, 0, '2014-01-01 00:00:00', '2099-12-31 23:59:59', 'item_name_4000103', 'item_desc_4000103'),
(4, 4000104, 1, 2, 500, 1, 0, '2014-01-01 00:00:00', '2099-12-31 23:59:59', 'item_name_4000104', 'item_desc_4000104'),
(5, 4000105, 1, 2, 800, 1, 1, '2014-01-01 00:00:00', '2099-12-31 23:59:59', 'item_name_4000105', 'item_desc_4000105'),
(6, 3000101, 2, 2, 1000, 1, 0, '2014-01-01 00:00:00', '2099-12-31 23:59:59', 'mount_name_3000101', 'mount_desc_3000101'),
(7, 3000201, 2, 2, 3000, 1, 2, '2014-01-01 00:00:00', '2099-12-31 23:59:59', 'mount_name_3000201', 'mount_desc_3000201'),
(8, 7000101, 7, 1, 10, 1000, 0, '2014-01-01 00:00:00', '2099-12-31 23:59:59', 'shop_name_coins', 'shop_desc_coins'),
(9, 7000201, 8, 0, 100, 10, 0, '2014-01-01 00:00:00', '2099-12-31 23:59:59', 'shop_name_diamonds', 'shop_desc_diamonds'),
(10, 8000101, 9, 1, 5, 5, 0, '2014-01-01 00:00:00', '2099-12-31 23:59:59', 'shop_name_energy', 'shop_desc_energy'),
(11, 9000201, 10, 1, 1, 1, 0, '2014-01-01 00:00:00', '2099-12-31 23:59:59', 'shop_name_continue', 'shop_desc_continue'),
(12, 9000202, 10, 1, 2, 1, 0, '2014-01-01 00:00:00', '2099-12-31 23:59:59', 'shop_name_continue', 'shop_desc_continue'),
(13, 9000203, 10, 1, 4, 1, 0, '2014-01-01 00:00:00', '2099-12-31 23:59:59', 'shop_name_continue', 'shop_desc_continue');

CREATE TABLE shop_bundle (id INTEGER PRIMARY KEY, shop_id INTEGER, bundled_id INTEGER, bundled_num INTEGER);
INSERT INTO shop_bundle VALUES (1, 8, 4000101, 1);

CREATE TABLE gacha (id INTEGER PRIMARY KEY, banner_id INTEGER, display_order INTEGER, event_id INTEGER, is_count_down INTEGER,
	is_loop INTEGER, is_retry INTEGER, item_id INTEGER, max_draw_num INTEGER, num1 INTEGER, num2 INTEGER, payment_type INTEGER,
	price1 INTEGER, price2 INTEGER, sr_bonus_banner_id INTEGER, sr_bonus_character_ids INTEGER, step_up_id INTEGER,
	step_up_num INTEGER, type INTEGER, unlocked_aft_mission_id INTEGER, opened_at TEXT, close_at TEXT, show_card_rule TEXT,
	sr_bonus_opened_at TEXT, sr_bonus_closed_at TEXT, key_info TEXT, key_name TEXT, key_description TEXT);
INSERT INTO gacha VALUES
(1, 1, 1, 0, 0, 1, 1, 0, 0, 1, 0, 2, 500, 0, 0, 0, 0, 0, 1, 0, '2014-01-01 00:00:00', '2099-12-31 23:59:59', '', '', '', 'gacha_info_1', 'gacha_name_1', 'gacha_desc_1'),
(2, 2, 2, 0, 0, 1, 1, 0, 0, 1, 0, 1, 5, 0, 0, 0, 0, 0, 2, 2, '2014-01-01 00:00:00', '2099-12-31 23:59:59', '', '', '', 'gacha_info_2', 'gacha_name_2', 'gacha_desc_2'),
(3, 1, 3, 0, 0, 0, 0, 0, 1, 1, 0, 2, 100, 0, 0, 0, 0, 0, 1, 0, '2014-01-01 00:00:00', '2099-12-31 23:59:59', '', '', '', 'gacha_info_3', 'gacha_name_3', 'gacha_desc_3');

CREATE TABLE gacha_extra (gacha_id INTEGER, gift_id INTEGER, num INTEGER, key_name TEXT);
INSERT INTO gacha_extra VALUES (2, 1, 1, 'item_name_4000101');
CREATE TABLE gift (id INTEGER PRIMARY KEY, object_id INTEGER, quantity INTEGER, type INTEGER);
INSERT INTO gift VALUES (1, 4000101, 1, 1);

CREATE TABLE reward (id INTEGER PRIMARY KEY, reward_type INTEGER, object_type INTEGER, object_id INTEGER, value TEXT, threshold INTEGER,
	equivalent_value INTEGER, available_after INTEGER, expiration INTEGER, asset_bundle_id TEXT, key_description TEXT);
INSERT INTO reward VALUES
(1, 1, 7, 7000101, '100', 1, 100, 0, 168, '', 'reward_desc_1'),
(2, 1, 1, 4000101, '1', 5, 300, 0, 168, '', 'reward_desc_2'),
(3, 6, 8, 7000201, '5', 0, 500, 0, 168, '', 'reward_desc_3'),
(4, 2, 9, 8000101, '5', 0, 50, 0, 168, '', 'reward_desc_4'),
(5, 3, 7, 7000101, '200', 0, 200, 0, 168, '', 'reward_desc_5'),
(6, 2, 5, 2000201, '1', 0, 300, 0, 168, '', 'reward_desc_6'),
(7, 2, 2, 3000101, '1', 0, 500, 0, 168, '', 'reward_desc_7'),
(8, 1, 1, 4000102, '1', 5, 300, 0, 168, '', 'reward_desc_8');

CREATE TABLE help (id INTEGER PRIMARY KEY, key_name TEXT, key_description TEXT);
INSERT INTO help VALUES (1, 'help_name_1', 'help_desc_1'), (2, 'help_name_2', 'help_desc_2'), (3, 'help_name_3', 'help_desc_3'),
(11, 'help_name_11', 'help_desc_11'), (12, 'help_name_12', 'help_desc_12');

CREATE TABLE tips (id INTEGER PRIMARY KEY, probability INTEGER, key_name TEXT, key_description TEXT);
INSERT INTO tips VALUES (1, 40, 'tip_name_1', 'tip_desc_1'), (2, 30, 'tip_name_2', 'tip_desc_2'), (3, 30, 'tip_name_3', 'tip_desc_3');

CREATE TABLE localization (key TEXT PRIMARY KEY, en TEXT, es TEXT, jp TEXT, fr TEXT, de TEXT, it TEXT);
INSERT INTO localization (key, en) VALUES
('ui_ok', 'OK'),
('ui_network_error_title', 'Network error'),
('ui_network_error_description', 'Could not reach the server. Please try again.'),
('ui_notification_connection_error_title', 'Connection error'),
('ui_notification_popup_error_title', 'Error'),
('ui_notification_popup_error_description', 'Something went wrong. Please try again.'),
('ui_maintenance_title', 'Maintenance'),
('ui_maintenance_description', 'The game is under maintenance. Please come back later.'),
('ui_need_upgrade_title', 'Update needed'),
('ui_need_upgrade_description', 'A new version of the game is available.'),
('ui_upgrade_success_title', 'Account upgraded'),
('ui_upgrade_success_description', 'Your account has been upgraded.'),
('ui_upgrade_fail_title', 'Upgrade failed'),
('ui_upgrade_fail_description', 'Your account could not be upgraded.'),
('ui_login_error_title', 'Login error'),
('ui_login_error_description', 'Could not log in. Please try again.'),
('ui_login_app_fb_denied_description', 'Facebook access was denied.'),
('ui_connect_to_facebook_failed_title', 'Facebook'),
('ui_connect_to_facebook_failed_description', 'Could not connect to Facebook.'),
('ui_fb_invitation_title', 'Invitations sent'),
('ui_fb_invitation_body', 'Come and run with me!'),
('ui_friend_invite_invitations', 'invitations'),
('ui_friend_invite_reward_result_ok_title', 'Rewards'),
('ui_friend_invite_reward_result_ok', 'You received'),
('ui_friend_invite_reward_result_error', 'The rewards could not be received.'),
('ui_inbox_max_entries', 'The inbox keeps up to {0} messages.'),
('ui_inbox_no_messages', 'No messages.'),
('ui_inbox_searching_messages', 'Looking for messages...'),
('ui_inbox_msg_format_gift_reward', 'For {0}: {1} {2}'),
('ui_inbox_msg_format_friend_invite_reward', '{0} joined: {1} {2}'),
('ui_inbox_msg_format_fb_login_reward', 'For logging in with Facebook: {0} {1}'),
('ui_inbox_msg_format_disclaimer_text_mount', 'If you already own {0}, you get {1} coins instead.'),
('ui_inbox_msg_format_disclaimer_text_creature', 'If you already own {0}, you get {1} coins instead.'),
('ui_insufficient_coins_title', 'Not enough coins'),
('ui_insufficient_coins_text', 'You do not have enough coins.'),
('ui_insufficient_diamonds_title', 'Not enough diamonds'),
('ui_insufficient_diamonds_text', 'You do not have enough diamonds.'),
('ui_insufficient_energy_title', 'Not enough energy'),
('ui_insufficient_energy_text', 'You do not have enough energy.'),
('ui_transmission_error_title', 'Transmission error'),
('ui_transmission_error_text', 'The purchase could not be completed.'),
('ui_purchase_successful', 'Purchase successful'),
('ui_purchase_successful_desc', 'You bought'),
('ui_creature_select_err_title', 'Too many pets'),
('ui_creature_select_err_text', 'Deselect a pet first.'),
('ui_results_mission_passed', 'Mission passed'),
('ui_results_mission_failed', 'Mission failed'),
('ui_results_title_score', 'Score'),
('ui_results_title_record', 'New record'),
('ui_run_result_energy_text', '1 energy'),
('ui_shop_pts', ' pts'),
('ui_shop_percentage_pts', '% pts'),
('boos_defeated_reward_title', 'Boss defeated!'),
('metadata_reward_name1', 'Energy'),
('metadata_reward_name5', 'Mount'),
('metadata_reward_name6', 'Coins'),
('metadata_creature_rarity_common', 'Common'),
('metadata_creature_rarity_rare', 'Rare'),
('metadata_creature_rarity_superrare', 'Super rare'),
('map_name_1', 'Ghost Woods'), ('map_desc_1', 'Where every run begins.'),
('area_name_1', 'Old Forest'), ('area_desc_1', 'Tall trees and restless ghosts.'),
('boss_name_1', 'Forest King'), ('boss_desc_1', 'Jump on him to win.'),
('mission_name_1', '(Coins, Distance)'), ('mission_desc_1', 'Collect 50 coins'),
('mission_name_2', '(Obstacles, Distance)'), ('mission_desc_2', 'Destroy 5 obstacles'),
('mission_name_3', '(Bosses, Distance)'), ('mission_desc_3', 'Defeat the Forest King'),
('popup_desc_1', 'Tap to jump!'), ('popup_desc_2', 'The boss is near!'),
('character_name_1000101', 'Runner'), ('character_desc_1000101', 'Always ready to run.'),
('creature_name_2000101', 'Ember'), ('creature_desc_2000101', 'Doubles your coins for a while.'),
('creature_name_2000201', 'Drip'), ('creature_desc_2000201', 'Pulls coins to you.'),
('creature_name_2000301', 'Moss'), ('creature_desc_2000301', 'Makes you invincible for a while.'),
('mount_name_3000101', 'Hopper'), ('mount_desc_3000101', 'Jump three times.'),
('mount_name_3000201', 'Snail'), ('mount_desc_3000201', 'Slows time and walks over spikes.'),
('item_name_4000101', 'Quick start'), ('item_desc_4000101', 'Start the run with a dash.'),
('item_name_4000102', 'Shield'), ('item_desc_4000102', 'Survive one hit.'),
('item_name_4000103', 'Silver coins'), ('item_desc_4000103', 'Bronze coins become silver.'),
('item_name_4000104', 'Attack boost'), ('item_desc_4000104', 'Hit the boss harder.'),
('item_name_4000105', 'Super tornado'), ('item_desc_4000105', 'Start the run with a long dash.'),
('shop_name_coins', '1000 coins'), ('shop_desc_coins', 'A bag of coins.'),
('shop_name_diamonds', '10 diamonds'), ('shop_desc_diamonds', 'A handful of diamonds.'),
('shop_name_energy', '5 energy'), ('shop_desc_energy', 'Play more runs now.'),
('shop_name_continue', 'Continue'), ('shop_desc_continue', 'Go on from where you fell.'),
('gacha_name_1', 'Pet egg'), ('gacha_desc_1', 'Hatch a random pet.'), ('gacha_info_1', 'Costs coins.'),
('gacha_name_2', 'Premium pet egg'), ('gacha_desc_2', 'Better pets hatch more often.'), ('gacha_info_2', 'Costs diamonds.'),
('gacha_name_3', 'First pet egg'), ('gacha_desc_3', 'Your first pet.'), ('gacha_info_3', 'Costs coins.'),
('reward_desc_1', '100 coins for inviting a friend'), ('reward_desc_2', 'A quick start for inviting 5 friends'),
('reward_desc_3', '5 diamonds for defeating the boss'), ('reward_desc_4', 'A gift of 5 energy'),
('reward_desc_5', '200 coins for logging in with Facebook'),
('reward_desc_6', 'A rare creature as a gift'), ('reward_desc_7', 'A mount as a gift'),
('reward_desc_8', 'A shield for inviting 5 friends'),
('help_name_1', 'Running'), ('help_desc_1', 'Tap to jump, tap again in the air to jump twice.'),
('help_name_2', 'Pets'), ('help_desc_2', 'Pets collect ghost coins and use their ability when full.'),
('help_name_3', 'Energy'), ('help_desc_3', 'Each run costs energy; it refills over time.'),
('help_name_11', 'Terms of use'), ('help_desc_11', 'Please read our terms of use: http://app.ixdalor.com/terms'),
('help_name_12', 'Privacy'), ('help_desc_12', 'Please read our privacy policy: http://app.ixdalor.com/privacy'),
('tip_name_1', 'Tip'), ('tip_desc_1', 'Jump on obstacles to destroy them.'),
('tip_name_2', 'Tip'), ('tip_desc_2', 'Pets of the same color as the ghost coins earn more.'),
('tip_name_3', 'Tip'), ('tip_desc_3', 'Items bought before a run help you reach the goal.');
UPDATE localization SET es = en, jp = en, fr = en, de = en, it = en;
