using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Photon.Pun;

/// <summary>
/// Scene singleton for the HUD: the money, army, gold, side and ready texts, the prepare controls,
/// and the result and unlock panels.
/// </summary>
public class MenuManager : MonoBehaviour
{
    public static MenuManager instance;

    public Text textMoney;
    public Text textArmy;
    public Text textGold;
    public Text textSide;
    public Text textReady;
    public Text textResult;
    public Text textResultGold;
    public Text textUnblockCost;
    public GameObject prepareControls;
    public GameObject waiting;
    public GameObject panelResult;
    public GameObject panelUnblock;
    public GameObject buttonReward;
    public GameObject panelUnits;
    /// <summary>
    /// Unit pictures, each named by its unit id.
    /// </summary>
    public List<Sprite> units;

    private string unblockUnitId;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        UpdateGold();
    }

    public void UpdateMoney()
    {
        textMoney.text = GameData.instance.GetMoney().ToString();
    }

    public void UpdateArmyLimit()
    {
        textArmy.text = UnitManager.instance.GetUnitCount() + "/" + GameData.instance.GetArmyLimit();
    }

    public void UpdateGold()
    {
        textGold.text = GameData.instance.GetGold().ToString();
    }

    public void ShowSide(bool isLeft)
    {
        textSide.text = isLeft ? "left" : "right";
    }

    public void UpdateReadyState()
    {
        textReady.text = GameData.instance.IsReadyOpponent(PhotonNetwork.LocalPlayer.UserId) ? "opponent ready" : "opponent not ready";
    }

    /// <summary>
    /// The prepare controls show only in prepare, the waiting notice only in postPrepare.
    /// </summary>
    public void SetGameMode()
    {
        GameMode mode = GameData.instance.GetGameMode();
        prepareControls.SetActive(mode == GameMode.prepare);
        waiting.SetActive(mode == GameMode.postPrepare);
    }

    public void ShowResultBattle(bool isWin, bool isDraw, int gold)
    {
        panelResult.SetActive(true);
        textResult.text = isDraw ? "Draw" : isWin ? "Victory" : "Defeat";
        textResultGold.text = "+" + gold;
        Ads.instance.ShowAds();
    }

    public void ShowPanelUnblockUnit(string unitId)
    {
        unblockUnitId = unitId;
        textUnblockCost.text = UnitInfoManager.instance.items.Find(f => f.id == unitId).costUnblock.ToString();
        panelUnblock.SetActive(true);
    }

    /// <summary>
    /// The unlock panel's buy button; refused while gold is short of the unit's price.
    /// </summary>
    public void BuyUnit()
    {
        int cost = UnitInfoManager.instance.items.Find(f => f.id == unblockUnitId).costUnblock;
        if (GameData.instance.GetGold() < cost)
        {
            return;
        }

        GameData.instance.ChangeGold(-cost);
        GameData.instance.UnlockUnit(unblockUnitId);
        panelUnblock.SetActive(false);
    }

    /// <summary>
    /// The online and offline buttons.
    /// </summary>
    public void SetOnline(bool isOnline)
    {
        PlayerPrefs.SetInt("isOnline", isOnline ? 1 : 0);
        SceneManager.LoadScene("game");
    }

    /// <summary>
    /// The result panel's continue button.
    /// </summary>
    public void Continue()
    {
        SceneManager.LoadScene("game");
    }
}
