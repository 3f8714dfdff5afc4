// Builds each scene and prefab in code, with the objects, names and inspector values that the scripts look up.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// The prefabs are made once by Register and kept in these statics. Each scene builder reads some
/// of them, so Register must run before any scene loads.
/// </summary>
public static class Scenes
{
    static Tank playerTank, onlineTank;
    static Tank[] enemyTanks = new Tank[3];
    /// <summary>
    /// Battle bullets and test bullets are separate prefab sets, each indexed 0 to 4 by kind.
    /// </summary>
    static GameObject[] bullets = new GameObject[5], testBullets = new GameObject[5];
    static ItemBullet[] itemBullets = new ItemBullet[5];
    static ItemRecoverHP[] itemRecovers = new ItemRecoverHP[3];
    static ItemRapidFire[] itemRapids = new ItemRapidFire[3];
    static GameObject playerStand, playerTearStand, tankStand;
    static GameObject[] enemyStands = new GameObject[3], enemyTearStands = new GameObject[3];
    static LobbyPlayer lobbyPlayer;

    public static void Register()
    {
        // Prefabs are built first, so the static prefab fields are filled before any registered
        // builder can read them.
        MakePrefabs();
        Engine.RegisterScene("StartScene", StartScene);
        Engine.RegisterScene("BattleScene", BattleScene);
        Engine.RegisterScene("TutorialScene", TutorialScene);
        Engine.RegisterScene("MultiBattleScene", MultiBattleScene);
        Engine.RegisterScene("ResultScene", ResultScene);
        Engine.RegisterScene("TestScene", TestScene);
    }

