/*
 * Pop-up that shows a unit's name, attack, HP and description at a given screen position. Enable
 * shows the pop-up and caches its RectTransform on first use, so Enable must run before
 * SetContent. SetContent writes the texts, moves the rect, and tweens its scale to one over 0.15
 * s.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
/// <summary>
/// 单位信息提示面板
/// </summary>
public class UnitInfoDialog : MonoEnhanced
{
    [SerializeField]
    private Text NameText;
    [SerializeField]
    private Text AttackText;
    [SerializeField]
    private Text HPText;
    [SerializeField]
    private Text DesLabel;
    private RectTransform               mRect;

    /// <summary>
    /// 开启面板
    /// </summary>
    public void Enable()
    {
        gameObject.Show();
        if(mRect == null)
        {
            mRect = transform.GetComponent<RectTransform>();
        }
    }

    /// <summary>
    /// 设置界面显示和定位
    /// </summary>
    /// <param name="name">名称</param>
    /// <param name="attack">攻击力</param>
    /// <param name="hp">生命值</param>
    /// <param name="des">描述</param>
    /// <param name="pos">定位</param>
    public void SetContent(string name,string attack,string hp,string des,Vector2 pos)
    {
        NameText.text = name;
        AttackText.text = attack;
        HPText.text = hp;
        DesLabel.text = des;
        // This is a world-space position taken from the caller's RectTransform.position, not an
        // anchored position.
        mRect.position = pos;
        mRect.DOScale(Vector3.one, 0.15f);
    }
}
