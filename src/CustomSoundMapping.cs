/*
 * Maps game events to lists of sound names, stored in a ScriptableObject asset. Map loads the
 * asset from Resources on first use and keeps it in a static field. Each field's initializer is
 * only a default: once the asset is loaded, its serialized values for the same field replace it,
 * so sounds can be changed in the asset without touching this code. Several events share a default
 * name, but each event is its own list, so changing one entry in the asset leaves the others as
 * they were.
 */
using System.Collections.Generic;
using UnityEngine;

public class CustomSoundMapping:ScriptableObject
{
    /// <summary>
    /// Cache behind Map; it stays null until a load succeeds.
    /// </summary>
    private static CustomSoundMapping _map;

    /// <summary>
    /// 点击设计界面按钮(Shape)
    /// </summary>
    public List<string> CommonButtonClick = new List<string>() {"1.01"};

    /// <summary>
    /// 点击场景按钮
    /// </summary>
    public List<string> BuildingButtonClick = new List<string>() { "1.02" };

    /// <summary>
    /// 点击分类按钮
    /// </summary>
    public List<string> CategoryButtonClick = new List<string>() {"1.18"};

    /// <summary>
    /// 点击item按钮
    /// </summary>
    public List<string> CategoryItemButtonClick = new List<string>() {"1.01"};

    /// <summary>
    /// 用于最后点击效果
    /// </summary>
    public List<string> EffectToComplete = new List<string>() {"1.03"};

    /// <summary>
    /// 星星走完之后显示效果
    /// </summary>
    public List<string> SingleEffectToComplete = new List<string>() {"1.04"};

    /// <summary>
    /// 得分时候的金币降落(得分完成)
    /// </summary>
    public List<string> GoldDown = new List<string>() {"1.05"};

    /// <summary>
    /// 从物体飞到金币袋上
    /// </summary>
    public List<string> GoldFly = new List<string>() {"1.06"};

    /// <summary>
    /// 点击关卡完成按钮金币飞到地图(ScoreModule,直接显示在下面)
    /// </summary>
    public List<string> GoldFlyToTarget = new List<string>() {"1.07"};

    /// <summary>
    /// 礼物内容降落
    /// </summary>
    public List<string> GiftDown = new List<string>() {"1.09"};

    /// <summary>
    /// 开启礼物
    /// </summary>
    public List<string> OpenGift = new List<string>() { "burst" };

    /// <summary>
    /// 星星飞入地图关卡
    /// </summary>
    public List<string> ClickStarFlyToMapButton = new List<string>() {"1.06"};

    /// <summary>
    /// 地图界面完成图片上星星飞入音效
    /// </summary>
    public List<string> StarFlyToMapButton = new List<string>() {"1.07"};

    /// <summary>
    /// 气泡上升
    /// </summary>
    public List<string> OpenBubble = new List<string>() {"1.13"};

    /// <summary>
    /// 气泡点击
    /// </summary>
    public List<string> BubbleClick = new List<string>() {"1.14"};

    /// <summary>
    /// 关卡完成显示星星
    /// </summary>
    public List<string> CompleteStarParticle = new List<string>() {"1.15"};

    /// <summary>
    /// OpenNextButton
    /// </summary>
    public List<string> OpenNextButton = new List<string>() {"1.16"};

    /// <summary>
    /// Defaults to the same name as MapBgMusic, so the cover and map screens share one track until
    /// the asset sets them apart.
    /// </summary>
    public List<string> CoverBgMusic = new List<string>() { "map" };

    public List<string> MapBgMusic = new List<string>() { "map" };

    /// <summary>
    /// The room track default differs from the cover and map tracks.
    /// </summary>
    public List<string> RoomBgMusic = new List<string>() { "activities" };

    /// <summary>
    /// 保存图片时出现的闪光音效
    /// </summary>
    public List<string> CommonScreenShot = new List<string>() {"1.19"};

