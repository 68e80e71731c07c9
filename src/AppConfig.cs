/*
 * Holds the game's build-wide settings as static members: version and build stamps, service keys,
 * ad-unit ids, ad thresholds, server addresses, local asset paths and the store product catalogue.
 * Purchasable items go through two lookup tables in a fixed order: IAPIds turns an in-game item id
 * into a store product id, and adjustIapTokens turns that store product id into a token, so the
 * second table is keyed by the first table's values. isValidIAPId checks a store product id
 * against a hard-coded list of those same 41 ids. deviceId is the only field that can be
 * reassigned, though the readonly tables and arrays can still have their contents changed.
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Marked Serializable, but every member is static or const, and serializers skip static fields, so
/// serializing an instance carries no data.
/// </summary>
[Serializable]
public class AppConfig
{
	public const string garteNoBragUrl = "http://www.garteno.example/";

	/// <summary>
	/// Shared mutable value with no initializer, so it reads as null until some code assigns it.
	/// </summary>
	public static string deviceId;

	/// <summary>
	/// Const values such as this are inlined into each assembly that references them at compile
	/// time, so changing one means rebuilding those callers as well.
	/// </summary>
	public const string version = "2.0.1";

	/// <summary>
	/// Built with DateTimeKind.Utc, so it compares directly with DateTime.UtcNow without a
	/// time-zone conversion; as static readonly it is created once, when AppConfig is first
	/// initialized.
	/// </summary>
	public static readonly DateTime buildDate = new DateTime(2013, 9, 2, 10, 6, 52, DateTimeKind.Utc);

	/// <summary>
	/// The three build stamps are stored as uint rather than int, so they cover the full unsigned
	/// 32-bit range and never go negative.
	/// </summary>
	public const uint switchPlatformBuildTime = 1450260817;

	public const uint stringsFileBuildTime = 1448534080;

	public const uint trainingDataBuildTime = 1444204596;

	public const string apiKey = "YOUR_API_KEY";

	public const string facebookAppId = "YOUR_FACEBOOK_APP_ID";

	public const string fyberAppId = "YOUR_FYBER_APP_ID";

	public const string fyberSecurityToken = "YOUR_FYBER_SECURITY_TOKEN";

	public const string bragUrl = "http://www.garteno.example/r/sticktennis";

	/// <summary>
	/// Menu thresholds are 5 and 30 and scorecard thresholds are 8 and 30; in each pair the start
	/// value is the lower one.
	/// </summary>
	public const int startShowingMenuAds = 5;

	public const int showAllMenuAds = 30;

	public const int startShowingScorecardAds = 8;

	public const int showAllScorecardAds = 30;

	public const int quickChallengeLimit = 10;

	public const string menuSoundName = "menu-sound";

	public const string notificationSenderId = "YOUR_PUSH_SENDER_ID";

	public const string notificationSoundName = "hitball";

	public const string notificationIconName = "sticktennis_icon";

	public const string notificationClassName = "air.com.garteno.sticktennis.AppEntry";

	/// <summary>
	/// Interstitial thresholds follow the same pattern, 1 then 11, with the start value below the
	/// always value.
	/// </summary>
	public const int startShowingInterstititalAds = 1;

	public const int alwaysShowInterstititalAds = 11;

	public const int skipInterstitialCount = 2;

	public const string dummyMoPubBannerId = "YOUR_DUMMY_MOPUB_BANNER_ID";

	public const string dummyMoPubInterstitialId = "YOUR_DUMMY_MOPUB_INTERSTITIAL_ID";

	/// <summary>
	/// Evaluated at run time, not compiled in: it builds a jar: URL that points inside the archive
	/// at Application.dataPath, a form that only resolves where dataPath is an archive file.
	/// </summary>
	public static readonly string assetBundlePath = "jar:file://" + Application.dataPath + "!/assets/assetBundles/";

	/// <summary>
	/// Application.persistentDataPath has no trailing slash, so the separator is added here, and
	/// the trailing slash lets a file name be appended directly.
	/// </summary>
	public static readonly string pngCachePath = Application.persistentDataPath + "/images/";

	public const string apsalarKey = "YOUR_APSALAR_KEY";

	public const string apsalarSecret = "YOUR_APSALAR_SECRET";

	public const string secretKey = "YOUR_SECRET_KEY";

	/// <summary>
	/// domain ends without a slash and domainPostfix begins with one, so joining the two gives a
	/// single separator.
	/// </summary>
	public const string domain = "http://www.garteno.example";

	public const string staticDomain = "http://static.garteno.example/db/sticktennislive/";

	/// <summary>
	/// Holds the same value as staticDomain, and both end with a slash.
	/// </summary>
	public const string imageDownloadUrl = "http://static.garteno.example/db/sticktennislive/";

	public const string flurryiPhoneAppId = "YOUR_FLURRY_IOS_APP_ID";

	/// <summary>
	/// The iPhone and iPad analytics ids hold the same value.
	/// </summary>
	public const string flurryiPadAppId = "YOUR_FLURRY_IOS_APP_ID";

	public const string flurryAndroidAppId = "YOUR_FLURRY_ANDROID_APP_ID";

	public const string domainPostfix = "/api/tennistour/player";

	/// <summary>
	/// platform and store are static readonly, so other assemblies read them at run time instead of
	/// inlining them as they do with the const platformStore; store and platformStore also hold
	/// different strings.
	/// </summary>
	public static readonly string platform = "android";

	public static readonly string store = "android";

	public const string platformStore = "google";

	public const string garteNoUrl = "http://www.garteno.example/mobile/stick-tennis-ios-support.php";

	public const string iapId = "";

	public const string iapPublicKey = "";

	public const int iapTestMode = 0;

	public const string appClassName = "";

	public const string appId = "YOUR_APP_STORE_ID";

	/// <summary>
	/// pushAppId is the same package name that rateUrl ends with and that begins every store
	/// product id below.
	/// </summary>
	public const string rateUrl = "market://details?id=com.garteno.sticktennistour";

	public const string pushAppId = "com.garteno.sticktennistour";

	/// <summary>
	/// As const false, any caller's branch on debug or adTesting is a compile-time constant
	/// condition whose body the compiler treats as unreachable.
	/// </summary>
	public const bool debug = false;

	public const bool adTesting = false;

	public const string menuBannerId = "YOUR_MENU_BANNER_AD_UNIT_ID";

	public const string menuLeaderboardId = "YOUR_MENU_LEADERBOARD_AD_UNIT_ID";

	public const string liveInterstitialId = "YOUR_LIVE_INTERSTITIAL_AD_UNIT_ID";

	public const string practiceInterstitialId = "YOUR_PRACTICE_INTERSTITIAL_AD_UNIT_ID";

	public const string tourInterstitialId = "YOUR_TOUR_INTERSTITIAL_AD_UNIT_ID";

	/// <summary>
	/// Each tablet interstitial id holds the same value as its live, practice or tour counterpart
	/// above.
	/// </summary>
	public const string liveTabletInterstitialId = "YOUR_LIVE_INTERSTITIAL_AD_UNIT_ID";

	public const string practiceTabletInterstitialId = "YOUR_PRACTICE_INTERSTITIAL_AD_UNIT_ID";

	public const string tourTabletInterstitialId = "YOUR_TOUR_INTERSTITIAL_AD_UNIT_ID";

	/// <summary>
	/// All six post-purchase interstitial ids, phone and tablet, share one value.
	/// </summary>
	public const string postPurchaseLiveInterstitialId = "YOUR_POST_PURCHASE_INTERSTITIAL_AD_UNIT_ID";

	public const string postPurchasePracticeInterstitialId = "YOUR_POST_PURCHASE_INTERSTITIAL_AD_UNIT_ID";

	public const string postPurchaseTourInterstitialId = "YOUR_POST_PURCHASE_INTERSTITIAL_AD_UNIT_ID";

	public const string postPurchaseLiveTabletInterstitialId = "YOUR_POST_PURCHASE_INTERSTITIAL_AD_UNIT_ID";

	public const string postPurchasePracticeTabletInterstitialId = "YOUR_POST_PURCHASE_INTERSTITIAL_AD_UNIT_ID";

	public const string postPurchaseTourTabletInterstitialId = "YOUR_POST_PURCHASE_INTERSTITIAL_AD_UNIT_ID";

	/// <summary>
	/// These purchase* names form a third naming scheme: none of them is a key in IAPIds, a store
	/// product id, or a case in isValidIAPId.
	/// </summary>
	public const string purchaseCheetah = "racquetCheetah";

	public const string purchaseSI135 = "racquetStandard";

	public const string purchaseProPower = "racquetPower";

	public const string purchaseProAccura = "racquetAccuracy";

	public const string purchaseUltimaGS5 = "racquetUltima";

	public const string purchaseUltimaX900 = "racquetUltimaX";

	public const string purchaseUltimaX900R = "racquetWB";

	public const string purchaseStickReact = "shoeStickReact";

	public const string purchaseStickSpeed = "shoeStickSpeed";

	public const string purchaseStickResponders = "shoeStickResponders";

	/// <summary>
	/// The store product ids are private, so other classes reach them only as values of IAPIds or
	/// keys of adjustIapTokens.
	/// </summary>
	private const string purchaseIdShoe2 = "com.garteno.sticktennistour.shoe2";

	private const string purchaseIdShoe3 = "com.garteno.sticktennistour.shoe3";

	private const string purchaseIdShoe4 = "com.garteno.sticktennistour.shoe4";

	private const string purchaseIdEnergyPack1 = "com.garteno.sticktennistour.energy_pack_1";

	private const string purchaseIdEnergyPack2 = "com.garteno.sticktennistour.energy_pack_2";

	private const string purchaseIdEnergyPack3 = "com.garteno.sticktennistour.energy_pack_3";

	private const string purchaseIdSemiProCoach = "com.garteno.sticktennistour.semi_pro_coach";

	private const string purchaseIdProCoach = "com.garteno.sticktennistour.pro_coach";

	private const string purchaseIdExpertCoach = "com.garteno.sticktennistour.expert_coach";

	private const string purchaseIdWildCard = "com.garteno.sticktennistour.wildcard_3";

	private const string purchaseIdRacquet1 = "";

	/// <summary>
	/// Racquet store ids are numbered one below their constant: purchaseIdRacquet2 ends in
	/// racquet1, and purchaseIdRacquet8 ends in racquet7.
	/// </summary>
	private const string purchaseIdRacquet2 = "com.garteno.sticktennistour.racquet1";

	private const string purchaseIdRacquet3 = "com.garteno.sticktennistour.racquet2";

	private const string purchaseIdRacquet4 = "com.garteno.sticktennistour.racquet3";

	private const string purchaseIdRacquet5 = "com.garteno.sticktennistour.racquet4";

	private const string purchaseIdRacquet6 = "com.garteno.sticktennistour.racquet5";

	private const string purchaseIdRacquet7 = "com.garteno.sticktennistour.racquet6";

	private const string purchaseIdRacquet8 = "com.garteno.sticktennistour.racquet7";

	private const string purchaseIdMaleCloth1 = "";

	/// <summary>
	/// Unlike the racquets, clothing store ids keep the constant's number, so purchaseIdMaleCloth2
	/// ends in clothes_kit_m2.
	/// </summary>
	private const string purchaseIdMaleCloth2 = "com.garteno.sticktennistour.clothes_kit_m2";

	private const string purchaseIdMaleCloth3 = "com.garteno.sticktennistour.clothes_kit_m3";

	private const string purchaseIdMaleCloth4 = "com.garteno.sticktennistour.clothes_kit_m4";

	private const string purchaseIdMaleCloth5 = "com.garteno.sticktennistour.clothes_kit_m5";

	private const string purchaseIdMaleCloth6 = "com.garteno.sticktennistour.clothes_kit_m6";

	private const string purchaseIdMaleCloth7 = "com.garteno.sticktennistour.clothes_kit_m7";

	private const string purchaseIdMaleCloth8 = "com.garteno.sticktennistour.clothes_kit_m8";

	private const string purchaseIdMaleCloth9 = "com.garteno.sticktennistour.clothes_kit_m9";

	private const string purchaseIdMaleBeacherPack = "com.garteno.sticktennistour.beacher_pack_m";

	private const string purchaseIdMaleDominatorPack = "com.garteno.sticktennistour.dominator_pack_m";

	private const string purchaseIdMaleElitePack = "com.garteno.sticktennistour.elite_pack_m";

	private const string purchaseIdMalePropack = "com.garteno.sticktennistour.pro_pack_m";

	private const string purchaseIdFemaleCloth1 = "";

	private const string purchaseIdFemaleCloth2 = "com.garteno.sticktennistour.clothes_kit_f2";

	private const string purchaseIdFemaleCloth3 = "com.garteno.sticktennistour.clothes_kit_f3";

	private const string purchaseIdFemaleCloth4 = "com.garteno.sticktennistour.clothes_kit_f4";

	private const string purchaseIdFemaleCloth5 = "com.garteno.sticktennistour.clothes_kit_f5";

	private const string purchaseIdFemaleCloth6 = "com.garteno.sticktennistour.clothes_kit_f6";

	private const string purchaseIdFemaleCloth7 = "com.garteno.sticktennistour.clothes_kit_f7";

	private const string purchaseIdFemaleCloth8 = "com.garteno.sticktennistour.clothes_kit_f8";

	private const string purchaseIdFemaleCloth9 = "com.garteno.sticktennistour.clothes_kit_f9";

	private const string purchaseIdFemaleBeacherPack = "com.garteno.sticktennistour.beacher_pack_f";

	private const string purchaseIdFemaleDominatorPack = "com.garteno.sticktennistour.dominator_pack_f";

	private const string purchaseIdFemaleElitePack = "com.garteno.sticktennistour.elite_pack_f";

	private const string purchaseIdFemalePropack = "com.garteno.sticktennistour.pro_pack_f";

	/// <summary>
	/// The string[] is converted into a UnityScript Array; its entries are the shoeStick* names,
	/// not the idShoe keys or the shoe store ids.
	/// </summary>
	public static readonly UnityScript.Lang.Array shoesPurchases = new string[3] { purchaseStickReact, purchaseStickSpeed, purchaseStickResponders };

	/// <summary>
	/// Six language codes, in this order; as with the other Array fields, the reference cannot be
	/// reassigned but the contents can be changed.
	/// </summary>
	public static readonly UnityScript.Lang.Array availableLanguages = new string[6] { "en", "fr", "es", "bp", "de", "it" };

	private const string idShoe1 = "stickBasic";

	private const string idShoe2 = "stickReact";

	private const string idShoe3 = "stickSpeed";

	private const string idShoe4 = "stickResponders";

	/// <summary>
	/// The number inside each energy-pack key differs from the constant's index: key energyPack3
	/// maps to energy_pack_1 and energyPack20 to energy_pack_3.
	/// </summary>
	private const string idEnergyPack1 = "energyPack3";

	private const string idEnergyPack2 = "energyPack6";

	private const string idEnergyPack3 = "energyPack20";

	/// <summary>
	/// The three coach keys are public, unlike the other item keys, so other classes can look them
	/// up in IAPIds by constant.
	/// </summary>
	public const string idSemiProCoach = "semiProCoach";

	public const string idProCoach = "proCoach";

	public const string idExpertCoach = "expertCoach";

	private const string idWildCard = "wildCard";

	private const string idRacquet1 = "standard";

	private const string idRacquet2 = "sI135";

	private const string idRacquet3 = "cheetah";

	private const string idRacquet4 = "proPower";

	private const string idRacquet5 = "proAccura";

	private const string idRacquet6 = "ultimaGS5";

	private const string idRacquet7 = "ultimaX900";

	private const string idRacquet8 = "ultimaX900R";

	/// <summary>
	/// Male and female clothing keys share their digit with the store id, so M_5 maps to
	/// clothes_kit_m5 and F_5 to clothes_kit_f5.
	/// </summary>
	private const string idMaleCloth1 = "M_1";

	private const string idMaleCloth2 = "M_2";

	private const string idMaleCloth3 = "M_3";

	private const string idMaleCloth4 = "M_4";

	private const string idMaleCloth5 = "M_5";

	private const string idMaleCloth6 = "M_6";

	private const string idMaleCloth7 = "M_7";

	private const string idMaleCloth8 = "M_8";

	private const string idMaleCloth9 = "M_9";

	private const string idMaleBeacher = "M_BeacherPack";

	private const string idMaleDominator = "M_DominatorPack";

	private const string idMaleElite = "M_ElitePack";

	private const string idMalePro = "M_Propack";

	private const string idFemaleCloth1 = "F_1";

	private const string idFemaleCloth2 = "F_2";

	private const string idFemaleCloth3 = "F_3";

	private const string idFemaleCloth4 = "F_4";

	private const string idFemaleCloth5 = "F_5";

	private const string idFemaleCloth6 = "F_6";

	private const string idFemaleCloth7 = "F_7";

	private const string idFemaleCloth8 = "F_8";

	private const string idFemaleCloth9 = "F_9";

	private const string idFemaleBeacher = "F_BeacherPack";

	private const string idFemaleDominator = "F_DominatorPack";

	private const string idFemaleElite = "F_ElitePack";

	private const string idFemalePro = "F_Propack";

	/// <summary>
	/// Boo.Lang.Hash is a Hashtable, and the initializer calls Add once for each of the 41 pairs,
	/// so a duplicate key throws during static initialization and makes AppConfig unusable. Keys
	/// compare with case-sensitive string equality. There is no entry for idShoe1, idRacquet1,
	/// idMaleCloth1 or idFemaleCloth1, so indexing with those returns null instead of throwing.
	/// </summary>
	public static readonly Hashtable IAPIds = new Hash
	{
		{
			idShoe2,
			purchaseIdShoe2
		},
		{
			idShoe3,
			purchaseIdShoe3
		},
		{
			idShoe4,
			purchaseIdShoe4
		},
		{
			idEnergyPack1,
			purchaseIdEnergyPack1
		},
		{
			idEnergyPack2,
			purchaseIdEnergyPack2
		},
		{
			idEnergyPack3,
			purchaseIdEnergyPack3
		},
		{
			idSemiProCoach,
			purchaseIdSemiProCoach
		},
		{
			idProCoach,
			purchaseIdProCoach
		},
		{
			idExpertCoach,
			purchaseIdExpertCoach
		},
		{
			idWildCard,
			purchaseIdWildCard
		},
		{
			idRacquet2,
			purchaseIdRacquet2
		},
		{
			idRacquet3,
			purchaseIdRacquet3
		},
		{
			idRacquet4,
			purchaseIdRacquet4
		},
		{
			idRacquet5,
			purchaseIdRacquet5
		},
		{
			idRacquet6,
			purchaseIdRacquet6
		},
		{
			idRacquet7,
			purchaseIdRacquet7
		},
		{
			idRacquet8,
			purchaseIdRacquet8
		},
		{
			idMaleCloth2,
			purchaseIdMaleCloth2
		},
		{
			idMaleCloth3,
			purchaseIdMaleCloth3
		},
		{
			idMaleCloth4,
			purchaseIdMaleCloth4
		},
		{
			idMaleCloth5,
			purchaseIdMaleCloth5
		},
		{
			idMaleCloth6,
			purchaseIdMaleCloth6
		},
		{
			idMaleCloth7,
			purchaseIdMaleCloth7
		},
		{
			idMaleCloth8,
			purchaseIdMaleCloth8
		},
		{
			idMaleCloth9,
			purchaseIdMaleCloth9
		},
		{
			idMaleBeacher,
			purchaseIdMaleBeacherPack
		},
		{
			idMaleDominator,
			purchaseIdMaleDominatorPack
		},
		{
			idMaleElite,
			purchaseIdMaleElitePack
		},
		{
			idMalePro,
			purchaseIdMalePropack
		},
		{
			idFemaleCloth2,
			purchaseIdFemaleCloth2
		},
		{
			idFemaleCloth3,
			purchaseIdFemaleCloth3
		},
		{
			idFemaleCloth4,
			purchaseIdFemaleCloth4
		},
		{
			idFemaleCloth5,
			purchaseIdFemaleCloth5
		},
		{
			idFemaleCloth6,
			purchaseIdFemaleCloth6
		},
		{
			idFemaleCloth7,
			purchaseIdFemaleCloth7
		},
		{
			idFemaleCloth8,
			purchaseIdFemaleCloth8
		},
		{
			idFemaleCloth9,
			purchaseIdFemaleCloth9
		},
		{
			idFemaleBeacher,
			purchaseIdFemaleBeacherPack
		},
		{
			idFemaleDominator,
			purchaseIdFemaleDominatorPack
		},
		{
			idFemaleElite,
			purchaseIdFemaleElitePack
		},
		{
			idFemalePro,
			purchaseIdFemalePropack
		}
	};

	/// <summary>
	/// Keyed by store product id, not item id, and it holds all 41 values of IAPIds, so a token is
	/// found in two steps: for example idProCoach gives purchaseIdProCoach in IAPIds, and that
	/// gives its token here. Hashtable keeps no insertion order, so the order of entries here has
	/// no effect.
	/// </summary>
	public static readonly Hashtable adjustIapTokens = new Hash
	{
		{
			purchaseIdFemaleBeacherPack,
			"ADJUST_TOKEN_01"
		},
		{
			purchaseIdMaleBeacherPack,
			"ADJUST_TOKEN_02"
		},
		{
			purchaseIdFemaleCloth2,
			"ADJUST_TOKEN_03"
		},
		{
			purchaseIdFemaleCloth3,
			"ADJUST_TOKEN_04"
		},
		{
			purchaseIdFemaleCloth4,
			"ADJUST_TOKEN_05"
		},
		{
			purchaseIdFemaleCloth5,
			"ADJUST_TOKEN_06"
		},
		{
			purchaseIdFemaleCloth6,
			"ADJUST_TOKEN_07"
		},
		{
			purchaseIdFemaleCloth7,
			"ADJUST_TOKEN_08"
		},
		{
			purchaseIdFemaleCloth8,
			"ADJUST_TOKEN_09"
		},
		{
			purchaseIdFemaleCloth9,
			"ADJUST_TOKEN_10"
		},
		{
			purchaseIdMaleCloth2,
			"ADJUST_TOKEN_11"
		},
		{
			purchaseIdMaleCloth3,
			"ADJUST_TOKEN_12"
		},
		{
			purchaseIdMaleCloth4,
			"ADJUST_TOKEN_13"
		},
		{
			purchaseIdMaleCloth5,
			"ADJUST_TOKEN_14"
		},
		{
			purchaseIdMaleCloth6,
			"ADJUST_TOKEN_15"
		},
		{
			purchaseIdMaleCloth7,
			"ADJUST_TOKEN_16"
		},
		{
			purchaseIdMaleCloth8,
			"ADJUST_TOKEN_17"
		},
		{
			purchaseIdMaleCloth9,
			"ADJUST_TOKEN_18"
		},
		{
			purchaseIdFemaleDominatorPack,
			"ADJUST_TOKEN_19"
		},
		{
			purchaseIdMaleDominatorPack,
			"ADJUST_TOKEN_20"
		},
		{
			purchaseIdFemaleElitePack,
			"ADJUST_TOKEN_21"
		},
		{
			purchaseIdMaleElitePack,
			"ADJUST_TOKEN_22"
		},
		{
			purchaseIdEnergyPack1,
			"ADJUST_TOKEN_23"
		},
		{
			purchaseIdEnergyPack2,
			"ADJUST_TOKEN_24"
		},
		{
			purchaseIdEnergyPack3,
			"ADJUST_TOKEN_25"
		},
		{
			purchaseIdExpertCoach,
			"ADJUST_TOKEN_26"
		},
		{
			purchaseIdProCoach,
			"ADJUST_TOKEN_27"
		},
		{
			purchaseIdFemalePropack,
			"ADJUST_TOKEN_28"
		},
		{
			purchaseIdMalePropack,
			"ADJUST_TOKEN_29"
		},
		{
			purchaseIdRacquet2,
			"ADJUST_TOKEN_30"
		},
		{
			purchaseIdRacquet3,
			"ADJUST_TOKEN_31"
		},
		{
			purchaseIdRacquet4,
			"ADJUST_TOKEN_32"
		},
		{
			purchaseIdRacquet5,
			"ADJUST_TOKEN_33"
		},
		{
			purchaseIdRacquet6,
			"ADJUST_TOKEN_34"
		},
		{
			purchaseIdRacquet7,
			"ADJUST_TOKEN_35"
		},
		{
			purchaseIdRacquet8,
			"ADJUST_TOKEN_36"
		},
		{
			purchaseIdSemiProCoach,
			"ADJUST_TOKEN_37"
		},
		{
			purchaseIdShoe2,
			"ADJUST_TOKEN_38"
		},
		{
			purchaseIdShoe3,
			"ADJUST_TOKEN_39"
		},
		{
			purchaseIdShoe4,
			"ADJUST_TOKEN_40"
		},
		{
			purchaseIdWildCard,
			"ADJUST_TOKEN_41"
		}
	};

	/// <summary>
	/// Returns true only for the 41 store product ids that are values of IAPIds. It matches literal
	/// strings rather than the constants, so adding a product means adding a case here as well as a
	/// constant and an entry in both tables.
	/// </summary>
	public static bool isValidIAPId(string id)
	{
		switch (id)
		{
			case "com.garteno.sticktennistour.shoe2":
			case "com.garteno.sticktennistour.shoe3":
			case "com.garteno.sticktennistour.shoe4":
			case "com.garteno.sticktennistour.energy_pack_1":
			case "com.garteno.sticktennistour.energy_pack_2":
			case "com.garteno.sticktennistour.energy_pack_3":
			case "com.garteno.sticktennistour.semi_pro_coach":
			case "com.garteno.sticktennistour.pro_coach":
			case "com.garteno.sticktennistour.expert_coach":
			case "com.garteno.sticktennistour.wildcard_3":
			// racquet1 to racquet7 here are the values of purchaseIdRacquet2 to
			// purchaseIdRacquet8, following the shifted numbering.
			case "com.garteno.sticktennistour.racquet1":
			case "com.garteno.sticktennistour.racquet2":
			case "com.garteno.sticktennistour.racquet3":
			case "com.garteno.sticktennistour.racquet4":
			case "com.garteno.sticktennistour.racquet5":
			case "com.garteno.sticktennistour.racquet6":
			case "com.garteno.sticktennistour.racquet7":
			case "com.garteno.sticktennistour.clothes_kit_m2":
			case "com.garteno.sticktennistour.clothes_kit_m3":
			case "com.garteno.sticktennistour.clothes_kit_m4":
			case "com.garteno.sticktennistour.clothes_kit_m5":
			case "com.garteno.sticktennistour.clothes_kit_m6":
			case "com.garteno.sticktennistour.clothes_kit_m7":
			case "com.garteno.sticktennistour.clothes_kit_m8":
			case "com.garteno.sticktennistour.clothes_kit_m9":
			case "com.garteno.sticktennistour.beacher_pack_m":
			case "com.garteno.sticktennistour.dominator_pack_m":
			case "com.garteno.sticktennistour.elite_pack_m":
			case "com.garteno.sticktennistour.pro_pack_m":
			case "com.garteno.sticktennistour.clothes_kit_f2":
			case "com.garteno.sticktennistour.clothes_kit_f3":
			case "com.garteno.sticktennistour.clothes_kit_f4":
			case "com.garteno.sticktennistour.clothes_kit_f5":
			case "com.garteno.sticktennistour.clothes_kit_f6":
			case "com.garteno.sticktennistour.clothes_kit_f7":
			case "com.garteno.sticktennistour.clothes_kit_f8":
			case "com.garteno.sticktennistour.clothes_kit_f9":
			case "com.garteno.sticktennistour.beacher_pack_f":
			case "com.garteno.sticktennistour.dominator_pack_f":
			case "com.garteno.sticktennistour.elite_pack_f":
			case "com.garteno.sticktennistour.pro_pack_f":
				return true;
			// Null, differently cased or unlisted ids all fall through to here, because the match
			// is an exact ordinal string comparison and there is no null case.
			default:
				return false;
		}
	}
}
