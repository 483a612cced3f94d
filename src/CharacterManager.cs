/*
 * Serves character and skin records from SQLite, keeps each character's level, experience and
 * stamina in PlayerDataManager, and runs gem or ad purchases for characters, skins and stamina
 * refills. Synchronous getters query directly. The Async variants start coroutines that poll until
 * a query callback fills a local, then store the value in _asyncResult. The caller yields on the
 * returned Coroutine and then reads it once through asyncResult. Stamina regenerates lazily from a
 * stored server timestamp. Level rules come from level_data rows indexed by level.
 */
using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Fentaza.Framework;

public static partial class CharacterManager {
  
  /// <summary>
  /// Seconds of server time needed to regenerate one stamina point; GetStamina and GetTimeLeft both
  /// compare elapsed time against it.
  /// </summary>
  public const float STAMINA_REGEN_DURATION = 600;
  /// <summary>
  /// Gem cost of a refill in SpeedUpByGem; a rigged refill charges 0 instead.
  /// </summary>
  public const int SPEED_UP_PRICE = 10;

  /// <summary>
  /// Filled only by GetAllCharacters or GetAllCharactersAsync; until then GetCharacter queries the
  /// database each call and does not store what it finds.
  /// </summary>
  private static PlayerCharacter[] _cachedCharacters;
  /// <summary>
  /// Loaded lazily from PlayerDataManager.selectedChar by selectedCharacter and replaced by
  /// SelectCharacter.
  /// </summary>
  private static PlayerCharacter _selectedCharacter;
  /// <summary>
  /// Cleared by SelectSkin so that the next selectedSkin read reloads it from the saved id.
  /// </summary>
  private static PlayerSkin _selectedSkin;
  private static List<Dictionary<string, object>> _levelData;
  /// <summary>
  /// One shared slot that every Async coroutine writes when it finishes, so it holds only the
  /// latest value written.
  /// </summary>
  private static object _asyncResult;
  
  /// <summary>
  /// Character and callback kept between SpeedUpByAds and the ad callbacks; CloseAds clears both.
  /// </summary>
  private static PlayerCharacter speedUpTarget;
  private static System.Action speedUpAction;

  /// <summary>
  /// Raised by UseStamina with the character, its new stamina and the amount used.
  /// </summary>
  public static event System.Action<PlayerCharacter, int, int> onStaminaUse;

  public static PlayerCharacter selectedCharacter {
    get {
      if (_selectedCharacter == null) {
        _selectedCharacter = GetCharacter(PlayerDataManager.Instance.selectedChar);
      }
      // An unowned selection is handled here: character id 0 is granted for free, and any other
      // character with no stamina left makes the selection fall back to the last owned character
      // and skin. SelectCharacter switches only if that character is bought.
      if (!_selectedCharacter.boughtStatus) {
        if (_selectedCharacter.id == 0) {
          // Give the basic character to user if locked
          Store.Give(_selectedCharacter.storeId, 1, true);
        } else if (!HasStamina(_selectedCharacter, 1)) {
          // fallback to old character
          SelectCharacter(PlayerDataManager.Instance.lastOwnedChar);
          SelectSkin(PlayerDataManager.Instance.lastOwnedSkin);
        }
      }
      return _selectedCharacter;
    }
  }
  
  public static PlayerSkin selectedSkin {
    get {
      if (_selectedSkin == null) {
        _selectedSkin = GetSkin(PlayerDataManager.Instance.selectedSkin);
      }
      return _selectedSkin;
    }
  }
  
  public static PlayerCharacter trialCharacter { get; set; }
  public static PlayerSkin trialSkin { get; set; }

  public static List<Dictionary<string, object>> levelData {
    get {
      // Loaded once and reused. GetReqExp, GetBonusGem, GetMultiplier and GetMaxStamina index this
      // list directly by level.
      if (_levelData == null) {
        _levelData = SQLite.ExecuteQuery("SELECT * FROM level_data", true);
      }
      return _levelData;
    }
  }
  
  public static object asyncResult {
    get {
      // Read-once: returns the stored value and clears it, so a second read gives null until
      // another coroutine writes again.
      object result = _asyncResult;
      _asyncResult = null;
      return result;
    }
  }

