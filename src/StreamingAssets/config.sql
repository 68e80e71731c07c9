-- config.db: the game settings, racquets, shoes, clothes and coaches ConfigStore reads.
-- Colours are decimal 0xRRGGBB.
CREATE TABLE config (id TEXT PRIMARY KEY, value REAL);
INSERT INTO config (id, value) VALUES
 ('energyDepleteFactor', 10),
 ('energyRegenerateFactor', 10),
 ('energyRegenerateWaitTime', 10),
 ('rewardVideoEnergyRegenerateFactor', 25),
 ('minRecommendedEnergyToPlayTour', 40),
 ('coachAvailableEmailWait', 3),
 ('forfeitWaitTimeForInterstitialsSecs', 5),
 ('energyFullNotificationRepeatWaitTimeDays', 1),
 ('threeTournamentsNotificationWaitTimeDays', 3),
 ('fourTournamentsNotificationWaitTimeDays', 4),
 ('activeTournamentNotificationWaitTimeDays', 1),
 ('rewardVideoRequestTimeoutSecs', 10);

CREATE TABLE racquets (id TEXT PRIMARY KEY, displayOrder INTEGER, highlightColour INTEGER, lowlightColour INTEGER,
 serveOptimalReach REAL, optimalReach REAL, maximumReach REAL, optimalWindow REAL, maximumWindow REAL,
 powerFactor REAL, accuracyFactor REAL, displayPower REAL, displayAccuracy REAL);
