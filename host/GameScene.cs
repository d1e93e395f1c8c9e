// Stands in for the game's scene file: the camera, light, ground, enemy and attack points, the base,
// the UI with every part its scripts are given in the editor, and the deploy grid, created in the
// order the scene loads them. Load also does what the player does at start: it sets the data folder
// and runs the first frames.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I = Inspector;

public static class GameScene
{
    // The deploy grid: 8 x 8 square cells turned 45 degrees. Cell i is row i / 8 (row 0 faces the
    // base, higher rows face the enemies) and column i % 8; neighbours are 0.64 apart along x and z.
    public const int Rows = 8;
    public const int Cols = 8;
    public const float CellStep = 0.9050967f;
    public static readonly Vector3 Cell0 = new Vector3(0, 0, -16.52f);

    static readonly Vector3 BasePos = new Vector3(1.5f, 0, -15f);
    static readonly Vector3[] EnemyPoints = { new Vector3(-13, 0, -21), new Vector3(-11, 0, -24), new Vector3(-9, 0, -27) };
    static readonly Vector3[] AttackPoints = { new Vector3(-2.5f, 0, -19.5f), new Vector3(-1.5f, 0, -21.5f), new Vector3(-0.5f, 0, -23.5f) };

    public static Vector3 CellPosition(int index)
    {
        int r = index / Cols;
        int k = index % Cols;
        return Cell0 + new Vector3(0.64f * (k - r), 0, -0.64f * (k + r));
    }

    public static void Load(string dataDir)
    {
        EngineLoop.Reset();
        Application.persistentDataPath = dataDir;
        Prefabs.Register();
        EngineLoop.LoadScene(Build);
        EngineLoop.Run(0.5f);
    }

    static void Build()
    {
        GameObject camObj = I.Obj("Main Camera", null, new Vector3(0, 7.5f, -30f), "MainCamera");
        camObj.transform.localEulerAngles = new Vector3(45, 0, 0);
        camObj.AddComponent<Camera>();
        camObj.AddComponent<AudioSource>();
        CameraController cam = camObj.AddComponent<CameraController>();
        I.Set(cam, "MaxField", 70);
        I.Set(cam, "MinField", 35);

        GameObject lightObj = I.Obj("Directional Light", null, new Vector3(0, 10, 0));
        lightObj.transform.localEulerAngles = new Vector3(50, -30, 0);
        Light light = lightObj.AddComponent<Light>();

        BoxCollider ground = I.Obj("Terrain", null, Vector3.zero, "Terrain").AddComponent<BoxCollider>();
        ground.center = new Vector3(0, -0.5f, 0);
        ground.size = new Vector3(200, 1, 200);

        for (int i = 0; i < 3; i++)
        {
            I.Obj("EnemyPoint" + (i + 1), null, EnemyPoints[i]);
            I.Obj("AttackPoint" + (i + 1), null, AttackPoints[i]);
        }

        GameObject baseObj = I.Obj("MainBase", null, BasePos, "Building");
        BoxCollider baseBox = baseObj.AddComponent<BoxCollider>();
        baseBox.center = new Vector3(0, 1, 0);
        baseBox.size = new Vector3(2, 2, 2);
        Building mainBase = baseObj.AddComponent<Building>();
        mainBase.UnitID = 2000;
        mainBase.HP = mainBase.MaxHP = 2000;
        GameObject smoke = I.Obj("Smoke", baseObj.transform, new Vector3(0, 2, 0));
        smoke.SetActive(false);
        I.Set(mainBase, "SmokeEffect", smoke);

        // On reaching an attack point, the enemies turn toward the base.
        for (int i = 0; i < 3; i++)
        {
            GameObject sw = I.Obj("AttackSwitcher" + (i + 1), null, AttackPoints[i]);
            BoxCollider box = sw.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.center = new Vector3(0, 1, 0);
            box.size = new Vector3(1.5f, 2, 1.5f);
            sw.AddComponent<AttackSwitcher>().NextPosition = baseObj.transform;
        }

        UIManager ui = BuildUI(cam, light, out MainPanel main, out DeployPanel deploy);

        // The cells wake before GridParent, which hides itself (and them) in its Awake.
        List<FieldGrid> cells = new List<FieldGrid>();
        for (int i = 0; i < Rows * Cols; i++)
        {
            GameObject cell = I.Obj("Grid" + i, null, CellPosition(i), "Grid");
            cell.transform.localEulerAngles = new Vector3(0, 45, 0);
            BoxCollider box = cell.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(CellStep - 0.005f, 0.1f, CellStep - 0.005f);
            cell.AddComponent<SpriteRenderer>();
            cells.Add(cell.AddComponent<FieldGrid>());
        }
        GameObject gridObj = I.Obj("GridParent", null, Vector3.zero);
        GridParent gridParent = gridObj.AddComponent<GridParent>();
        foreach (FieldGrid cell in cells)
        {
            cell.transform.parent = gridObj.transform;
        }
        I.Set(gridParent, "Grids", cells);
        I.Set(ui, "gridParent", gridParent);
        I.Set(main, "GridParent", gridObj);
        I.Set(deploy, "GridParent", gridObj);
    }

