/*
 * Moves and zooms a camera from player input. A two-finger pinch changes the field of view. A
 * mouse or single-touch drag that starts off the UI shifts a target position inside fixed x and z
 * limits, but only while GamingManager allows camera movement. Update only changes targetPos or
 * fieldOfView, and LateUpdate then eases the real position toward targetPos using unscaled time.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class CameraController : MonoBehaviour
{
    #region Variable.

    /// <summary>
    /// Field-of-view bounds for pinch zoom, set in the inspector.
    /// </summary>
    [SerializeField] private int MaxField;
    [SerializeField] private int MinField;

    private float MaxX;
    private float MinX;
    private float MaxZ;
    private float MinZ;
    private float MoveSpeed;

    private float OriginDistance;
    private float NowDistance;
    private float FieldValue;

    private Camera SelfCamera;
    private Touch t1, t2;
    private Vector2 currentPos;
    private Vector2 lastPos;
    private Vector3 targetPos;
    private Vector3 OriginPos;

    private bool CameraMove;
    private bool IsDeploy;
    private Quaternion OriginRota;

    #endregion Variable.
    #region Basic Method.

    void Awake()
    {
        SelfCamera = GetComponent<Camera>();

        // Pan limits in world units: targetPos is clamped to x in [-8, 12] and z in [-60, -22].
        MaxZ = -22;
        MinZ = -60;
        MaxX = 12;
        MinX = -8;

        targetPos = transform.position;
        MoveSpeed = 7.5f;
    }

    private void Update()
    {
        if (Input.touchCount == 2)
        {
            t1 = Input.GetTouch(0);
            t2 = Input.GetTouch(1);

            // Compares finger distance with the last stored distance. Spreading the fingers lowers
            // the field of view by 40 per second down to MinField, and any other movement raises
            // it up to MaxField.
            if (t1.phase == TouchPhase.Moved || t2.phase == TouchPhase.Moved)
            {
                NowDistance = Vector2.Distance(t1.position, t2.position);
                if (NowDistance > OriginDistance)
                {
                    OriginDistance = NowDistance;
                    FieldValue = SelfCamera.fieldOfView;
                    FieldValue -= 40 * Time.deltaTime;
                    SelfCamera.fieldOfView = Mathf.Max(FieldValue, MinField);
                }
                else
                {
                    OriginDistance = NowDistance;
                    FieldValue = SelfCamera.fieldOfView;
                    FieldValue += 40 * Time.deltaTime;
                    SelfCamera.fieldOfView = Mathf.Min(FieldValue, MaxField);
                }
            }
            // Dragging is skipped entirely while two fingers are down.
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            if (IsNotOnUI())
            {
                CameraMove = true;
                lastPos = Input.mousePosition;
                targetPos = transform.position;
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            CameraMove = false;
            currentPos = lastPos = Vector2.zero;
        }

        if (CameraMove && GamingManager.Instance.CanMoveCamera)
        {
            currentPos = Input.mousePosition;
            if (currentPos != lastPos)
            {
                // Movement of 3 pixels or less on an axis is ignored. Otherwise the target moves a
                // fixed 20 units per second opposite to the drag, screen x to world x and screen y
                // to world z, however far the pointer moved.
                if (currentPos.x - lastPos.x > 3)
                    targetPos.x -= 20 * Time.unscaledDeltaTime;
                else if (currentPos.x - lastPos.x < -3)
                    targetPos.x += 20 * Time.unscaledDeltaTime;

                if (currentPos.y - lastPos.y > 3)
                    targetPos.z -= 20 * Time.unscaledDeltaTime;
                else if (currentPos.y - lastPos.y < -3)
                    targetPos.z += 20 * Time.unscaledDeltaTime;

                targetPos.x = Mathf.Clamp(targetPos.x, MinX, MaxX);
                targetPos.z = Mathf.Clamp(targetPos.z, MinZ, MaxZ);
                // Height is pinned, so panning never changes the camera's y.
                targetPos.y = 7.5f;
                lastPos = currentPos;
            }
        }
    }

    private void LateUpdate()
    {
        if (Vector3.Distance(transform.position, targetPos) > 0.005f)
        {
            // Each frame covers MoveSpeed × deltaTime of the remaining gap, e.g. 7.5 × 0.016 ≈
            // 12%, so motion eases out and stops within 0.005. Unscaled time keeps it moving when
            // the time scale is zero.
            transform.position = Vector3.Lerp(transform.position, targetPos, MoveSpeed * Time.unscaledDeltaTime);
        }
    }

    #endregion Basic Method.

    public void SetMoveSpeed(float s)
    {
        MoveSpeed = s;
    }

    public void SetCameraStatus(bool IsDeploy)
    {
    }

    private bool IsNotOnUI()
    {
        // Checks the first touch's finger, or the mouse pointer (-1) when no touch is active.
        if(!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1))
        {
            return true;
        }

        return false;
    }
}
