/*
 * Shop panel. When enabled, ShopRect slides in with a DOTween anchor tween; on close it slides out
 * and then disables itself. It switches between three scroll pages. Init wires the buttons,
 * initialises every SoldierUpgradeItem, then disables the panel and parks the rect at EndPos, so
 * the first opening animates in from there.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
/// <summary>
/// 商店面板
/// </summary>
public class ShopPanel : MonoEnhanced
{
    /// <summary>
    /// Button on the panel itself; clicking it closes the shop.
    /// </summary>
    private Button          SelfButton;
    [SerializeField]
    private RectTransform   ShopRect;
    [SerializeField]
    private EButton         SoldierButton;
    [SerializeField]
    private EButton         FortressButton;
    [SerializeField]
    private EButton         BuildingButton;
    [SerializeField]
    private ScrollRect      SoldierPage;
    [SerializeField]
    private ScrollRect      FortressPage;
    [SerializeField]
    private ScrollRect      BuildingPage;
    [SerializeField]
    private Vector2         StartPos;
    [SerializeField]
    private Vector2         EndPos;
    [SerializeField]
    private List<SoldierUpgradeItem>    ShopItems;

    private void OnEnable()
    {
        // 0.5 s slide to StartPos, the shown position.
        ShopRect.DOAnchorPos(StartPos, 0.5f);
    }

    public override void Init()
    {
        base.Init();
        SelfButton = GetComponent<Button>();
        SelfButton.SetClickEvent(OnClose);
        SoldierButton.SetClickEvent(SwitchSoldierPage);
        FortressButton.SetClickEvent(SwitchFortressPage);
        BuildingButton.SetClickEvent(SwitchBuildingPage);
        // Items are initialised once here. Their OnEnable refresh only runs after IsInit is set,
        // so each later opening of the shop refreshes them.
        foreach(var v in ShopItems)
        {
            v.Init();
        }
        Disable();
        ShopRect.anchoredPosition = EndPos;
    }

    private void OnClose()
    {
        // Disable waits for the tween to complete, so the slide-out is visible.
        ShopRect.DOAnchorPos(EndPos, 0.5f).OnComplete(Disable);
    }

    private void SwitchSoldierPage()
    {
        FortressPage.gameObject.Hide();
        BuildingPage.gameObject.Hide();
        SoldierPage.gameObject.Show();
        // Each page switch shows one page, hides the other two, and scrolls the shown page to the
        // top, since 1 is the top for verticalNormalizedPosition.
        SoldierPage.verticalNormalizedPosition = 1;
    }

    private void SwitchFortressPage()
    {
        FortressPage.gameObject.Show();
        BuildingPage.gameObject.Hide();
        SoldierPage.gameObject.Hide();
        FortressPage.verticalNormalizedPosition = 1;
    }

    private void SwitchBuildingPage()
    {
        FortressPage.gameObject.Hide();
        BuildingPage.gameObject.Show();
        SoldierPage.gameObject.Hide();
        BuildingPage.verticalNormalizedPosition = 1;
    }
}
