/*
 * Pairs two players over Photon and trades their armies. StartGame records the side and connects;
 * once at the master server the manager looks for a room advertising the opposite side, and
 * creates one advertising its own when none is found. When a room holds two players, each side
 * makes a PlayerInfo per player, sends its army and then its ready flag, and the online game
 * starts once GameData has both players ready.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;

/// <summary>
/// Online matches: finds a room whose player stands on the other side, or opens one, then swaps
/// armies and ready states with the opponent there.
/// </summary>
public class GameManager : MonoBehaviourPunCallbacks, IOnEventCallback
{
    public static GameManager instance;

    private const byte eventArmy = 1;
    private const byte eventReady = 2;
    private bool isLeft;

    private string UserId => PhotonNetwork.LocalPlayer.UserId;

    private void Awake()
    {
        instance = this;
    }

    public void StartGame(bool isLeft)
    {
        this.isLeft = isLeft;
        PhotonNetwork.ConnectUsingSettings();
    }

    public override void OnConnectedToMaster()
    {
        // The filter asks for !isLeft, so a left player joins only a room made by a right player,
        // and the reverse.
        PhotonNetwork.JoinRandomRoom(new Hashtable { { "isLeft", !isLeft } }, 2);
    }

    public override void OnJoinRandomFailed(short returnCode, string message)
    {
        // Listing "isLeft" for the lobby is what lets JoinRandomRoom filter on it.
        var options = new RoomOptions { MaxPlayers = 2, CustomRoomProperties = new Hashtable { { "isLeft", isLeft } }, CustomRoomPropertiesForLobby = new[] { "isLeft" } };
        PhotonNetwork.CreateRoom(null, options);
    }

    public override void OnJoinedRoom()
    {
        TryStartMatch();
    }

    public override void OnPlayerEnteredRoom(Player newPlayer)
    {
        TryStartMatch();
    }

    /// <summary>
    /// Once both players are in: a PlayerInfo for each, then this side's army and that it is ready.
    /// </summary>
    private void TryStartMatch()
    {
        // The room's creator stops here on joining and runs again from OnPlayerEnteredRoom when
        // the second player arrives.
        if (PhotonNetwork.CurrentRoom.PlayerCount < 2)
        {
            return;
        }

        foreach (var player in PhotonNetwork.PlayerList)
        {
            new GameObject("player").AddComponent<PlayerInfo>().userId = player.UserId;
        }
        GameData.instance.ResetReady();

        var army = new List<object>();
        // Each unit goes out as three entries, id, position and rotation, which OnEvent reads back
        // in that order.
        foreach (var unit in UnitManager.instance.GetUnitMapInfo())
        {
            army.Add(unit.id);
            army.Add(unit.pos);
            army.Add(unit.quaternion);
        }
        Send(eventArmy, army.ToArray());
        Send(eventReady, UserId);
        // Events go to the others only, so this side marks itself ready locally.
        GameData.instance.SetReady(UserId);
        CheckReady();
    }

    private void Send(byte code, object content)
    {
        PhotonNetwork.RaiseEvent(code, content, new RaiseEventOptions { Receivers = ReceiverGroup.Others }, SendOptions.SendReliable);
    }

    public void OnEvent(EventData photonEvent)
    {
        if (photonEvent.Code == eventArmy)
        {
            var army = (object[])photonEvent.CustomData;
            // Steps of three; a trailing group of fewer than three entries is skipped.
            for (int i = 0; i + 2 < army.Length; i += 3)
            {
                UnitManager.instance.SetOpponentUnits((string)army[i], (Vector3)army[i + 1], (Quaternion)army[i + 2]);
            }
        }
        else if (photonEvent.Code == eventReady)
        {
            GameData.instance.SetReady((string)photonEvent.CustomData);
            CheckReady();
        }
    }

    private void CheckReady()
    {
        if (GameData.instance.IsReady(UserId) && GameData.instance.IsReadyOpponent(UserId))
        {
            GameData.instance.StartOnlineGame();
        }
        MenuManager.instance.UpdateReadyState();
    }

    public void EndConnect()
    {
        PhotonNetwork.Disconnect();
    }
}