    /// <summary>
    /// Same default name as CompleteStarParticle, though the two remain separate lists in the
    /// asset.
    /// </summary>
    public List<string> CommonDressEffect = new List<string>() {"1.15"};

    /// <summary>
    /// The spa defaults here are not shared with the makeup region below, which has its own names
    /// for similar tools such as the pimple swab and the nose strip.
    /// </summary>
    public List<string> SpaBrushEffect = new List<string>() {"3.03"};
    /// <summary>
    /// 点击去除脸上的小痘痘的音效
    /// </summary>
    public List<string> SpaPimpleEffect = new List<string>() {"3.09"};
    /// <summary>
    /// 点击红色主色的小痘痘的音效
    /// </summary>
    public List<string> SpaPimpleSwabEffect = new List<string>() {"3.08"};
    /// <summary>
    /// 鼻子上面鼻贴翻起的声音(Nosestrip_On)
    /// </summary>
    public List<string> NosestripOnEffect = new List<string>() {"3.05"};
    /// <summary>
    /// 鼻子上面鼻贴翻起的声音(Nosestrip_off)
    /// </summary>
    public List<string> NosestripOffEffect = new List<string>() {"3.06"};
    /// <summary>
    /// 鼻子上面红点变化效果
    /// </summary>
    public List<string> SpaConclearEffect = new List<string>() {"3.07"};

    /// <summary>
    /// CoverShootDrop and CoverShootFly form a pair with different default names.
    /// </summary>
    public List<string> CoverShootDrop = new List<string>() {"1.12"};

    public List<string> CoverShootFly = new List<string>() {"1.17"};

    /// <summary>
    /// The Bacteria lists that follow reuse the default names of NosestripOffEffect,
    /// SpaConclearEffect, SpaPimpleSwabEffect and SpaPimpleEffect, in that order, while staying
    /// separate fields.
    /// </summary>
    public List<string> SalonShampo = new List<string>() {"3.01"};
    /// <summary>
    /// 点击气泡后病菌扩散的音效
    /// </summary>
    public List<string> Bacteria01 = new List<string>() {"3.06"};
    /// <summary>
    /// 点击气泡后病菌扩散的音效
    /// </summary>
    public List<string> Bacteria02 = new List<string>() {"3.07"};
    /// <summary>
    /// 点击气泡后病菌扩散的音效
    /// </summary>
    public List<string> Bacteria03 = new List<string>() {"3.08"};
    /// <summary>
    /// 点击气泡后病菌扩散的音效
    /// </summary>
    public List<string> Bacteria04 = new List<string>() {"3.09"};

    public List<string> EatHamburg = new List<string>() {""};

    public List<string> EatCake = new List<string>() {""};

    public List<string> EatSalad = new List<string>() {""};

    public List<string> EatJuice = new List<string>() {""};

    public List<string> EatCoffee = new List<string>() {""};

    /// <summary>
    /// CountDown's default name is used by no other field.
    /// </summary>
    public List<string> CountDown = new List<string>() {"1.20"};
    /// <summary>
    /// 点击健身房的分类按钮音效
    /// </summary>
    public List<string> GymButtonClick = new List<string>() {"1.21"};

    public List<string> GymPlayDrop = new List<string>() {"2.13"};

    public List<string> Injection = new List<string>() {"5.01"};

    public List<string> Thermometer = new List<string>() {"5.02"};

    public List<string> HeatFly = new List<string>() {"5.03"};

    public List<string> Heat = new List<string>() {"5.04"};

    public List<string> Spray = new List<string>() {"5.05"};

    public List<string> XMeachin = new List<string>() {"5.06"};

    public List<string> XMeachinWaining = new List<string>() {"5.07"}; 

    /// <summary>
    /// Three bone lists, each with one default name; they are separate fields, not one list with
    /// three entries.
    /// </summary>
    public List<string> Bone01 = new List<string>() {"5.13"};
    public List<string> Bone02 = new List<string>() {"5.14"};
    public List<string> Bone03 = new List<string>() {"5.15"};

