// The scenes: the objects and data a Unity scene would hold, built in code. Art is blank: sprites and
// materials are named placeholders.
using System.Collections.Generic;
using RootMotion.Dynamics;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        // Both battle names map to the same builder, Game.
        SceneManager.scenes["empty"] = Empty;
        SceneManager.scenes["game"] = Game;
        SceneManager.scenes["gameSingle"] = Game;
    }

    static GameObject Make(string name, Transform parent = null, Vector3 position = default)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    static Text Label(string name, string text, Transform parent)
    {
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static SimpleTouchController Joystick(string name, float x, float y)
    {
        var stick = Make(name).AddComponent<SimpleTouchController>();
        stick.center = new Vector2(x, y);
        return stick;
    }

    /// <summary>
    /// The box is centred on (x, y) with its width along x: groundLeft at x -7, width 10 spans -12
    /// to -2, groundRight 2 to 12, and blockGround -3 to 3 between them.
    /// </summary>
    static GameObject Box(string name, string tag, float x, float y, float width)
    {
        var go = Make(name, null, new Vector3(x, y, 0));
        go.tag = tag;
        go.AddComponent<BoxCollider>().size = new Vector3(width, 1, 16);
        return go;
    }

    static void Empty()
    {
        Make("emptyScene").AddComponent<EmptyScene>();
        Make("ads").AddComponent<Ads>();
    }

    /// <summary>
    /// Every unit gets speed 3, thickness 0.5 and the prefab "unit" made by UnitPrefab; giving a
    /// bullet makes it ranged, and a costUnblock above 0 makes it locked, as for the knight at 200.
    /// </summary>
    static UnitInfo Unit(string id, int group, int groupOrder, int health, int damage, float attackRange, float timeReload, int cost, string bullet = null, int costUnblock = 0) =>
        new UnitInfo { id = id, prefab = "unit", group = group, groupOrder = groupOrder, health = health, damage = damage, speedMove = 3, attackRange = attackRange,
            timeReload = timeReload, cost = cost, animationAttack = "attack", isRange = bullet != null, bulletPrefab = bullet, thickness = 0.5f, isBlock = costUnblock > 0, costUnblock = costUnblock };

    static UnitLevelData Layout(params UnitMapInfo[] units)
    {
        var layout = ScriptableObject.CreateInstance<UnitLevelData>();
        layout.units.AddRange(units);
        return layout;
    }

    /// <summary>
    /// Enemies stand at height 0 and turn -90 degrees about y, which swings their forward axis from
    /// +z to -x, towards the left ground.
    /// </summary>
    static UnitMapInfo Enemy(string id, float x, float z) => new UnitMapInfo(new Vector3(x, 0, z), Quaternion.Euler(0, -90, 0), id);

    /// <summary>
    /// The pelvis rigidbody sits 1 unit above the unit's pivot inside the puppet; the mesh starts
    /// with the "player" material while enemyMaterial is held aside.
    /// </summary>
    static GameObject UnitPrefab()
    {
        var unit = Make("unit");
        var controller = unit.AddComponent<UnitController>();
        unit.AddComponent<NavMeshAgent>();
        unit.AddComponent<Animator>();
        controller.attackSound = "hit";
        var puppet = Make("puppet", unit.transform);
        controller.puppetMaster = puppet.AddComponent<PuppetMaster>();
        controller.rigidbody = Make("pelvis", puppet.transform, Vector3.up).AddComponent<Rigidbody>();
        controller.meshRenderer = Make("mesh", unit.transform).AddComponent<SkinnedMeshRenderer>();
        controller.meshRenderer.material = new Material { name = "player" };
        controller.enemyMaterial = new Material { name = "enemy" };
        return Engine.MakeAsset(unit);
    }

    /// <summary>
    /// Used for the bullets, named to match what Unit is given: "arrow" for the archer and
    /// "fireball" for the mage.
    /// </summary>
    static GameObject Prefab<T>(string name) where T : Component, new()
    {
        var go = Make(name);
        go.AddComponent<T>();
        go.AddComponent<Collider>();
        return Engine.MakeAsset(go);
    }

    /// A top-down camera 17.32 above the origin: at 800x600 one world unit is 30 pixels, and the
    /// screen's centre (400, 300) looks at the origin.
    static void Game()
    {
        // 17.3205 is 10 times the square root of 3, so a 60 degree vertical view shows 10 units
        // from the centre to the top edge: 20 units over 600 pixels gives the 30 pixels per unit.
        var camera = Make("camera", null, new Vector3(0, 17.3205f, 0));
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        var cameraController = camera.AddComponent<CameraController>();
        // Made before the joysticks, so the screen after a drag still shows what was held.
        var info = Make("infoTouches").AddComponent<InfoTouches>();
        // The sticks sit at x 100 and x 700, near the two side edges of an 800-pixel screen; the
        // left one is shared by the camera and InfoTouches.
        cameraController.controller = Joystick("joystickLeft", 100, 100);
        info.leftController = cameraController.controller;
        info.rightController = Joystick("joystickRight", 700, 100);
        info.leftText = Label("touchLeft", "", null);
        info.rightText = Label("touchRight", "", null);
        var fps = Make("fpsDisplay").AddComponent<FPSDisplay>();
        fps.textFps = Label("fps", "", null);

        var canvas = Make("canvas").transform;
        var menu = Make("menu", canvas).AddComponent<MenuManager>();
        menu.textMoney = Label("money", "", canvas);
        menu.textArmy = Label("army", "", canvas);
        menu.textGold = Label("gold", "", canvas);
        menu.textSide = Label("side", "left", canvas);
        menu.prepareControls = Make("prepareControls", canvas);
        // Host presses these by name, and as children of prepareControls they hide together when
        // MenuManager.SetGameMode leaves prepare; "changeSide", "reward", "buy" and "next" are
        // made elsewhere.
        foreach (var button in new[] { "group0", "group1", "undo", "start", "right", "save", "online", "offline" })
            Make(button, menu.prepareControls.transform);
        menu.buttonReward = Make("reward", canvas);
        menu.waiting = Make("waiting", canvas);
        Label("waitingText", "Waiting for the opponent", menu.waiting.transform);
        menu.textReady = Label("ready", "", menu.waiting.transform);
        // The waiting notice, result panel and unlock panel all start hidden, so none shows until
        // MenuManager turns it on.
        menu.waiting.SetActive(false);
        menu.panelResult = Make("panelResult", canvas);
        menu.textResult = Label("result", "", menu.panelResult.transform);
        menu.textResultGold = Label("resultGold", "", menu.panelResult.transform);
        Make("next", menu.panelResult.transform);
        menu.panelResult.SetActive(false);
        menu.panelUnblock = Make("panelUnblock", canvas);
        menu.textUnblockCost = Label("unlockPrice", "", menu.panelUnblock.transform);
        Make("buy", menu.panelUnblock.transform);
        menu.panelUnblock.SetActive(false);

        var unitInfo = Make("unitInfoManager").AddComponent<UnitInfoManager>();
        // Within group 0 the groupOrder values put the archer at 0, the warrior at 1 and the mage
        // at 2; the knight is alone in group 1.
        unitInfo.items = new List<UnitInfo>
        {
            Unit("warrior", 0, 1, 100, 20, 0.5f, 1f, 25),
            Unit("archer", 0, 0, 60, 15, 6f, 1.5f, 40, "arrow"),
            Unit("mage", 0, 2, 50, 25, 5f, 2f, 60, "fireball"),
            Unit("knight", 1, 0, 250, 40, 0.5f, 1f, 100, null, 200),
        };
        menu.units = unitInfo.items.ConvertAll(u => new Sprite { name = u.id });

        menu.panelUnits = Make("panelUnits", canvas);
        var panel = menu.panelUnits.AddComponent<PanelUnits>();
        panel.rectTransform = menu.panelUnits.AddComponent<RectTransform>();
        // Host.Pick takes clicks only while y is below 240, so the panel starts where picks are
        // refused.
        panel.rectTransform.anchoredPosition = new Vector2(0, 240);
        panel.rootUnitItems = Make("items", menu.panelUnits.transform).transform;
        panel.prefabUnitItem = Make("item", menu.panelUnits.transform);
        var item = panel.prefabUnitItem.AddComponent<PanelUnitItem>();
        item.image = panel.prefabUnitItem.AddComponent<Image>();
        item.text = Label("cost", "", panel.prefabUnitItem.transform);
        item.imageBlock = Label("lock", "locked", panel.prefabUnitItem.transform).gameObject;

        var tutorial = Make("tutorial").AddComponent<Tutorial>();
        tutorial.hint = Label("hint", "Pick a unit, then drop it on your ground", canvas).gameObject;
        tutorial.hint.SetActive(false);
        var sound = Make("soundManager").AddComponent<SoundManager>();
        sound.source = sound.gameObject.AddComponent<AudioSource>();
        // "hit" matches the attackSound set in UnitPrefab, which SoundManager.Play finds by name.
        sound.clips = new List<AudioClip> { new AudioClip { name = "dead" }, new AudioClip { name = "hit" } };

        var levels = Make("levelManager").AddComponent<LevelManager>();
        // Level i pairs levels[i] with levelData[i], so the two lists keep the same length and
        // order.
        levels.levels = new List<LevelInfo> { new LevelInfo { gold = 100, money = 300, limit = 10 }, new LevelInfo { gold = 150, money = 400, limit = 12 } };
        // Both layouts put the enemies on the right ground (x 2 to 12): level 0 has two warriors
        // at x 7, level 1 three warriors at x 6 and an archer behind them at x 9.
        levels.levelData = new List<UnitLevelData>
        {
            Layout(Enemy("warrior", 7, -2), Enemy("warrior", 7, 2)),
            Layout(Enemy("warrior", 6, -3), Enemy("warrior", 6, 0), Enemy("warrior", 6, 3), Enemy("archer", 9, 0)),
        };
        // Left at the origin, so LocationManager.GetOffset returns zero and the layouts are not
        // shifted.
        Make("location").AddComponent<LocationManager>();
        Make("gameData").AddComponent<GameData>();

        var battle = Make("battleManager").AddComponent<BattleManager>();
        battle.prefabHideHit = Engine.MakeAsset(Make("hit"));
        battle.prefabHideHit.AddComponent<HideHit>();
        battle.bulletPrefabs = new List<GameObject> { Prefab<Bullet>("arrow"), Prefab<Trajectory>("fireball") };

        var units = Make("unitManager").AddComponent<UnitManager>();
        units.camera = camera.AddComponent<Camera>();
        units.prefabUnits = new List<GameObject> { UnitPrefab() };
        // Only the two "ground" boxes are listed; blockGround has its own tag and stays out of
        // this list.
        units.grounds = new List<GameObject> { Box("groundLeft", "ground", -7, -0.5f, 10), Box("groundRight", "ground", 7, -0.5f, 10) };
        Box("blockGround", "blockGround", 0, -0.4f, 6);
        // Made under the canvas rather than prepareControls, so hiding the prepare controls does
        // not hide it.
        units.changeSideButton = Make("changeSide", canvas);
        Make("gameManager").AddComponent<GameManager>();
    }
}
