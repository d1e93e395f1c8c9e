/*
 * Holds the state that Building and Fortress share: range, grid counts, claimed cells, saved map
 * data and a smoke effect. It also declares the empty virtual hooks they override for the deploy,
 * damage, death, load and battle lifecycle.
 */
using System.Collections.Generic;
using UnityEngine;
public class BuildingBase : UnitBase
{
    public float AttackDistance;
    public int RequrieGrids;
    /// <summary>
    /// Raised and lowered by FieldGrid triggers during placement, and counted up again in
    /// OnLoadUnit.
    /// </summary>
    public int AssmbleGrids;
    public List<FieldGrid> Grids;
    protected MapUnitData mData;

    [SerializeField]
    protected GameObject SmokeEffect;

    public virtual void OnDeploy()
    {

    }
    public virtual void OnDeath()
    {

    }
    public virtual void OnTakeDamage(GameObject source,int damage)
    {

    }
    public virtual void UpgradeInfo()
    {

    }
    public virtual void OnLoadUnit(MapUnitData data)
    {

    }
    public virtual void OnBattleBegin()
    {

    }
    public virtual void OnBattleEnd()
    {

    }

    public virtual MapUnitData GetMapData()
    {
        return mData;
    }
}