    public List<string> IceBagEffect = new List<string>() {"5.16"};

    public List<string> DrinkWater = new List<string>() { "drink" };

    /// <summary>
    /// EffectComplete and SingleComplete both default to the name EffectToComplete uses, while
    /// SingleEffectToComplete has a name of its own.
    /// </summary>
    public List<string> EffectComplete = new List<string>() {"1.03"};

    public List<string> SingleComplete = new List<string>() {"1.03"};

    #region Party

    public List<string> ShowVoteEffect = new List<string>() { "8.01_" };
    public List<string> ShowEndEffect = new List<string>() { "7.07" };
    public List<string> ShowScoreEffect = new List<string>() { "1.10" };
    public List<string> ShowStarEffect = new List<string>() { "7.10" };

    public List<string> ShowDesignStage = new List<string>() { "7.11" };
    public List<string> ShowCurtainOpen = new List<string>() { "7.12" };
    public List<string> ShowBeforeCurtainOpen = new List<string>() { "7.13" };
    /// <summary>
    /// ShowRandomCheer starts with one name, and the asset can add more entries to the list.
    /// </summary>
    public List<string> ShowRandomCheer = new List<string>() {"Cheer_1"}; 
    #endregion


    #region MakeUp

    /// <summary>
    /// Cleanser and Mask default to the same name.
    /// </summary>
    public List<string> Cleanser = new List<string>() { "8.01" };
    public List<string> Mask = new List<string>() { "8.01" };

    public List<string> PimpleNeedle = new List<string>() { "8.03" };
    public List<string> PimpleSwab = new List<string>() { "8.04" };

    public List<string> Nosestripup = new List<string>() { "8.05" };
    public List<string> Nosestripdown = new List<string>() { "8.06" };

    public List<string> Steam = new List<string>() { "8.07" };

    public List<string> Pouch = new List<string>() { "8.08" };
    public List<string> Concealer = new List<string>() { "8.09" };

    public List<string> Perfume = new List<string>() { "8.10" };
    public List<string> Cucumber = new List<string>() { "8.11" };

    #endregion

    public List<string> fireworkEffect = new List<string>() { "1.11" };
    
    /// <summary>
    /// The three dance lists default to separate jump, land and loop clips.
    /// </summary>
    public List<string> danceJumpAudio = new List<string>() {"skate_jump"}; 
    
    public List<string> danceLandAudio = new List<string>() {"skate_land2"}; 
    
    public List<string> danceLoopAudio = new List<string>() {"skate_loop"}; 

    #region StoryChat
    public List<string> contactCar = new List<string>() { "send_gift" };

    public List<string> contactHeart = new List<string>() { "heart" };

    public List<string> contactHeartBeat = new List<string>() { "heartbeat" };

    public List<string> contactWhistle = new List<string>() { "whistle" };

    public List<string> contactMsg = new List<string>() { "messages" };

    public List<string>contactPhone = new List<string>() { "phone" };
    public List<string>contactCalling = new List<string>() { "calling" };

    public List<string> contactScrolling_01 = new List<string>() { "scrolling5" };

    public List<string> contact_bling = new List<string>() { "bling" };

    #endregion

    /// <summary>
    /// Returns null when Resources holds no asset named CustomSoundMapping, or when that asset is
    /// of another type; because the cache then stays null, every access tries the load again.
    /// </summary>
    public static CustomSoundMapping Map
    {
        get
        {
            // Once an asset has been loaded, later calls return the cached object without touching
            // Resources.
            if (_map == null)
            {
                // Loading as ScriptableObject and casting with as means an asset of the wrong type
                // yields null rather than an exception.
                _map = Resources.Load<ScriptableObject>("CustomSoundMapping") as CustomSoundMapping;
            }
            return _map;
        }
    }
}