    // --- building blocks ---
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        if (parent != null) { go.transform.SetParent(parent, false); }
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// The RectTransform is added when the object is created; no position is set.
    /// </summary>
    static GameObject Ui(string name, Transform parent)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) { go.transform.SetParent(parent, false); }
        return go;
    }

    /// <summary>
    /// The Text goes on a new UI child, so Show lists it under that child's path.
    /// </summary>
    static Text Label(string name, Transform parent, string text)
    {
        Text t = Ui(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// A null onClick leaves the button without a listener, as with ReadyButton and MultiButton, so
    /// clicking it does nothing here. The label sits on a child named Text, which Show lists as,
    /// for example, TopMenu/StartCanvas/StartButton/Text: START.
    /// </summary>
    static Button Btn(string name, Transform parent, UnityAction onClick, string label)
    {
        Button b = Ui(name, parent).AddComponent<Button>();
        if (onClick != null) { b.onClick.AddListener(onClick); }
        Label("Text", b.transform, label);
        return b;
    }

    /// <summary>
    /// An inactive object and all its children are skipped by Program's Active and Show until
    /// something activates it.
    /// </summary>
    static GameObject Hidden(GameObject go) { go.SetActive(false); return go; }

    /// <summary>
    /// Adds the component and applies the settings before returning it, so a builder can configure
    /// the fields in one call.
    /// </summary>
    static T With<T>(GameObject go, Action<T> set) where T : Component
    {
        T c = go.AddComponent<T>();
        set(c);
        return c;
    }

    /// <summary>
    /// Passing body as true also adds a Rigidbody2D. Tanks, items and test bullets pass false; only
    /// the four battle bullets other than the laser pass true.
    /// </summary>
    static void Collider(GameObject go, float radius, bool body)
    {
        go.AddComponent<CircleCollider2D>().radius = radius;
        if (body) { go.AddComponent<Rigidbody2D>(); }
    }

    /// <summary>
    /// The second camera in MultiBattleScene passes Untagged, so it is not the camera that
    /// Camera.main returns.
    /// </summary>
    static Camera MainCamera(string name = "Main Camera", string tag = "MainCamera")
    {
        GameObject go = Obj(name);
        go.tag = tag;
        go.transform.position = new Vector3(0, 0, -10);
        go.AddComponent<AudioListener>();
        return go.AddComponent<Camera>();
    }

    static Light Lamp(string name) { return Obj(name).AddComponent<Light>(); }

    // --- prefabs ---
    static void MakePrefabs()
    {
        // bullet kinds in ItemBullet.ItemNo order: 0 normal, 1 laser, 2 fast, 3 heavy, 4 small and quick
        float[] speed = { 6f, 0f, 10f, 4f, 12f }, life = { 2f, 1f, 1.5f, 3f, 1f };
        int[] damage = { 10, 20, 15, 25, 5 };
        // k is a fresh variable on each pass, so each builder keeps its own index. Capturing i
        // instead would give every builder whatever value i has when the builder runs.
        for (int i = 0; i < 5; i++)
        {
            int k = i;
            bullets[k] = Engine.Prefab(() =>
            {
                GameObject b = Obj("Bullet" + k);
                // Values come from the tables above by kind. For example, kind 2 moves 10 units
                // per second, lives 1.5 seconds and deals 15 damage.
                With<Bullet>(b, c => { c.speed = speed[k]; c.lifeTime = life[k]; c.damage = damage[k]; });
                // The laser, kind 1, has speed 0 and gets particle children instead of a collider
                // and rigidbody.
                if (k == 1) { Laser(b, true); } else { Collider(b, 0.15f, true); }
                return b;
            });
            // Test bullets are numbered from 1 (TestBullet1 to TestBullet5). Each carries a sprite
            // and a collider but no Bullet script or rigidbody.
            testBullets[k] = Engine.Prefab(() =>
            {
                GameObject b = Obj("TestBullet" + (k + 1));
                b.AddComponent<SpriteRenderer>();
                Collider(b, 0.15f, false);
                if (k == 1) { Laser(b, false); }
                return b;
            });
        }
        // Player type 0, shot delay 0.5 and a turret; the lambda returns the Tank component that
        // TankObject added.
        playerTank = Engine.Prefab(() => TankObject("PlayerTank", 0, 0.5f, true).AddComponent<Player>().GetComponent<Tank>());
        // These tables are indexed by level, 0 to 2 for EnemyTank1 to EnemyTank3. For example,
        // level 3 (k 2) waits 1.2 to 1.8 seconds between moves and 1 to 1.5 seconds between shots,
        // moves at speed 4 and has a shot delay of 0.6.
        float[] moveWait = { 3f, 2f, 1.2f }, shotWait = { 2.5f, 1.6f, 1f }, delay = { 1f, 0.8f, 0.6f };
        for (int i = 0; i < 3; i++)
        {
            int k = i;
            enemyTanks[k] = Engine.Prefab(() =>
            {
                GameObject t = TankObject("EnemyTank" + (k + 1), 1, delay[k], true);
                With<Enemy>(t, e => { e.moveWaitFrom = moveWait[k]; e.moveWaitTo = moveWait[k] * 1.5f; e.shotWaitFrom = shotWait[k]; e.shotWaitTo = shotWait[k] * 1.5f; e.moveSpeed = 2f + k; });
                return t.GetComponent<Tank>();
            });
            enemyStands[k] = Engine.Prefab(() => Obj("EnemyWithStand" + (k + 1)));
            enemyTearStands[k] = Engine.Prefab(() => Obj("EnemyTearWithStand" + (k + 1)));
        }
        // The online tank has no Tank-Turret child and is type 0 on the prefab. It carries top and
        // top-enemy children instead.
        onlineTank = Engine.Prefab(() =>
        {
            GameObject t = TankObject("OnlineTank", 0, 0.5f, false);
            t.AddComponent<PlayerMulti>();
            t.AddComponent<NetworkTransform>();
            Obj("top", t.transform);
            Obj("top-enemy", t.transform);
            return t.GetComponent<Tank>();
        });
        for (int i = 0; i < 5; i++)
        {
            int k = i;
            // ItemNo is set on the prefab's component after the prefab is made and follows the
            // bullet kind order, so ItemBullet1 gives the laser.
            itemBullets[k] = Engine.Prefab(() => Item("ItemBullet" + k).AddComponent<ItemBullet>()).GetComponent<ItemBullet>();
            itemBullets[k].ItemNo = k;
        }
        // Per index: recover quantity, rapid-fire interval and duration. For example, index 2 has
        // quantity 100 and fires every 0.1 seconds for 8 seconds.
        int[] quantity = { 30, 50, 100 };
        float[] interval = { 0.25f, 0.15f, 0.1f }, time = { 5f, 3f, 8f };
        for (int i = 0; i < 3; i++)
        {
            int k = i;
            itemRecovers[k] = Engine.Prefab(() => With<ItemRecoverHP>(Item("ItemRecoverHP" + k), c => c.quantity = quantity[k]));
            itemRapids[k] = Engine.Prefab(() => With<ItemRapidFire>(Item("ItemRapidFire" + k), c => { c.rapidIinterval = interval[k]; c.itemTime = time[k]; }));
        }
        // Both player stands start at x -1.5, while the enemy and tank stands start at the origin.
        playerStand = Engine.Prefab(() => Obj("PlayerWithStand", null, -1.5f, 0));
        playerTearStand = Engine.Prefab(() => Obj("PlayerTearWithStand", null, -1.5f, 0));
        tankStand = Engine.Prefab(() => Obj("TankWithStand"));
        // Each lobby entry is a UI object whose empty Name and Status labels are wired into
        // LobbyPlayer.
        lobbyPlayer = Engine.Prefab(() =>
        {
            GameObject p = Ui("LobbyPlayer", null);
            return With<LobbyPlayer>(p, l =>
            {
                l.playerName = Label("Name", p.transform, "");
                l.statusText = Label("Status", p.transform, "");
            });
        });
    }

    /// <summary>
    /// Adds a BulletRazer particle child holding a Spark particle child. Spark's collision flag is
    /// true only for the battle laser.
    /// </summary>
    static void Laser(GameObject bullet, bool collides)
    {
        GameObject razer = Obj("BulletRazer", bullet.transform);
        razer.AddComponent<ParticleSystem>();
        GameObject spark = Obj("Spark", razer.transform);
        spark.AddComponent<ParticleSystem>().collision = collides;
    }

    /// <summary>
    /// Every tank gets a body-less collider of radius 0.5 and the same five-entry bullets array.
    /// Enemy looks up the turret by the name Tank-Turret, so that name must stay.
    /// </summary>
    static GameObject TankObject(string name, int playerType, float shotDelay, bool turret)
    {
        GameObject t = Obj(name);
        Collider(t, 0.5f, false);
        With<Tank>(t, c => { c.PlayerType = playerType; c.shotDelay = shotDelay; c.bullets = bullets; });
        if (turret) { Obj("Tank-Turret", t.transform); }
        return t;
    }

    /// <summary>
    /// Items are tagged Item and get a radius 0.4 collider with no rigidbody.
    /// </summary>
    static GameObject Item(string name)
    {
        GameObject go = Obj(name);
        go.tag = "Item";
        Collider(go, 0.4f, false);
        return go;
    }

    // --- scenes ---
    static void StartScene()
    {
        MainCamera();
        // the lobby first: its LobbyMenu starts before StartManager hides it
        GameObject lm = Obj("LobbyManager");
        // A lobby of exactly two players that returns to StartScene and plays MultiBattleScene;
        // SimpleBack reloads lobbyScene.
        LobbyManager manager = With<LobbyManager>(lm, m =>
        {
            m.lobbyScene = "StartScene";
            m.playScene = "MultiBattleScene";
            m.minPlayers = 2;
            m.maxPlayers = 2;
            m.lobbyPlayerPrefab = lobbyPlayer;
            m.gamePlayerPrefab = onlineTank.gameObject;
        });
        // Must stay a child named LobbyMenu under LobbyManager, because OnLobbyClientExit finds it
        // by that name to hide it.
        GameObject menu = Obj("LobbyMenu", lm.transform);
        LobbyMenu lobbyMenu = With<LobbyMenu>(menu, l => l.lobbyManager = manager);
        GameObject canvas = Ui("LobbyCanvas", menu.transform);
        Transform panel1 = Ui("LobbyPanel1", canvas.transform).transform, panel2 = Ui("LobbyPanel2", canvas.transform).transform;
        Text search = Label("SearchText", canvas.transform, "Searching");
        search.gameObject.AddComponent<SearchText>();
        Text wait = Label("WaitText", canvas.transform, "Waiting for the opponent");
        Btn("ReadyButton", canvas.transform, null, "READY");
        Btn("CancelButton", canvas.transform, lobbyMenu.cancelMatch, "Cancel");
        // LobbyPlayerList parents the first entry that arrives under panel 1 and later entries
        // under panel 2, hiding SearchText at that point.
        With<LobbyPlayerList>(Obj("LobbyPlayerList", canvas.transform), l =>
        {
            l.lobbyPanel1 = panel1;
            l.lobbyPanel2 = panel2;
            l.searchText = search.gameObject;
            l.waitText = wait;
        });
        // Stays hidden until LobbyManager.ShowDisConnect finds it by this name under the manager
        // and activates it.
        GameObject dis = Hidden(Ui("DisConnectCanvas", lm.transform));
        Label("Message", dis.transform, "The opponent has left");
        Btn("DisConnectButton", dis.transform, lobbyMenu.DisConnectButton, "OK");
        GoogleAdsScript ads = Obj("GoogleAds").AddComponent<GoogleAdsScript>();
        StartManager sm = Obj("StartManager").AddComponent<StartManager>();
        sm.GoogleAds = ads;

        // StartCanvas and LevelCanvas share the TopMenu parent. The level buttons are stored on
        // StartManager as RectTransforms.
        GameObject top = Ui("TopMenu", null);
        sm.startCanvas = Ui("StartCanvas", top.transform).GetComponent<RectTransform>();
        Btn("StartButton", sm.startCanvas, sm.PushStartButton, "START");
        Btn("RecordButton", sm.startCanvas, sm.PushRecordButton, "RECORD");
        Btn("MultiButton", sm.startCanvas, null, "ONLINE");
        sm.levelCanvas = Ui("LevelCanvas", top.transform).GetComponent<RectTransform>();
        sm.tutorial = Btn("Tutorial", sm.levelCanvas, sm.PushTutorialButton, "Tutorial").GetComponent<RectTransform>();
        sm.level_1 = Btn("Level1", sm.levelCanvas, sm.PushBattleButton1, "Level 1").GetComponent<RectTransform>();
        sm.level_2 = Btn("Level2", sm.levelCanvas, sm.PushBattleButton2, "Level 2").GetComponent<RectTransform>();
        sm.level_3 = Btn("Level3", sm.levelCanvas, sm.PushBattleButton3, "Level 3").GetComponent<RectTransform>();
        Btn("LevelBackButton", sm.levelCanvas, sm.PushLevelBackButton, "Back");

        // Starts hidden; each of the four groups holds two labels that start at 0.
        GameObject score = Hidden(Ui("ScoreCanvas", null));
        sm.scoreCanvas = score.GetComponent<RectTransform>();
        With<ScoreCanvas>(score, s => s.scoreCanvas = score);
        foreach (string el in new[] { "nezumiEL", "kumaEL", "ribonEL", "multiEL" })
        {
            GameObject g = Ui(el, score.transform);
            Label("Text1", g.transform, "0");
            Label("Text2", g.transform, "0");
        }
        Btn("RecordBackButton", score.transform, sm.PushRecordBackButton, "Back");

    }

    // HP display, move panel and three shot panels of the offline scenes
    static void Inputs(Transform ui, HPManager hp, out GameObject move, out GameObject[] shots)
    {
        hp.playerHPText = Label("PlayerHP", ui, "");
        hp.enemyHPText = Label("EnemyHP", ui, "");
        move = Ui("InputMove", ui);
        move.AddComponent<PlayerInputMove>();
        shots = new GameObject[3];
        string[] names = { "ShotLeft", "ShotCenter", "ShotRight" };
        for (int i = 0; i < 3; i++)
        {
            shots[i] = Ui(names[i], ui);
            // Panels are numbered 0 for left, 1 for center and 2 for right.
            shots[i].AddComponent<PlayerInputShot>().InputPanelPosition = i;
        }
    }

    static void BattleScene()
    {
        MainCamera();
        Manager m = Obj("Manager").AddComponent<Manager>();
        HPManager hp = Obj("HPManager").AddComponent<HPManager>();
        m.HPManager = hp;
        m.GoogleAds = Obj("GoogleAds").AddComponent<GoogleAdsScript>();
        m.UnityAds = Obj("UnityAds").AddComponent<UnityAdsScript>();
        m.DirectionalLight = Lamp("Directional Light");
        m.SpotlightPlayer = Lamp("SpotlightPlayer");
        m.SpotlightEnemy = Lamp("SpotlightEnemy");
        m.SpotlightCenter = Lamp("SpotlightCenter");

        GameObject ui = Ui("UiCanvas", null);
        m.UiCanvas = ui.AddComponent<Canvas>();
        Label("CountDown", ui.transform, "");
        Label("Winner", ui.transform, "");
        Label("PlayerWinCount", ui.transform, "0");
        Label("EnemyWinCount", ui.transform, "0");
        GameObject cont = Hidden(Ui("ContinueButton", ui.transform));
        Btn("RestartButton", cont.transform, m.PushReStartBtn, "Restart");
        Btn("ReturnButton", cont.transform, m.PushReturnStartSceneBtn, "Back");
        GameObject[] shots;
        // The move panel is written straight into Manager's field through the out parameter.
        Inputs(ui.transform, hp, out m.inputMove, out shots);
        m.inputShotLeft = shots[0];
        m.inputShotCenter = shots[1];
        m.inputShotRight = shots[2];

        // The player prefab comes first, then enemy levels 1 to 3 in order.
        m.Tank = new[] { playerTank, enemyTanks[0], enemyTanks[1], enemyTanks[2] };
        m.itemBullet = itemBullets;
        m.itemRecoverHP = itemRecovers;
        m.itemRapidFire = itemRapids;
        m.PlayerWithStandPrefab = playerStand;
        m.PlayerTearWithStandPrefab = playerTearStand;
        // The battle scene gets all three enemy stand prefabs; ResultScene gets only the first.
        m.EnemyWithStandPrefab = enemyStands;
        m.EnemyTearWithStandPrefab = enemyTearStands;
        m.TankWithStandPrefab = tankStand;
    }

    static void TutorialScene()
    {
        MainCamera();
        TutorialManager m = Obj("TutorialManager").AddComponent<TutorialManager>();
        HPManager hp = Obj("HPManager").AddComponent<HPManager>();
        m.HPManager = hp;
        GameObject ui = Ui("UiCanvas", null);
        ui.AddComponent<Canvas>();
        m.guideText = Label("Guide", ui.transform, "");
        // The back button starts hidden and is stored as its GameObject.
        m.returnButton = Hidden(Btn("ReturnButton", ui.transform, m.PushReturnStartSceneBtn, "Back").gameObject);
        GameObject[] shots;
        Inputs(ui.transform, hp, out m.inputMove, out shots);
        m.inputShotLeft = shots[0];
        m.inputShotCenter = shots[1];
        m.inputShotRight = shots[2];
        // The tutorial uses the level 1 enemy, the fast bullet item (kind 2), and the first
        // rapid-fire and recover items.
        m.playerTankPrefab = playerTank;
        m.enemyTankPrefab = enemyTanks[0];
        m.itemBullet = itemBullets[2];
        m.itemRapidFire = itemRapids[0];
        m.itemRecoverHP = itemRecovers[0];
    }

    static void MultiBattleScene()
    {
        MainCamera();
        Camera sub = MainCamera("Sub Camera", "Untagged");
        // Rotated 180 degrees about z, giving the view from the opposite side of the field.
        sub.transform.rotation = Quaternion.Euler(0, 0, 180);
        MultiManager m = Obj("MultiManager").AddComponent<MultiManager>();
        m.HPManager = Obj("HPManagerMulti").AddComponent<HPManagerMulti>();
        BulletManagerMulti bm = Obj("BulletManagerMulti").AddComponent<BulletManagerMulti>();
        m.itemBullet = itemBullets;
        m.itemRecoverHP = itemRecovers;
        m.itemRapidFire = itemRapids;

        GameObject ui = Ui("MultiBattleUiCanvas", null);
        m.UiCanvas = ui.AddComponent<Canvas>();
        Label("CountDown", ui.transform, "5");
        GameObject cont = Hidden(Ui("ContinueButton", ui.transform));
        Btn("RestartButton", cont.transform, m.PushReStartBtn, "Restart");
        Btn("ReturnButton", cont.transform, m.PushReturnStartSceneBtn, "Back");
        m.HPManager.player1HPText = Label("Player1HP", ui.transform, "");
        m.HPManager.player2HPText = Label("Player2HP", ui.transform, "");
        bm.bulletText1 = Label("Player1Bullet", ui.transform, "");
        bm.bulletText2 = Label("Player2Bullet", ui.transform, "");
        // Each player gets InputPanelN and ShotPanelN with Left, Center and Right children, so a
        // command can target ShotPanel2/Left through the path match in Active.
        for (int p = 1; p <= 2; p++)
        {
            Ui("InputPanel" + p, ui.transform).AddComponent<PlayerInputMove>();
            GameObject shot = Ui("ShotPanel" + p, ui.transform);
            string[] names = { "Left", "Center", "Right" };
            for (int i = 0; i < 3; i++) { Ui(names[i], shot.transform).AddComponent<PlayerInputShot>().InputPanelPosition = i; }
        }
        // Plain empty objects with no components.
        Obj("shotPositionButton1");
        Obj("shotPositionButton2");
        // Spawn points at y -4 and y 4, mirrored about the origin.
        Obj("StartPosition1", null, 0, -4).AddComponent<NetworkStartPosition>();
        Obj("StartPosition2", null, 0, 4).AddComponent<NetworkStartPosition>();
    }

    static void ResultScene()
    {
        MainCamera();
        ResultManager r = Obj("ResultManager").AddComponent<ResultManager>();
        r.GoogleAds = Obj("GoogleAds").AddComponent<GoogleAdsScript>();
        r.UnityAds = Obj("UnityAds").AddComponent<UnityAdsScript>();
        r.DirectionalLight = Lamp("Directional Light");
        r.SpotlightPlayer = Lamp("SpotlightPlayer");
        r.SpotlightEnemy = Lamp("SpotlightEnemy");
        r.SpotlightCenter = Lamp("SpotlightCenter");
        GameObject ui = Ui("UiCanvas", null);
        r.UiCanvas = ui.AddComponent<Canvas>();
        Label("Winner", ui.transform, "");
        Hidden(Btn("BackButton", ui.transform, r.PushReturnStartSceneBtn, "Back").gameObject);
        r.PlayerWithStandPrefab = playerStand;
        r.PlayerTearWithStandPrefab = playerTearStand;
        // ResultScene takes only the first enemy stand prefabs.
        r.EnemyWithStandPrefab = enemyStands[0];
        r.EnemyTearWithStandPrefab = enemyTearStands[0];
        r.TankWithStandPrefab = tankStand;
    }

    /// <summary>
    /// TopTank is a type 1 tank at y 3, driven by Player2 rather than Enemy, with a turret and a
    /// NetworkTransform. The five fire buttons use the test bullets.
    /// </summary>
    static void TestScene()
    {
        MainCamera();
        FireBullet_test f = Obj("FireBullet_test").AddComponent<FireBullet_test>();
        f.Bullet = testBullets[0];
        f.Bullet2 = testBullets[1];
        f.Bullet3 = testBullets[2];
        f.Bullet4 = testBullets[3];
        f.Bullet5 = testBullets[4];
        f.lifeTime = 1f;
        f.bulletLifeTime = 0.5f;
        f.bullet3Speed = 1.5f;
        f.bullet5Speed = 2f;
        GameObject ui = Ui("Canvas", null);
        ui.AddComponent<Canvas>();
        Btn("FireButton1", ui.transform, f.FireButtonPush, "Fire 1");
        Btn("FireButton2", ui.transform, f.FireButtonPush2, "Fire 2");
        Btn("FireButton3", ui.transform, f.FireButtonPush3, "Fire 3");
        Btn("FireButton4", ui.transform, f.FireButtonPush4, "Fire 4");
        Btn("FireButton5", ui.transform, f.FireButtonPush5, "Fire 5");
        GameObject top = TankObject("TopTank", 1, 0.5f, true);
        top.transform.position = new Vector3(0, 3, 0);
        top.AddComponent<Player2>();
        top.AddComponent<NetworkTransform>();
    }
}