  // GEN_ANAL
  private static void OnCharacterUnlocked(string storeId) {
    // Store ids come in as character_<id>. Unlocking a character also unlocks its first skin's UI
    // lock. Keys are padded to two digits, e.g. id 3 gives lock_char_03.
    PlayerCharacter pc = GetCharacterByStoreId(storeId);
    PlayerSkin[] skins = GetAllSkin(pc.id);
    UILock.Unlock("lock_char_" + pc.id.ToString("00"));
    UILock.Unlock("lock_skin_" + skins[0].id.ToString("00"));    
  }

  private static void OnSkinUnlocked(string storeId) {
    PlayerSkin skin = GetSkinByStoreId(storeId);
    UILock.Unlock("lock_skin_" + skin.id.ToString("00"));    
  }

  /// <summary>
  /// Subscribes the unlock handlers to the SDK's IAP service, cast to SoomlaService; each call adds
  /// another subscription.
  /// </summary>
  public static void Initialize() {
    ((SoomlaService) FentazaSDK.Instance.iapService).onCharacterUnlocked += OnCharacterUnlocked;
    ((SoomlaService) FentazaSDK.Instance.iapService).onSkinUnlocked += OnSkinUnlocked;
  }

  public static bool GetRemoteStatus(int id) {
    // Stored as 1 or 0 under character_remote_<id>; a missing key reads as 0, which is false.
    SecureInt val = SecurePrefs.GetInt("character_remote_" + id.ToString(), 0);
    return (int) val != 0;
  }
  
  public static void SetRemoteStatus(int id, bool status) {
    SecurePrefs.SetInt("character_remote_" + id.ToString(), status ? 1 : 0);
  }

  public static PlayerCharacter GetCharacter(int id) {
    // Without the full cache, each call runs a new query and builds a new PlayerCharacter, so two
    // calls for one id give distinct objects. With the cache, the cached instance is returned.
    // Null when nothing matches.
    if (_cachedCharacters == null) {
      List<Dictionary<string, object>> sqlResult = SQLite.ExecuteQuery(
        "SELECT * FROM character WHERE id = ?", true,
        id
      );
      if (sqlResult != null && sqlResult.Count > 0) {
        PlayerCharacter pc = new PlayerCharacter(sqlResult[0]);
        return pc;
      }
    }
    else {
      foreach (PlayerCharacter pc in _cachedCharacters) {
        if (pc.id == id) {
          return pc;
        }
      }
    }
    return null;
  }

  public static PlayerCharacter GetCharacterByStoreId(string storeId) {
    // Strips the character_ prefix, e.g. character_2 becomes 2; Convert.ToInt32 throws if the rest
    // is not a number.
    string tempId = storeId.Replace("character_", string.Empty);
    return GetCharacter(System.Convert.ToInt32(tempId));
  }

  private static IEnumerator GetCharacterCo(int id) {
    // Defers all work by one frame.
    yield return null;
    if (_cachedCharacters == null) {
      // Not cached yet, do async call
      List<Dictionary<string, object>> result = null;
      SQLite.ExecuteQueryAsync(
        "SELECT * FROM character WHERE id = ?", true,
        param => result = param, id
      );
      // Polls each frame until the callback assigns the list. It relies on the callback passing a
      // non-null list, even when no row matches.
      while (result == null) {
        yield return null;
      }
      if (result.Count > 0) {
        _asyncResult = new PlayerCharacter(result[0]);
      } else {
        _asyncResult = null;
      }
    } else {
      // Cached, retrieve from cache
      foreach (PlayerCharacter pc in _cachedCharacters) {
        if (pc.id == id) {
          _asyncResult = pc;
          break;
        }
      }
    }
  }

  /// <summary>
  /// Yield on the returned Coroutine, then read asyncResult for the PlayerCharacter.
  /// </summary>
  public static Coroutine GetCharacterAsync(int id) {
    return Coroutiner.StartCoroutineDelegate(GetCharacterCo(id));
  }

  public static PlayerCharacter[] GetAllCharacters() {
    // Builds the cache on first use. A null or empty result leaves the cache null, so the method
    // returns null and the next call queries again.
    if (_cachedCharacters == null) {
      List<Dictionary<string, object>> sqlResult = SQLite.ExecuteQuery(
        "SELECT * FROM character", true
      );
      if (sqlResult != null && sqlResult.Count > 0) {
        _cachedCharacters = new PlayerCharacter[sqlResult.Count];
        for (int i = 0; i < sqlResult.Count; ++i) {
          _cachedCharacters[i] = new PlayerCharacter(sqlResult[i]);
        }
      }
    }
    return _cachedCharacters;
  }

