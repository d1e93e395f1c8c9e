/*
 * Building applies damage, records itself in saved map data and changes one global GamingManager
 * stat while it stands. OnDeploy and OnLoadUnit are its two entry paths. The first builds a new
 * MapUnitData from the grids gathered by FieldGrid triggers, and the second rebuilds the grid
 * links from saved data. Both then add the stat bonus through ApplyProperty and register with
 * BattleSystem. OnDeath takes the same bonus away, so adding and removing stay paired. A unit with
 * UnitID 2000 is never destroyed here: its death heals it and ends the battle after a delay.
 */
using System.Collections.Generic;
using UnityEngine;
public class Building : BuildingBase
{
    /// <summary>
    /// Selects which GamingManager stat ApplyProperty changes, with PropertyValue as the amount;
    /// every stat except Speed receives PropertyValue truncated to int.
    /// </summary>
    [SerializeField]
    private BuildingProperty buildingProperty;
    [SerializeField]
    private float PropertyValue;
    private void Awake()
    {
        // Grids must exist before FieldGrid trigger callbacks or OnLoadUnit start adding cells to
        // it.
        Grids = new List<FieldGrid>();
    }

    public override void OnTakeDamage(GameObject source,int damage)
    {
        base.OnTakeDamage(source,damage);
        // Hits on a unit whose status is already Death are dropped before any sound or HP change.
        if (uStatus == UnitStatus.Death) return;
        AudioManager.Instance.PlaySoundAtPoint(7, transform.position);
        // The global building damage reduction is subtracted, but at least 1 point always lands:
        // with AdditionBuildingDM 5, a hit of 3 becomes -2 and is raised to 1.
        damage -= GamingManager.Instance.AdditionBuildingDM;
        damage = Mathf.Max(1, damage);
        // Smoke is tested against the HP left after this hit. With MaxHP 100 and HP 75, a hit of 5
        // leaves 70, which is at most 70, so smoke shows.
        if (HP - damage <= MaxHP * 0.7f)
        {
            SmokeEffect.Show();
        }
        HP -= damage;
        if (HP <= 0)
        {
            OnDeath();
        }
    }

    public override void OnDeploy()
    {
        base.OnDeploy();
        // The mData created here is kept and reused by UpgradeInfo and GetMapData, so deploying or
        // loading has to happen before either of them.
        mData = new MapUnitData();
        mData.InstanceID = InstanceID;
        mData.UnitID = UnitID;
        // Grid indices are copied in Grids order so OnLoadUnit can resolve each one back to its
        // FieldGrid.
        mData.GridIDs = new int[Grids.Count];
        for (int i=0;i<mData.GridIDs.Length;i++)
        {
            mData.GridIDs[i] = Grids[i].GridIndex;
        }
        mData.UnitHP = HP;
        mData.PosX = transform.position.x;
        mData.PosZ = transform.position.z;
        GamingManager.Instance.AddMapUnit(mData);
        ApplyProperty(true);
        BattleSystem.Instance.AddBuilding(this);
    }

    public override void UpgradeInfo()
    {
        base.UpgradeInfo();
        mData.UnitHP = HP;
        GamingManager.Instance.UpdateMapUnitInfo(mData);
        // Hiding compares with 70% of MaxHP truncated to int, while OnTakeDamage compares with the
        // exact product. With MaxHP 105, the bar for hiding is 73 and the bar for showing is 73.5.
        if (HP >= (int)(MaxHP * 0.7f)) SmokeEffect?.Hide();
    }

    public override void OnBattleEnd()
    {
        base.OnBattleEnd();
        // UnitID 2000 is fully healed at battle end, while other buildings keep their current HP
        // and only pass it to GamingManager.
        if (UnitID == 2000)
        {
            HP = MaxHP;
            SmokeEffect?.Hide();

        }
        else
        {
            UpgradeInfo();
        }
    }

