/*
 * Flies a projectile on a ballistic arc toward a target Transform and applies damage when it
 * arrives. SetTarget must be called as soon as the arrow is made; an arrow without a target, or
 * whose target is gone, is destroyed.
 */
using UnityEngine;

public class NormalArrow : MonoBehaviour
{
    private const float gravity = 9.8f;

    private Transform TargetUnit;
    private GameObject source;
    private int damage;

    // 初始垂直速度
    private float verticalSpeed;
    // 当前飞行总时间
    private float TotalTime;

    // 抛出角度
    private float angle;

    private const float speed = 5;
    // 角度速度
    private float angleSpeed;

    private Vector3 moveDirection;

    /// <summary>
    /// The vertical speed is chosen so the arc returns to launch height after distance ÷ speed
    /// seconds. Distance 10 at speed 5 gives time 1, vertical speed 9.8 and a pitch of about 63°.
    /// </summary>
    public void SetTarget(GameObject source, Transform target, int damage)
    {
        TargetUnit = target;
        this.damage = damage;
        this.source = source;
        // 求飞行的总时间--已知速度和水平位移
        float time = Vector3.Distance(transform.position, TargetUnit.position) / speed / 2;
        // 利用飞行时间求解初始化竖直方向上的速度
        this.verticalSpeed = gravity * time;
        // 确定方向
        this.transform.LookAt(TargetUnit, Vector3.up);
        // 求抛出的角度
        this.angle = Mathf.Atan(verticalSpeed / speed) * Mathf.Rad2Deg;
        // 角度控制
        this.transform.localEulerAngles = new Vector3(-angle, this.transform.localEulerAngles.y, this.transform.localEulerAngles.z);
        // 计算角速度
        this.angleSpeed = angle / speed;
        moveDirection = TargetUnit.position - transform.position;
    }


    void Update()
    {
        if (TargetUnit == null)
        {
            Destroy(gameObject);
            return;
        }
        // On arrival, units tagged Soldier or Enemy are damaged through SoldierBase, and buildings
        // and fortresses through BuildingBase. Other tags take no damage, and the arrow is
        // destroyed either way. The arrow arrives when its flight time (2 × verticalSpeed ÷
        // gravity) is up, wherever the target has moved.
        if (Vector3.Distance(transform.position, TargetUnit.position) < 0.05f || TotalTime >= 2 * verticalSpeed / gravity)
        {
            if (TargetUnit.CompareTag("Soldier") || TargetUnit.CompareTag("Enemy"))
            {
                TargetUnit.GetComponent<SoldierBase>().OnTakeDamage(source, damage);
            }
            else if (TargetUnit.CompareTag("Building") || TargetUnit.CompareTag("Fortress"))
            {
                TargetUnit.GetComponent<BuildingBase>().OnTakeDamage(source, damage);
            }
            Destroy(gameObject);
            TargetUnit = null;
        }
        else
        {
            // 进过的路程和当前速度 ---速度必须一致
            // z = speed * dt
            TotalTime += Time.deltaTime;
            // The vertical speed drops by gravity each second, taking the arrow up to its apex and
            // back down. The horizontal step stays at a constant speed along the launch direction.
            float currentVerticalSpeed = verticalSpeed - gravity * TotalTime;

            //  根据飞行方向发射 
            transform.Translate(moveDirection.normalized * Time.deltaTime * speed, Space.World);
            transform.Translate(Vector3.up * currentVerticalSpeed * Time.deltaTime, Space.World);
            // The pitch is held at the launch angle each frame.
            transform.localEulerAngles = new Vector3(-angle, transform.localEulerAngles.y, transform.localEulerAngles.z);
        }
    }
}