    // Texts and buttons named after the fields they fill, so that `click NAME` reaches them; where two
    // panels use the same field name, the panel's name goes in front.
    static Text Text(object owner, string field, Transform parent, string name = null)
    {
        Text t = I.Text(name ?? field, parent);
        I.Set(owner, field, t);
        return t;
    }

    static EButton Button(object owner, string field, Transform parent, string name = null)
    {
        EButton b = I.Button(name ?? field, parent);
        I.Set(owner, field, b);
        return b;
    }

    static RectTransform Box(string name, Transform parent)
    {
        return (RectTransform)I.UI(name, parent).transform;
    }

    static UIManager BuildUI(CameraController cam, Light light, out MainPanel main, out DeployPanel deploy)
    {
        Transform canvas = I.UI("UI", null).transform;
        UIManager ui = canvas.gameObject.AddComponent<UIManager>();

        main = I.UI<MainPanel>("MainPanel", canvas);
        Transform m = main.transform;
        I.Set(main, "cController", cam);
        foreach (string f in new[] { "MoneyText", "PPText", "PopulationText", "PPTimer", "LevelText" })
        {
            Text(main, f, m);
        }
        foreach (string f in new[] { "Deploy", "Repair", "Sell" })
        {
            EButton b = Button(main, f + "Button", m);
            I.Set(main, f + "Imgs", new[] { I.Image(f + "Img0", b.transform, false), I.Image(f + "Img1", b.transform) });
        }
        foreach (string f in new[] { "ShopButton", "BeginGameButton", "SettingsButton", "AddGoldButton", "AddPPButton", "GuidButton" })
        {
            Button(main, f, m);
        }

        deploy = I.UI<DeployPanel>("DeployPanel", m, false);
        I.Set(main, "DeployPanel", deploy);
        RectTransform deployBox = Box("DeployBox", deploy.transform);
        I.Set(deploy, "cController", cam);
        I.Set(deploy, "BgRect", deployBox);
        I.Set(deploy, "MainPanel", main);
        I.Set(deploy, "StartPos", new Vector2(0, 0));
        I.Set(deploy, "EndPos", new Vector2(0, -400));
        I.Set(deploy, "DeployItemPrefab", Prefabs.DeployEntry);
        foreach (string f in new[] { "SoldierButton", "FortressButton", "BuildingButton", "PackupButton", "WithdrawButton" })
        {
            Button(deploy, f, deployBox);
        }
        string[] kinds = { "Soldier", "Fortress", "Building" };
        Transform[] lists = new Transform[3];
        for (int k = 0; k < 3; k++)
        {
            ScrollRect scroll = I.UI<ScrollRect>(kinds[k] + "Scroll", deployBox, k == 0);
            I.Set(deploy, kinds[k] + "Scroll", scroll);
            lists[k] = I.UI(kinds[k] + "List", scroll.transform).transform;
        }
        I.Set(deploy, "ItemsParents", lists);
        UnitInfoDialog info = I.UI<UnitInfoDialog>("UnitInfoDialog", deploy.transform, false);
        foreach (string f in new[] { "NameText", "AttackText", "HPText", "DesLabel" })
        {
            Text(info, f, info.transform);
        }
        I.Set(deploy, "InfoDialog", info);

        BuildShop(main, m);

        SettingsPanel settings = I.UI<SettingsPanel>("SettingsPanel", m, false);
        I.Set(main, "SettingsPanel", settings);
        foreach (string f in new[] { "MusicToggle", "SoundToggle", "HighPerformanceToggle" })
        {
            I.Set(settings, f, I.UI<Toggle>(f, settings.transform));
        }
        foreach (string f in new[] { "VolumeSlider", "NotchSlider" })
        {
            I.Set(settings, f, I.UI<Slider>(f, settings.transform));
        }
        Button(settings, "CloseButton", settings.transform);
        I.Set(settings, "GlobalLight", light);

        TipsPanel tips = I.UI<TipsPanel>("TipsPanel", m);
        I.Set(main, "TipPanel", tips);
        Text(tips, "TipContent", tips.transform);
        I.Set(tips, "NextButton", I.Button("NextButton", tips.transform, "下一个"));
        GameObject[] tipImages = new GameObject[9];
        for (int i = 0; i < tipImages.Length; i++)
        {
            tipImages[i] = I.Image("TipImage" + (i + 1), tips.transform, false).gameObject;
        }
        I.Set(tips, "TipSprites", tipImages);

        ConfirmDialog confirm = I.UI<ConfirmDialog>("ConfirmDialog", m);
        I.Set(main, "ConfirmDialog", confirm);
        Text(confirm, "MsgText", confirm.transform);
        Button(confirm, "ConfirmButton", confirm.transform);
        Button(confirm, "CancelButton", confirm.transform);

        ExitPanel exit = I.UI<ExitPanel>("ExitPanel", m);
        I.Set(main, "Exitpanel", exit);
        Button(exit, "ConfirmButton", exit.transform, "ExitConfirmButton");
        Button(exit, "CancelButton", exit.transform, "ExitCancelButton");

        GamingPanel gaming = I.UI<GamingPanel>("GamingPanel", canvas, false);
        Transform g = gaming.transform;
        I.Set(ui, "GamingMenu", gaming);
        Button(gaming, "SpeedSwitchButton", g);
        Button(gaming, "PauseButton", g);
        I.Set(gaming, "SpeedMark", new[] { I.Image("SpeedMark1x", g), I.Image("SpeedMark2x", g, false), I.Image("SpeedMark3x", g, false) });
        foreach (string f in new[] { "LevelInfo", "EnemyInfo", "SelfInfo", "BuildingInfo" })
        {
            Text(gaming, f, g);
        }
        I.Set(gaming, "VictoryDialog", Result("VictoryDialog", g));
        I.Set(gaming, "DefeatedDialog", Result("DefeatedDialog", g));
        PausePanel pause = I.UI<PausePanel>("PausePanel", g);
        I.Set(gaming, "PauseDialog", pause);
        Button(pause, "ResumeButton", pause.transform);
        Button(pause, "ExitFightButton", pause.transform);

        MessagePanel message = I.UI<MessagePanel>("MessagePanel", canvas);
        I.Set(ui, "MessagePanel", message);
        Text(message, "MessageText", message.transform);
        Button(message, "ConfirmButton", message.transform, "MessageConfirmButton");

        I.Set(ui, "MainMenu", main);
        return ui;
    }

