/*
 * Holds the game's process-wide state and settings in one static class, most of it stored through
 * UserPrefs behind properties that load lazily and save on every set. The static constructor runs
 * once before any member is first used. It applies frame rate, quality and sleep settings, loads
 * money and tutorial progress, counts the launch, starts billing, analytics and ads, and builds
 * the three equipment slots before subscribing to the rank changes that unlock them. Slot helpers
 * fill, swap and query those slots against the Weapons table, and ammo refills are driven by a
 * per-weapon timestamp saved in UserPrefs. Ammo changes raise weaponsAmmoAdded, slot unlocks raise
 * equipmentsChanged, and local notifications are cancelled and rescheduled together from the ammo
 * timers and server settings.
 */
using System;
using UnityEngine;
using SimpleJSON;

public static class MainManager
{
	public const string gameName = "Range Shooter";
    public const string gameCode = "rangeshooter";
    public const string gameBundle = "mobi.garnodor.rangeshooter";
    public const string gameVersion = "1.26";
    public const int gameVersionCode = 26;
    public const string secureCode = "YOUR_SECURE_CODE";
    public const string productCode = "YOUR_PRODUCT_CODE";
    public const string settingsURL = "http://sync.shooter-game.example/handlers/sync.php";
	public const string inAppBilKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
	public const string moreGamesUrl = "market://search?q=pub:Garnodor";
	public const string plusOneURL = "https://market.android.com/details?id=mobi.garnodor.rangeshooter";
    public const string rateURL = "market://details?id=mobi.garnodor.rangeshooter";
    public const string storeURL = "market://details?id=mobi.garnodor.rangeshooter";
    public const string inviteURL = "http://invite.shooter-game.example/";
    public const string mpServerHost = "mp.shooter-game.example";
    public const int mpServerPort = 2134;
	public const string heyzapPublisherID = "YOUR_HEYZAP_PUBLISHER_ID";

    /// <summary>
    /// Timed refill rule used by RefillAmmo and SetupAllNotifications: each full 600 seconds since
    /// a weapon's stored timestamp gives it ammoPerPeriod (50) rounds.
    /// </summary>
    public const int ammoTimeInterval = 600;
    public const int ammoPerCash = 10;
    public const int ammoPerPeriod = 50;
    public const float againTimeInterval = 5f;

    public static Texture playerPhoto;
    public static string deviceId = string.Empty;

    /// <summary>
    /// Copies of playerCoin and playerCash taken in the static constructor; nothing in this class
    /// assigns them again.
    /// </summary>
    public static int tmpCoin;
    public static int tmpCash;
    /// <summary>
    /// Built by GetEquipments; each slot holds an index into Weapons.weapons, or -1 when empty.
    /// </summary>
    public static EquipmentClass[] equipments;
    public static MenuPages goingToPage;
    public static GameModes gameMode = GameModes.Mission;
    public static Controls currentControl;
    public static Hands currentHand;
    public static bool lockedBoxAutoShowed;
    public static bool showRanges;
    public static bool tutorialMode;
    public static int tutorialLevel;
    public static int tutorialDialog;
    public static bool replayingLevel;    
    public static bool vibration;

	/// <summary>
	/// Both events are null-checked before raising, because they may have no subscribers.
	/// </summary>
	public static event Action weaponsAmmoAdded;
    public static event Action equipmentsChanged;

    /// <summary>
    /// Cached copies of stored values. -1 (or null for the token) means UserPrefs has not been read
    /// yet.
    /// </summary>
    private static int _dailyBonusPushID = -1;
    private static int _ammoPushID = -1;
    private static int _recall1PushID = -1;
    private static int _recall2PushID = -1;
    private static int _saturdayPushID = -1;
    private static string _playerName = string.Empty;
    private static int _playerCoin = -1;
    private static int _playerCash = -1;
    private static int _launchCount = -1;
    private static string _pushToken;

    private static HZInterstitialAd.AdDisplayListener adDisplayListener;
	
