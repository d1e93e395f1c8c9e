/*
 * Draggable deploy card that turns a drag from the UI panel into a placed fortress, building or
 * soldier. SetUnitID must run first, since it picks the price and prefab from the ID range.
 * OnBeginDrag creates a UI drag image and a hidden instance of the unit. OnDrag raycasts from the
 * pointer each frame, places that instance on a grid, terrain or fortress, and decides
 * ReadyToDeploy. OnEndDrag either commits the unit, charging gold and registering it with
 * GamingManager and the panel, or destroys it. The panel's CanOpreta flag and camera movement are
 * switched off for the length of the drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DeployItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [SerializeField] private GameObject DragImg;
    [SerializeField] private GameObject UnitPrefab;
    [SerializeField] private Image PreviewImg;
    [SerializeField] private Text PriceText;
    public int UnitID;

    private DeployPanel DragImgParent;
    private int Price;
    private bool IsDrag;
    private bool ReadyToDeploy;
    private bool IsBuilding;
    private bool IsDeployToWall;
    private RectTransform mDragRect;
    private GameObject UnitObj;
    private Ray screenRay;
    private RaycastHit hitInfo;
    private FieldGrid mTargetGrid;
    private BuildingBase bBase;
    private UnitBase uBase;
    private Fortress deployWall;
    /// <summary>
    /// Subtracted from the hovered grid's position for buildings needing 2, 3 or 4 grids; a grid at
    /// (2, 0.1, 3) with RequrieGrids 2 puts the building at (2.32, 0.1, 2.68).
    /// </summary>
    private Vector3 PosOffsetGrid2 = new Vector3(-0.32f, 0, 0.32f);
    private Vector3 PosOffsetGrid3 = new Vector3(-0.67f, 0, 0.67f);
    private Vector3 PosOffsetGrid4 = new Vector3(-0.05f, 0, -0.795f);

    public void SetUnitID(int id,DeployPanel dragParent)
    {
        UnitID = id;
        DragImgParent = dragParent;
        // The serialized DragImg is replaced by this loaded prefab.
        DragImg = Resources.Load<GameObject>("Prefabs/UI/DragPreviewImg");
        PreviewImg.sprite = Resources.Load<Sprite>("Images/UI/"+ UnitID.ToString());
        PreviewImg.SetNativeSize();
        // IDs 1001–1999 are fortresses priced by column 3 of FortressAttrs, 2001–2999 are
        // buildings priced by BuildingPrice, and IDs above 3000 are soldiers priced by column 0 of
        // SoldierPrice. Each table row is the ID minus the range start. IDs 2000 and 3000, and IDs
        // below 1001, set no prefab or price. Fortresses and buildings both count as IsBuilding.
        if (UnitID >= 1001 && UnitID < 2000)
        {
            Price = ConstData.FortressAttrs[UnitID - 1001, 3];
            PriceText.text = Price.ToString();
            UnitPrefab = Resources.Load<GameObject>("Prefabs/Units/Fortress/" + UnitID);
            IsBuilding = true;
        }
        else if (UnitID > 2000 && UnitID < 3000)
        {
            Price = ConstData.BuildingPrice[UnitID - 2001];
            PriceText.text = Price.ToString();
            UnitPrefab = Resources.Load<GameObject>("Prefabs/Units/Buildings/" + UnitID);
            IsBuilding = true;
        }
        else if(UnitID > 3000)
        {
            Price = ConstData.SoldierPrice[UnitID - 3001,0];
            PriceText.text = Price.ToString();
            UnitPrefab = Resources.Load<GameObject>("Prefabs/Units/Soldiers/" + UnitID);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        IsDrag = true;
        // Blocks panel interaction until OnEndDrag sets it back.
        DragImgParent.CanOpreta = false;
        mDragRect = Utils.CreateGameObject(DragImg, DragImgParent.transform, Vector3.zero).GetComponent<RectTransform>();
        // The drag image starts where this card sits in the panel.
        mDragRect.anchoredPosition = gameObject.GetComponent<RectTransform>().anchoredPosition;
        mDragRect.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/UI/" + UnitID);
        mDragRect.GetComponent<Image>().SetNativeSize();
        // The unit is built at drag start and kept hidden until the pointer is over the scene
        // rather than the UI.
        UnitObj = Utils.CreateGameObject(UnitPrefab, Vector3.zero);
        UnitObj.Hide();
        // Only one of bBase and uBase is set per drag, matching IsBuilding.
        if (IsBuilding) bBase = UnitObj.GetComponent<BuildingBase>();
        else uBase = UnitObj.GetComponent<UnitBase>();
    }

    public void OnDrag(PointerEventData eventData)
    {
        mDragRect.transform.position = eventData.position;
        // The ray is cast from Input.mousePosition, while the drag image follows
        // eventData.position.
        screenRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        // Camera movement is turned off on every drag frame and back on in OnEndDrag.
        GamingManager.Instance.SetCameraMove(false);
        if (IsNotOnUI())
        {
            // If the ray hits nothing, the preview position and ReadyToDeploy keep their values
            // from the last frame.
            if (Physics.Raycast(screenRay, out hitInfo))
            {
                mDragRect.gameObject.Hide();
                UnitObj.Show();
                if (hitInfo.collider.CompareTag("Grid"))
                {
                    IsDeployToWall = false;
                    Vector3 pos = hitInfo.collider.transform.position;
                    // The preview is placed slightly above the grid's position.
                    pos.y = 0.1f;
                    if (IsBuilding)
                    {
                        // Multi-grid buildings are shifted by the offset for their grid count; a
                        // RequrieGrids value outside 1–4 leaves the position where it was.
                        if(bBase.RequrieGrids == 1)
                        {
                            UnitObj.transform.position = pos;
                        }
                        else if(bBase.RequrieGrids == 2)
                        {
                            UnitObj.transform.position = pos - PosOffsetGrid2;
                        }
                        else if (bBase.RequrieGrids == 3)
                        {
                            UnitObj.transform.position = pos - PosOffsetGrid3;
                        }
                        else if (bBase.RequrieGrids == 4)
                        {
                            UnitObj.transform.position = pos - PosOffsetGrid4;
                        }
                    }
                    else UnitObj.transform.position = pos;
                    mTargetGrid = hitInfo.collider.gameObject.GetComponent<FieldGrid>();
                    // Only an Empty grid makes the drop valid; an occupied grid clears mTargetGrid
                    // so it is not used by OnEndDrag.
                    if (mTargetGrid.gStatus == GridStatus.Empty)
                    {
                        ReadyToDeploy = true;
                    }
                    else
                    {
                        ReadyToDeploy = false;
                        mTargetGrid = null;
                    }
                }
                else if (hitInfo.collider.tag == "Terrain")
                {
                    // Over open terrain the preview follows the hit point, but dropping there is
                    // refused.
                    UnitObj.SetPosition(hitInfo.point);
                    ReadyToDeploy = false;
                    IsDeployToWall = false;
                    deployWall = null;
                }
                else if(hitInfo.collider.CompareTag("Fortress"))
                {
                    // Only soldiers 3010, 3011 and 3012 react to a fortress. The tag test comes
                    // first, so uBase, which is null for buildings, is read only for soldiers.
                    // Other units, or a fortress that takes units but fails IsCanDeploy, keep the
                    // last frame's state.
                    if(UnitObj.CompareTag("Soldier") && (uBase.UnitID == 3010 || uBase.UnitID == 3011 || uBase.UnitID == 3012))
                    {
                        Fortress fortress = hitInfo.collider.GetComponent<Fortress>();

                        if (fortress.IsDeployUnit)
                        {
                            if (fortress.IsCanDeploy())
                            {
                                UnitObj.SetPosition(fortress.GetDeployPos().position);
                                deployWall = fortress;
                                IsDeployToWall = true;
                                ReadyToDeploy = true;
                            }
                        }
                        else
                        {
                            mTargetGrid = null;
                            ReadyToDeploy = false;
                            deployWall = null;
                        }
                    }
                }
            }
        }
        else
        {
            // Over UI the card image shows again, the unit hides and a drop is refused.
            mDragRect.gameObject.Show();
            UnitObj.Hide();
            ReadyToDeploy = false;
        }
    }

    /// <summary>
    /// Successful drops play sound 1, every refused drop plays sound 2 and destroys the unit, and
    /// UnitObj is cleared at the end either way.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        Destroy(mDragRect.gameObject);
        Resources.UnloadUnusedAssets();
        GamingManager.Instance.SetCameraMove(true);
        IsDrag = false;
        DragImgParent.CanOpreta = true;
        // A drop is committed only if the last OnDrag marked it ready and the player can pay
        // Price.
        if (ReadyToDeploy && GamingManager.Instance.PlayerGold >= Price)
        {
            if (IsBuilding)
            {
                // A building is accepted only when AssmbleGrids equals RequrieGrids; every grid in
                // bBase.Grids then gets the object.
                if (bBase.AssmbleGrids == bBase.RequrieGrids)
                {
                    foreach (FieldGrid grid in bBase.Grids)
                    {
                        grid.SetUnitObj(UnitObj);
                    }
                    GamingManager.Instance.AddGold(-Price);
                    AudioManager.Instance.PlaySoundAtPoint(1, Camera.main.transform.position);
                    // The counter is advanced before it is read, so each placed unit takes the new
                    // value.
                    GamingManager.Instance.AddBuildingInstanceID();
                    UnitObj.GetComponent<BuildingBase>().InstanceID = GamingManager.Instance.BuildingInstanceID;
                    // Buildings and fortresses have separate OnDeploy hooks, chosen by tag.
                    if (UnitObj.CompareTag("Building"))
                    {
                        UnitObj.GetComponent<Building>().OnDeploy();
                    }
                    if (UnitObj.CompareTag("Fortress"))
                    {
                        UnitObj.GetComponent<Fortress>().OnDeploy();
                    }
                    GamingManager.Instance.MapUnits.Add(UnitObj);
                    DragImgParent.AddUnit(UnitObj.GetComponent<UnitBase>());
                }
                else
                {
                    AudioManager.Instance.PlaySoundAtPoint(2, Camera.main.transform.position);
                    Destroy(UnitObj);
                    bBase = null;
                }
            }
            else
            {
                // Population for one soldier is requested before any gold is spent; a false result
                // destroys the unit and shows a message.
                if (GamingManager.Instance.OnAddPopulation(1))
                {
                    if (IsDeployToWall == false)
                    {
                        // Grid soldiers are tracked in MapUnits and wall soldiers in WallObjs;
                        // both are added to the panel.
                        mTargetGrid.SetUnitObj(UnitObj);
                        UnitObj.GetComponent<SoldierBase>().SetGrid(mTargetGrid);
                        GamingManager.Instance.AddGold(-Price);
                        AudioManager.Instance.PlaySoundAtPoint(1, Camera.main.transform.position);
                        GamingManager.Instance.AddSoldierInstanceID();
                        UnitObj.GetComponent<SoldierBase>().InstanceID = GamingManager.Instance.SoldierInstanceID;
                        UnitObj.GetComponent<SoldierBase>().OnDeploy();
                        GamingManager.Instance.MapUnits.Add(UnitObj);
                        DragImgParent.AddUnit(UnitObj.GetComponent<UnitBase>());
                    }
                    else
                    {
                        deployWall.SetDeployUnit(UnitObj);
                        GamingManager.Instance.AddGold(-Price);
                        AudioManager.Instance.PlaySoundAtPoint(1, Camera.main.transform.position);
                        GamingManager.Instance.AddSoldierInstanceID();
                        UnitObj.GetComponent<SoldierBase>().InstanceID = GamingManager.Instance.SoldierInstanceID;
                        // Wall soldiers are started through MeleeSoldier with the fortress's
                        // UnitID and InstanceID instead of through OnDeploy.
                        UnitObj.GetComponent<MeleeSoldier>().OnDeployWall(deployWall.UnitID, deployWall.InstanceID);
                        GamingManager.Instance.WallObjs.Add(UnitObj);
                        DragImgParent.AddUnit(UnitObj.GetComponent<UnitBase>());
                    }
                }
                else
                {
                    Destroy(UnitObj);
                    AudioManager.Instance.PlaySoundAtPoint(2, Camera.main.transform.position);
                    mTargetGrid = null;
                    UIManager.Instance.ShowMessage("人口已经达到上限。\n需要扩展人口上限。");
                }
            }
        }
        else
        {
            AudioManager.Instance.PlaySoundAtPoint(2, Camera.main.transform.position);
            Destroy(UnitObj);
            mTargetGrid = null;
            // The gold message appears only when money was the reason; an invalid spot fails with
            // just the sound.
            if(GamingManager.Instance.PlayerGold < Price)
            {
                UIManager.Instance.ShowMessage("金钱不足,无法创建单位!");
            }
        }
        UnitObj = null;
    }

    bool IsNotOnUI()
    {
        // A touch uses the first finger's ID, and otherwise -1 queries the mouse pointer.
        if (!EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1))
        {
            return true;
        }
        else return false;
    }
}