  private static IEnumerator GetAllCharCo() {
    yield return null;
    if (_cachedCharacters == null) {
      List<Dictionary<string, object>> sqlResult = null;
      SQLite.ExecuteQueryAsync(
        "SELECT * FROM character", true,
        param => sqlResult = param
      );
      while (sqlResult == null) {
        yield return null;
      }
      // Unlike GetAllCharacters, an empty result here still creates a zero-length cache.
      _cachedCharacters = new PlayerCharacter[sqlResult.Count];
      for (int i = 0; i < sqlResult.Count; ++i) {
        _cachedCharacters[i] = new PlayerCharacter(sqlResult[i]);
      }
    }
    // Published on the cached path too, so asyncResult then returns the shared cache array itself.
    _asyncResult = _cachedCharacters;
  }

  public static Coroutine GetAllCharactersAsync() {
    return Coroutiner.StartCoroutineDelegate(GetAllCharCo());
  }

  public static PlayerSkin GetSkin(int id) {
    // Uncached: every call queries skin_with_unlockables and builds a new PlayerSkin, or returns
    // null when no row matches.
    var result = SQLite.ExecuteQuery(
      "SELECT * FROM skin_with_unlockables WHERE id = ?", true,
      id
    );
    if (result != null && result.Count > 0) {
      PlayerSkin skin = new PlayerSkin(result[0]);
      return skin;
    }
    return null;
  }

  public static PlayerSkin GetSkinByUnlockId(int id) {
    var result = SQLite.ExecuteQuery(
      "SELECT * FROM skin_with_unlockables WHERE unlock_id = ?", true,
      id
    );
    if (result != null && result.Count > 0) {
      return new PlayerSkin(result[0]);
    }
    return null;
  }

  public static PlayerSkin GetSkinByStoreId(string storeId) {
    // Strips the characterSkin_ prefix before parsing the numeric id.
    string tempId = storeId.Replace("characterSkin_", string.Empty);
    return GetSkin(System.Convert.ToInt32(tempId));
  }

  public static PlayerSkin[] GetAllSkin(params int[] charIDs) {
    List<Dictionary<string, object>> sqlResult = null;
    StringBuilder query = new StringBuilder("SELECT * FROM skin_with_unlockables");
    // Builds one clause with a placeholder per id, e.g. ids 1 and 2 give WHERE character_id = ? OR
    // character_id = ? with parameters 1, 2. With no ids every skin is returned. Gives null, not
    // an empty array, when nothing matches.
    if (charIDs != null && charIDs.Length > 0) {
      object[] param = new object[charIDs.Length];
      for (int i = 0; i < charIDs.Length; ++i) {
        if (i == 0) {
          query.Append(" WHERE character_id = ?");
        } else {
          query.Append(" OR character_id = ?");
        }
        param[i] = charIDs[i];
      }
      sqlResult = SQLite.ExecuteQuery(query.ToString(), true, param);
    } else {
      sqlResult = SQLite.ExecuteQuery(query.ToString(), true);
    }
    if (sqlResult != null && sqlResult.Count > 0) {
      PlayerSkin[] skinList = new PlayerSkin[sqlResult.Count];
      for (int i = 0; i < sqlResult.Count; ++i) {
        skinList[i] = new PlayerSkin(sqlResult[i]);
      }
      return skinList;
    }
    return null;
  }

  private static IEnumerator GetAllSkinCo(params int[] charIDs) {
    List<Dictionary<string, object>> result = null;
    StringBuilder query = new StringBuilder("SELECT * FROM skin_with_unlockables");
    // Same query building as GetAllSkin, but yields a frame per id and publishes an empty array
    // rather than null when nothing matches.
    if (charIDs != null && charIDs.Length > 0) {
      object[] param = new object[charIDs.Length];
      for (int i = 0; i < charIDs.Length; ++i) {
        if (i == 0) {
          query.Append(" WHERE character_id = ?");
        } else {
          query.Append(" OR character_id = ?");
        }
        param[i] = charIDs[i];
        yield return null;
      }
      SQLite.ExecuteQueryAsync(query.ToString(), true,
        r => result = r, param);
    } else {
      SQLite.ExecuteQueryAsync(query.ToString(), true,
        r => result = r);
    }
    while (result == null) {
      yield return null;
    }
    PlayerSkin[] skinList = new PlayerSkin[result.Count];
    for (int i = 0; i < result.Count; ++i) {
      skinList[i] = new PlayerSkin(result[i]);
    }
    // Job done, return data
    _asyncResult = skinList;
  }

