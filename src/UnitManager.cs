/*
 * Handles the preparation phase: selecting, previewing, placing and undoing units, plus which side
 * of the field the player uses. SetSelectUnit checks lock, money and army limit, then creates a
 * kinematic preview. While a unit is selected, Update raycasts the cursor onto the ground, moves
 * the preview there and places the unit on mouse release, charging its cost. Player units and
 * enemies (from EnemySetLevel or SetOpponentUnits) share one list in spawn order. DeleteUnit
 * undoes placements from the end of that list. GetUnitMapInfo and WriteNewLevel export the list as
 * level data.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

public class UnitManager : MonoBehaviour
{
    public static UnitManager instance;

    public Camera camera;
    public string selectUnitId = string.Empty;
    private GameObject viewObject = null;
    public List<GameObject> prefabUnits;
    public List<GameObject> grounds;
    /// <summary>
    /// New placements must be more than this far from every unit in the list, enemies included.
    /// </summary>
    public float minDistance = 2f;

    public LayerMask mask = -1;
    public LayerMask maskUnit = -1;

    private Vector3 lastMouseDown = Vector3.zero;

    /// <summary>
    /// Both player and enemy units in spawn order. DeleteUnit relies on player placements being at
    /// the end.
    /// </summary>
    private List<GameObject> units = new List<GameObject>();

    /// <summary>
    /// Chooses the active ground and the facing of new units: yaw 90 on the left, -90 on the right.
    /// </summary>
    public bool isLeft = true;
    public GameObject changeSideButton;

    private void Awake()
    {
        instance = this;

        // Offline games always use the left ground and hide the side button.
        bool isOnline = PlayerPrefs.GetInt("isOnline", 0) == 1;
        changeSideButton.SetActive(isOnline);

        if (!isOnline)
        {
            grounds[0].SetActive(true);
            grounds[1].SetActive(false);
        }
        else
        {           
            // Random.Range with ints excludes 100, so 50 of the 100 possible values pick the left
            // side.
            isLeft = Random.Range(0, 100) < 50;
            grounds[0].SetActive(isLeft);
            grounds[1].SetActive(!isLeft);
            MenuManager.instance.ShowSide(isLeft);
        }
    }

    void Update()
    {
        if (GameData.instance.GetGameMode() != GameMode.prepare)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            lastMouseDown = Input.mousePosition;
        }

        if (!string.IsNullOrEmpty(selectUnitId))
        {
            RaycastHit hit;

            // Aims the ray up and to the left of the cursor, by a twenty-fifth of the screen
            // width. On a 1000 pixel wide screen that is 40 pixels on each axis.
            var pos = Input.mousePosition + new Vector3(-Screen.width / 25f, Screen.width / 25f, 0);

            Ray ray = camera.ScreenPointToRay(pos);
            var isViewShown = false;

            if (Physics.Raycast(ray, out hit, Mathf.Infinity, mask.value))
            {
                var tr = hit.transform;

                if (tr.tag == "blockGround")
                {
                    isViewShown = false;
                }
                else if (tr.tag == "ground")
                {
                    // All three points have y 0, so this is the horizontal plane at ground level,
                    // where units are placed.
                    Plane plane = new Plane(Vector3.zero, new Vector3(1, 0, 1), new Vector3(1, 0, 0));
                    float distance = 0f;

                    if (plane.Raycast(ray, out distance))
                    {
                        var point = ray.GetPoint(distance);

                        // Spots too close to an existing unit neither show the preview nor accept
                        // placement.
                        if (IsDoneDistance(point))
                        {
                            // Placement happens on release over a valid spot. Cost is deducted,
                            // the prefab is found by the unit's prefab name, and the unit is added
                            // as a player unit.
                            if (Input.GetMouseButtonUp(0))
                            {
                                lastMouseDown = Input.mousePosition;
                                Debug.Log("Add unit");
                                var unitInfo = UnitInfoManager.instance.items.Find(f => f.id == selectUnitId);
                                GameData.instance.ChangeMoney(-unitInfo.cost);
                                var unit = prefabUnits.Find(f => f.name == unitInfo.prefab);
                                var inst = Instantiate(unit, point, Quaternion.Euler(0f, isLeft ? 90 : -90, 0f));
                                inst.GetComponentInChildren<UnitController>().Init(selectUnitId, false);
                                units.Add(inst);
                                MenuManager.instance.UpdateArmyLimit();
                                Tutorial.instance.Hide();
                            }

                            if (viewObject != null)
                            {
                                viewObject.SetActive(true);
                                viewObject.transform.position = point;
                                isViewShown = true;
                            }
                        }
                    }
                }
            }

            // Any release ends the selection whether or not a unit was placed, so each selection
            // places at most one unit.
            if (Input.GetMouseButtonUp(0))
            {
                selectUnitId = string.Empty;
                viewObject.SetActive(false);
            }

            if (isViewShown == false)
            {
                viewObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns true when no unit lies within minDistance of pos, and always true for an empty list.
    /// </summary>
    private bool IsDoneDistance(Vector3 pos)
    {
        foreach (var unit in units)
        {
            if (Vector3.Distance(unit.transform.position, pos) <= minDistance)
            {
                return false;
            }
        }
        
        return true;
    }

    /// <summary>
    /// An empty id clears the selection. A locked unit opens the unlock panel instead. A unit that
    /// costs more than the current money, or a selection made when the army is full, is ignored.
    /// For example, with a limit of 5 and 5 player units, 5 &lt;= 5 returns early.
    /// </summary>
    public void SetSelectUnit(string unitId)
    {
        if (string.IsNullOrEmpty(unitId))
        {
            selectUnitId = string.Empty;
            return;
        }

        var unitInfo = UnitInfoManager.instance.items.Find(f => f.id == unitId);

        if(unitInfo.isBlock)
        {
            MenuManager.instance.ShowPanelUnblockUnit(unitId);
            return;
        }

        if (GameData.instance.GetMoney() < unitInfo.cost)
        {
            return;
        }

        if (GameData.instance.GetArmyLimit() <= GetUnitCount())
        {
            return;
        }

        selectUnitId = unitId;

        // Only one preview exists at a time; the previous one is destroyed before a new one is
        // made.
        if (viewObject != null)
        {
            Destroy(viewObject);
            viewObject = null;
        }

        if (!string.IsNullOrEmpty(selectUnitId))
        {           
            Debug.Log("Create view object");
            var unit = prefabUnits.Find(f => f.name == unitInfo.prefab);
            // The preview is marked isTemp and made kinematic and fully pinned, so it follows the
            // cursor without physics.
            viewObject = Instantiate(unit, Vector3.zero, Quaternion.Euler(0f, isLeft ? 90 : -90, 0f));
            viewObject.GetComponentInChildren<UnitController>().isTemp = true;
            viewObject.GetComponentInChildren<UnitController>().puppetMaster.pinWeight = 1f;
            viewObject.GetComponentInChildren<UnitController>().puppetMaster.mode = RootMotion.Dynamics.PuppetMaster.Mode.Kinematic;
        }
    }

    /// <summary>
    /// Uses PhotonNetwork.Destroy, unlike DeleteUnit, which uses Object.Destroy.
    /// </summary>
    public void RemoveUnit(GameObject unit)
    {
        units.Remove(unit);
        PhotonNetwork.Destroy(unit);
    }

    /// <summary>
    /// Spawns the level at the stored curLevel index as enemy units, shifted by the location
    /// offset. They join the same list as the player's units; GetUnitCount leaves them out.
    /// </summary>
    public void EnemySetLevel()
    {
        // The stored curLevel index selects from LevelManager.levelData; the index must be within
        // that list.
        var lastLevel = PlayerPrefs.GetInt("curLevel", 0);
        var levelData = LevelManager.instance.levelData[lastLevel];
        var levelLocation = LocationManager.instance.GetOffset();

        foreach (var unit in levelData.units)
        {
            var unitInfo = UnitInfoManager.instance.items.Find(f => f.id == unit.id);
            var unitPrefab = prefabUnits.Find(f => f.name == unitInfo.prefab);
            var inst = Instantiate(unitPrefab, unit.pos + levelLocation, unit.quaternion);
            inst.GetComponentInChildren<UnitController>().Init(unit.id, true);
            units.Add(inst);
        }
    }

    /// <summary>
    /// Undoes the latest placement and refunds its cost; does nothing once the battle has started,
    /// when the list is empty or when its last unit is an enemy.
    /// </summary>
    public void DeleteUnit()
    {
        if (GameData.instance.isStart)
        {
            return;
        }

        // Stops at an enemy on top of the list, so enemies spawned after player placements block
        // any further undo.
        if (units.Count > 0 && !units[units.Count - 1].GetComponentInChildren<UnitController>().IsEnemy())
        {
            var unit = units[units.Count - 1].GetComponentInChildren<UnitController>();
            var unitInfo = UnitInfoManager.instance.items.Find(f => f.id == unit.unitId);
            GameData.instance.ChangeMoney(unitInfo.cost);
            Destroy(units[units.Count - 1]);
            units.RemoveAt(units.Count - 1);
            MenuManager.instance.UpdateArmyLimit();
        }
    }

    public int GetUnitCount()
    {
        // Enemies are excluded, so this is the number checked against the army limit.
        return units.FindAll(f => !f.GetComponentInChildren<UnitController>().IsEnemy()).Count;
    }

    /// <summary>
    /// Switching sides undoes up to 20 of the latest player placements and refunds each one. Extra
    /// calls do nothing once the list is empty or ends in an enemy.
    /// </summary>
    public void ChangeSide()
    {
        isLeft = !isLeft;
        grounds[0].SetActive(isLeft);
        grounds[1].SetActive(!isLeft);
        MenuManager.instance.ShowSide(isLeft);

        for (int i = 0; i < 20; i++)
        {
            DeleteUnit();
        }
    }

    public void SetSideRight()
    {
        isLeft = false;
        grounds[0].SetActive(isLeft);
        grounds[1].SetActive(!isLeft);
        MenuManager.instance.ShowSide(isLeft);

        for (int i = 0; i < 20; i++)
        {
            DeleteUnit();
        }
    }

    /// <summary>
    /// Includes enemies as well. It records each root object's world position and rotation.
    /// </summary>
    public List<UnitMapInfo> GetUnitMapInfo()
    {
        var list = new List<UnitMapInfo>();

        foreach (var obj in units)
        {
            var unit = obj.GetComponentInChildren<UnitController>();
            list.Add(new UnitMapInfo(obj.transform.position, obj.transform.rotation, unit.unitId));
        }

        return list;
    }

    /// <summary>
    /// Spawns an enemy at the given world position, with no location offset applied, unlike
    /// EnemySetLevel.
    /// </summary>
    public void SetOpponentUnits(string unitId, Vector3 pos, Quaternion quaternion)
    {
        var unitInfo = UnitInfoManager.instance.items.Find(f => f.id == unitId);
        var unitPrefab = prefabUnits.Find(f => f.name == unitInfo.prefab);
        var inst = Instantiate(unitPrefab, pos, quaternion);
        inst.GetComponentInChildren<UnitController>().Init(unitId, true);
        units.Add(inst);
    }

    /// <summary>
    /// Adds the placed army to LevelManager as a new level, with default level settings beside it.
    /// </summary>
    public void WriteNewLevel()
    {
        var levelData = ScriptableObject.CreateInstance<UnitLevelData>();
        levelData.units = GetUnitMapInfo();
        // Both LevelManager lists gain one entry here, so the logged Count - 1 is the new level's
        // index.
        LevelManager.instance.levelData.Add(levelData);
        LevelManager.instance.levels.Add(new LevelInfo());
        Debug.Log("New level " + (LevelManager.instance.levelData.Count - 1) + ": " + levelData.units.Count + " units");
    }
}