	static MainManager ()
	{			
		// Runs once per process, before the first access to any member of the class.
		Application.targetFrameRate = 45;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// Quality level 1 is used unless one was saved. The second argument also applies the
		// expensive changes at once.
		QualitySettings.SetQualityLevel(UserPrefs.GetInt("Quality", 1), true);

		// Reading the properties here loads _playerCash and _playerCoin. The coin setter therefore
		// compares against the loaded amount and not the -1 sentinel.
		tmpCash = playerCash;
		tmpCoin = playerCoin;

		// Goes through the property, so the count is loaded, raised by one and saved: one
		// increment per process start.
		launchCount++;

        GoogleIAB.init(inAppBilKey);		
		GoogleIAB.setAutoVerifySignatures (true);
		GoogleIAB.enableLogging(true);	
		
		GarnodorTools.Analytics.Init("UA-XXXXXXXX-X", gameName, gameVersion, true, "YOUR_CONVERSION_ID", "YOUR_CONVERSION_LABEL");
	
		// deviceId is still empty from its field initializer at this point, so it is filled from
		// SystemInfo.deviceUniqueIdentifier.
		if(deviceId == string.Empty)
		{
			deviceId = SystemInfo.deviceUniqueIdentifier;
		}
		
		// A fresh install starts in tutorial mode at level 0, and the dialog index restarts at 0
		// on every launch.
		tutorialMode = UserPrefs.GetBool("TutorialMode", true);
		tutorialLevel = UserPrefs.GetInt("TutorialLevel", 0);
		tutorialDialog = 0;
		
		// The slots must exist before the rank handler is attached, because CheckRank indexes
		// equipments.
		GetEquipments();
		Rank.rankChanged += CheckRank;
		
		// While an interstitial ad is showing, audio is paused and Time.timeScale is set to 0,
		// freezing timed gameplay. Both are restored when the ad hides, and any other ad state
		// leaves them as they are.
		adDisplayListener =
			new HZInterstitialAd.AdDisplayListener((adState, adTag) => {
				if ("show".Equals(adState)) {
					AudioListener.pause = true;
					Time.timeScale = 0;
				}
				if ("hide".Equals(adState)) {
					AudioListener.pause = false;
					Time.timeScale = 1;
				}
			});
		HZInterstitialAd.setDisplayListener (adDisplayListener);
		
		HeyzapAds.start(heyzapPublisherID, HeyzapAds.FLAG_NO_OPTIONS);
	}

    public static string playerName
    {
        // Reads UserPrefs and writes the name back on every get. With no stored name, it builds
        // the localized word for Soldier plus a random number from 100000 to 999998, since the int
        // maximum of Random.Range is exclusive (for example "Soldier 482913"). It saves that name
        // so later reads return the same one.
        get
        {
            _playerName = UserPrefs.GetString("PlayerName", string.Empty);
            if(_playerName == string.Empty)
            {
				_playerName = Localization.Get("Soldier")+" " + UnityEngine.Random.Range (100000, 999999);
            }
            UserPrefs.SetString("PlayerName", _playerName);
            return _playerName;
        }
        set
        {
            _playerName = value;
            UserPrefs.SetString("PlayerName", _playerName);
        }
    }

    public static int playerCash
    {
        get
        {
            // -1 means "not loaded yet". A negative stored value is therefore read again from
            // UserPrefs on every get.
            if(_playerCash < 0)
            {
                // A fresh install starts with 10 cash.
                _playerCash = UserPrefs.GetInt("PlayerCash", 10);
            }
            return _playerCash;
        }
        set
        {
            _playerCash = value;
            UserPrefs.SetInt("PlayerCash", _playerCash);
        }
    }

    public static int playerCoin
    {
        get
        {
            // Same lazy load as playerCash; a fresh install starts with 1000 coins.
            if(_playerCoin < 0)
            {
                _playerCoin = UserPrefs.GetInt("PlayerCoin", 1000);
            }
			return _playerCoin;
        }
        set
        {
            // Only gains count toward the three coin achievements. Going from 1000 to 1250 adds
            // 250 to each, while spending changes none.
            int added = value-_playerCoin;
            if(added > 0)
            {
				PlayCenter.IncrementAchievement ("YOUR_COIN_ACHIEVEMENT_ID_1", added);
				PlayCenter.IncrementAchievement ("YOUR_COIN_ACHIEVEMENT_ID_2", added);
				PlayCenter.IncrementAchievement ("YOUR_COIN_ACHIEVEMENT_ID_3", added);
            }
            _playerCoin = value;            
            UserPrefs.SetInt("PlayerCoin", _playerCoin);
        }
    }