    static ResultDialog Result(string name, Transform parent)
    {
        ResultDialog dialog = I.UI<ResultDialog>(name, parent);
        RectTransform box = Box(name.Replace("Dialog", "Box"), dialog.transform);
        box.anchoredPosition = new Vector2(0, 1000);
        I.Set(dialog, "mRect", box);
        Button(dialog, "DoubleButton", box);
        Button(dialog, "ObtainButton", box);
        Text(dialog, "RewardText", box);
        return dialog;
    }

    // The shop's three pages: an upgrade item per soldier, an unlock item per fortress and building.
    static void BuildShop(MainPanel main, Transform m)
    {
        ShopPanel shop = I.UI<ShopPanel>("ShopPanel", m, false);
        shop.gameObject.AddComponent<EButton>();
        I.Set(main, "ShopPanel", shop);
        RectTransform box = Box("ShopBox", shop.transform);
        I.Set(shop, "ShopRect", box);
        I.Set(shop, "StartPos", new Vector2(0, 0));
        I.Set(shop, "EndPos", new Vector2(0, -800));
        string[] kinds = { "Soldier", "Fortress", "Building" };
        Transform[] pages = new Transform[3];
        for (int k = 0; k < 3; k++)
        {
            Button(shop, kinds[k] + "Button", box, "Shop" + kinds[k] + "Button");
            ScrollRect page = I.UI<ScrollRect>(kinds[k] + "Page", box, k == 0);
            I.Set(shop, kinds[k] + "Page", page);
            pages[k] = page.transform;
        }
        List<SoldierUpgradeItem> items = new List<SoldierUpgradeItem>();
        for (int id = 3001; id <= 3017; id++)
        {
            SoldierUpgradeItem item = I.UI<SoldierUpgradeItem>("SoldierItem" + id, pages[0]);
            item.UpgradeSoldierID = id;
            foreach (string f in new[] { "SoldierName", "SoldierAttack", "SoldierHP", "SoldierDes", "UpgradePrice" })
            {
                Text(item, f, item.transform, f + id);
            }
            Button(item, "UpgradeButton", item.transform, "UpgradeButton" + id);
            items.Add(item);
        }
        I.Set(shop, "ShopItems", items);
        for (int id = 1001; id <= 1010; id++)
        {
            FortressItem item = I.UI<FortressItem>("FortressItem" + id, pages[1]);
            item.FortressID = id;
            foreach (string f in new[] { "FortressName", "FortressDes", "AttackText", "HPText", "PriceText" })
            {
                Text(item, f, item.transform, f + id);
            }
            Button(item, "UnlockButton", item.transform, "UnlockButton" + id);
        }
        for (int id = 2001; id <= 2007; id++)
        {
            BuildingItem item = I.UI<BuildingItem>("BuildingItem" + id, pages[2]);
            item.BuildingID = id;
            foreach (string f in new[] { "BuildingName", "BuildingDes", "AttackText", "HPText", "PriceText" })
            {
                Text(item, f, item.transform, f + id);
            }
            Button(item, "UnlockButton", item.transform, "UnlockButton" + id);
        }
    }
}
