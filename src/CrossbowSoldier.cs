/*
 * A soldier that switches its agent and collider together with its navigation status. It plays the
 * death animation before removal and frees its grid when destroyed while tagged Soldier.
 */
using UnityEngine;
public class CrossbowSoldier : SoldierBase
{
    public GameObject ThrowObject;
    private void Awake()
    {
        mAnim = GetComponent<Animator>();
        mNavAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();
    }
    public override void SetNavAgentStatus(bool status)
    {
        base.SetNavAgentStatus(status);
        mNavAgent.enabled = status;
        mCollider.enabled = status;
    }
    public override void OnDeath()
    {
        base.OnDeath();
        mAnim.ResetTrigger("Attack");
        mAnim.SetBool("Run", false);
        mAnim.SetBool("Death", true);
        // Destruction waits 1.5 seconds so the Death animation can play.
        Destroy(gameObject, 1.5f);
    }

    private void OnDestroy()
    {
        if(CompareTag("Soldier"))
        {
            CurrentGrid?.CleanUnit();
            CurrentGrid = null;
        }
    }
}