  public static Coroutine GetAllSkinAsync(params int[] charIDs) {
    return Coroutiner.StartCoroutineDelegate(GetAllSkinCo(charIDs));
  }
  
  private static void BuyCharacterSuccess(PlayerCharacter pc) {
    // Runs as the purchase success callback. It grants the item, records gem-spend analytics half
    // a second later for ids 1 and 2 only, and uses up a promotion's ticket.
    Store.Give(pc.storeId, 1, true);
    // GEN_ANAL
    Analytics.RecordCharacterUnlock(StageManager.latestStage, pc, null, "character_source_purchase");

    Promotion promotion = pc.GetPromotion();
    switch (pc.id) {
      case 1:
        Coroutiner.WaitAndDo(0.5f, () => Analytics.RecordGemSpend("spend_type_archer", pc.GetPromoPrice(promotion), Store.gem));
      break;
      case 2:
        Coroutiner.WaitAndDo(0.5f, () => Analytics.RecordGemSpend("spend_type_oracle", pc.GetPromoPrice(promotion), Store.gem));
      break;
    }
    if (promotion != null) {
      // Set used status
      Ticket ticket = Ticket.Get(promotion.targetId);
      // A zero ticket balance makes GetPromoDiscount return 0 afterwards.
      Store.Replace(ticket.storeId, 0);
    }
  }

  private static IEnumerator BuyCharacterCo(PlayerCharacter pc, System.Action action) {
    yield return null;
    // The price is taken when the coroutine runs, one frame after BuyCharacter, with any promotion
    // discount applied. action runs only when the finished request reports success.
    int promoPrice = pc.GetPromoPrice();
    NonStoreRequest request = new NonStoreRequest(
      "currency_gem", promoPrice,
      () => BuyCharacterSuccess(pc),
      null
    );
    request.Buy();
    while (!request.isDone) {
      yield return null;
    }
    if (request.result && action != null) {
      action();
    }
  }

  public static void BuyCharacter(PlayerCharacter pc, System.Action action = null) {
    // Already-owned characters are ignored, and action is not called.
    if (!pc.boughtStatus) {
      Coroutiner.StartCoroutineDelegate(
        BuyCharacterCo(pc, action)
      );
    }
  }

  private static void BuySkinSuccess(PlayerSkin skin) {
    Store.Give(skin.storeId, 1, true);

    // Marks the skin's unlockables row as status 1 and destroys the mission tied to the same
    // unlock id.
    SQLite.ExecuteQuery("UPDATE unlockables SET status = 1 WHERE id = ?", false,
      skin.unlockID);
      
    MissionManager.Instance.DestroyMissionByUnlockId(skin.unlockID);
    // GEN_ANAL
    Analytics.RecordCharacterUnlock(
      StageManager.latestStage, 
      null, 
      skin, 
      "character_source_purchase"
    );
    // Only skin ids 1, 11 and 21 report a gem spend.
    switch (skin.id) {
      case 1:
        Coroutiner.WaitAndDo(0.5f, () => Analytics.RecordGemSpend("spend_type_hoplite_overlord", skin.GetPromoPrice(), Store.gem));
      break;
      case 11:
        Coroutiner.WaitAndDo(0.5f, () => Analytics.RecordGemSpend("spend_type_archer_overlord", skin.GetPromoPrice(), Store.gem));
      break;
      case 21:
        Coroutiner.WaitAndDo(0.5f, () => Analytics.RecordGemSpend("spend_type_oracle_overlord", skin.GetPromoPrice(), Store.gem));
      break;
    }
  }

  private static IEnumerator BuySkinCo(PlayerSkin skin, System.Action action) {
    yield return null;
    // Same flow as BuyCharacterCo, priced with the skin's promotion multiplier.
    int promoPrice = skin.GetPromoPrice();
    NonStoreRequest request = new NonStoreRequest(
      "currency_gem", promoPrice,
      () => BuySkinSuccess(skin),
      null
    );
    request.Buy();
    while (!request.isDone) {
      yield return null;
    }
    if (request.result && action != null) {
      action();
    }
  }