    public static int playerId
    {
        get
        {
            // No cache here: every get and set goes straight to UserPrefs, with 0 when never set.
            return UserPrefs.GetInt("PlayerId", 0);
        }
        set
        {
            UserPrefs.SetInt("PlayerId", value);
        }
    }

    public static DifficultyModes playerDiff
    {
        get
        {
            // Stored as 0 to 3 for Easy, Normal, Hard and Extreme. Any other stored number reads
            // as Extreme.
            int value = UserPrefs.GetInt("PlayerDiff", 0);
            DifficultyModes diff;
            if(value == 0)
            {
                diff = DifficultyModes.Easy;
            }
            else if(value == 1)
            {
                diff = DifficultyModes.Normal;
            }
            else if(value == 2)
            {
                diff = DifficultyModes.Hard;
            }
            else
            {
                diff = DifficultyModes.Extreme;
            }
            return diff;
        }
        set
        {
            // An enum value other than the four listed leaves i at 0 and is saved as Easy.
            int i = 0;
            if(value == DifficultyModes.Easy)
            {
                i = 0;
            }
            else if(value == DifficultyModes.Normal)
            {
                i = 1;
            }
            else if(value == DifficultyModes.Hard)
            {
                i = 2;
            }
            else if(value == DifficultyModes.Extreme)
            {
                i = 3;
            }

            UserPrefs.SetInt("PlayerDiff", i);
        }
    }

    public static string referrer
    {
        get
        {
            string s = UserPrefs.GetString("Referrer", string.Empty);
            // An empty referrer is not stored, so GarnodorTools.Tools.referrer is asked again on
            // every read until it returns something.
            if(s.Equals(string.Empty))
            {
                s = GarnodorTools.Tools.referrer;
                if(!s.Equals(string.Empty))
                {
                    UserPrefs.SetString("Referrer", s);
                }
            }
            return s;
        }
        set
        {
            UserPrefs.SetString("Referrer", value);
        }
    }

    public static string pushToken
    {
        get
        {
            // null marks "not loaded". Once loaded, an unset token is the empty string, so
            // UserPrefs is not read again.
            if(_pushToken == null) 
            {
                _pushToken = UserPrefs.GetString("PushToken", string.Empty);
            }
            return _pushToken;
        }
        set
        {            
            _pushToken = value;
            UserPrefs.SetString("PushToken", _pushToken);
        }
    }

    public static int dailyBonusPushID
    {
        get
        {
            // Every push ID property loads this way, with 0 when nothing was stored.
            // CancelAllNotifications treats 0 as "no notification scheduled".
            if(_dailyBonusPushID < 0) 
            {
                _dailyBonusPushID = UserPrefs.GetInt("dailyBonusPushID", 0);
            }
            return _dailyBonusPushID;
        }
        set
        {            
            _dailyBonusPushID = value;
            UserPrefs.SetInt("dailyBonusPushID", _dailyBonusPushID);
        }
    }

    public static int ammoPushID
    {
        get
        {
            if(_ammoPushID < 0) 
            {
                _ammoPushID = UserPrefs.GetInt("ammoPushID", 0);
            }
            return _ammoPushID;
        }
        set
        {            
            _ammoPushID = value;
            UserPrefs.SetInt("ammoPushID", _ammoPushID);
        }
    }

    public static int recall1PushID
    {
        get
        {
            if(_recall1PushID < 0) 
            {
                _recall1PushID = UserPrefs.GetInt("recall1PushID", 0);
            }
            return _recall1PushID;
        }
        set
        {            
            _recall1PushID = value;
            UserPrefs.SetInt("recall1PushID", _recall1PushID);
        }
    }

    public static int recall2PushID
    {
        get
        {
            if(_recall2PushID < 0) 
            {
                _recall2PushID = UserPrefs.GetInt("recall2PushID", 0);
            }
            return _recall2PushID;
        }
        set
        {            
            _recall2PushID = value;
            UserPrefs.SetInt("recall2PushID", _recall2PushID);
        }
    }

    public static int saturdayPushID
    {
        get
        {
            if(_saturdayPushID < 0) 
            {
                _saturdayPushID = UserPrefs.GetInt("saturdayPushID", 0);
            }
            return _saturdayPushID;
        }
        set
        {            
            _saturdayPushID = value;
            UserPrefs.SetInt("saturdayPushID", _saturdayPushID);
        }
    }

