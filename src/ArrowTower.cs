/*
 * Arrow tower that collects enemy soldiers entering its trigger sphere into a target list. Update
 * switches between Idle, which picks the first live target, and Attacking, which fires a
 * CrossbowArrow every AttackInterval seconds. The sphere collider is fetched in OnDeploy or
 * OnLoadUnit. It is enabled only between OnBattleBegin and OnBattleEnd, so targets are gathered
 * only during battle. OnLoadUnit rebuilds the tower from saved MapUnitData, claims each saved grid
 * cell and registers the tower with BattleSystem.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 箭塔
/// </summary>
public class ArrowTower : Fortress
{
    /// <summary>
    /// Seconds between shots, compared against AttackTimer, which accumulates Time.deltaTime.
    /// </summary>
    public float                AttackInterval;
    public GameObject           ThrowObject;
    public Transform            ThrowPos;
    [SerializeField]
    private List<UnitBase>      Targets;
    private Transform           mTarget;
    private SphereCollider      mCollier;
    private float               AttackTimer;

    private void Update()
    {
        if (uStatus == UnitStatus.Death)
        {
            return;
        }
        switch (uStatus)
        {
            case UnitStatus.Idle:
                OnIdle();
                break;
            case UnitStatus.Attacking:
                OnAttacking();
                break;
        }
    }

    public override void OnDeploy()
    {
        base.OnDeploy();
        Targets = new List<UnitBase>();
        mCollier = GetComponent<SphereCollider>();
    }

    public override void OnTakeDamage(GameObject source, int damage)
    {
        base.OnTakeDamage(source, damage);
        // Once Death is set, further hits are ignored, so OnDeath runs only once even if several
        // hits land together.
        if(uStatus == UnitStatus.Death)
        {
            return;
        }
        HP -= damage;
        if(HP <= 0)
        {
            uStatus = UnitStatus.Death;
            OnDeath();
        }
    }

    /// <summary>
    /// 读取单位
    /// </summary>
    /// <param name="data"></param>
    public override void OnLoadUnit(MapUnitData data)
    {
        mData = data;
        InstanceID = data.InstanceID;
        HP = data.UnitHP;
        mCollier = GetComponent<SphereCollider>();
        // Each saved grid index is resolved through UIManager and bound to this tower, and
        // AssmbleGrids counts how many cells were claimed.
        for(int i = 0; i < mData.GridIDs.Length; i++)
        {
            FieldGrid grid = UIManager.Instance.GetGridByIndex(mData.GridIDs[i]);
            Grids.Add(grid);
            grid.SetUnitObj(gameObject);
            AssmbleGrids++;
        }
        BattleSystem.Instance.AddBuilding(this);
    }

    public override void OnDeath()
    {
        base.OnDeath();
        AudioManager.Instance.PlaySoundAtPoint(SoundIndex.ArrowTower_Death, transform.position);
        AudioManager.Instance.PlaySoundAtPoint(SoundIndex.Boom_M, transform.position);
        EffectManager.Instance.CreateEffectAtPoint(1, transform.position);
        Destroy(this.gameObject, 2.5f);
    }

    public override void OnBattleBegin()
    {
        base.OnBattleBegin();
        mCollier.enabled = true;
    }

    public override void OnBattleEnd()
    {
        base.OnBattleEnd();
        mCollier.enabled = false;
        UpgradeInfo();
    }

    private void OnIdle()
    {
        // Dead entries are pruned first, so a dead enemy at index 0 is never picked.
        RemoveInvaildTarget();
        if (Targets.Count > 0)
        {
            mTarget = Targets[0].transform;
            uStatus = UnitStatus.Attacking;
            return;
        }
    }

    private void OnAttacking()
    {
        // A destroyed target returns the tower to Idle and resets the timer, so the next target
        // waits a full interval before the first shot.
        if(mTarget == null)
        {
            uStatus = UnitStatus.Idle;
            AttackTimer = 0;
            return;
        }
        AttackTimer += Time.deltaTime;
        // With AttackInterval 1.0 at 60 fps, a shot fires about every 60 frames. The timer is
        // reset to 0 rather than reduced, so leftover time is dropped.
        if(AttackTimer >= AttackInterval)
        {
            AttackTimer = 0;
            // The target's death is checked only when a shot is due, so a target that dies
            // mid-interval costs up to one interval before the tower goes back to Idle.
            if(mTarget.GetComponent<UnitBase>().uStatus == UnitStatus.Death)
            {
                mTarget = null;
                uStatus = UnitStatus.Idle;
                return;
            }
            GameObject arrow = Utils.CreateGameObject(ThrowObject, ThrowPos.position);
            // The arrow starts with the tower's rotation and then turns to face the target.
            // SetTarget receives the tower as the source and its Attack as the damage.
            arrow.SetEulerAngle(transform.localEulerAngles);
            arrow.transform.LookAt(mTarget);
            arrow.GetComponent<CrossbowArrow>().SetTarget(gameObject,mTarget,Attack);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Trigger colliders, such as other units' detection spheres, are ignored, so only solid
        // Enemy colliders count.
        if (other.isTrigger)
        {
            return;
        }
        if (other.CompareTag("Enemy"))
        {
            EnemySoldier soldier = other.GetComponent<EnemySoldier>();
            if (soldier.uStatus == UnitStatus.Death)
            {
                return;
            }
            Targets.Add(soldier);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.isTrigger)
        {
            return;
        }
        if (other.CompareTag("Enemy"))
        {
            EnemySoldier soldier = other.GetComponent<EnemySoldier>();
            if (Targets.Contains(soldier))
            {
                Targets.Remove(soldier);
            }
        }
    }

    /// <summary>
    /// 移除无效列表
    /// </summary>
    private void RemoveInvaildTarget()
    {
        if (Targets.Count == 0)
            return;
        // Iterates backwards so RemoveAt does not shift entries that have not been checked yet.
        for (int i = Targets.Count - 1; i >= 0; i--)
        {
            if (Targets[i].uStatus == UnitStatus.Death || Targets[i] == null)
            {
                Targets.RemoveAt(i);
            }
        }
    }
}
