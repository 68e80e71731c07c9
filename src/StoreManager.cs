/*
 * Builds and holds the game's stores and services as one shared registry. init creates them in
 * dependency order: a DBScript is set up first, then the settings store that most others take,
 * then the account and events stores, then the services built on them. Several constructors
 * receive this manager itself. dispose drops the references and also clears the purchase manager
 * held by GAManager. returnFromBackground refreshes training state on every call, but checks
 * language and promo downloads at most once per five minutes.
 */
using System;
using UnityEngine;
[Serializable]
public class StoreManager {
	public StringsStoreSqlite stringsStore;
	public PlayersStore playersStore;
	public AccountStore accountStore;
	public PlayerLocalizedRankStore playerLocalizedRankStore;
	public PlayerTourRankStore playerTourRankStore;
	public  EventsStore eventsStore;
	public TourStore tourStore;
	public ExhibitionMatchStore exhibitionMatchStore;
	public DailyStore dailyStore;
	public SettingsStore settingsStore;
	public ProgressStore progressStore;
	public PurchaseManager purchaseStore;
	public ConfigStore configStore;
	public CurrentMatchStore currentMatchStore;
	public AchievementService achievementService;
	public TrainingService trainingService;
	public AvatarService avatarService;
	public ResetTourService resetTourService;
	public BuildVersionService buildVersionService;
	public RankingService rankingService;
	public TrophyService trophyService;
	public TourService tourService;
	public ExhibtionService exhibitionService;
	public CoachService coachService;
	public CoachMessageService coachMessageService;
	public EnergyManagerService energyManagerService;
	public WildCardService wildCardService;
	public TokenService tokenService;
	public DailyService dailyService;
	public GameCenterService gameCenterService;
	public GooglePlayService googlePlayService;
	public FacebookService facebookService;
	public TwitterService twitterService;
	public  OfflineSyncService offlineSyncService;
	public GarteNoService garteNoService;
	public IAPVerificationService iapVerificationService;
	public PushNotificationManager pushNotificationManager;
	public RewardVideoService rewardVideoService;
	public MatchConfigurator matchConfigurator;
	/// <summary>
	/// Milliseconds since DateTime's epoch at the last throttled refresh. It starts at
	/// Int32.MinValue so that the first returnFromBackground call always passes the five-minute
	/// check.
	/// </summary>
	private long updateTime;
	public PromoStore promoStore;
	public RatingStore ratingStore;
	public MinVersionStore minVersionStore;
	public StoreManager() {
		updateTime = Int32.MinValue;
	}
	/// <summary>
	/// Only the promo, rating and min-version stores get a dispose call; the other listed fields
	/// are just set to null. Those three are dereferenced, so dispose must follow init.
	/// </summary>
	public virtual void  dispose (){
		stringsStore = null;
		playersStore = null;
		accountStore = null;
		playerLocalizedRankStore = null;
		playerTourRankStore = null;
		eventsStore = null;
		settingsStore = null;
		progressStore = null;
		purchaseStore = null;
		// GAManager keeps its own reference to the purchase manager, set in init, so it is cleared
		// here as well.
		GAManager.purchaseManager = null;
		configStore = null;
		currentMatchStore = null;
		promoStore.dispose();
		promoStore = null;
		ratingStore.dispose();
		ratingStore = null;
		minVersionStore.dispose();
		minVersionStore = null;
		achievementService = null;
		matchConfigurator = null;
		avatarService = null;
		resetTourService = null;
		buildVersionService = null;
		rankingService = null;
		trophyService = null;
		tourService = null;
		exhibitionService = null;
		coachService = null;
		coachMessageService = null;
		wildCardService = null;
		tokenService = null;
		offlineSyncService = null;
		garteNoService = null;
		iapVerificationService = null;
	}
	/// <summary>
	/// Order matters: each constructor receives instances created above it. A constructor that
	/// reads sibling fields through this manager sees only fields already assigned, so moving a
	/// line can hand it null.
	/// </summary>
	public virtual void  init ( App app  ){
		DBScript dbScript = new DBScript();
		dbScript.init();
		Debug.Log("XX StoreManager");
		settingsStore = new SettingsStore();
		string str = settingsStore.getLastLanguage();
		stringsStore = new StringsStoreSqlite(settingsStore);
		GAManager.app = app;
		playersStore = new PlayersStore(settingsStore);
		configStore = new ConfigStore(this);
		accountStore = new AccountStore(this);
		purchaseStore = new PurchaseManager(this);
		// Publishes the purchase manager to GAManager; dispose clears this again.
		GAManager.purchaseManager = purchaseStore;
		playerLocalizedRankStore = new PlayerLocalizedRankStore(this);
		playerTourRankStore = new PlayerTourRankStore(this);
		eventsStore = new EventsStore(accountStore);
		dailyStore = new DailyStore(accountStore, eventsStore);
		tourStore = new TourStore(accountStore, eventsStore, this);
		exhibitionMatchStore = new ExhibitionMatchStore(accountStore, eventsStore, this);
		progressStore = new ProgressStore(accountStore);
		currentMatchStore = new CurrentMatchStore();
		trainingService = new TrainingService(progressStore, accountStore, playersStore);
		achievementService = new AchievementService();
		avatarService = new AvatarService();
		resetTourService = new ResetTourService(settingsStore);
		buildVersionService = new BuildVersionService(settingsStore);
		PurchaseStoreEncryptedDb purchaseStoreDB = null;
		// The cast requires getPurchaseStore to return a PurchaseStoreEncryptedDb, otherwise init
		// stops with InvalidCastException. The wild-card and token services below share this one
		// instance.
		purchaseStoreDB =  (PurchaseStoreEncryptedDb)purchaseStore.getPurchaseStore();
		tourService = new TourService(accountStore, settingsStore, tourStore, progressStore, achievementService);
		exhibitionService = new ExhibtionService(accountStore, settingsStore, exhibitionMatchStore, progressStore, achievementService);
		coachService = new CoachService(accountStore, configStore, settingsStore);
		coachMessageService = new CoachMessageService(app);
		energyManagerService = new EnergyManagerService(settingsStore, accountStore, configStore);
		wildCardService = new WildCardService(settingsStore, purchaseStoreDB);
		tokenService = new TokenService(settingsStore, purchaseStoreDB);
		rankingService = new RankingService(settingsStore, tourService);
		dailyService = new DailyService(settingsStore, dailyStore, progressStore, currentMatchStore);
		trophyService = new TrophyService(settingsStore, accountStore);
		gameCenterService = new GameCenterService();
		googlePlayService = new GooglePlayService();
		facebookService = new FacebookService(settingsStore);
		twitterService = new TwitterService();
		offlineSyncService = new OfflineSyncService(app);
		garteNoService = new GarteNoService(this);
		iapVerificationService = new IAPVerificationService();
		matchConfigurator = new MatchConfigurator(app, this);
		promoStore = new PromoStore(settingsStore);
		ratingStore = new RatingStore(settingsStore);
		minVersionStore = new MinVersionStore(settingsStore);
		pushNotificationManager = new PushNotificationManager(app);
		rewardVideoService = new RewardVideoService(app);
	}
	public virtual void  returnFromBackground (){
		// The training refresh runs on every return to the foreground, before and independent of
		// the throttle below.
		if (accountStore.isLoggedIn() != null && trainingService != null) trainingService.returnFromBackground();
		// DateTime ticks are 100-nanosecond units, so dividing by 10000 gives milliseconds.
		Int64 t = DateTime.Now.Ticks / 10000;
		// 5 * 60 * 1000 is 300000 ms. With a last refresh at 1,000,000, a return at 1,200,000
		// differs by 200,000 and exits here; a return at 1,400,000 proceeds.
		if (t - updateTime < 5 * 60 * 1000) return;
		// The stamp is set before the downloads, so a download that throws still counts as this
		// window's refresh.
		updateTime = t;
		// The null checks skip the downloads once dispose has cleared these stores.
		if (stringsStore != null) {
			stringsStore.checkLanguage();
			stringsStore.downloadLanguageIfDue();
		}
		if (promoStore != null) promoStore.downloadPromosIfDue();
	}
}
