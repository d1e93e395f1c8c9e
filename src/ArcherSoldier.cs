/*
 * Ranged soldier component. Awake caches its Animator, NavMeshAgent and SphereCollider. Incoming
 * damage is reduced by a global value. The soldier mirrors its HP, position and single grid cell
 * into a MapUnitData record registered with GamingManager. OnDeploy creates that record, so
 * UpgradeInfo and UpgradePosInfo depend on OnDeploy having run first.
 */
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// 远程士兵
/// </summary>
public class ArcherSoldier : SoldierBase
{
    public GameObject ThrowObject;

    private void Awake()
    {
        mAnim = GetComponent<Animator>();
        mNavAgent = GetComponent<NavMeshAgent>();
        mCollider = GetComponent<SphereCollider>();
    }

    public override void OnTakeDamage(GameObject source, int damage)
    {
        base.OnTakeDamage(source, damage);
        // Flat reduction with a floor of 1. With damage 5 and AdditionDamageMinus 7 the result is
        // -2, which is clamped to 1, so every hit removes at least one HP.
        damage -= GamingManager.Instance.AdditionDamageMinus;
        damage = Mathf.Max(1, damage);
        HP -= damage;
        if (HP <= 0)
        {
            OnDeath();
        }
    }

    public override void SetNavAgentStatus(bool status)
    {
        base.SetNavAgentStatus(status);
        // Agent and collider follow the same status, so a disabled soldier neither paths nor
        // collides.
        mNavAgent.enabled = status;
        mCollider.enabled = status;
    }

    public override void OnDeploy()
    {
        base.OnDeploy();
        mData = new MapUnitData();
        mData.UnitID = UnitID;
        mData.InstanceID = InstanceID;
        mData.PosX = transform.position.x;
        mData.PosZ = transform.position.z;

        // The archer occupies exactly one grid cell, so GridIDs has one entry; UpgradePosInfo
        // overwrites that entry in place.
        mData.GridIDs = new int[1];
        mData.GridIDs[0] = CurrentGrid.GridIndex;

        GamingManager.Instance.AddMapUnit(mData);
    }

    public override void OnRefreshUnitAttrs()
    {
        base.OnRefreshUnitAttrs();
    }

    public override void OnSoliderUpgrade()
    {
        base.OnSoliderUpgrade();
    }

    public override void UpgradeInfo()
    {
        base.UpgradeInfo();
        mData.UnitHP = HP;
        GamingManager.Instance.UpdateMapUnitInfo(mData);
    }

    public override void UpgradePosInfo()
    {
        base.UpgradePosInfo();
        mData.PosX = transform.position.x;
        mData.PosZ = transform.position.z;
        mData.GridIDs[0] = this.CurrentGrid.GridIndex;
        GamingManager.Instance.UpdateMapUnitInfo(mData);
    }

    public override void OnDeath()
    {
        base.OnDeath();
        mAnim.ResetTrigger("Attack");
        mAnim.SetBool("Run", false);
        mAnim.SetBool("Death", true);
        // Frees the grid cell at once, and the null-conditional skips this when no grid is set.
        // The 1.5 s delay on Destroy leaves time for the Death animator state.
        CurrentGrid?.CleanUnit();
        Destroy(this.gameObject, 1.5f);
    }

}
