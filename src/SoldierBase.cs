/*
 * Base class for soldiers: holds the shared combat, navigation and save state, and declares
 * virtual lifecycle hooks that do nothing by default. Subclasses override the hooks they need, and
 * callers drive a unit through deploy or load, battle begin, end and turn end, targeting, damage
 * and death.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoldierBase : UnitBase
{
    public FieldGrid CurrentGrid;

    [SerializeField]
    protected float AttackInterval;

    [SerializeField]
    protected float AttackDistance;

    /// <summary>
    /// Seconds built up since the last strike; subclasses compare it with AttackInterval.
    /// </summary>
    protected float AttackTimer;

    [SerializeField]
    protected float MoveSpeed;

    /// <summary>
    /// Set by subclasses at deploy, load or grid change, and returned by GetSellPrice.
    /// </summary>
    protected int SellPrice;

    [SerializeField]
    protected Animator mAnim;

    [SerializeField]
    protected UnityEngine.AI.NavMeshAgent mNavAgent;

    [SerializeField]
    protected Transform mTarget;

    [SerializeField]
    protected SphereCollider mCollider;

    /// <summary>
    /// Saved grid record; stays null for units that were never deployed or loaded on a grid.
    /// </summary>
    protected MapUnitData mData;



    public virtual void OnTakeDamage(GameObject source, int damage) { }
    public virtual void OnTakeTarget(GameObject source) { }
    public virtual void OnDeath() { }
    public virtual void OnSoliderUpgrade() { }
    public virtual void SetGrid(FieldGrid g) { }
    public virtual void UpgradePosInfo() { }
    public virtual void UpgradeInfo() { }
    public virtual void OnLoadUnit(MapUnitData data) { }
    public virtual void SetNavAgentStatus(bool status) { }
    public virtual void OnDeploy() { }

    #region 攻防属性刷新


    public virtual void OnRefreshUnitAttrs() { }

    #endregion


    #region 战斗过程中
    public virtual void OnBattleBegin() { }
    public virtual void OnBattleEnd() { }
    public virtual void OnBattleTurnEnd() { }

    #endregion

    /// <summary>
    /// Public value that is not read anywhere in the shown code.
    /// </summary>
    public int Reward;

    public virtual int GetSellPrice()
    {
        return SellPrice;
    }

    public virtual void OnAttack() { }

    public virtual void OnAddTarget(List<UnitBase> units) { }

    public virtual MapUnitData GetMapData()
    {
        return mData;
    }
}