    public static string advertising_id
    {
        get
        {
            // Asks the Android advertising ID client through JNI, passing the current Unity
            // activity. Any exception along the way is swallowed and the empty string is returned,
            // so callers must handle an empty ID.
            string id = string.Empty;
            try
            {
                var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                var advertisingIdClient = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient");
                var advertisingIdInfo = advertisingIdClient.CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", currentActivity);
                id = advertisingIdInfo.Call<string>("getId");
            }
            catch (Exception) 
            {
            }
            return id;
        }
    }

    public static int launchCount
    {
        get
        {
            if(_launchCount < 0)
            {
                _launchCount = UserPrefs.GetInt("LaunchCount", 0);
            }
            return _launchCount;
        }
        set
        {
            _launchCount = value; 
            UserPrefs.SetInt("LaunchCount", _launchCount);
        }
    }
    
    public static bool rejectedSignIn
    {
        get
        {
            return UserPrefs.GetBool("RejectedSignIn", false);
        }
        set
        {
            UserPrefs.SetBool("RejectedSignIn", value);
        }
    }

    public static int firstEquipmentId
    {
        get
        {
            // Returns the weapon in the lowest-numbered filled slot. With every slot empty it
            // returns 0, which is also a valid weapon index, so callers cannot tell the two cases
            // apart.
            for(int i = 0; i < equipments.Length; i++) 
            {
                if(equipments[i].weaponId > -1) 
                {
                    return equipments[i].weaponId;
                }
            }
            return 0;
        }
    }
       
    public static int CoinToCash(int coin)
    {
        // Integer division drops the remainder: 250 coins give 2 cash and 99 give 0.
        return coin / 100;
    }
    
    private static void CheckRank() 
    {
        // Calls UnlockSlot for every slot whose unlockRank is at or below the rank, including
        // slots that are already unlocked. Each such slot saves all slots and raises
        // equipmentsChanged. At rank 12, slots 0 and 1 qualify, so the event fires twice.
        for (int i = 0; i < equipments.Length; i++)
		{
            if (Rank.rank >= equipments[i].unlockRank) 
            {
                UnlockSlot(i);
            }
        }
    }
    
    #region OtherAbilityChecks
    
    /// <summary>
    /// Each check in this region looks only at filled slots (weaponId above -1) and returns true as
    /// soon as one equipped weapon meets its condition. This one tests the weapon type.
    /// </summary>
    public static bool CheckEquipmentTier(WeaponTypes wtype) 
    {
        for (int i = 0; i < equipments.Length; ++i)
		{
            if (equipments[i].weaponId > -1 && Weapons.weapons[equipments[i].weaponId].weaponType == wtype) 
            {
                return true;
            }
        }
        return false;
    }
    
    public static bool CheckEquipmentPower(int pwr) 
    {
        for (int i = 0; i < equipments.Length; ++i)
		{
            if (equipments[i].weaponId > -1 && Weapons.Power(equipments[i].weaponId) >= pwr) 
            {
                return true;
            }
        }
        return false;
    }
    
    public static bool CheckEquipmentAmmo() 
    {
        for (int i = 0; i < equipments.Length; ++i)
		{
            if (equipments[i].weaponId > -1 && Weapons.weapons[equipments[i].weaponId].ammo > 0) 
            {
                return true;
            }
        }
        return false;
    }
    
    public static bool CheckEquipmentEnoughAmmo() 
    {
        for (int i = 0; i < equipments.Length; ++i)
		{
            // Half the limit uses integer division, so with a limit of 75 an ammo count of 37 is
            // enough.
            if (equipments[i].weaponId > -1 && Weapons.weapons[equipments[i].weaponId].ammo >= Weapons.weapons[equipments[i].weaponId].currentAmmoLimit.value/2) 
            {
                return true;
            }
        }
        return false;
    }
    
    public static bool CheckEquipmentDamage(int dmg) 
    {
        for (int i = 0; i < equipments.Length; ++i)
		{
            if (equipments[i].weaponId > -1 && Weapons.weapons[equipments[i].weaponId].currentDamage.value >= dmg) 
            {
                return true;
            }
        }
        return false;
    }
    
    #endregion
    
    #region Tier, Power etc.
    
