/*
 * Press-and-hold tip. On pointer down it opens the shared UnitInfoDialog at this element's
 * position with the cached name, attack, HP and description; on pointer up it hides the dialog.
 * RefreshInfo rebuilds the cached strings, choosing the data tables by ID range. It runs when
 * SetInfo is called and on each enable once UnitID is nonzero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
/// <summary>
/// 提供信息的按钮
/// </summary>
public class UnitInfoTip : MonoBehaviour , IPointerDownHandler , IPointerUpHandler
{
    /// <summary>
    /// 0 means unset: OnEnable skips the refresh until an ID is assigned.
    /// </summary>
    public int              UnitID;
    [SerializeField]
    private UnitInfoDialog  InfoDialog;
    private string          Name;
    private string          Attack;
    private string          HP;
    private string          Des;
    private RectTransform   mRect;

    /// <summary>
    /// 设置信息
    /// </summary>
    /// <param name="id">单位ID</param>
    /// <param name="diloag">引用的面板信息</param>
    public void SetInfo(int id,UnitInfoDialog diloag)
    {
        this.UnitID = id;
        this.InfoDialog = diloag;

        // mRect is cached only here, so OnPointerDown depends on SetInfo having been called.
        mRect = GetComponent<RectTransform>();
        RefreshInfo();
    }

    private void OnEnable()
    {
        if(UnitID != 0)
        {
            RefreshInfo();
        }
    }

    /// <summary>
    /// 刷新信息（建筑物，士兵，需要在主城才能看升级信息）
    /// </summary>
    private void RefreshInfo()
    {
        // The ranges are 1001–1999 for fortress tables, 2001–2999 for building tables, and above
        // 3000 for soldier data. Each subtracts its base to get an index (1003 gives index 2). An
        // ID such as 2000 matches no range and keeps the previous strings.
        if(UnitID > 1000 && UnitID < 2000)
        {
            Name = ConstData.FortressNames[UnitID - 1001];
            // Fortress column 1 is attack, with the global AdditionAttack added; column 0 is HP.
            Attack = (ConstData.FortressAttrs[UnitID - 1001, 1] + GamingManager.Instance.AdditionAttack).ToString();
            HP = ConstData.FortressAttrs[UnitID - 1001, 0].ToString();
            Des = ConstData.FortressDes[UnitID - 1001];
        }

        if(UnitID > 2000 && UnitID < 3000)
        {
            Name = ConstData.BuildingNames[UnitID - 2001];
            HP= ConstData.BuildingAttrs[UnitID - 2001].ToString();
            Attack = "0";
            Des = ConstData.BuildingDes[UnitID - 2001];
        }

        if(UnitID > 3000)
        {
            UnitUpdateInfo info = GamingManager.Instance.GetUpateInfo(UnitID);
            // A soldier with no upgrade info keeps the previously cached strings.
            if(info == null)
            {
                return;
            }
            SoldierData data = ConstData.GetNewSoldier(UnitID);
            Name = ConstData.SoldierNames[UnitID - 3001];
            // Stats come from the current upgrade level, which starts at 1, so Level - 1 is the
            // LevelDatas index.
            Attack = data.LevelDatas[info.Level - 1].Attack.ToString();
            HP = data.LevelDatas[info.Level - 1].HP.ToString();
            Des = ConstData.SoldierDescriptions[UnitID - 3001];
        }
    }

    /// <summary>
    /// 显示信息面板
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerDown(PointerEventData eventData)
    {
        InfoDialog.Enable();
        InfoDialog.SetContent(Name, Attack, HP, Des, mRect.position);
    }

    /// <summary>
    /// 隐藏信息面板
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerUp(PointerEventData eventData)
    {
        InfoDialog.Disable();
    }
}
