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

CREATE TABLE shoes (id TEXT PRIMARY KEY, displayOrder INTEGER, color1 INTEGER, color2 INTEGER,
 reactionTimeMale REAL, reactionTimeFemale REAL, runningSpeedMale REAL, runningSpeedFemale REAL,
 displayReactionTimeMale REAL, displayReactionTimeFemale REAL, displayRunningSpeedMale REAL, displayRunningSpeedFemale REAL);
INSERT INTO shoes VALUES ('stickBasic', 1, 16777215, 8421504, 0, 0, 0, 0, 0, 0, 0, 0);

CREATE TABLE clothes (id TEXT PRIMARY KEY, kitColour INTEGER, kitSecondaryColour INTEGER, position INTEGER);
INSERT INTO clothes VALUES ('M_F_standard', 16777215, 12337745, 1);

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