    /// <summary>
    /// Tries up to three passes with looser rules and stops after the first pass that finds a
    /// match. The first pass needs an available weapon of the type, with power at least power and
    /// some ammo. The second drops the ammo rule, and the third needs only an available weapon of
    /// the type. Every match in a pass is put into slot 0 in turn, so the last matching index in
    /// Weapons.weapons is the one left there.
    /// </summary>
    public static bool EquipWeapon(WeaponTypes type, int power)
    {
        bool success = false;
        for(int i = 0; i < Weapons.weapons.Length; i++)
        {
            if(Weapons.weapons[i].available && Weapons.weapons[i].weaponType == type && Weapons.Power(i) >= power && Weapons.weapons[i].ammo > 0)
            {
                MainManager.AddEquipment(i, 0);
                success = true;
            }
        }
        
        if(!success)
        {
            for(int i = 0; i < Weapons.weapons.Length; i++)
            {
                if(Weapons.weapons[i].available && Weapons.weapons[i].weaponType == type && Weapons.Power(i) >= power)
                {
                    MainManager.AddEquipment(i, 0);
                    success = true;
                }
            }
        }
		
		if(!success)
		{
			for(int i = 0; i < Weapons.weapons.Length; i++)
			{
				if(Weapons.weapons[i].available && Weapons.weapons[i].weaponType == type)
				{
					MainManager.AddEquipment(i, 0);
					success = true;
				}
			}
		}
        
        return success;
    }
    
    /// <summary>
    /// Picks the highest matching index over three passes: first an unlocked weapon of the type,
    /// then one with unlockCash above 0, then any weapon of the type. If the type has no weapon at
    /// all, it falls back to index 0.
    /// </summary>
    public static int FindWeaponByTier(WeaponTypes type)
    {
        int id = -1;
        for(int i = 0; i < Weapons.weapons.Length; i++)
        {
            if(Weapons.weapons[i].weaponType == type && !Weapons.weapons[i].locked) 
            {
                id = i;
            }
        }
        if(id == -1)
        {
            for(int i = 0; i < Weapons.weapons.Length; i++)
            {
                if(Weapons.weapons[i].weaponType == type && Weapons.weapons[i].unlockCash > 0) 
                {
                    id = i;
                }
            }
        }
        if(id == -1)
		{
			for(int i = 0; i < Weapons.weapons.Length; i++)
			{
				if(Weapons.weapons[i].weaponType == type)
				{
					id = i;
				}
			}
		}
		if(id == -1)
		{
			id = 0;
		}
        return id;
    }
    
    #endregion

    /// <summary>
    /// Scales a value from val by an event number and a difficulty offset. The linear and curve
    /// modes step by evnt+diff, while the difficulty modes use diff alone. Rounding to the nearest
    /// multiple of round happens before the clamp, so the limit is kept exactly even when it is not
    /// a multiple. An unrecognised change type returns 0.
    /// </summary>
    public static int ChangeEventValue(ValueClass val, int evnt, int diff, int round = 0)
    {
        int v = 0;
        if(val.changeType == ChangeTypes.None) 
        {
            v = val.value;            
        }
        else if(val.changeType == ChangeTypes.LinearIncrease) 
        {
            // Example: start 10, changeFactor 2.5, evnt 3 and diff 1 give 10 + (int)(2.5*4) = 20.
            // With round 15 this becomes 15 (20/15 ≈ 1.33 rounds to 1), and a limit of 12 then
            // caps it at 12.
            v = val.start + (int)(val.changeFactor * (evnt+diff));
            if(round > 0) 
            {
                // RoundToInt sends exact halves to the even integer, so 25 with round 10 gives 20,
                // not 30.
                v = Mathf.RoundToInt((float) v / round) * round;
            }
            if(v > val.limit) 
            {
                v = val.limit;
            }
        }
        else if(val.changeType == ChangeTypes.CurveIncrease)
        {
            // Example: start 100, changeFactor 1.1 and step 2 give (int)(100*1.21) = 121. The cast
            // truncates toward zero.
            v = (int)(val.start*Mathf.Pow(val.changeFactor, evnt+diff));
            if(round > 0) 
            {
                v = Mathf.RoundToInt((float) v / round) * round;
            }
            if(v > val.limit) 
            {
                v = val.limit;
            }
        }
        else if(val.changeType == ChangeTypes.DifficultyIncrease)
        {
            v = val.start + (int)(val.changeFactor*diff);
            if(round > 0) 
            {
                v = Mathf.RoundToInt((float) v / round) * round;
            }
            if(v > val.limit) 
            {
                v = val.limit;
            }
        }
        else if(val.changeType == ChangeTypes.LinearDecrease) 
        {
            v = val.start - (int)(val.changeFactor * (evnt+diff));
            if(round > 0) 
            {
                v = Mathf.RoundToInt((float) v / round) * round;
            }
            if(v < val.limit) 
            {
                v = val.limit;
            }
        }
        else if(val.changeType == ChangeTypes.CurveDecrease)
        {
            // Dividing by changeFactor raised to the step makes the value fall when changeFactor
            // is above 1. Start 100, factor 2 and step 3 give 12 before the floor clamp.
            v = (int)(val.start / Mathf.Pow(val.changeFactor, evnt+diff));
            if(round > 0) 
            {
                v = Mathf.RoundToInt((float) v / round) * round;
            }
            if(v < val.limit) 
            {
                v = val.limit;
            }
        }
        else if(val.changeType == ChangeTypes.DifficultyDecrease)
        {
            v = val.start - (int)(val.changeFactor*diff);
            if(round > 0) 
            {
                v = Mathf.RoundToInt((float) v / round) * round;
            }
            if(v < val.limit) 
            {
                v = val.limit;
            }
        }

        return v;
    }