  public static void BuySkin(PlayerSkin skin, System.Action action = null) {
    if (!skin.boughtStatus) {
      Coroutiner.StartCoroutineDelegate(
        BuySkinCo(skin, action)
      );
    }
  }

  public static void SelectCharacter(PlayerCharacter pc) {
    // Characters not yet bought are ignored. Otherwise the id is saved, the cache is updated and,
    // if a TutorialManager exists, it is asked to start HowToPlay.
    if (pc.boughtStatus) {
      PlayerDataManager.Instance.selectedChar = pc.id;
      _selectedCharacter = pc;
      if (TutorialManager.Instance != null) {
        TutorialManager.Instance.StartTutorial("HowToPlay");
      }
    }
  }
  
  public static void SelectCharacter(int id) {
    SelectCharacter(GetCharacter(id));
  }

  public static void SelectSkin(PlayerSkin skin) {
    if (skin.boughtStatus) {
      PlayerDataManager.Instance.selectedSkin = skin.id;
      // Clears the cached skin instead of storing the argument, so selectedSkin reloads it from
      // the saved id.
      _selectedSkin = null;
    }
  }
  
  public static void SelectSkin(int id) {
    SelectSkin(GetSkin(id));
  }

  public static void SpeedUpByGem(PlayerCharacter pc, 
      System.Action action = null, bool isRigged = false) {
    // Adds a full maximum on top of current stamina, so the value can exceed the cap, e.g. 2 with
    // max 5 becomes 7. It also restarts the regen timer. Rigged refills cost 0 gems and skip
    // analytics.
    NonStoreRequest request = new NonStoreRequest(
      "currency_gem", (isRigged) ? 0 : SPEED_UP_PRICE,
      () => {
        // Refill character stamina
        PlayerDataManager.Instance.SetStamina(
          pc.id, CharacterManager.GetStamina(pc) + CharacterManager.GetMaxStamina(pc));
        PlayerDataManager.Instance.SetLastAdded(
          pc.id, ApplicationController.Instance.GetBackendService().ServerTime.ToUnix());

        // GEN_ANAL
        if (!isRigged) {
          Coroutiner.WaitAndDo(0.5f, () => Analytics.RecordGemSpend("spend_type_refill", SPEED_UP_PRICE, Store.gem));
        }

        if (action != null) {
          action();
        }
      },
      null
    );
    request.Buy();
  }
  
  private static void ConfirmSpeedUpByAds() {
    // Each rewarded ad grants one stamina point; the regen timer restarts only when this reaches
    // the cap.
    int stamina = GetStamina(speedUpTarget) + 1;
    PlayerDataManager.Instance.SetStamina(speedUpTarget.id, stamina);
    if (stamina >= GetMaxStamina(speedUpTarget)) { 
      PlayerDataManager.Instance.SetLastAdded(
        speedUpTarget.id, ApplicationController.Instance.GetBackendService().ServerTime.ToUnix());
    }
    if (speedUpAction != null) {
      speedUpAction();
    }
    
    CloseAds();
  }
  
  private static void CloseAds() {
    // Called at the end of ConfirmSpeedUpByAds and also handed to Ads.ShowIncentivizedAds as a
    // callback. It clears the pending target and callback and hides the loading overlay.
    speedUpTarget = null;
    speedUpAction = null;
    
    UIController.Instance.HideLoadingSimple();
  }

  public static void SpeedUpByAds(PlayerCharacter pc, System.Action action = null) {
    // Kept in static fields for the ad callbacks, so a second call before those callbacks run
    // replaces the first target and action.
    speedUpTarget = pc;
    speedUpAction = action;
    
    UIController.Instance.ShowLoadingSimple();
    Ads.ShowIncentivizedAds(
      null,
      CloseAds,
      ConfirmSpeedUpByAds,
      false
    );
  }

  /// <summary>
  /// Extension methods read per-character progress; each parameterless overload applies to
  /// selectedCharacter.
  /// </summary>
  public static int GetLevel(this PlayerCharacter pc) {
    return PlayerDataManager.Instance.GetCharLevel(pc.id);
  }
  
  public static int GetLevel() {
    return selectedCharacter.GetLevel();
  }
  
  public static int GetExp(this PlayerCharacter pc) {
    return PlayerDataManager.Instance.GetCharXp(pc.id);
  }
  
