/*
 * Tutorial panel that pages through ten rich-text tips, pairing each tip after the first with an
 * image from TipSprites. It stores itself in the static Instance and hides itself in Awake; while
 * enabled it shows the ad banner through ADManager and closes it again on disable. FirstGuid opens
 * it only on the first run, using a PlayerPrefs flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipsPanel : MonoEnhanced
{
    public static TipsPanel Instance;
    [SerializeField]
    private Text TipContent;
    [SerializeField]
    private EButton NextButton;

    [SerializeField]
    private GameObject[] TipSprites;

    private GameObject LastObj;

    private string[] Content = new string[]
    {
        "<size=50>游戏基本玩法:\n</size>在限定的金币数量和建造空间限制下，通过部署不同的兵种与建筑来提升我方实力，消灭掉所有敌军从而的保护我方基地。(我方<color=red>基地</color>被攻陷或者<color=red>亚瑟</color>阵亡时游戏失败)",
        "<size=50>关于商店:\n</size>商店内可对我方士兵种类、建筑进行解锁和升级。",
        "<size=50>关于部署:\n</size>点击部署选择需要的物品进行拖动到我方阵地中进行布置，亦可对已部署士兵单位长按拖拽改变部署位置。远程士兵可以部署到城墙上。",
        "<size=50>关于维修:\n</size>点击维修对受损建筑进行维护，防止建筑血量过低容易被破坏。(<color=#30FF50>士兵</color>无须维修,<color=red>基地</color>无须维修)",
        "<size=50>关于出售:\n</size>出售物品金额由物品受损程度决定(<color=#30FF50>士兵</color>会按照一定比例出售)。",
        "<size=50>关于设置:\n</size>可以通过设置面板，来调整游戏画质、音量大小、音乐开关以及音效开关",
        "<size=50>关于金币:\n</size>通过消灭敌方士兵获得相应的金币奖励。",
        "<size=50>关于体力:\n</size>每进行一次游戏都会消耗<color=red>10</color>点体力值，体力不足时将不能进行游戏。(每<color=#FF9595>3</color>分钟恢复<color=orange>1</color>点体力)",
        "<size=50>关于人口:\n</size>通过部署<color=red>木屋</color>和<color=red>民居</color>来增加可部署士兵的基础人数。",
        "<size=55>操作指南:\n</size>可以在屏幕上<color=red>双指</color>控制游戏地图<color=red>放大缩小</color>和对屏幕进行<color=red>滑动</color>操作来观察游戏地图。",
    };

    private int Index;
    void Awake()
    {
        Instance = this;
        NextButton.SetClickEvent(ClickNextTips);
        // Hiding after setup leaves the panel invisible but already registered in Instance with
        // its button bound.
        Disable();
    }

    void OnEnable()
    {
        // Every opening restarts at the first tip.
        Index = 0;
        TipContent.text = Content[Index];
        NextButton.SetText("下一个");
        ADManager.Instance.ShowBanner();
    }

    public void FirstGuid()
    {
        if (PlayerPrefs.GetInt("FIRST_PLAYER", 0) == 1)
        {
            gameObject.Hide();
            return;
        }
        gameObject.Show();
        Index = 0;
        TipContent.text = Content[Index];
        NextButton.SetText("下一个");
        // The flag is written as soon as the panel opens, so closing early still counts as seen.
        PlayerPrefs.SetInt("FIRST_PLAYER", 1);
    }
    void OnDisable()
    {
        ADManager.Instance.CloseBanner();
    }
    private void ClickNextTips()
    {
        Index++;
        // Index reaching Content.Length means the last tip was passed, so the panel hides.
        if (Index == Content.Length)
        {
            this.gameObject.Hide();
        }
        else
        {
            TipContent.text = Content[Index];
            // Tip i uses TipSprites[i - 1]; with 3 sprites, tips 1 to 3 show sprites 0 to 2, and
            // from tip 4 on the previous image is hidden.
            if (Index <= TipSprites.Length)
            {
                LastObj?.Hide();
                LastObj = TipSprites[Index - 1];
                LastObj.Show();
            }
            else
            {
                LastObj?.Hide();
            }
        }
        // On the last tip, index 9, the button label switches to close.
        if (Index == Content.Length - 1)
        {
            this.NextButton.SetText("关闭");
        }
    }
}