    public static void RefillAmmo()
    {
        // Seconds since 1970 in UTC, so a change of time zone or daylight saving shifts no interval
        // measured against stored values.
        long timeNow = (long)DateTime.UtcNow.Subtract(new DateTime(1970,1,1)).TotalSeconds;
        // Each available weapon keeps its own last-refill timestamp. A weapon with none stored
        // reads as now, so it gets nothing and no timestamp is written for it on this pass.
        for(int i = 0; i < Weapons.weapons.Length; i++)
        {
            if(Weapons.weapons[i].available)
            {
                long dTime = UserPrefs.GetLong(Weapons.weapons[i].weaponKey + "_AmmoTimeInterval", timeNow);
                long diff = timeNow - dTime;
                // diff/ammoTimeInterval is already long division, so FloorToInt only sees whole
                // periods. For example, 1500 s elapsed gives 2 periods and 100 rounds.
                int count = Mathf.FloorToInt(diff/ammoTimeInterval);
                int newAmmo = ammoPerPeriod*count;
                if(newAmmo > 0)
                {
                    Weapons.SetAmmo(i, Weapons.weapons[i].ammo + newAmmo);
                    // The timestamp advances by whole periods only (1200 s in that example), so
                    // the leftover 300 s still count toward the next refill.
                    UserPrefs.SetLong(Weapons.weapons[i].weaponKey + "_AmmoTimeInterval", dTime+count*ammoTimeInterval);
                    
                    if(weaponsAmmoAdded != null) 
                    {
                        weaponsAmmoAdded();
                    }

                    // Runs after the new timestamp is saved, so the ammo reminder is worked out
                    // from the updated values. It runs once for each weapon that gained ammo.
                    SetupAllNotifications();
                }
            }
        }
    }
    
    public static void RefillAllWeaponsAmmo()
    {
        long timeNow = (long)DateTime.UtcNow.Subtract(new DateTime(1970,1,1)).TotalSeconds;
        for(int i = 0; i < Weapons.weapons.Length; i++)
        {
            if(Weapons.weapons[i].available)
            {
                // Sets and saves ammo straight at the limit and restarts each weapon's timer at
                // now, so the next timed refill needs a full 600 s.
                Weapons.SetAmmo(i, Weapons.weapons[i].currentAmmoLimit.value);
                UserPrefs.SetLong(Weapons.weapons[i].weaponKey + "_AmmoTimeInterval", timeNow);
            }
        }
        
        // Raised once after the loop, even when no weapon was available.
        if(weaponsAmmoAdded != null) 
        {
            weaponsAmmoAdded();
        }
    }
    
    public static void AddAmmo(int weaponId, int ammo)
    {
        // Adds to the current count without touching the weapon's refill timestamp.
        Weapons.SetAmmo(weaponId, Weapons.weapons[weaponId].ammo + ammo);
        if(weaponsAmmoAdded != null) 
        {
            weaponsAmmoAdded();
        }
    }