    public override void OnLoadUnit(MapUnitData data)
    {
        // The loaded object becomes mData, so UpgradeInfo later passes this same object back to
        // GamingManager.
        mData = data;
        InstanceID = data.InstanceID;
        HP = data.UnitHP;
        // Each saved index is resolved to its FieldGrid, claimed for this building and counted,
        // which rebuilds the grid state that placement triggers produce on deploy.
        for (int i = 0; i < mData.GridIDs.Length; i++)
        {
            FieldGrid f = UIManager.Instance.GetGridByIndex(mData.GridIDs[i]);
            Grids.Add(f);
            f.SetUnitObj(gameObject);
            AssmbleGrids++;
        }
        ApplyProperty(true);
        BattleSystem.Instance.AddBuilding(this);
    }
    public override void OnDeath()
    {
        base.OnDeath();
        // The 2000 unit stays in the scene. It is healed, its death effect plays, and after a
        // delay of 1 BattleSystem.OnBattleEnd is called with false.
        if (UnitID == 2000)
        {
            HP = MaxHP;
            SmokeEffect?.Hide();
            EffectManager.Instance.CreateEffectAtPoint(3, transform.position);
            StartCoroutineDelay(1, () =>
            {
                BattleSystem.Instance.OnBattleEnd(false);
            });
        }
        else
        {
            // Other buildings free their grids and withdraw their stat bonus before being listed
            // as dead, removed from BattleSystem and destroyed 0.1 seconds later.
            for (int i = 0; i < Grids.Count; i++)
            {
                Grids[i].CleanUnit();
            }
            ApplyProperty(false);
            AudioManager.Instance.PlaySoundAtPoint(SoundIndex.ArrowTower_Death, transform.position);
            AudioManager.Instance.PlaySoundAtPoint(SoundIndex.Boom_M, transform.position);
            EffectManager.Instance.CreateEffectAtPoint(1, transform.position);
            BattleSystem.Instance.AddDeathUnit(this);
            BattleSystem.Instance.RemoveBuilding(this);
            Object.Destroy(gameObject, 0.1f);
        }
    }
    /// <summary>
    /// Adds PropertyValue to the chosen GamingManager stat when isAdd is true, and its negation
    /// otherwise. A property outside the six cases changes nothing.
    /// </summary>
    void ApplyProperty(bool isAdd)
    {
        if (isAdd)
        {
            switch (buildingProperty)
            {
                case BuildingProperty.Attack:
                    GamingManager.Instance.AddAttack((int)PropertyValue);
                    break;
                case BuildingProperty.DamageMinus:
                    GamingManager.Instance.AddDamageMinus((int)PropertyValue);
                    break;
                case BuildingProperty.Speed:
                    GamingManager.Instance.AddSpeed(PropertyValue);
                    break;
                case BuildingProperty.Population:
                    GamingManager.Instance.AddPopulation((int)PropertyValue);
                    break;
                case BuildingProperty.RemoteAttack:
                    GamingManager.Instance.AddRemoteAttack((int)PropertyValue);
                    break;
                case BuildingProperty.BuildingDM:
                    GamingManager.Instance.AddBuildingDM((int)PropertyValue);
                    break;
            }
        }
        else
        {
            switch (buildingProperty)
            {
                case BuildingProperty.Attack:
                    // The value is cast before it is negated, as in the add branch, so 2.7 adds 2
                    // and later removes 2, and a deploy followed by a death leaves the stat where
                    // it was.
                    GamingManager.Instance.AddAttack(-(int)PropertyValue);
                    break;
                case BuildingProperty.DamageMinus:
                    GamingManager.Instance.AddDamageMinus(-(int)PropertyValue);
                    break;
                case BuildingProperty.Speed:
                    GamingManager.Instance.AddSpeed(-PropertyValue);
                    break;
                case BuildingProperty.Population:
                    GamingManager.Instance.AddPopulation(-(int)PropertyValue);
                    break;
                case BuildingProperty.RemoteAttack:
                    GamingManager.Instance.AddRemoteAttack(-(int)PropertyValue);
                    break;
                case BuildingProperty.BuildingDM:
                    GamingManager.Instance.AddBuildingDM(-(int)PropertyValue);
                    break;
            }
        }
    }
}
