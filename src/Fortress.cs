/*
 * Fortress follows the same deploy, load, damage and death path as Building, without a stat bonus,
 * and also manages soldiers placed on top of it. TopUnits holds those soldiers in slot order.
 * SetDeployUnit appends one, GetDeployPos hands out the next free slot from TopUnitsPos, and
 * RemoveWallUnit packs the rest into the first slots. Selling or destroying the fortress is passed
 * on to each top unit's MeleeSoldier when IsDeployUnit is set.
 */
using System.Collections.Generic;
using UnityEngine;
public class Fortress : BuildingBase
{
    public bool IsDeployUnit;
    [SerializeField]
    private int MaxDeployUnit;
    [SerializeField]
    private int CurrentUnit;
    public List<GameObject> TopUnits;
    [SerializeField]
    private Transform[] TopUnitsPos;
    private void Awake()
    {
        Grids = new List<FieldGrid>();
        TopUnits = new List<GameObject>();
    }

    public override void OnTakeDamage(GameObject source,int damage)
    {
        base.OnTakeDamage(source,damage);
        if (uStatus == UnitStatus.Death) return;
        AudioManager.Instance.PlaySoundAtPoint(7, transform.position);
        damage -= GamingManager.Instance.AdditionBuildingDM;
        // As in Building, at least 1 damage always lands. Here smoke shows at 50% of MaxHP, and
        // never for UnitID 1001.
        if (damage <= 0) damage = 1;
        if (HP - damage <= MaxHP * 0.5f)
        {
            if(UnitID!=1001)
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
        mData = new MapUnitData();
        mData.InstanceID = InstanceID;
        mData.UnitID = UnitID;
        mData.UnitHP = HP;
        mData.GridIDs = new int[Grids.Count];
        mData.PosX = transform.position.x;
        mData.PosZ = transform.position.z;
        for (int i = 0; i < mData.GridIDs.Length; i++)
        {
            mData.GridIDs[i] = Grids[i].GridIndex;
        }
        GamingManager.Instance.AddMapUnit(mData);
        BattleSystem.Instance.AddBuilding(this);
    }

    public override void UpgradeInfo()
    {
        base.UpgradeInfo();
        mData.UnitHP = HP;
        GamingManager.Instance.UpdateMapUnitInfo(mData);
        // Hiding uses half of MaxHP truncated to int, matching the 50% threshold in OnTakeDamage.
        if (HP >= (int)(MaxHP * 0.5f))
        {
            if(UnitID!=1001)
                SmokeEffect?.Hide();
        }
    }

    public override void OnLoadUnit(MapUnitData data)
    {
        base.OnLoadUnit(data);
        mData = data;
        InstanceID = mData.InstanceID;
        HP = mData.UnitHP;
        for (int i = 0; i < mData.GridIDs.Length; i++)
        {
            FieldGrid f = UIManager.Instance.GetGridByIndex(mData.GridIDs[i]);
            Grids.Add(f);
            f.SetUnitObj(gameObject);
            AssmbleGrids++;
        }
        BattleSystem.Instance.AddBuilding(this);
    }

    public void OnSellUnit()
    {
        if(IsDeployUnit)
        {
            for(int i=0;i<TopUnits.Count;i++)
            {
                TopUnits[i].GetComponent<MeleeSoldier>().OnSellUnit(true);
            }
        }
    }

    public override void OnDeath()
    {
        base.OnDeath();
        foreach (var item in Grids)
        {
            item.CleanUnit();
        }
        Destroy(gameObject, 0.1f);
        AudioManager.Instance.PlaySoundAtPoint(SoundIndex.ArrowTower_Death, transform.position);
        AudioManager.Instance.PlaySoundAtPoint(SoundIndex.Boom_M, transform.position);
        EffectManager.Instance.CreateEffectAtPoint(1, transform.position);
        // With Death set, later OnTakeDamage calls return early during the 0.1-second wait before
        // destruction.
        uStatus = UnitStatus.Death;
        BattleSystem.Instance.RemoveBuilding(this);
        BattleSystem.Instance.AddDeathUnit(this);
        if(IsDeployUnit)
        {
            // Each top unit's MeleeSoldier is told it died on the wall.
            for (int i = 0; i < TopUnits.Count; i++)
            {
                TopUnits[i].GetComponent<MeleeSoldier>().OnDeathOnWall();
            }
        }
    }


    public void SetDeployUnit(GameObject go)
    {
        if (TopUnits.Count == 0)
        {
            TopUnits = new List<GameObject>();
        }
        TopUnits.Add(go);
    }

    /// <summary>
    /// After the removal, the remaining units move to slots 0 to n-1 in list order. Removing the
    /// first of three moves the other two to slots 0 and 1.
    /// </summary>
    public void RemoveWallUnit(GameObject go)
    {
        if (TopUnits.Count > 0)
        {
            TopUnits.Remove(go);
        }
        if(TopUnits.Count>0)
        {
            for(int i=0;i<TopUnits.Count;i++)
            {
                TopUnits[i].GetComponent<MeleeSoldier>().OnUpgradeWallPos(TopUnitsPos[i].position);
            }
        }

    }

    public override void OnBattleEnd()
    {
        base.OnBattleEnd();
        UpgradeInfo();
    }

    /// <summary>
    /// True while the occupied slots are fewer than MaxDeployUnit. GetDeployPos returns the slot at
    /// index TopUnits.Count, so this check should come first, and TopUnitsPos needs at least
    /// MaxDeployUnit entries.
    /// </summary>
    public bool IsCanDeploy()
    {
        return MaxDeployUnit > TopUnits.Count;
    }

    public Transform GetDeployPos()
    {
        return TopUnitsPos[TopUnits.Count];
    }
}