INSERT INTO racquets VALUES ('standard', 1, 16711680, 10099226, 0.05, 1, 3, 4, 16, 1, 1, 1, 1);
-- The racquets the shop sells (AppConfig's idRacquet2-8): power and accuracy factors, and the figures
-- the shop shows, rise with the display order.
INSERT INTO racquets VALUES
 ('sI135', 2, 255, 65280, 0.05, 1, 3, 4, 16, 1.03, 1.03, 2, 2),
 ('cheetah', 3, 16776960, 0, 0.05, 1, 3, 4, 16, 1.06, 1.06, 3, 3),
 ('proPower', 4, 16744448, 8404992, 0.05, 1, 3, 4, 16, 1.09, 1.09, 4, 4),
 ('proAccura', 5, 65280, 32768, 0.05, 1, 3, 4, 16, 1.12, 1.12, 5, 5),
 ('ultimaGS5', 6, 65535, 32896, 0.05, 1, 3, 4, 16, 1.15, 1.15, 6, 6),
 ('ultimaX900', 7, 16711935, 8388736, 0.05, 1, 3, 4, 16, 1.18, 1.18, 7, 7),
 ('ultimaX900R', 8, 16777215, 0, 0.05, 1, 3, 4, 16, 1.21, 1.21, 8, 8);

CREATE TABLE shoes (id TEXT PRIMARY KEY, displayOrder INTEGER, color1 INTEGER, color2 INTEGER,
 reactionTimeMale REAL, reactionTimeFemale REAL, runningSpeedMale REAL, runningSpeedFemale REAL,
 displayReactionTimeMale REAL, displayReactionTimeFemale REAL, displayRunningSpeedMale REAL, displayRunningSpeedFemale REAL);
INSERT INTO shoes VALUES ('stickBasic', 1, 16777215, 8421504, 0, 0, 0, 0, 0, 0, 0, 0);
-- The shoes the shop sells (AppConfig's idShoe2-4). reactionTime and runningSpeed are the percentage of
-- the base player's figure a shoe adds (a negative reactionTime shortens it); the display figures are
-- the gains the shop shows. All rise with the display order.
INSERT INTO shoes VALUES
 ('stickReact', 2, 255, 65280, -5, -5, 5, 5, 5, 5, 5, 5),
 ('stickSpeed', 3, 16711680, 0, -10, -10, 10, 10, 10, 10, 10, 10),
 ('stickResponders', 4, 65280, 32768, -15, -15, 15, 15, 15, 15, 15, 15);

CREATE TABLE clothes (id TEXT PRIMARY KEY, kitColour INTEGER, kitSecondaryColour INTEGER, position INTEGER);
INSERT INTO clothes VALUES ('M_F_standard', 16777215, 12337745, 1);
-- The kits the shop sells (AppConfig's idMaleCloth2-9 and idFemaleCloth2-9); M_F_standard above is
-- the first kit of either list. position is the kit's number.
INSERT INTO clothes VALUES
 ('M_2', 255, 16711680, 2),
 ('M_3', 65280, 0, 3),
 ('M_4', 32768, 16777215, 4),
 ('M_5', 16776960, 0, 5),
 ('M_6', 8388736, 16777215, 6),
 ('M_7', 0, 16711680, 7),
 ('M_8', 16744448, 0, 8),
 ('M_9', 65535, 255, 9),
 ('F_2', 255, 16711680, 2),
 ('F_3', 65280, 0, 3),
 ('F_4', 32768, 16777215, 4),
 ('F_5', 16776960, 0, 5),
 ('F_6', 8388736, 16777215, 6),
 ('F_7', 0, 16711680, 7),
 ('F_8', 16744448, 0, 8),
 ('F_9', 65535, 255, 9);

-- endTourEnergyReductionRate is in energy points (0 to 100).
CREATE TABLE coaches (tier TEXT PRIMARY KEY, name TEXT, price TEXT, endTourEnergyReductionRate REAL);
INSERT INTO coaches VALUES
 ('Standard', 'Coach', '', 40),
 ('Semi-pro', 'Semi-pro Coach', '', 35),
 ('Pro', 'Pro Coach', '', 30),
 ('Expert', 'Expert Coach', '', 25);

-- id is the CoachMessages name (also the strings key), messageId is 'Coach_message_' and its number.
CREATE TABLE coachMessages (id TEXT PRIMARY KEY, messageId TEXT, closeButton BOOLEAN, action TEXT, forced BOOLEAN);
INSERT INTO coachMessages VALUES
 ('WelcomeMessageNewUser', 'Coach_message_1', 1, 'TRAINING', 0),
 ('EndInitialTrainingNewUser', 'Coach_message_2', 1, 'SCHEDULE', 0),
 ('WelcomeMessageExistingUser', 'Coach_message_3', 1, 'SCHEDULE', 0),
 ('RankingIncrease', 'Coach_message_4', 1, 'RANKINGS', 0),
 ('RankingDecrease', 'Coach_message_5', 1, 'RANKINGS', 0),
 ('TrainingLevelAvailable', 'Coach_message_6', 1, 'TRAINING', 0),
 ('DailyChallengeAvailable', 'Coach_message_7', 1, 'PLAY', 0),
 ('AccessTour45', 'Coach_message_8', 1, 'SCHEDULE', 0),
 ('AccessTour32', 'Coach_message_9', 1, 'SCHEDULE', 0),
 ('LossAccessTour45', 'Coach_message_10', 1, 'TRAINING', 0),
 ('LossAccessTour32', 'Coach_message_11', 1, 'TRAINING', 0),
 ('NewCoachAvailableSemipro', 'Coach_message_12', 1, 'COACH', 0),
 ('NewCoachAvailablePro', 'Coach_message_13', 1, 'COACH', 0),
 ('NewCoachAvailableExpert', 'Coach_message_14', 1, 'COACH', 0),
 ('RewardedVideoAvailable', 'Coach_message_15', 1, 'WATCH', 0),
 ('RewardedVideoWatched', 'Coach_message_16', 1, '', 0),
 ('EnergyDrinksAvailable', 'Coach_message_17', 1, 'STORE', 0),
 ('AchievedTopRank', 'Coach_message_18', 1, 'RANKINGS', 0),
 ('RacquetRacquetUpsell', 'Coach_message_19', 1, 'STORE', 0),
 ('RacquetShoesUpsell', 'Coach_message_20', 1, 'STORE', 0),
 ('NewSeasonMessage', 'Coach_message_21', 1, 'SCHEDULE', 0),
 ('UserReset', 'Coach_message_22', 1, 'TRAINING', 0),
 ('UserLogin', 'Coach_message_23', 1, 'LOGIN', 0),
 ('FreeEnergyDrink', 'Coach_message_24', 1, '', 0);
