/*
 * Throws a stone in a straight line to a point at 5.25 units per second, then deals splash damage
 * to units near the landing point. SetTarget must run first; it sets IsThrowing, and only then
 * does Update move the stone.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ThrowStone : MonoBehaviour
{
    private Vector3 TargetPoint;
    private GameObject Source;
    private int Damage;
    private bool IsThrowing;
    private SphereCollider mCollider;

    /// <summary>
    /// Units inside the stone's trigger sphere, filled and emptied by the trigger callbacks.
    /// </summary>
    private List<UnitBase> Targets;


    public void SetTarget(GameObject source, int damage, Vector3 point)
    {
        TargetPoint = point;
        Source = source;
        Damage = damage;
        mCollider = GetComponent<SphereCollider>();
        Targets = new List<UnitBase>();
        IsThrowing = true;
    }

    private void Update()
    {
        if (IsThrowing)
        {
            // Each frame the stone turns toward the point and moves forward until it is within
            // 0.05 units of it.
            if (Vector3.Distance(transform.position, TargetPoint) > 0.05f)
            {
                transform.LookAt(TargetPoint);
                transform.position = Vector3.MoveTowards(transform.position, TargetPoint, 5.25f * Time.deltaTime);
            }
            else if (!mCollider.enabled)
            {
                // On landing, the collider is enabled; its trigger callbacks fill Targets before the
                // next frame.
                mCollider.enabled = true;
            }
            else
            {
                // A frame after landing, the effect and sound play, and each unit in Targets at that
                // moment takes damage.
                IsThrowing = false;
                EffectManager.Instance.CreateEffectAtPoint(0, transform.position);
                AudioManager.Instance.PlaySoundAtPoint(15, transform.position);
                foreach (UnitBase u in Targets)
                {
                    // Units tagged Soldier are damaged through MeleeSoldier. Every other tag in
                    // the list must carry a BuildingBase.
                    if (u.CompareTag("Soldier"))
                    {
                        u.GetComponent<MeleeSoldier>().OnTakeDamage(Source, Damage);
                    }
                    else
                    {
                        u.GetComponent<BuildingBase>().OnTakeDamage(Source, Damage);
                    }
                }
                // A 0.1 s delay on Destroy.
                Destroy(gameObject, 0.1f);
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only player soldiers, buildings and fortresses are collected, with no duplicates.
        if (other.CompareTag("Soldier") || other.CompareTag("Building") || other.CompareTag("Fortress"))
        {
            UnitBase unit = other.GetComponent<UnitBase>();
            if (!Targets.Contains(unit))
                Targets.Add(unit);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Soldier") || other.CompareTag("Building") || other.CompareTag("Fortress"))
        {
            UnitBase unit = other.GetComponent<UnitBase>();
            if (Targets.Contains(unit))
                Targets.Remove(unit);
        }
    }
}