  public static int GetExp() {
    return selectedCharacter.GetExp();
  }
  
  public static int GetReqExp(int level) {
    // Levels are zero-based row indexes of level_data; AddExp reports them to missions and
    // analytics plus one.
    return (int) CharacterManager.levelData[level]["xp"];
  }
  
  public static int GetReqExp(this PlayerCharacter pc) {
    return GetReqExp(GetLevel(pc));
  }

  public static int GetReqExp() {
    return selectedCharacter.GetReqExp();
  }
  
  public static int GetBonusGem(int level) {
    return (int) CharacterManager.levelData[level]["bonus_gem"];
  }
  
  public static int GetBonusGem(this PlayerCharacter pc) {
    return GetBonusGem(GetLevel(pc));
  }

  public static void AddExp(this PlayerCharacter pc, int exp) {
    int level = GetLevel(pc);
    int bonusLevel = level;
    // Carries experience across several levels in one call. For example, at level 0 with 80 of 100
    // xp, adding 150 gives 230. That passes level 0 with 130 left, and if level 1 needs 120,
    // passes it too with 10 left at level 2. The bonus gems of both passed levels are summed.
    int currExp = GetExp(pc) + exp;
    int maxExp = GetReqExp(level);
    int bonusGem = 0;
    bool isLeveledUp = false;
    while (currExp >= maxExp) {
      bonusGem += GetBonusGem(bonusLevel);
      currExp -= maxExp;
      // The level stops at the last level_data row. Any further overflow is still subtracted at
      // that row's requirement, and each pass still adds its bonus gem.
      bonusLevel = Mathf.Min(bonusLevel + 1, levelData.Count - 1);
      maxExp = GetReqExp(bonusLevel);
      isLeveledUp = true;
    }
    PlayerDataManager.Instance.SaveCharLevel(pc.id, bonusLevel, currExp);
    Store.AddGem(bonusGem);
    if (isLeveledUp) {
      // Give additional stamina when this character leveled up
      PlayerDataManager.Instance.SetStamina(
        pc.id, Mathf.Max(GetStamina(pc), GetMaxStamina(pc)));
      PlayerDataManager.Instance.SetLastAdded(
        pc.id, ApplicationController.Instance.GetBackendService().ServerTime.ToUnix());
      
      // GEN_ANAL
      if (bonusLevel > level) {
        Analytics.RecordCharacterLevelUp(StageManager.latestStage, pc, bonusLevel + 1);
      }
    }
    // Missions receive the one-based level, both under the character's name and globally.
    MissionManager.Instance.Publish("Level" + pc.name, bonusLevel + 1);
    MissionManager.Instance.Publish("Level", bonusLevel + 1);
  }
  
  public static void AddExp(int charId, int exp) {
    AddExp(GetCharacter(charId), exp);
  }

  public static void AddExp(int exp) {
    AddExp(selectedCharacter, exp);
  }
  
  public static float GetMultiplier(this PlayerCharacter pc) {
    int level = GetLevel(pc);
    return (float) System.Convert.ToDouble(levelData[level]["multiplier"]);
  }
  
  public static float GetMultiplier() {
    return selectedCharacter.GetMultiplier();
  }

  public static int GetMaxStamina(this PlayerCharacter pc) {
    int level = GetLevel(pc);
    return (int) CharacterManager.levelData[level]["stamina"];
  }
  
  public static int GetMaxStamina() {
    return selectedCharacter.GetMaxStamina();
  }

  public static float GetTimeLeft(this PlayerCharacter pc) {
    // Seconds until the next regen tick, e.g. 150 seconds after the last-added time gives 450; 0
    // once 600 or more have passed. It does not check whether stamina is already full.
    double currTime = ApplicationController.Instance.GetBackendService()
      .ServerTime.ToUnix();
    double timeAdded = PlayerDataManager.Instance.GetLastAdded(pc.id);
    double delta = currTime - timeAdded;
    if (delta >= STAMINA_REGEN_DURATION) {
      return 0f;
    }
    return STAMINA_REGEN_DURATION - (float) delta;
  }
  
  public static float GetTimeLeft() {
    return selectedCharacter.GetTimeLeft();
  }

