/*
 * An enemy unit driven by a per-frame state machine on uStatus. Idle takes the nearest candidate
 * or walks toward AttackPoint. FollowTarget chases until within AttackDistance, Attacking triggers
 * the Attack animation every AttackInterval, and AttackToPoint marches until a candidate appears.
 * Candidates come from trigger contacts kept in PreTargets, and OnTakeTarget commits to one and
 * sets the melee range by target type. OnAttack applies the hit directly in melee or spawns a
 * CrossbowArrow, and UnitID 4016 skips the component lookups, the level scaling and the throw
 * sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
public class EnemySoldier : SoldierBase
{

    public AttackType AttackType;
    public GameObject ThrowObjPrefab;
    public Transform ThrowPos;
    [SerializeField]
    private List<UnitBase> PreTargets;
    [SerializeField]
    private Transform AttackPoint;
    public float AttackDistanceBuilding;

    /// <summary>
    /// The Inspector value of AttackDistance, saved because OnTakeTarget overwrites AttackDistance
    /// for buildings and restores this value for other targets.
    /// </summary>
    private float OriginAttackDistance;
    private void Awake()
    {
        PreTargets = new List<UnitBase>();
        uStatus = UnitStatus.Idle;
        OriginAttackDistance = AttackDistance;
        // For UnitID 4016, Awake stops here, so mAnim, mNavAgent and AttackDistanceBuilding are
        // not set by this method.
        if (UnitID == 4016) return;
        mAnim = GetComponent<Animator>();
        mNavAgent = GetComponent<NavMeshAgent>();
        // Buildings are attacked from 1.25, which replaces any value set in the Inspector.
        AttackDistanceBuilding = 1.25f;
    }

    public override void OnAttack()
    {
        base.OnAttack();
        // Without a target the unit only drops back to Idle, and the next Update looks for a new
        // one.
        if(mTarget==null)
        {
            uStatus = UnitStatus.Idle;
            return;
        }

        if(AttackType== AttackType.Melee)
        {
            // The range is checked again when the hit resolves, so a target that moved away during
            // the swing is chased instead of damaged.
            if(Vector3.Distance(transform.position,mTarget.position)<=AttackDistance)
            {
                AudioManager.Instance.PlaySoundAtPoint(6,mTarget.position);
                // Every target not tagged Soldier is treated as a building.
                if (mTarget.CompareTag("Soldier"))
                {
                    mTarget.GetComponent<SoldierBase>().OnTakeDamage(gameObject, Attack);
                }
                else
                {
                    mTarget.GetComponent<BuildingBase>().OnTakeDamage(gameObject, Attack);
                }
            }else
            {
                uStatus = UnitStatus.FollowTarget;
                mAnim.SetBool("Run", true);
            }
        }
        else
        {
            // Out of range, a ranged unit does nothing in this call. In range, damage is not
            // applied here: the arrow carries Attack and applies it when it reaches the target.
            if(Vector3.Distance(transform.position, mTarget.position) <= AttackDistance)
            {
                if (UnitID!=4016)
                {
                    AudioManager.Instance.PlaySoundAtPoint(10,ThrowPos.position);
                }
                GameObject arrow = Utils.CreateGameObject(ThrowObjPrefab,ThrowPos.position); 
                arrow.SetEulerAngle(transform.localEulerAngles);
                arrow.transform.LookAt(mTarget);
                arrow.GetComponent<CrossbowArrow>().SetTarget(gameObject, mTarget, Attack);
            }

        }
    }
    public override void OnTakeDamage(GameObject source, int damage)
    {
        base.OnTakeDamage(source,damage);
        // Once the status is Death, later hits return here, so repeated damage cannot call OnDeath
        // again.
        if (uStatus == UnitStatus.Death) return;
        HP -= damage;
        if (HP <= 0)
        {
            OnDeath();
        }
    }
    /// <summary>
    /// Sets MaxHP, HP and Attack from the soldier table entry at UnitID - 1000 for a level starting
    /// at 1, which indexes LevelDatas at level - 1. The values are scaled by tier: 0.6 below level
    /// 6, 0.9 below 16, 1.15 below 26 and 1.25 from 26 on. For example, level 10 with a table HP of
    /// 200 gives 180.
    /// </summary>
    public void LoadUnitInfo(int level)
    {
        if (UnitID == 4016) return;
        if (level < 6)
        {
            MaxHP = HP = (int)(ConstData.GetSoldier(UnitID - 1000).LevelDatas[level - 1].HP*0.6f);
            Attack =  (int)(ConstData.GetSoldier(UnitID - 1000).LevelDatas[level - 1].Attack*0.6f);
        }else if(level < 16)
        {
            MaxHP = HP = (int)(ConstData.GetSoldier(UnitID - 1000).LevelDatas[level - 1].HP*0.9f);
            Attack = (int)(ConstData.GetSoldier(UnitID - 1000).LevelDatas[level - 1].Attack*0.9f);
        }
        else if (level < 26)
        {
            MaxHP = HP = (int)(ConstData.GetSoldier(UnitID - 1000).LevelDatas[level - 1].HP*1.15f);
            Attack = (int)(ConstData.GetSoldier(UnitID - 1000).LevelDatas[level - 1].Attack*1.15f);
        }
        else
        {
            MaxHP = HP = (int)(ConstData.GetSoldier(UnitID - 1000).LevelDatas[level - 1].HP*1.25f);
            Attack =  (int)(ConstData.GetSoldier(UnitID - 1000).LevelDatas[level - 1].Attack*1.25f);
        }
    }
    public override void OnDeath()
    {
        base.OnDeath();
        // Setting Death stops Update and OnTakeDamage from acting on this unit during the 2-second
        // wait before destruction.
        uStatus = UnitStatus.Death;
        BattleSystem.Instance.RemoveEnemy(this);
        AudioManager.Instance.PlaySoundAtPoint(13,transform.position);
        // The agent is halted and its path cleared so the body stays in place while the Death
        // animation plays.
        mNavAgent.isStopped = true;
        mNavAgent.ResetPath();
        mAnim.ResetTrigger("Attack");
        mAnim.SetBool("Run", false);
        mAnim.SetBool("Death", true);
        mAnim.Play("Death");
        Destroy(gameObject,2);
    }
    /// <summary>
    /// A target is taken only when none is held, so calls made while the unit is already engaged
    /// are ignored.
    /// </summary>
    public override void OnTakeTarget(GameObject source)
    {
        base.OnTakeTarget(source);
        if (mTarget == null)
        {
            mTarget = source.transform;
            if (mTarget.CompareTag("Soldier"))
            {
                // A Soldier standing on a wall is rejected and the unit returns to Idle. This
                // reads MeleeSoldier from every Soldier-tagged target.
                if (mTarget.GetComponent<MeleeSoldier>().IsOnWall)
                {
                    uStatus = UnitStatus.Idle;
                    mTarget = null;
                    return;
                }
            }
            uStatus = UnitStatus.FollowTarget;
            transform.LookAt(mTarget);
            mAnim.SetBool("Run", true);
            // Only melee units change their range: 2.4 against UnitID 2000, AttackDistanceBuilding
            // against other buildings and fortresses, and the saved original against soldiers.
            // Ranged units keep AttackDistance as it is.
            if(AttackType==AttackType.Melee)
            {
                if(mTarget.CompareTag("Building")||mTarget.CompareTag("Fortress"))
                {
                    if (mTarget.GetComponent<BuildingBase>().UnitID==2000)
                    {
                        AttackDistance = 2.4f;
                    }
                    else
                    {
                        AttackDistance = AttackDistanceBuilding;
                    }

                }else
                {
                    AttackDistance = OriginAttackDistance;
                }

            }        
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Trigger colliders are skipped so only physical bodies count. Dead units are skipped and
        // a unit already in the list is not added twice.
        if (other.isTrigger) return;
        if (other.CompareTag("Soldier") || other.CompareTag("Fortress") || other.CompareTag("Building"))
        {
            if(other.CompareTag("Soldier"))
            {
                if(other.GetComponent<SoldierBase>().uStatus==UnitStatus.Death)
                {
                    return;
                }
            }else if(other.CompareTag("Building") || other.CompareTag("Fortress"))
            {
                if(other.GetComponent<BuildingBase>().uStatus == UnitStatus.Death)
                {
                    return;
                }
            }
            if(!PreTargets.Contains(other.GetComponent<UnitBase>()))
                PreTargets.Add(other.GetComponent<UnitBase>());
        }
    }
    private void OnTriggerExit(Collider other)
    {
        // Leaving the trigger removes the candidate, so only units still in range are picked
        // later. A target already held in mTarget is not affected.
        if (other.isTrigger) return;
        if (other.CompareTag("Soldier") || other.CompareTag("Fortress") || other.CompareTag("Building"))
        {
            UnitBase unit = other.GetComponent<UnitBase>();
            if (PreTargets.Contains(unit))
            {
                PreTargets.Remove(unit);
            }
        }
    }
    private void Update()
    {
        if (uStatus == UnitStatus.Death) return;
        switch(uStatus)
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
                OnAttackingToPoint();
                break;
            case UnitStatus.Death:
                break;
        }
    }

    public void SetAttackPoint(Transform p)
    {
        // While marching, a new point redirects the agent at once. In any other state, the point
        // is used the next time Idle finds no candidates.
        AttackPoint = p;
        if(uStatus==UnitStatus.AttackToPoint)
        {
            mNavAgent.SetDestination(AttackPoint.position);
        }
    }

    /// <summary>
    /// Picks the closest candidate by straight-line distance, and ties keep the earlier entry
    /// because only a strictly shorter distance replaces it. A lone candidate is taken without
    /// measuring and stays in PreTargets, while the chosen one of several is removed.
    /// </summary>
    void OnIdle()
    {
        if (mTarget == null)
        {
            RemoveInvaildTarget();
            if (PreTargets.Count > 0)
            {
                if (PreTargets.Count == 1)
                {
                    OnTakeTarget(PreTargets[0].gameObject);
                }else
                {
                    float dist = Vector3.Distance(transform.position, PreTargets[0].gameObject.GetPosition());
                    UnitBase optimal = PreTargets[0];
                    for (int i=1;i<PreTargets.Count;i++)
                    {
                        float newDist = Vector3.Distance(transform.position, PreTargets[i].gameObject.GetPosition());
                        if(dist>newDist)
                        {
                            dist = newDist;
                            optimal = PreTargets[i];
                        }
                    }
                    OnTakeTarget(optimal.gameObject);
                    PreTargets.Remove(optimal);
                }
            }
            else
            {
                if(AttackPoint!=null)
                {
                    Vector3 destination = AttackPoint.position;
                    // The destination keeps the unit's own height, so only X and Z come from
                    // AttackPoint.
                    destination.y = transform.position.y;
                    mNavAgent.isStopped = false;
                    mNavAgent.SetDestination(destination);
                    // With no candidates and no AttackPoint, the unit simply stays Idle.
                    uStatus = UnitStatus.AttackToPoint;
                    mAnim.SetBool("Run", true);
                }
            }
        }

    }

    public void SetInitPos(Vector3 p)
    {
        // The agent is enabled only after the position is set, and MoveSpeed is applied to it.
        transform.position = p;
        mNavAgent.enabled = true;
        mNavAgent.speed = MoveSpeed;
    }

    void OnAttacking()
    {
        // AttackTimer is reset only when an attack starts, so after a target change it may already
        // be past AttackInterval and the next target is struck on the first frame.
        AttackTimer += Time.deltaTime;
        if (AttackTimer >= AttackInterval)
        {
            if (mTarget == null)
            {
                uStatus = UnitStatus.Idle;
                mAnim.ResetTrigger("Attack");
            }else
            {
                // Range and the target's death are checked only when the interval has elapsed, not
                // every frame.
                if (Vector3.Distance(mTarget.position, transform.position) <= AttackDistance)
                {
                    if(mTarget.GetComponent<UnitBase>().uStatus==UnitStatus.Death)
                    {
                        mTarget = null;
                        uStatus = UnitStatus.Idle;
                        mAnim.ResetTrigger("Attack");
                    }
                    else
                    {
                        // This step only restarts the timer, sets the Attack trigger and faces the
                        // target; no damage is dealt here.
                        AttackTimer = 0;
                        mAnim.SetTrigger("Attack");
                        transform.LookAt(mTarget);
                    }
                }
                else
                {
                    uStatus = UnitStatus.FollowTarget;
                    mNavAgent.SetDestination(mTarget.position);
                    mAnim.ResetTrigger("Attack");
                    mAnim.SetBool("Run", true);
                    transform.LookAt(mTarget);
                }
            }
        }
    }

    /// <summary>
    /// Takes the nearest live candidate while marching. Unlike OnIdle, it also removes a lone
    /// candidate from PreTargets when choosing it.
    /// </summary>
    void OnAttackingToPoint()
    {
        if(mTarget==null)
        {
            RemoveInvaildTarget();
            if (PreTargets.Count > 0)
            {
                   float dist = Vector3.Distance(transform.position, PreTargets[0].gameObject.GetPosition());
                    UnitBase optimal = PreTargets[0];
                    for (int i=1;i<PreTargets.Count;i++)
                    {
                        float newDist = Vector3.Distance(transform.position, PreTargets[i].gameObject.GetPosition());
                        if(dist>newDist)
                        {
                            dist = newDist;
                            optimal = PreTargets[i];
                        }
                    }
                    PreTargets.Remove(optimal);
                OnTakeTarget(optimal.gameObject);
            }
        }
    }

    void OnFollowTarget()
    {
        if(mTarget==null)
        {
            uStatus = UnitStatus.Idle;
            mAnim.SetBool("Run", false);
        }else
        {
            // The destination is refreshed every frame so the chase follows a moving target.
            mNavAgent.isStopped = false;
            mNavAgent.SetDestination(mTarget.position);
            transform.LookAt(mTarget);
            // Switching to Attacking needs strictly less than AttackDistance, while OnAttacking
            // and OnAttack also accept an equal distance.
            if(Vector3.Distance(transform.position, mTarget.position) < AttackDistance)
            {
                uStatus = UnitStatus.Attacking;
                mNavAgent.isStopped = true;
                mNavAgent.ResetPath();
                mAnim.SetBool("Run", false);
            }
        }
    }

    /// <summary>
    /// Walks backwards so RemoveAt does not shift entries still to be checked. Destroyed units,
    /// which are null under Unity's comparison, and dead ones are dropped.
    /// </summary>
    void RemoveInvaildTarget()
    {
        if (PreTargets.Count > 0)
        {
            for(int i=PreTargets.Count-1;i>=0; i--)
            {
                if(PreTargets[i]==null)
                {
                    PreTargets.RemoveAt(i);
                }
                else if(PreTargets[i].uStatus==UnitStatus.Death)
                {
                    PreTargets.RemoveAt(i);
                }
            }
        }
    }
}
