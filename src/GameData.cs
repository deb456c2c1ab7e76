using UnityEngine;
using UnityEngine.SceneManagement;

public class GameData : MonoBehaviour
{
    public static GameData instance;
    GameMode mode;

    //задержка боя
    float timeStartBattle;

    //монеты в текущем бою
    int money = 300;
    //лимит отряда
    int unitLimit = 10;

    //золото игрока
    int gold;

    void Awake(){
        instance = this;
        gold = PlayerPrefs.GetInt("gold", 0);
    }

    void Start(){
        // The online flag is read from PlayerPrefs rather than from mode, so both stay valid
        // before any SetGameMode call.
        bool isOnlineMode = PlayerPrefs.GetInt("isOnline", 0) == 1;
        if(isOnlineMode){
            money = 300;
            unitLimit = 10;
        }
        else{
            int curLevel = PlayerPrefs.GetInt("curLevel", 0);
            // curLevel must be a valid index into LevelManager.levels, or this throws. Start
            // relies on LevelManager having run its Awake before this.
            LevelInfo level = LevelManager.instance.levels[curLevel];
            money = level.money;
            unitLimit = level.limit;
        }
        MenuManager.instance.UpdateArmyLimit();
        MenuManager.instance.UpdateMoney();
    }

    /// <summary>
    /// Возвращает текущий иигровой режим
    /// </summary>
    /// <returns></returns>
    public GameMode GetGameMode(){
        return mode;
    }

    /// <summary>
    /// Установить игровой режим
    /// </summary>
    /// <param name="mode"></param>
    public void SetGameMode(GameMode mode){
        this.mode = mode;
        MenuManager.instance.SetGameMode();
        if(mode == GameMode.game){
            BattleManager.instance.StartBattle();
        }
    }

    /// <summary>
    /// Установить состояние готовности игрока
    /// </summary>
    /// <param name="userId"></param>
    public void SetReady(string userId){
        PlayerInfo[] players = FindObjectsOfType<PlayerInfo>();
        for(int i = 0; i < players.Length; i++){
            if(players[i].userId == userId){
                players[i].isReady = true;
            }
        }
    }

    /// <summary>
    /// Проверить готовность игрока
    /// </summary>
    /// <param name="userId"></param>
    public bool IsReady(string userId){
        PlayerInfo[] players = FindObjectsOfType<PlayerInfo>();
        for(int i = 0; i < players.Length; i++){
            if(players[i].userId == userId){
                // The first PlayerInfo whose userId matches decides the result. An unknown userId
                // gives false.
                return players[i].isReady;
            }
        }
        return false;
    }

    /// <summary>
    /// Установить состояние игроков - не готовы
    /// </summary>
    public void ResetReady(){
        PlayerInfo[] players = FindObjectsOfType<PlayerInfo>();
        for(int i = 0; i < players.Length; i++){
            players[i].isReady = false;
        }

        MenuManager.instance.UpdateReadyState();
    }

    /// <summary>
    /// Возвращает состояние готовности оппонента
    /// </summary>
    /// <param name="userId"></param>
    /// <returns></returns>
    public bool IsReadyOpponent(string userId){
        PlayerInfo[] players = FindObjectsOfType<PlayerInfo>();
        for(int i = 0; i < players.Length; i++){
            // Any other ready player counts, so with more than two PlayerInfo objects this is true
            // if any one of the others is ready.
            if(players[i].userId != userId && players[i].isReady){
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Запуск боя - задержка перед запуском
    /// </summary>
    public bool isStart;

    /// <summary>
    /// Does nothing when the squad is empty. isStart is set before the mode checks, so in offline
    /// mode it becomes true even when the countdown is refused.
    /// </summary>
    public void StartBattleTimer(){
        if(UnitManager.instance.GetUnitCount() == 0){
            return;
        }
        bool isOnlineMode = PlayerPrefs.GetInt("isOnline", 0) == 1;
        isStart = true;
        if(!isOnlineMode){
            if(GetGameMode() != GameMode.prepare){
                return;
            }
            // A countdown already running is not restarted. Repeated presses during the 2 seconds
            // do not call EnemySetLevel again.
            if(timeStartBattle > 0){
                return;
            }
            UnitManager.instance.EnemySetLevel();
            timeStartBattle = 2f;
        }
        else{
            // Online mode skips the prepare check and the countdown. The countdown is armed later
            // by StartOnlineGame, once a match is found.
            bool isLeft = UnitManager.instance.isLeft;
            SetGameMode(GameMode.postPrepare);
            MenuManager.instance.SetGameMode();
            GameManager.instance.StartGame(isLeft);
        }

    }

    void Update(){

        // The countdown only runs in prepare or postPrepare. Online mode sits in postPrepare while
        // the countdown runs. Example: 2f at 60 fps reaches zero after about 120 frames.
        if(GetGameMode() == GameMode.prepare || GetGameMode() == GameMode.postPrepare){
            if(timeStartBattle > 0){
                timeStartBattle -= Time.deltaTime;
                if(timeStartBattle <= 0){
                    bool isOnlineMode = PlayerPrefs.GetInt("isOnline", 0) == 1;
                    if(isOnlineMode){
                        // The connection is ended before switching to game, and SetGameMode(game)
                        // calls BattleManager.StartBattle.
                        GameManager.instance.EndConnect();
                    }
                    SetGameMode(GameMode.game);
                }
            }
        }

        //ОТЛАДКА
        if(Input.GetKeyDown(KeyCode.L)){
            SceneManager.LoadScene("gameSingle");
        }

    }

    /// <summary>
    /// Запуск найденного онлайн-боя
    /// </summary>
    public void StartOnlineGame(){
        timeStartBattle = 2f;
    }


    /// <summary>
    /// Возвращает количество монет в текущем бою
    /// </summary>
    /// <returns></returns>
    public int GetMoney(){
        return money;
    }

    /// <summary>
    /// Добавить монеты (списать монеты)
    /// </summary>
    /// <param name="val"></param>
    public void ChangeMoney(int val){
        money += val;
        MenuManager.instance.UpdateMoney();
    }

    /// <summary>
    /// Возвращает лимит отряда
    /// </summary>
    /// <returns></returns>
    public int GetArmyLimit(){
        return unitLimit;
    }

    /// <summary>
    /// Получить количество золота игрока
    /// </summary>
    /// <returns></returns>
    public int GetGold(){
        return gold;
    }

    /// <summary>
    /// Изменить золото
    /// </summary>
    /// <param name="val"></param>
    public void ChangeGold(int val){
        // Gold is saved on every change. A negative val spends gold, and the balance is not
        // checked against zero.
        gold += val;
        PlayerPrefs.SetInt("gold", gold);
        PlayerPrefs.Save();
        MenuManager.instance.UpdateGold();
    }

    /// <summary>
    /// Разблокировать юнита
    /// </summary>
    /// <param name="unitId"></param>
    public void UnlockUnit(string unitId){
        // The unit id itself is the PlayerPrefs key, so ids must not clash with "gold", "isOnline"
        // or "curLevel".
        PlayerPrefs.SetInt(unitId, 1);
        PlayerPrefs.Save();
        UnitInfo unitInfo = UnitInfoManager.instance.items.Find(f => f.id == unitId);
        // Find returns null when no UnitInfo has this id, and this line then throws after the
        // unlock has already been saved.
        unitInfo.isBlock = false;
        MenuManager.instance.panelUnits.GetComponent<PanelUnits>().UpdatePanel();
    }
}
