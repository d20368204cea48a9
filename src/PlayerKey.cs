public class PlayerKey
{
    ///HomeItemComponent 部分
    ///设置上次查看的gift时间key
    public const string HomeData_Gift = "HomeData_Gift";

    /// <summary>
    /// 当前按钮状态的key
    /// </summary>
    public const string HomeData_Button = "HomeData_Button";

    /// <summary>
    /// 当前关卡状态的key
    /// </summary>
    public const string HomeData_Scene = "HomeData_Scene";

    /// <summary>
    /// 物品使用次数(可见物品)
    /// </summary>
    public const string GameItem_Count = "GameItem_Count";

    /// <summary>
    /// 評分系統
    /// </summary>
    //last Time
    public const string HomeData_Character = "HomeData_Character";

    /// <summary>
    /// 每日一抽
    /// </summary>
    //当前时间
    public const string DailyPersentTime = "DailyPresentTime";
    //今日是否领取过
    public const string DailyPersentShowed = "DailyPresentShowed";

    /// <summary>
    /// 新手引导
    /// </summary>
    //判断是否第一次进入关卡
    public const string FirstEnterGameProcess = "FirstEnterGameProcess";
    //EnterHome的七日签到判断key
    public const string ProcessDailyCard = "ProcessDailyCard";

    //关卡引导步骤001的完成状态
    public const string First_Guide_Step_001_Finished = "first_guide_step_001_finished";

    //关卡引导步骤002的完成状态
    public const string First_Guide_Step_002_Finished = "first_guide_step_002_finished";

    //关卡引导步骤003的完成状态
    public const string First_Guide_Step_003_Finished = "first_guide_step_003_finished";

    /// <summary>
    /// SkinnedMesh 的 SkinnedMesh_Effect 物体
    /// </summary>
    public const string Coco_SkinnedMesh_Effect = "Coco_SkinnedMesh_Effect";

    /// <summary>
    /// SkinnedMesh 的 SkinnedMesh_Effect 物体
    /// </summary>
    public const string Coco_SkinnedMesh_Effect_Layer_Effect = "Coco_SkinnedMesh_Effect_Effect_Layer";

    /// <summary>
    /// button Effect (物体下挂条Script 有该script 的UIBtn点击就会有Effect 点击默认会调整transform 的 localScale = new Vector3(1.2f,1.2f,1.2f)
    /// </summary>
    public const string Coco_Button_Effect = "particle_getfree";

    /// <summary>
    /// 个人空间shoppingbag，用于个人空间和商城跳转
    /// </summary>
    public const string Personal_Bag = "shoppingbag";

    /// <summary>
    /// pes 上次提示popup的登录时间
    /// </summary>
    public const string Personal_LockTime = "Personal_LockTime";

    /// <summary>
    /// pes 每天只可获得一次 弹出 popup提升 每天提升一次登录时间为上次弹出的时间T + 2 小时 不是 使用 T+2小时
    /// </summary>
    public const string Personal_LockTime_Showed = "Personal_LockTime_Showed";

    /// <summary>
    /// 个人空间喇叭图，用于获取
    /// </summary>
    public const string Personal_Select_Image = "personalshopper_select";

    /// <summary>
    /// person shopping first enter show Win
    /// </summary>
    public const string Personal_First_ShowWin = "personalshopper_firstShowWin";

    #region 所有场景公用部分

    /// <summary>
    /// Prompt Popup
    /// </summary>
    public const string Common_Prompt_Popup = "Prompt_Popup";

    /// <summary>
    /// 关卡滚动商店(走过的路可以买店东西)
    /// </summary>
    public const string Common_Scene_Gift = "scene_gift_canvas";

    /// <summary>
    /// 金币管理GoldCtrlr
    /// </summary>
    public const string Common_Gold_Ctrl = "Gold_Bag_Canvas";

    /// <summary>
    /// 金币prefabs(GoldBagComponent使用)
    /// </summary>
    public const string Common_Gold_Prefab = "Gold_Prefab";

    /// <summary>
    /// FlyText管理(FlyTextControl使用)
    /// </summary>
    public const string Common_Fly_Text = "FlyNumber";

    /// <summary>
    /// 金币不足提示
    /// </summary>
    public const string Common_Unenough_Gold = "unenough_gold";

    #region 换装

    /// <summary>
    /// 人物换装的Player Prefab
    /// </summary>
    public const string Player_Prefabs = "player_prefabs";
    /// <summary>
    /// 花姑娘的 prefab,因为流程不一样需要单独列出
    /// </summary>
    public const string FlowerGirl_Prefabs = "flowergirl_prefabs";

    /// <summary>
    /// 换装物品类表
    /// </summary>
    public const string Dress_Category = "dress_category";

    /// <summary>
    /// 换装物品列表
    /// </summary>
    public const string Dress_Item = "dress_item";

    /// <summary>
    /// 换装的Save按钮(游戏开始的)
    /// </summary>
    public const string Dress_Save = "dress_save";

    /// <summary>
    /// 换装按钮状态
    /// </summary>
    public const string Dress_ButtonState = "dress_button_state";

    /// <summary>
    /// 换装统一变色为空白底色 按钮状态
    /// </summary>
    public const string Dress_ButtonState_NoMat = "dress_button_state_nomat";

    /// <summary>
    /// 换装的动画控制器(AnimatorController)
    /// </summary>
    public const string Dress_Anim_Ctrl = "dressupAnim";

    #endregion

    #region Store

    /// <summary>
    /// Store 无广告
    /// </summary>
    public const string Store_Name_NoAds = "txt_store_no_ads";
    public const string Store_Name_Ads_Removed = "txt_store_ads_removed";

    /// <summary>
    /// Store 已购买物品
    /// </summary>
    public const string Store_txt_Unlocked = "txt_store_product_unlocked";
    /// <summary>
    /// Store 主场景(场景Store打开条件)
    /// </summary>
    public const string Store_MainStore = "Panel_MainStore";

    /// <summary>
    /// Home Store 年轻人mount.cs之后改为 Store_MiniStore
    /// </summary>
    public const string Store_MiniStore = "UIPrefabs/MiniStorePrefab";

    /// <summary>
    /// Store 场景上锁的商店
    /// </summary>
    public const string Store_SceneLock = "Panel_SceneLock";

    /// <summary>
    /// Store 按钮状态切换
    /// </summary>
    public const string Store_ButtonState = "ItemButtonState";

    /// <summary>
    /// Store 按钮Popup开关状态(销毁界面，显示圈圈，打开UI)
    /// </summary>
    public const string Store_PopupKey = "store";

    #endregion

    /// <summary>
    /// #每日礼物卡片
    /// </summary>
    public const string DailyGiftCard = "DailyGiftCard";

    /// <summary>
    /// 地图Rate Us弹窗
    /// </summary>
    public const string RateUsPopup = "RateUsPopup";

    /// <summary>
    /// 地图界面的购物袋(跳转到Store)
    /// </summary>
    public const string Map_Bag = "map_shoppingbag";

    /// <summary>
    /// Map中央的giftbox(打开每日gift弹窗)
    /// </summary>
    public const string Map_Gift_Box = "MapGiftBox";

    /// <summary>
    /// Map Wedding 城堡宴会销售礼包
    /// </summary>
    public const string Map_Wedding_Book = "WeddingBookPopup";


    //用于Unibill发送游戏启动次数UbLauchTimes 数据
    public const string UB_LuanchTimes = "GameLuanchTimes";
    // 地图进入次数 从 未准备好迎接新的场景 到完成之前一共进入10次地图
    public const string UB_MapEntryCount = "UB_MapEntryCount";
    // 地图点击购物袋(跳转Store(UGUI版本)) 的次数
    public const string UB_MapFirstEntry = "UB_MapFirstEntry";
    //PartyDesign 第一个邀请函只要点打开按钮就发送一次 点击邮件打叉不发送
    public const string UB_FirstPartyInvitationOpen = "UB_First_Party_Invitation_Open";
    //PartyDesign 第一个邀请函只要点 Go Decorate 按钮就发送一次 打开按钮看到需求 点击 Go Decorate 发送 点打叉 不发送
    public const string UB_FirstPartyInvitationClick = "UB_First_Party_Invitation_Click";
    /* PartyDesign点击 go Decorate 之后详细先设计上半部分(Deco1) 只有点击storage按钮才会 表示progress 流程需要具体到 15 up 13 down*/
    public const string UB_FirstParty = "First_Scene_Entry_PartyDesign_Progrssion";
    /* PartyDesign点击 go Decorate 之后详细设计下半部分(Deco2) 点击 store按钮 就会发送 15 down 13 up */
    public const string UB_SecondParty = "First_Scene_Entry_PartyDesign_Progrssion";

    //UB 发送地图引导完成次数
    public const string UB_HomePromptGuide = "UB_HomePromptGuide";
    //UB 发送DoneNumbve次数
    public const string UB_DoneNumber = "UB_DoneNumber";
    //UB 发送进入关卡次数 按钮次数
    public const string UB_EntriesCount = "UB_EntriesCount";
    //UB 发送关卡引导的正确数和错误数
    public const string UB_FirstGuideResult = "UB_FirstGuideResult";
    //Shader
    public const string Shader_Half = "CUSTOM/Toon/Transparent (Queue Deferred)/HSVDiscolor";
    #endregion

    #region 蛋糕设计部分

    /// <summary>
    /// 关卡设计
    /// </summary>
    public const string Cakedesign_Button_Item = "cakedesign_button_item";
    public const string Cakedesign_Button_Shape = "cakedesign_button_shape";
    public const string Cakedesign_Button_Frosting = "cakedesign_button_frosting";
    public const string Cakedesign_Button_Patten = "cakedesign_button_patten";
    public const string Cakedesign_Button_Topper = "cakedesign_button_topper";
    public const string Cakedesign_Button_Decoration = "cakedesign_button_decoration";
    public const string Cakedesign_Button_Ribbon = "cakedesign_button_ribbon";
    public const string Cakedesign_Bar_Effect = "Bar_Open_Effect";

    public const string Cakedesign_ButtonState_Shape = "ItemButtonState";

    /// <summary>
    /// 截屏
    /// </summary>
    public const string Cakedesign_Shot = "Cake_Shot";

    #endregion

    #region 关卡设计

    /// <summary>
    /// MakeUp关卡动画控制器(Controller+Animator一起)
    /// </summary>
    public const string Party_Anim_Ctrl = "KimAnim"; 

    #endregion

    #region 健身房
    public const string Gym_Guide_Rope = "Gym_Guide_Rope";
    public const string Gym_Guide_Hula = "Gym_Guide_Hula";
    public const string Gym_Guide_Weight = "Gym_Guide_Weight";
    public const string Gym_Guide_Bike = "Gym_Guide_Bike";
    #endregion
}