    private static void GetEquipments()
    {
        // Three slots, unlocking at ranks 0, 10 and 20. Slot 0 starts unlocked and the others
        // locked.
        equipments = new EquipmentClass[3];
        for(int i = 0; i < equipments.Length; i++) 
        {
            equipments[i] = new EquipmentClass();
			// A slot with no saved state is locked, except slot 0.
			equipments[i].locked = UserPrefs.GetBool ("Equipment" + i + "_Locked", i != 0);
			equipments[i].unlockRank = i * 10;
            if(!equipments[i].locked) 
            {
                // Only unlocked slots read a saved weapon. -1 means empty, and locked slots are
                // always set empty.
                equipments[i].weaponId = UserPrefs.GetInt("Equipment" + i + "_WeaponId", -1);
            }
            else 
            {
                equipments[i].weaponId = -1;
            }
        }
    }

    public static void SetEquipments()
    {
        // Writes every slot's lock flag and weapon. A locked slot is saved with -1, so no weapon
        // is kept for it while it stays locked.
        for(int i = 0; i < equipments.Length; i++) 
        {
            UserPrefs.SetBool("Equipment" + i + "_Locked", equipments[i].locked);
            if(!equipments[i].locked) 
            {
                UserPrefs.SetInt("Equipment" + i + "_WeaponId", equipments[i].weaponId);
            }
            else 
            {
                UserPrefs.SetInt("Equipment" + i + "_WeaponId", -1);
            }
        }
    }

    /// <summary>
    /// Puts weaponId into slotId, saves, and returns true, unless that slot is locked; a locked
    /// slot returns false with nothing changed. If the weapon already sits in another slot, the two
    /// slots swap contents, so the move creates no second copy: with slots [5, 7, -1],
    /// AddEquipment(7, 0) gives [7, 5, -1]. Without a match, the slot's previous weapon is simply
    /// replaced.
    /// </summary>
    public static bool AddEquipment(int weaponId, int slotId)
    {
        bool found = false;
        int foundId = -1;
        for(int i = 0; i < equipments.Length; i++) 
        {
            if(equipments[i].weaponId == weaponId) 
            {
                foundId = i;
                found = true;
            }
        }
        
        if(!found)
        {
            if(!equipments[slotId].locked) 
            {
                equipments[slotId].weaponId = weaponId;
                SetEquipments();
                return true;
            }
        }
        else
        {
            if(!equipments[slotId].locked) 
            {
                int tmpWpnId = equipments[slotId].weaponId;
                equipments[slotId].weaponId = weaponId;
                equipments[foundId].weaponId = tmpWpnId;
                
                SetEquipments();

                return true;
            }
        }
        
        return false;
    }

    public static bool RemoveEquipment(int slotId)
    {
        // Empties the slot without checking its lock and always returns true. Unlike UnlockSlot,
        // it raises no equipmentsChanged.
        equipments[slotId].weaponId = -1;
        SetEquipments();

        return true;
    }
    
    public static bool SwapEquipment(int slot1, int slot2)
    {
        // Swaps only when both slots are unlocked; otherwise it returns false and saves nothing.
        if(!equipments[slot1].locked && !equipments[slot2].locked) 
        {
            int tmpWpn = equipments[slot1].weaponId;
            equipments[slot1].weaponId = equipments[slot2].weaponId;
            equipments[slot2].weaponId = tmpWpn;
            
            SetEquipments();
            
            return true;
        }
        
        return false;
    }

    public static void UnlockSlot(int id)
    {
        equipments[id].locked = false;
        // Saves before raising equipmentsChanged, so the stored state already matches when
        // handlers run.
        SetEquipments();

        if(equipmentsChanged != null) 
        {
            equipmentsChanged();
        }
    }

    #region PushNotifications

    public static void CancelAllNotifications() 
    {
        // Each stored ID other than 0 is cancelled and reset to 0 through its property setter,
        // which also saves it, so a second call does nothing.
        if(dailyBonusPushID != 0) 
        {
            GarnodorTools.Notification.cancelNotification(dailyBonusPushID);
            dailyBonusPushID = 0;
        }

        if(recall1PushID != 0) 
        {
            GarnodorTools.Notification.cancelNotification(recall1PushID);
            recall1PushID = 0;
        }

        if(recall2PushID != 0) 
        {
            GarnodorTools.Notification.cancelNotification(recall2PushID);
            recall2PushID = 0;
        }

        if(saturdayPushID != 0) 
        {
            GarnodorTools.Notification.cancelNotification(saturdayPushID);
            saturdayPushID = 0;
        }

        if(ammoPushID != 0) 
        {
            GarnodorTools.Notification.cancelNotification(ammoPushID);
            ammoPushID = 0;
        }
    }

