/*
 * Trigger zone: when an Enemy-tagged collider enters, that EnemySoldier is given NextPosition as
 * its new attack point.
 */
using UnityEngine;

/// <summary>
/// 敌人攻击配置转换器
/// </summary>
public class AttackSwitcher : MonoBehaviour
{
    public Transform NextPosition;

    private void OnTriggerEnter(Collider other)
    {

        if (other.CompareTag("Enemy"))
        {
            other.GetComponent<EnemySoldier>().SetAttackPoint(NextPosition);
        }
    }
}
