// Stands in for the project's prefab assets and art: the units, arrows, the deploy list entry and
// the drag preview, with blank placeholders for the effects, sounds, music and UI sprites. They
// are built as assets (EngineLoop.CreatingAssets) and registered under their Resources paths.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static class Prefabs
{
    // The deploy list entry DeployPanel clones (referenced by the scene, not loaded by path).
    public static GameObject DeployEntry;

    static GameObject arrow;
    static readonly Dictionary<int, SoldierLevelData> firstLevel = new Dictionary<int, SoldierLevelData>();

    public static void Register()
    {
        EngineLoop.CreatingAssets = true;
        ReadFirstLevels();
        for (int i = 0; i < 16; i++)
        {
            Resources.Register("Sounds/" + i.ToString("00"), AudioClip.Create(i.ToString("00"), 44100, 1, 44100, false));
        }
        for (int i = 0; i < 2; i++)
        {
            Resources.Register("BackgroundMusic/" + i.ToString("00"), AudioClip.Create(i.ToString("00"), 44100, 2, 44100, true));
        }
        for (int i = 0; i < 4; i++)
        {
            Resources.Register("Effects/" + i.ToString("00"), new GameObject(i.ToString("00")));
        }
        List<string> sprites = new List<string> { "UnlockBTN", "UpgradeBTN" };
        for (int id = 1001; id <= 1010; id++) sprites.Add(id.ToString());
        for (int id = 2001; id <= 2007; id++) sprites.Add(id.ToString());
        for (int id = 3001; id <= 3017; id++) sprites.Add(id.ToString());
        foreach (string s in sprites)
        {
            Sprite sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
            sprite.name = s;
            Resources.Register("Images/UI/" + s, sprite);
        }

        arrow = new GameObject("Arrow");
        arrow.tag = "Arrow";
        arrow.AddComponent<CrossbowArrow>();

        GameObject drag = Inspector.UI("DragPreviewImg", null);
        drag.AddComponent<Image>();
        Resources.Register("Prefabs/UI/DragPreviewImg", drag);

        DeployEntry = BuildDeployEntry();
        for (int id = 3001; id <= 3017; id++)
        {
            Resources.Register("Prefabs/Units/Soldiers/" + id, Soldier(id));
        }
        for (int id = 4001; id <= 4015; id++)
        {
            Resources.Register("Prefabs/Units/Enemies/" + id, Enemy(id));
        }
        for (int id = 1001; id <= 1010; id++)
        {
            Resources.Register("Prefabs/Units/Fortress/" + id, Fortress(id));
        }
        for (int id = 2001; id <= 2007; id++)
        {
            Resources.Register("Prefabs/Units/Buildings/" + id, Building(id));
        }
        EngineLoop.CreatingAssets = false;
    }

    // The prefabs carry the level-1 stats of the game's data, as the editor had them typed in.
    static void ReadFirstLevels()
    {
        firstLevel.Clear();
        foreach (string line in Resources.Load<TextAsset>("Data/NewSoldierData").text.Split('\n'))
        {
            string[] s = line.Split(',');
            int id = int.Parse(s[0]);
            if (!firstLevel.ContainsKey(id))
            {
                firstLevel[id] = new SoldierLevelData { HP = int.Parse(s[2]), Attack = int.Parse(s[3]) };
            }
        }
    }

    static GameObject BuildDeployEntry()
    {
        GameObject root = Inspector.UI("DeployEntry", null);
        DeployListItem entry = root.AddComponent<DeployListItem>();
        DeployItem item = Inspector.UI<DeployItem>("Item", root.transform);
        Inspector.Set(item, "PreviewImg", Inspector.Image("PreviewImg", item.transform));
        Inspector.Set(item, "PriceText", Inspector.Text("PriceText", item.transform));
        UnitInfoTip tip = Inspector.UI<UnitInfoTip>("InfoTip", root.transform);
        tip.gameObject.AddComponent<Image>();
        Inspector.Set(entry, "Item", item);
        Inspector.Set(entry, "InfoTip", tip);
        return root;
    }

    // Speed, reach and the like per troop type (30xx for the player, 40xx the same troop as enemy).
    static void Troop(int id, out bool remote, out float interval, out float reach, out float speed)
    {
        remote = id >= 3010 && id <= 3012;
        interval = id == 3013 ? 2f : remote ? 1.5f : 1.2f;
        reach = remote ? (id == 3012 ? 5f : 4f) : 1f;
        speed = id == 3008 || id == 3009 || id == 3014 || id == 3015 || id == 3017 ? 3.5f : remote ? 1.8f : 2f;
    }

    // Common parts of a troop: body collider, detection trigger, animator with its attack event, agent.
    static GameObject Body(string name, string tag, float detect, bool detectOn, out Transform throwPos)
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        BoxCollider body = go.AddComponent<BoxCollider>();
        body.center = new Vector3(0, 0.25f, 0);
        body.size = new Vector3(0.3f, 0.5f, 0.3f);
        SphereCollider sight = go.AddComponent<SphereCollider>();
        sight.isTrigger = true;
        sight.center = new Vector3(0, 0.5f, 0);
        sight.radius = detect;
        sight.enabled = detectOn;
        go.AddComponent<Animator>().AddEvent("Attack", "OnAttack", 0.3f);
        go.AddComponent<NavMeshAgent>().enabled = false;
        throwPos = Inspector.Obj("ThrowPos", go.transform, new Vector3(0, 1.2f, 0.3f)).transform;
        return go;
    }

    static GameObject Soldier(int id)
    {
        Troop(id, out bool remote, out float interval, out float reach, out float speed);
        GameObject go = Body(id.ToString(), "Soldier", id >= 3016 ? 4f : remote ? 5f : 3f, false, out Transform throwPos);
        go.transform.localEulerAngles = new Vector3(0, 225, 0);
        MeleeSoldier s = go.AddComponent<MeleeSoldier>();
        SoldierLevelData stats = firstLevel[id == 3017 ? 3016 : id];
        s.UnitID = id;
        s.HP = s.MaxHP = stats.HP + (id == 3017 ? 325 : 0);
        s.Attack = stats.Attack + (id == 3017 ? 24 : 0);
        s.AttackType = remote ? AttackType.Remote : AttackType.Melee;
        s.ThrowObject = remote ? arrow : null;
        s.ThrowPos = throwPos;
        Inspector.Set(s, "AttackInterval", interval);
        Inspector.Set(s, "AttackDistance", id >= 3016 ? 1.2f : reach);
        Inspector.Set(s, "MoveSpeed", speed);
        return go;
    }

    static GameObject Enemy(int id)
    {
        Troop(id - 1000, out bool remote, out float interval, out float reach, out float speed);
        GameObject go = Body(id.ToString(), "Enemy", remote ? 4.5f : 2.5f, true, out Transform throwPos);
        EnemySoldier e = go.AddComponent<EnemySoldier>();
        e.UnitID = id;
        e.AttackType = remote ? AttackType.Remote : AttackType.Melee;
        e.ThrowObjPrefab = arrow;
        e.ThrowPos = throwPos;
        e.Reward = ConstData.SoldierPrice[id - 4001, 0];
        Inspector.Set(e, "AttackInterval", interval);
        Inspector.Set(e, "AttackDistance", reach);
        Inspector.Set(e, "MoveSpeed", speed);
        return go;
    }

    // Cells a building covers, in grid steps from the cell it is dropped on (i along a row, j across
    // rows toward the base), and where DeployItem puts the building for that many cells.
    static readonly int[][,] Cells =
    {
        null,
        new int[,] { { 0, 0 } },
        new int[,] { { 0, 0 }, { 1, 0 } },
        new int[,] { { 0, 0 }, { 1, 0 }, { 2, 0 } },
        new int[,] { { 0, 0 }, { 0, 1 }, { -1, 0 }, { -1, 1 } },
    };
    static readonly Vector3[] DropOffset =
    {
        Vector3.zero, Vector3.zero, new Vector3(0.32f, 0, -0.32f), new Vector3(0.67f, 0, -0.67f), new Vector3(0.05f, 0, 0.795f),
    };

    // A building or fortress turned with the grid (45 degrees): a low box over each of its cells,
    // which the cell triggers count and taps hit, and a hidden smoke.
    static T Structure<T>(int id, string tag, int cells, int hp, out Vector3[] cellPos) where T : BuildingBase
    {
        GameObject go = new GameObject(id.ToString());
        go.tag = tag;
        go.transform.localEulerAngles = new Vector3(0, 45, 0);
        Vector3 drop = DropOffset[cells];
        float pi = (drop.x - drop.z) * 0.70710678f / GameScene.CellStep;
        float pj = (drop.x + drop.z) * 0.70710678f / GameScene.CellStep;
        int[,] c = Cells[cells];
        cellPos = new Vector3[cells];
        for (int k = 0; k < cells; k++)
        {
            cellPos[k] = new Vector3((c[k, 0] - pi) * GameScene.CellStep, 0, (c[k, 1] - pj) * GameScene.CellStep);
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.center = cellPos[k] + new Vector3(0, 0.05f, 0);
            box.size = new Vector3(GameScene.CellStep - 0.0025f, 0.4f, GameScene.CellStep - 0.0025f);
        }
        T b = go.AddComponent<T>();
        b.UnitID = id;
        b.HP = b.MaxHP = hp;
        b.RequrieGrids = cells;
        GameObject smoke = Inspector.Obj("Smoke", go.transform, new Vector3(0, 1, 0));
        smoke.SetActive(false);
        Inspector.Set(b, "SmokeEffect", smoke);
        return b;
    }

    static readonly int[] FortressCells = { 1, 2, 2, 3, 3, 2, 2, 1, 1, 4 };

    static GameObject Fortress(int id)
    {
        int i = id - 1001;
        int hp = ConstData.FortressAttrs[i, 0];
        Fortress f;
        Vector3[] cells;
        if (id >= 1008)
        {
            ArrowTower t = Structure<ArrowTower>(id, "Fortress", FortressCells[i], hp, out cells);
            t.AttackInterval = id == 1010 ? 2f : id == 1009 ? 1f : 1.2f;
            t.ThrowObject = arrow;
            t.ThrowPos = Inspector.Obj("ThrowPos", t.transform, new Vector3(0, 2, 0)).transform;
            SphereCollider sight = t.gameObject.AddComponent<SphereCollider>();
            sight.isTrigger = true;
            sight.radius = id - 1003;
            sight.enabled = false;
            f = t;
        }
        else
        {
            f = Structure<Fortress>(id, "Fortress", FortressCells[i], hp, out cells);
        }
        f.Attack = ConstData.FortressAttrs[i, 1];
        if (id == 1004 || id == 1005)
        {
            // City walls: archers stand on top, one over each cell.
            Transform[] tops = new Transform[cells.Length];
            for (int k = 0; k < cells.Length; k++)
            {
                tops[k] = Inspector.Obj("Top" + k, f.transform, cells[k] + new Vector3(0, 0.25f, 0)).transform;
            }
            f.IsDeployUnit = true;
            Inspector.Set(f, "MaxDeployUnit", cells.Length);
            Inspector.Set(f, "TopUnitsPos", tops);
        }
        return f.gameObject;
    }

    static readonly int[] BuildingCells = { 1, 2, 4, 2, 2, 2, 3 };
    static readonly BuildingProperty[] Properties =
    {
        BuildingProperty.Population, BuildingProperty.Population, BuildingProperty.BuildingDM, BuildingProperty.RemoteAttack,
        BuildingProperty.DamageMinus, BuildingProperty.Attack, BuildingProperty.Speed,
    };
    static readonly float[] PropertyValues = { 4, 6, 5, 5, 3, 5, 0.5f };

    static GameObject Building(int id)
    {
        int i = id - 2001;
        Building b = Structure<Building>(id, "Building", BuildingCells[i], ConstData.BuildingAttrs[i], out _);
        Inspector.Set(b, "buildingProperty", Properties[i]);
        Inspector.Set(b, "PropertyValue", PropertyValues[i]);
        return b.gameObject;
    }
}