    public static void SetupAllNotifications() 
    {
        // Always cancels first, so each kind has at most one pending notification. New ones are
        // scheduled only when the Notifications preference, on by default, allows it. The daily
        // bonus and the two recall delays come from the server settings held in OnlineSettings.
        CancelAllNotifications();

        if(UserPrefs.GetBool("Notifications", true))
        {
            
            // Finds the longest wait until an available, not-full weapon is full again: missing
            // rounds divided by 50 per period, times 600 s, minus the time already elapsed since
            // its timestamp. Example: limit 200, ammo 50 and 400 s elapsed give 150/50*600 - 400 =
            // 1400 s.
            long maxAmmoTime = 0;
            long timeNow = (long)DateTime.UtcNow.Subtract(new DateTime(1970,1,1)).TotalSeconds;
            for(int i = 0; i < Weapons.weapons.Length; i++)
            {
                if(Weapons.weapons[i].available && Weapons.weapons[i].ammo < Weapons.weapons[i].currentAmmoLimit.value)
                {
                    long dTime = UserPrefs.GetLong(Weapons.weapons[i].weaponKey + "_AmmoTimeInterval", timeNow);
                    long diff = timeNow - dTime;
                    long tm = (long)(((Weapons.weapons[i].currentAmmoLimit.value-Weapons.weapons[i].ammo) / (float)ammoPerPeriod) * ammoTimeInterval) - diff;
                    if(tm > maxAmmoTime) 
                    {
                        maxAmmoTime = tm;
                    }
                }
            }
            
            dailyBonusPushID = GarnodorTools.Notification.scheduleNotification(OnlineSettings.ins.settings.dailyBonusPushInterval, gameName, Localization.Get("DailyBonusPushMessage"), Localization.Get("DailyBonusPushMessage"), "push1", "small_notification", string.Empty, -1);
            recall1PushID = GarnodorTools.Notification.scheduleNotification(OnlineSettings.ins.settings.recall1PushInterval, gameName, Localization.Get("Recall1PushMessage"), Localization.Get("Recall1PushMessage"), "push2", "small_notification", string.Empty, -1);
            recall2PushID = GarnodorTools.Notification.scheduleNotification(OnlineSettings.ins.settings.recall2PushInterval, gameName, Localization.Get("Recall2PushMessage"), Localization.Get("Recall2PushMessage"), "push3", "small_notification", string.Empty, -1);
            // The Saturday message is skipped on Thursday and Friday. Its delay counts whole days
            // from local midnight today, so on a Monday it is 5 days, 432000 s.
            if(DateTime.Today.DayOfWeek != DayOfWeek.Thursday && DateTime.Today.DayOfWeek != DayOfWeek.Friday)
            {
                int tm = (int)Next(DateTime.Today, DayOfWeek.Saturday).Subtract(DateTime.Today).TotalSeconds;
                saturdayPushID = GarnodorTools.Notification.scheduleNotification(tm, gameName, Localization.Get("SaturdayPushMessage"), Localization.Get("SaturdayPushMessage"), "push4", "small_notification", string.Empty, -1);
            }
            // Reminds when every owned weapon is full again.
            if(maxAmmoTime > 0)
            {
                ammoPushID = GarnodorTools.Notification.scheduleNotification(maxAmmoTime, gameName, Localization.Get("AmmoPushMessage"), Localization.Get("AmmoPushMessage"), "push5", "small_notification", string.Empty, -1);
            }
        }
    }

    public static DateTime Next(this DateTime from, DayOfWeek dayOfWeek)
    {
        // Extension method returning the first date strictly after from that falls on dayOfWeek, 1
        // to 7 days ahead, with from's time of day kept. Saturday (6) from Wednesday (3) adds 3
        // days; from a Saturday it adds 7.
        int start = (int)from.DayOfWeek;
        int target = (int)dayOfWeek;
        if (target <= start)
            target += 7;
        return from.AddDays(target - start);
    }

    #endregion
}