  public static int GetStamina(this PlayerCharacter pc) {
    int val = PlayerDataManager.Instance.GetStamina(pc.id);
    var maxStamina = GetMaxStamina(pc);
    // Regenerates on read. When stamina is below max and at least one full period has passed,
    // whole periods are added, clamped to max. The stored timestamp moves forward by exactly those
    // periods, so the remainder counts toward the next point. For example, 1500 seconds elapsed
    // adds 2 points and moves the timestamp 1200 seconds forward.
    if (val < maxStamina) {
      // Restore available stamina
      double currTime = ApplicationController.Instance.GetBackendService()
        .ServerTime.ToUnix();
      double timeAdded = PlayerDataManager.Instance.GetLastAdded(pc.id);
      double delta = currTime - timeAdded;
      if (delta >= STAMINA_REGEN_DURATION) {
        int newStamina = (int) (delta / STAMINA_REGEN_DURATION);
        val = Mathf.Clamp(val + newStamina, 0, maxStamina);
        timeAdded += newStamina * STAMINA_REGEN_DURATION;
        PlayerDataManager.Instance.SetStamina(pc.id, val);
        PlayerDataManager.Instance.SetLastAdded(pc.id, timeAdded);
      }
    }
    return val;
  }
  
  public static int GetStamina() {
    return selectedCharacter.GetStamina();
  }
  
  public static bool HasStamina(this PlayerCharacter pc, int reqStamina = 1) {
    return GetStamina(pc) >= reqStamina;
  }
  
  public static void UseStamina(this PlayerCharacter pc, int usedStamina) {
    // Reads raw stored stamina rather than GetStamina, so pending regeneration is not applied
    // first.
    int stamina = PlayerDataManager.Instance.GetStamina(pc.id);
    int maxStamina = GetMaxStamina(pc);
    
    // When spending from full, the regen clock starts now rather than at an old timestamp, so the
    // first point returns a full period after use.
    if (stamina >= maxStamina) { // Start countdown
      PlayerDataManager.Instance.SetLastAdded(
        pc.id, ApplicationController.Instance.GetBackendService().ServerTime.ToUnix());
    }
    
    // Clamped at 0, so spending more than is left empties stamina.
    int newStamina = Mathf.Max(stamina - usedStamina, 0);
    PlayerDataManager.Instance.SetStamina(pc.id, newStamina);
    if (onStaminaUse != null) {
      onStaminaUse(pc, newStamina, usedStamina);
    }
  }

  public static Promotion GetPromotion(this PlayerCharacter pc) {
    var backendService = ApplicationController.Instance.GetBackendService();
    foreach (Promotion promo in backendService.GetPromotions()) {
      // The first valid CharacterDiscount whose target is this character's id wins; null if none.
      if (promo.type == Promotion.PromoType.CharacterDiscount && promo.isValid && promo.targetId == pc.id) {
        return promo;
      }
    }
    return null;
  }
  
  public static Promotion GetPromotion(this PlayerSkin skin) {
    var backendService = ApplicationController.Instance.GetBackendService();
    foreach (Promotion promo in backendService.GetPromotions()) {
      if (promo.type == Promotion.PromoType.SkinDiscount && promo.isValid && promo.targetId == skin.id) {
        return promo;
      }
    }
    return null;
  }

  public static float GetPromoDiscount(this PlayerCharacter pc, Promotion promotion) {
    if (promotion == null) {
      return 0f;
    }
    Ticket ticket = Ticket.Get(promotion.targetId);
    int count = Store.GetBalance(ticket.storeId);
    // Each ticket held takes 0.33 off: 1 ticket gives 0.33, 2 give 0.66, 3 give 0.99, and 4 or
    // more are capped at 1.
    return Mathf.Min(1f, count * 0.33f);
  }

  public static int GetPromoPrice(this PlayerCharacter pc, Promotion promotion) {
    if (promotion == null) {
      return pc.price;
    }

    float discount = GetPromoDiscount(pc, promotion);
    // Floored, so fractional gems are dropped.
    return Mathf.FloorToInt(pc.price * (1f - discount));
  }

  public static int GetPromoPrice(this PlayerCharacter pc) {
    Promotion promotion = GetPromotion(pc);
    return GetPromoPrice(pc, promotion);
  }

  public static int GetPromoPrice(this PlayerSkin skin) {
    Promotion promotion = GetPromotion(skin);
    // Skin promotions scale the price by invValue directly, with no tickets, and floor the result.
    return (promotion != null) ? Mathf.FloorToInt(skin.price * promotion.invValue) : skin.price;
  }
}
