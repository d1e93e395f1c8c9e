/*
 * Runs a player soldier through a per-frame state machine while a battle is active. Enemies
 * entering its trigger sphere go into Targets, and Idle picks the nearest one. FollowTarget chases
 * it with the NavMeshAgent, and Attacking fires the "Attack" trigger once per AttackInterval while
 * the target is in range. OnAttack then deals melee damage or launches a CrossbowArrow. A unit is
 * deployed either on a grid tile (MapUnitData, free to move) or on a fortress wall (WallUnitData,
 * stationary, wider detection and 1.6× range), and the BattleSystem and GamingManager singletons
 * keep the shared rosters it registers in.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MeleeSoldier : SoldierBase
{
    /// <summary>
    /// Chooses the hit path in OnAttack: Melee damages the target directly, anything else spawns
    /// ThrowObject. Non-melee units also hide AttackRangeObj when deployed or loaded.
    /// </summary>
    public AttackType AttackType;
    /// <summary>
    /// Must carry a CrossbowArrow component, because OnAttack calls SetTarget on it.
    /// </summary>
    public GameObject ThrowObject;
    public Transform ThrowPos;

    [SerializeField]
    private GameObject AttackRangeObj;

    private Vector3 OrigionPos;

    [SerializeField]
    private List<UnitBase> Targets = null;

    /// <summary>
    /// Set only by OnDeployWall or the WallUnitData load. It disables chasing: the unit turns and
    /// strikes in place, and OnTakeDamage returns early.
    /// </summary>
    public bool IsOnWall = false;
    /// <summary>
    /// Set only for wall units; OnSellUnit and OnUpgradeWallPos read it, so those calls need a wall
    /// unit.
    /// </summary>
    private WallUnitData wData = null;

    /// <summary>
    /// Set by OnAddTarget and cleared at battle start. While it is true, enemies leaving the
    /// trigger stay in Targets.
    /// </summary>
    private bool AttackAll;


    /// <summary>
    /// Caches components and creates Targets before any trigger callback can add to the list.
    /// </summary>
    private void Awake()
    {
        uStatus = UnitStatus.Idle;
        mAnim = GetComponent<Animator>();
        mNavAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        mCollider = GetComponent<SphereCollider>();

        Targets = new List<UnitBase>();
    }
    private void Update()
    {
        if (!BattleSystem.Instance.IsBattling)
            return;

        if (uStatus == UnitStatus.Death)
            return;

        switch (uStatus)
        {
            case UnitStatus.Idle:
                OnIdle();
                break;
            case UnitStatus.FollowTarget:
                OnFollowTarget();
                break;
            case UnitStatus.Attacking:
                OnAttacking();
                break;
            case UnitStatus.AttackToPoint:
                OnAttackToPoint();
                break;
            case UnitStatus.Death:
                break;
        }
    }

    private void OnIdle()
    {
        // Dead entries are pruned first so the nearest-enemy scan cannot pick a dead unit.
        RemoveInvaildTarget();
        if (Targets.Count > 0)
        {
            if (Targets.Count == 1)
            {
                OnTakeTarget(Targets[0].gameObject);
            }
            else
            {
                // Linear scan where nearestUnit holds the closest unit found so far. Example:
                // distances 8, 3, 5 pick the second unit, and ties keep the earlier one.
                float nearestDistance = Vector3.Distance(transform.position, Targets[0].transform.position);
                UnitBase nearestUnit = Targets[0];
                for (int i = 1; i < Targets.Count; i++)
                {
                    if (nearestDistance > Vector3.Distance(transform.position, Targets[i].transform.position))
                    {
                        nearestDistance = Vector3.Distance(transform.position, Targets[i].transform.position);
                        nearestUnit = Targets[i];
                    }
                }
                OnTakeTarget(nearestUnit.gameObject);
            }
        }
        //要在城墙上，但是还没攻击敌人的单位
        else
        {
            // A wall unit with no enemies in range but a kept target returns to Attacking.
            if (mTarget != null && IsOnWall)
            {
                uStatus = UnitStatus.Attacking;
                return;
            }
        }
    }

    private void OnFollowTarget()
    {
        if (mTarget == null)
        {
            uStatus = UnitStatus.Idle;
            mAnim.SetBool("Run", false);
        }
        else
        {
            // The destination is reset every frame because the target keeps moving.
            mNavAgent.isStopped = false;
            mNavAgent.SetDestination(mTarget.position);
            transform.LookAt(mTarget);
            // On reaching range, the agent is stopped and its path cleared so it stops pushing
            // into the target while attacking.
            if (Vector3.Distance(mTarget.position, transform.position) <= AttackDistance)
            {
                uStatus = UnitStatus.Attacking;
                mNavAgent.isStopped = true;
                mNavAgent.ResetPath();
                mAnim.SetBool("Run", false);
            }
        }
    }

    private void OnAttacking()
    {
        // The timer builds up across frames, so a strike happens at most once per AttackInterval;
        // with an interval of 1.2 s the first strike comes 1.2 s after the timer was last reset.
        AttackTimer += Time.deltaTime;
        if (AttackTimer >= AttackInterval)
        {
            if (mTarget == null)
            {
                uStatus = UnitStatus.Idle;
                AttackTimer = 0;
            }
            else
            {
                if (Vector3.Distance(mTarget.position, transform.position) <= AttackDistance)
                {
                    AttackTimer = 0;
                    // A dead target sends the unit back to Idle to retarget. The reset stops an
                    // already queued attack animation from playing.
                    if (mTarget.GetComponent<UnitBase>().uStatus == UnitStatus.Death)
                    {
                        mTarget = null;
                        uStatus = UnitStatus.Idle;
                        mAnim.ResetTrigger("Attack");
                    }
                    else
                    {
                        mAnim.SetTrigger("Attack");
                        transform.LookAt(mTarget);
                        // Wall units face the target at their own height, so they do not tilt down
                        // toward a target on the ground.
                        if (IsOnWall)
                            transform.LookAt(new Vector3(mTarget.position.x, transform.position.y, mTarget.position.z));
                    }
                }
                else
                {
                    // A stationary wall unit gives up and retargets. A ground unit chases again
                    // with its timer not reset, so it strikes on the first frame it is back in
                    // range.
                    if (IsOnWall)
                    {
                        mTarget = null;
                        uStatus = UnitStatus.Idle;
                        AttackTimer = 0;
                        mAnim.ResetTrigger("Attack");
                    }
                    else
                    {
                        uStatus = UnitStatus.FollowTarget;
                        mNavAgent.SetDestination(mTarget.position);
                    }

                }
            }

        }
    }

    private void OnAttackToPoint()
    {
        // Wall units leave this state at once. Ground units stay here until an enemy shows up in
        // Targets and OnTakeTarget moves them on.
        if (IsOnWall)
        {
            uStatus = UnitStatus.Idle;
        }
        else
        {
            if (mTarget == null)
            {
                RemoveInvaildTarget();
                if (Targets.Count > 0)
                {
                    if (Targets.Count == 1)
                    {
                        OnTakeTarget(Targets[0].gameObject);
                    }
                    else
                    {
                        float nearestDistance = Vector3.Distance(transform.position, Targets[0].transform.position);
                        UnitBase nearestUnit = Targets[0];
                        for (int i = 1; i < Targets.Count; i++)
                        {
                            if (nearestDistance > Vector3.Distance(transform.position, Targets[i].transform.position))
                            {
                                nearestDistance = Vector3.Distance(transform.position, Targets[i].transform.position);
                                nearestUnit = Targets[i];
                            }
                        }
                        OnTakeTarget(nearestUnit.gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies one hit and does nothing when the target is already dead. The target must carry a
    /// SoldierBase.
    /// </summary>
    public override void OnAttack()
    {
        base.OnAttack();
        if (mTarget != null)
        {
            SoldierBase targetSoldier = mTarget.GetComponent<SoldierBase>();
            if (targetSoldier.uStatus == UnitStatus.Death)
            {
                return;
            }
            if (AttackType == AttackType.Melee)
            {
                AudioManager.Instance.PlaySoundAtPoint(6, mTarget.position);
                targetSoldier.OnTakeDamage(gameObject, Attack);
            }
            else
            {
                AudioManager.Instance.PlaySoundAtPoint(10, ThrowPos.position);
                // The projectile starts at ThrowPos with the unit's rotation, is then turned
                // toward the target, and carries the damage value to apply on arrival.
                GameObject projectile = Utils.CreateGameObject(ThrowObject, ThrowPos.position);
                projectile.SetEulerAngle(transform.localEulerAngles);
                projectile.GetComponent<CrossbowArrow>().SetTarget(gameObject, mTarget, Attack);
                projectile.transform.LookAt(mTarget);
            }
        }
    }

    /// <summary>
    /// Wall units and UnitIDs 3016 and 3017 ignore bulk targets. Others take them all and set
    /// AttackAll so they keep them when they leave range.
    /// </summary>
    public override void OnAddTarget(List<UnitBase> units)
    {
        base.OnAddTarget(units);

        if (IsOnWall)
            return;

        if (UnitID == 3016 || UnitID == 3017)
            return;

        Targets.AddRange(units);
        AttackAll = true;
    }

    #region 初始化
    public override void OnDeploy()
    {
        base.OnDeploy();

        // Records the unit's position and its single occupied grid index and registers the record
        // with GamingManager, so the position can be restored later through OnLoadUnit.
        mData = new MapUnitData();
        mData.UnitID = UnitID;
        mData.InstanceID = InstanceID;
        mData.PosX = transform.position.x;
        mData.PosZ = transform.position.z;
        mData.GridIDs = new int[1];
        mData.GridIDs[0] = CurrentGrid.GridIndex;
        GamingManager.Instance.AddMapUnit(mData);
        OrigionPos = transform.position;
        BattleSystem.Instance.AddSoldier(this);
        // The sell price comes from row UnitID − 3001, column 1 of ConstData.SoldierPrice. UnitID
        // 3005, for example, reads row 4, so UnitID must be at least 3001 and within the table.
        SellPrice = ConstData.SoldierPrice[UnitID - 3001, 1];
        if (AttackType == AttackType.Remote)
        {
            AttackRangeObj?.Hide();
        }
    }
    /// <summary>
    /// id and instanceId identify the fortress building the unit stands on. They are stored so the
    /// unit can be restored onto that fortress later.
    /// </summary>
    public void OnDeployWall(int id, int instanceId)
    {
        IsOnWall = true;
        wData = new WallUnitData();
        wData.UnitID = UnitID;
        wData.WallID = id;
        wData.InstanceID = InstanceID;
        wData.WallInstanceID = instanceId;
        wData.PosX = transform.position.x;
        wData.PosZ = transform.position.z;
        wData.PosY = transform.position.y;
        GamingManager.Instance.AddWallUnit(wData);
        // A detection radius of 16 widens the trigger sphere for units on a wall.
        mCollider.radius = 16;
        BattleSystem.Instance.AddSoldier(this);
        // The range is multiplied rather than set, so each call compounds it: a range of 2 becomes
        // 3.2. Call it only once per unit; the wall load does the same.
        AttackDistance = AttackDistance * 1.6f;
        SellPrice = ConstData.SoldierPrice[UnitID - 3001, 1];
        if (AttackType == AttackType.Remote)
        {
            AttackRangeObj?.Hide();
        }
    }

    /// <summary>
    /// Rebuilds a grid unit from saved data, puts it back on its saved grid, and registers it with
    /// BattleSystem again.
    /// </summary>
    public override void OnLoadUnit(MapUnitData data)
    {
        base.OnLoadUnit(data);
        mData = data;
        InstanceID = mData.InstanceID;
        CurrentGrid = UIManager.Instance.GetGridByIndex(mData.GridIDs[0]);
        CurrentGrid.SetUnitObj(gameObject);
        SellPrice = ConstData.SoldierPrice[UnitID - 3001, 1];
        OrigionPos = transform.position;
        BattleSystem.Instance.AddSoldier(this);
        mNavAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        mCollider = GetComponent<SphereCollider>();
        if (AttackType == AttackType.Remote)
        {
            AttackRangeObj?.Hide();
        }
    }

    /// <summary>
    /// Rebuilds a wall unit from saved data and re-attaches it to its fortress, which is found
    /// through BattleSystem by WallID and WallInstanceID.
    /// </summary>
    public void OnLoadUnit(WallUnitData data)
    {
        IsOnWall = true;
        wData = data;
        InstanceID = wData.InstanceID;
        SellPrice = ConstData.SoldierPrice[UnitID - 3001, 1];
        OrigionPos = transform.position;
        BattleSystem.Instance.AddSoldier(this);
        mNavAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        mCollider = GetComponent<SphereCollider>();
        mCollider.radius = 16;
        AttackDistance = AttackDistance * 1.6f;
        BattleSystem.Instance.GetBuildingByID(wData.WallID, wData.WallInstanceID).transform.GetComponent<Fortress>().SetDeployUnit(gameObject);
        if (AttackType == AttackType.Remote)
        {
            AttackRangeObj?.Hide();
        }
    }


    #endregion

    #region 点位改变
    /// <summary>
    /// Moves a wall unit and writes the new position back to its saved wall record.
    /// </summary>
    public void OnUpgradeWallPos(Vector3 pos)
    {
        wData.PosX = pos.x;
        wData.PosY = pos.y;
        wData.PosZ = pos.z;
        transform.position = pos;
        GamingManager.Instance.UpdateWallUnitInfo(wData);
    }


    #endregion

    /// <summary>
    /// Removes the unit's saved wall record. Unless sellByFortress is true, it also looks up the
    /// owning fortress and has it drop this unit.
    /// </summary>
    public void OnSellUnit(bool sellByFortress = false)
    {
        GamingManager.Instance.RemoveWallUnit(InstanceID, UnitID);
        if (!sellByFortress)
        {
            BattleSystem.Instance.GetBuildingByID(wData.WallID, wData.WallInstanceID).transform.GetComponent<Fortress>().RemoveWallUnit(this.gameObject);
        }

    }


    /// <summary>
    /// Syncs the saved record after a grid unit moves. It requires mData.GridIDs to exist from
    /// deploy or load.
    /// </summary>
    public override void UpgradePosInfo()
    {
        base.UpgradePosInfo();
        mData.PosX = transform.position.x;
        mData.PosZ = transform.position.z;
        mData.GridIDs[0] = CurrentGrid.GridIndex;
        GamingManager.Instance.UpdateMapUnitInfo(mData);
        OrigionPos = transform.position;
    }

    public override void SetGrid(FieldGrid g)
    {
        base.SetGrid(g);
        CurrentGrid = g;
        SellPrice = ConstData.SoldierPrice[UnitID - 3001, 1];
    }


    /// <summary>
    /// Recomputes stats from the current upgrade level, which is 1-based. Setting HP to MaxHP
    /// means a refresh also fully heals.
    /// </summary>
    public override void OnRefreshUnitAttrs()
    {
        //根据等级
        base.OnRefreshUnitAttrs();
        if (UnitID > 3000)
        {
            UnitUpdateInfo data = null;
            SoldierData soldierData = null;
            // UnitID 3017 reads 3016's data and adds flat bonuses. At level 2, HP gets
            // LevelDatas[1].HP + 300 + 50, and Attack gets its base + 20 + 8.
            if (UnitID == 3017)
            {
                soldierData = ConstData.GetNewSoldier(UnitID - 1);
                data = GamingManager.Instance.GetUpateInfo(UnitID - 1);
            }
            else
            {
                soldierData = ConstData.GetNewSoldier(UnitID);
                data = GamingManager.Instance.GetUpateInfo(UnitID);
            }
            HP = MaxHP = soldierData.LevelDatas[data.Level - 1].HP + (UnitID == 3017 ? (300 + 25 * data.Level) : 0);
            Attack = soldierData.LevelDatas[data.Level - 1].Attack + (UnitID == 3017 ? (20 + 4 * data.Level) : 0);
            if (AttackType == AttackType.Remote)
            {
                Attack += GamingManager.Instance.AdditionRemoteAttack;
            }
            else
            {
                Attack += GamingManager.Instance.AdditionAttack;
            }
        }
        // Movement speed is recalculated even for IDs of 3000 or below.
        mNavAgent.speed = MoveSpeed + GamingManager.Instance.AdditionSpeed;

    }

    /// <summary>
    /// Keeps any existing target. Otherwise a dead source returns the unit to Idle; a live one
    /// becomes the target, which a wall unit attacks in place and a ground unit runs after.
    /// </summary>
    public override void OnTakeTarget(GameObject source)
    {
        base.OnTakeTarget(source);

        //已经找到敌人，或者不在任何职业范围内
        if (mTarget != null)
            return;

        //目标死亡
        if (source.GetComponent<SoldierBase>().uStatus == UnitStatus.Death)
        {
            mTarget = null;
            uStatus = UnitStatus.Idle;
        }
        else
        {
            mTarget = source.transform;
            transform.LookAt(mTarget);
            //在城墙上
            if (IsOnWall)
            {
                uStatus = UnitStatus.Attacking;
                transform.LookAt(new Vector3(mTarget.position.x, transform.position.y, mTarget.position.z));
            }
            else
            {
                uStatus = UnitStatus.FollowTarget;
                mNavAgent.SetDestination(mTarget.position);
                mAnim.SetBool("Run", true);
            }
        }
    }

    /// <summary>
    /// Wall units return before the HP subtraction, so this path never reduces their HP.
    /// </summary>
    public override void OnTakeDamage(GameObject source, int damage)
    {
        base.OnTakeDamage(source, damage);
        if (IsOnWall)
            return;

        if (uStatus == UnitStatus.Death)
            return;

        //第一个攻击该士兵的生物
        if (mTarget == null && Targets.Count == 0)
        {
            mTarget = source.transform;
            if (!IsOnWall)
            {
                uStatus = UnitStatus.FollowTarget;
                mAnim.SetBool("Run", true);
            }
        }
        // Incoming damage is reduced by a global amount: 30 damage with AdditionDamageMinus 5
        // removes 25 HP, and a hit no larger than the reduction still removes 1. HP is clamped at 0
        // before OnDeath runs.
        HP -= Mathf.Max(1, damage - GamingManager.Instance.AdditionDamageMinus);
        if (HP <= 0)
        {
            HP = 0;
            OnDeath();
        }
    }

    /// <summary>
    /// The Death status is set first, so Update ignores the unit from then on. The grid is freed,
    /// the unit is moved from the live rosters to the death list, and the object stays for 2.5 s
    /// with the Death animation set.
    /// </summary>
    public override void OnDeath()
    {
        base.OnDeath();

        uStatus = UnitStatus.Death;
        mAnim.ResetTrigger("Attack");
        mAnim.SetBool("Run", false);
        mAnim.SetBool("Death", true);

        CurrentGrid?.CleanUnit();
        mNavAgent.isStopped = true;
        mNavAgent.ResetPath();

        BattleSystem.Instance.AddDeathUnit(this);
        BattleSystem.Instance.RemoveSoldier(this);

        GamingManager.Instance.OnAddPopulation(-1);
        GamingManager.Instance.MapUnits.Remove(gameObject);

        AudioManager.Instance.PlaySoundAtPoint(13, transform.position);
        Destroy(gameObject, 2.5f);
    }

    /// <summary>
    /// Death path for wall units: no grid or agent to release. The unit leaves WallObjs instead of
    /// MapUnits and is destroyed at once.
    /// </summary>
    public void OnDeathOnWall()
    {
        uStatus = UnitStatus.Death;
        mAnim.ResetTrigger("Attack");
        mAnim.SetBool("Run", false);
        mAnim.SetBool("Death", true);

        GamingManager.Instance.OnAddPopulation(-1);
        AudioManager.Instance.PlaySoundAtPoint(13, transform.position);

        BattleSystem.Instance.AddDeathUnit(this);
        BattleSystem.Instance.RemoveSoldier(this);


        GamingManager.Instance.WallObjs.Remove(gameObject);
        Destroy(gameObject);
    }

    #region 战斗过程中
    /// <summary>
    /// Enables detection (and movement for ground units), then refreshes stats, which restores full
    /// HP. It also clears AttackAll so the last battle's bulk targets are not kept.
    /// </summary>
    public override void OnBattleBegin()
    {
        base.OnBattleBegin();
        mCollider.enabled = true;
        if (!IsOnWall)
            mNavAgent.enabled = true;
        OnRefreshUnitAttrs();
        AttackAll = false;
    }

    /// <summary>
    /// Snaps ground units back to their grid center, gives every unit a fixed facing yaw of 225,
    /// and plays the victory pose. Ground units need CurrentGrid to be set.
    /// </summary>
    public override void OnBattleEnd()
    {
        base.OnBattleEnd();
        mCollider.enabled = false;
        if (!IsOnWall)
        {
            mNavAgent.enabled = false;
            transform.position = CurrentGrid.transform.position;
        }
        transform.localEulerAngles = ConstData.UnitDefaultAngle;

        mAnim.ResetTrigger("Attack");
        mAnim.SetBool("Run", false);
        mAnim.SetBool("Victory", true);
    }

    /// <summary>
    /// Clears the victory pose and restores full HP for the next turn.
    /// </summary>
    public override void OnBattleTurnEnd()
    {
        base.OnBattleTurnEnd();
        mAnim.SetBool("Victory", false);
        HP = MaxHP;
    }

    #endregion


    #region 处理目标碰撞检测事件
    private void OnTriggerEnter(Collider other)
    {
        // Other trigger colliders, such as detection spheres, are ignored, so only unit bodies
        // count. Dead enemies and duplicates are not added.
        if (other.isTrigger)
            return;

        if (other.CompareTag("Enemy"))
        {
            UnitBase enemy = other.GetComponent<UnitBase>();
            if (enemy.uStatus == UnitStatus.Death)
                return;
            if (!Targets.Contains(enemy))
                Targets.Add(enemy);
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.isTrigger)
            return;

        if (other.CompareTag("Enemy"))
        {
            // While AttackAll is set, enemies stay in Targets after leaving range.
            if (AttackAll)
                return;
            UnitBase enemy = other.GetComponent<UnitBase>();
            if (Targets.Contains(enemy))
            {
                Targets.Remove(enemy);
            }
        }
    }

    private void RemoveInvaildTarget()
    {
        if (Targets.Count > 0)
        {
            // The loop runs backward so RemoveAt does not skip the element after one that was
            // removed.
            for (int i = Targets.Count - 1; i >= 0; i--)
            {
                if (Targets[i].uStatus == UnitStatus.Death || Targets[i] == null)
                    Targets.RemoveAt(i);
            }
        }
    }

    #endregion
}
