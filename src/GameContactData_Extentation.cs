/*
 * Turns contact enums into resource strings and canned chat replies. Hobbies and gifts map to
 * localization keys, icon paths and English labels, and a gift is checked against a role's
 * hobbies. Most lookups are switch tables that return an empty string for values they do not list,
 * or a bare folder prefix in the icon case. The reply helpers choose among candidates with
 * GetRandomItem or CCTool.RandomBool, so the same input can give different replies. BotResult
 * compares Stone, Scissors and Cloth hands, and gameResult uses that result to choose an emoji.
 */
using System;
using System.Collections.Generic;
using TabTale;
using UnityEngine;

#region Extensions

public static class ContactRoleExtentations
{
    /// <summary>
    /// Returns a localization key, not translated text. Arts maps to the key ending in classical,
    /// and a hobby with no case returns String.Empty.
    /// </summary>
    public static string HobbyLanguage(this BoyHobby _this)
    {
        switch (_this)
        {
            case BoyHobby.Reading:
            {
                return "txt_contact_skill_reading";
            }
            case BoyHobby.Sports:
            {
                return "txt_contact_skill_sports";
            }
            case BoyHobby.Technology:
            {
                return "txt_contact_skill_technology";
            }
            case BoyHobby.Fashion:
            {
                return "txt_contact_skill_fashion";
            }
            case BoyHobby.Gardening:
            {
                return "txt_contact_skill_gardening";
            }
            case BoyHobby.Travel:
            {
                return "txt_contact_skill_travel";
            }
            case BoyHobby.Dance:
            {
                return "txt_contact_skill_dance";
            }
            case BoyHobby.Hiking:
            {
                return "txt_contact_skill_hiking";
            }
            case BoyHobby.Bakery:
            {
                return "txt_contact_skill_bakery";
            }
            case BoyHobby.Arts:
            {
                return "txt_contact_skill_classical";
            }
            case BoyHobby.Cooking:
            {
                return "txt_contact_skill_cooking";
            }
            case BoyHobby.Camping:
            {
                return "txt_contact_skill_camping";
            }
            case BoyHobby.Singing:
            {
                return "txt_contact_skill_singing";
            }
            case BoyHobby.Painting:
            {
                return "txt_contact_skill_painting";
            }
            case BoyHobby.Food:
            {
                return "txt_contact_skill_food";
            }
            case BoyHobby.Writing:
            {
                return "txt_contact_skill_writing";
            }
            case BoyHobby.Fitness:
            {
                return "txt_contact_skill_fitness";
            }
            case BoyHobby.Drawing:
            {
                return "txt_contact_skill_drawing";
            }
            case BoyHobby.Music:
            {
                return "txt_contact_skill_music";
            }
            default:
            {
                return String.Empty;
            }
        }
    }
}

public static class ContactGiftExtentations
{
    /// <summary>
    /// True when the gift suits at least one hobby in pBobbys, using the hobbies each case lists;
    /// Rose suits everyone and unlisted gifts never match. Example: Cake with Food and Gardening
    /// matches through Food, while Keyboard with only Reading does not. pBobbys must not be null
    /// for any listed gift except Rose, because Contains is called on it.
    /// </summary>
    public static bool GiftMappingBobby(this ContactGiftName _this, List<BoyHobby> pBobbys)
    {
        bool tBool = false;
        switch (_this)
        {
            case ContactGiftName.Pen:
            case ContactGiftName.Books:
                if (pBobbys.Contains(BoyHobby.Reading) || pBobbys.Contains(BoyHobby.Writing))
                {
                    tBool = true;
                }

                break;
            case ContactGiftName.SportsBracelet:
            case ContactGiftName.Shoes:
                if (pBobbys.Contains(BoyHobby.Sports) || pBobbys.Contains(BoyHobby.Fitness))
                {
                    tBool = true;
                }

                break;
            case ContactGiftName.Keyboard:
            case ContactGiftName.Mobile:
                if (pBobbys.Contains(BoyHobby.Technology))
                {
                    // Returns at once instead of setting tBool; the result is still true.
                    return true;
                }

                break;
            case ContactGiftName.Perfume:
            case ContactGiftName.Watch:
                if (pBobbys.Contains(BoyHobby.Fashion))
                {
                    tBool = true;
                }

                break;
            case ContactGiftName.Chocklate:
            case ContactGiftName.Cake:
                if (pBobbys.Contains(BoyHobby.Cooking) || pBobbys.Contains(BoyHobby.Bakery) ||
                    pBobbys.Contains(BoyHobby.Food))
                {
                    tBool = true;
                }

                break;
            case ContactGiftName.Backpack:
            case ContactGiftName.Camera:
                if (pBobbys.Contains(BoyHobby.Travel) || pBobbys.Contains(BoyHobby.Hiking) ||
                    pBobbys.Contains(BoyHobby.Camping))
                {
                    tBool = true;
                }

                break;
            // Three gifts share this rule, the only case that groups more than two.
            case ContactGiftName.CDPlayer:
            case ContactGiftName.Earphone:
            case ContactGiftName.Speaker:
                if (pBobbys.Contains(BoyHobby.Music) || pBobbys.Contains(BoyHobby.Dance) ||
                    pBobbys.Contains(BoyHobby.Singing))
                {
                    tBool = true;
                }

                break;
            case ContactGiftName.Drawingbook:
            case ContactGiftName.Watercolor:
                if (pBobbys.Contains(BoyHobby.Arts) || pBobbys.Contains(BoyHobby.Drawing) ||
                    pBobbys.Contains(BoyHobby.Painting))
                {
                    tBool = true;
                }

                break;
            // Both gifts need Gardening, the only hobby checked here.
            case ContactGiftName.Pottedcactus:
            case ContactGiftName.FishTank:
                if (pBobbys.Contains(BoyHobby.Gardening))
                {
                    tBool = true;
                }

                break;
            case ContactGiftName.Rose:
                // Rose matches without looking at the hobbies.
                tBool = true;
                break;
            default:
                tBool = false;
                break;
        }

        return tBool;
    }

    public static string GiftIco(this ContactGiftName _this)
    {
        // Starts empty, so an unlisted gift gives just the gifts/ prefix.
        string tStr = string.Empty;
        switch (_this)
        {
            // Each case lists its icon name instead of building it from the enum name, e.g.
            // Drawingbook gives ico_drawing_book and SportsBracelet gives ico_sports_bracelet.
            case ContactGiftName.Pen:
                tStr = "ico_pen";
                break;
            case ContactGiftName.Books:
                tStr = "ico_books";
                break;
            case ContactGiftName.SportsBracelet:
                tStr = "ico_sports_bracelet";
                break;
            case ContactGiftName.Shoes:
                tStr = "ico_shoes";
                break;
            case ContactGiftName.Keyboard:
                tStr = "ico_keyboard";
                break;
            case ContactGiftName.Mobile:
                tStr = "ico_mobile";
                break;
            case ContactGiftName.Rose:
                tStr = "ico_rose";
                break;           
            case ContactGiftName.Perfume:
                tStr = "ico_perfume";
                break;
            case ContactGiftName.Watch:
                tStr = "ico_watch";
                break;
            case ContactGiftName.Chocklate:
                tStr = "ico_chocklate";
                break;
            case ContactGiftName.Cake:
                tStr = "ico_cake";
                break;
            case ContactGiftName.Backpack:
                tStr = "ico_backpack";
                break;
            case ContactGiftName.Camera:
                tStr = "ico_camera";
                break;
            case ContactGiftName.CDPlayer:
                tStr = "ico_cdplayer";
                break;
            case ContactGiftName.Earphone:
                tStr = "ico_earphone";
                break;
            case ContactGiftName.Speaker:
                tStr = "ico_speaker";
                break;
            case ContactGiftName.Drawingbook:
                tStr = "ico_drawing_book";
                break;
            case ContactGiftName.Watercolor:
                tStr = "ico_watercolor";
                break;
            case ContactGiftName.Pottedcactus:
                tStr = "ico_potted_cactus";
                break;
            case ContactGiftName.FishTank:
                tStr = "ico_flower";
                break;
        }
        // Returns a resource path under gifts/; for example, Pen gives gifts/ico_pen.
        return "gifts/" + tStr;
    }

    /// <summary>
    /// Returns plain English labels, not localization keys. Some differ from the enum name, such as
    /// CDPlayer shown as Music Player and Chocklate as Chocolates, and unlisted gifts return an
    /// empty string.
    /// </summary>
    public static string GiftName(this ContactGiftName _this)
    {
        string tStr = string.Empty;
        switch (_this)
        {
            case ContactGiftName.Pen:
                tStr = "Pen";
                break;
            case ContactGiftName.Books:
                tStr = "Books";
                break;
            case ContactGiftName.SportsBracelet:
                tStr = "Sports bracelet";
                break;
            case ContactGiftName.Shoes:
                tStr = "Shoes";
                break;
            case ContactGiftName.Keyboard:
                tStr = "Keyboard";
                break;
            case ContactGiftName.Mobile:
                tStr = "Mobile";
                break;
            case ContactGiftName.Rose:
                tStr = "Rose";
                break;
            case ContactGiftName.Perfume:
                tStr = "Perfume";
                break;
            case ContactGiftName.Watch:
                tStr = "Watch";
                break;
            case ContactGiftName.Chocklate:
                tStr = "Chocolates";
                break;
            case ContactGiftName.Cake:
                tStr = "Cake";
                break;
            case ContactGiftName.Backpack:
                tStr = "Backpack";
                break;
            case ContactGiftName.Camera:
                tStr = "Camera";
                break;
            case ContactGiftName.CDPlayer:
                tStr = "Music Player";
                break;
            case ContactGiftName.Earphone:
                tStr = "Earphone";
                break;
            case ContactGiftName.Speaker:
                tStr = "Speaker";
                break;
            case ContactGiftName.Drawingbook:
                tStr = "Drawing book";
                break;
            case ContactGiftName.Watercolor:
                tStr = "Watercolor";
                break;
            case ContactGiftName.Pottedcactus:
                tStr = "Potted cactus";
                break;
            case ContactGiftName.FishTank:
                tStr = "Fish tank";
                break;
        }

        return tStr;
    }

    /// <summary>
    /// Returns localization keys for gift names for the caller to resolve, or an empty string for
    /// unlisted gifts. Keys do not always follow the enum name; Earphone uses the plural earphones
    /// and SportsBracelet uses sportbracelet.
    /// </summary>
    public static string GiftNameLanguage(this ContactGiftName _this)
    {
        string tStr = string.Empty;
        switch (_this)
        {
            case ContactGiftName.Pen:
                tStr = "txt_contact_gift_pen";
                break;
            case ContactGiftName.Books:
                tStr = "txt_contact_gift_books";
                break;
            case ContactGiftName.SportsBracelet:
                tStr = "txt_contact_gift_sportbracelet";
                break;
            case ContactGiftName.Shoes:
                tStr = "txt_contact_gift_shoes";
                break;
            case ContactGiftName.Keyboard:
                tStr = "txt_contact_gift_keyboard";
                break;
            case ContactGiftName.Mobile:
                tStr = "txt_contact_gift_mobile";
                break;
            case ContactGiftName.Rose:
                tStr = "txt_contact_gift_rose";
                break;
            case ContactGiftName.Perfume:
                tStr = "txt_contact_gift_perfume";
                break;
            case ContactGiftName.Watch:
                tStr = "txt_contact_gift_watch";
                break;
            case ContactGiftName.Chocklate:
                tStr = "txt_contact_gift_chocolate";
                break;
            case ContactGiftName.Cake:
                tStr = "txt_contact_gift_cake";
                break;
            case ContactGiftName.Backpack:
                tStr = "txt_contact_gift_backpack";
                break;
            case ContactGiftName.Camera:
                tStr = "txt_contact_gift_camera";
                break;
            case ContactGiftName.CDPlayer:
                tStr = "txt_contact_gift_musicplayer";
                break;
            case ContactGiftName.Earphone:
                tStr = "txt_contact_gift_earphones";
                break;
            case ContactGiftName.Speaker:
                tStr = "txt_contact_gift_speaker";
                break;
            case ContactGiftName.Drawingbook:
                tStr = "txt_contact_gift_drawingbook";
                break;
            case ContactGiftName.Watercolor:
                tStr = "txt_contact_gift_watercolor";
                break;
            case ContactGiftName.Pottedcactus:
                tStr = "txt_contact_gift_pottedcactus";
                break;
            case ContactGiftName.FishTank:
                tStr = "txt_contact_gift_fishtank";
                break;
        }

        return tStr;
    }
}

public static class ContactTalkExtentations
{
    /// <summary>
    /// Chooses an emoji reply to an incoming emoji by building a new candidate list for each case
    /// and picking from it with GetRandomItem. Emojis with no case, including reply emojis such as
    /// Img_011, fall back to Img_001.
    /// </summary>
    public static ContactMsgEmojiType ImgReply(this ContactMsgEmojiType _this)
    {
        switch (_this)
        {
            case ContactMsgEmojiType.Img_002:
            case ContactMsgEmojiType.Img_003:
            {
                // Img_002 and Img_003 share the same two candidates.
                return new List<ContactMsgEmojiType>()
                    {ContactMsgEmojiType.Img_011, ContactMsgEmojiType.Img_014}.GetRandomItem();
            }
            // Img_004 and Img_005 can each answer with the other, or with Img_015 or Img_012.
            case ContactMsgEmojiType.Img_004:
            {
                return new List<ContactMsgEmojiType>()
                        {ContactMsgEmojiType.Img_005, ContactMsgEmojiType.Img_015, ContactMsgEmojiType.Img_012}
                    .GetRandomItem();
            }
            case ContactMsgEmojiType.Img_005:
            {
                return new List<ContactMsgEmojiType>()
                        {ContactMsgEmojiType.Img_004, ContactMsgEmojiType.Img_015, ContactMsgEmojiType.Img_012}
                    .GetRandomItem();
            }
            case ContactMsgEmojiType.Img_008:
            {
                return new List<ContactMsgEmojiType>()
                    {ContactMsgEmojiType.Img_011, ContactMsgEmojiType.Img_014, ContactMsgEmojiType.Img_013}
                    .GetRandomItem();
            }
            case ContactMsgEmojiType.Img_001:
            case ContactMsgEmojiType.Img_006:
            case ContactMsgEmojiType.Img_007:
            {
                // Img_001, Img_006 and Img_007 share one list of three candidates.
                return new List<ContactMsgEmojiType>()
                    {ContactMsgEmojiType.Img_015, ContactMsgEmojiType.Img_014, ContactMsgEmojiType.Img_011}
                    .GetRandomItem();
            }
            default:
            {
                return ContactMsgEmojiType.Img_001;
            }
        }
    }

    /// <summary>
    /// The receiver is never read, so only the two hands decide. When BotResult reports that the
    /// bot's hand beats ours, the pick is Img_004 or Img_015; ties and our wins draw from the
    /// six-item list.
    /// </summary>
    public static ContactMsgEmojiType gameResult(this ContactMsgEmojiType _this, CallMsgGameVale pOurResut,
        CallMsgGameVale pBotResut)
    {
        // The extension is called in static form, so pOurResut becomes BotResult's receiver.
        bool tBool = BotResult(pOurResut, pBotResut);
        if (tBool)
        {
            return new List<ContactMsgEmojiType>() {ContactMsgEmojiType.Img_004, ContactMsgEmojiType.Img_015}
                .GetRandomItem();
        }
        return new List<ContactMsgEmojiType>()
        {
            ContactMsgEmojiType.Img_002, ContactMsgEmojiType.Img_003, ContactMsgEmojiType.Img_012,
            ContactMsgEmojiType.Img_013, ContactMsgEmojiType.Img_008, ContactMsgEmojiType.Img_005
        }.GetRandomItem();
    }

    /// <summary>
    /// 我是否会胜利
    /// </summary>
    /// <param name="pBotVale"></param>
    /// <returns></returns>
    public static bool BotResult(this CallMsgGameVale _this, CallMsgGameVale pBotVale)
    {
        // Starts from the enum-order comparison, which decides only the pairs the branches below
        // do not cover, such as equal hands, which give false.
        bool tBool = false;
        if (pBotVale > _this)
        {  
            tBool = true;
        }

        // For two different hands among Stone, Scissors and Cloth, these branches give true
        // exactly when pBotVale beats _this: Cloth beats Stone, Stone beats Scissors and Scissors
        // beats Cloth. Example: bot Stone against Scissors gives true, and bot Stone against Cloth
        // gives false.
        if (pBotVale == CallMsgGameVale.Cloth && _this == CallMsgGameVale.Scissors)
        {
            tBool = false;
        }
        else if (pBotVale == CallMsgGameVale.Cloth && _this == CallMsgGameVale.Stone)
        {
            tBool = true;
        }
        else if (pBotVale == CallMsgGameVale.Stone && _this == CallMsgGameVale.Scissors)
        {
            tBool = true;
        }
        else if (pBotVale == CallMsgGameVale.Stone && _this == CallMsgGameVale.Cloth)
        {
            tBool = false;
        }
        else if (pBotVale == CallMsgGameVale.Scissors && _this == CallMsgGameVale.Stone)
        {
            tBool = false;
        }
        else if (pBotVale == CallMsgGameVale.Scissors && _this == CallMsgGameVale.Cloth)
        {
            tBool = true;
        }

        return tBool;
    }

    public static string MsgTextLanguage(this ContactMsgTextType _this)
    {
        // Builds the key from the enum's integer value padded to three digits, so 12 gives
        // txt_contact_msg_012. Unlike the other helpers here, it returns the text resolved by
        // GameLocalization.Get rather than the key.
        int tIndex = (int)_this;
        var tName = String.Format("txt_contact_msg_{0:D3}", tIndex);
        return GameLocalization.Get(tName);
    }

    /// <summary>
    /// The reply is a pair of enum Type and integer value, so one return type can carry either a
    /// text reply or an emoji reply, and callers tell them apart by the Type.
    /// </summary>
    public static Pair<Type,int> TextReply(this ContactMsgTextType _this)
    {
        // Shared pool for the cases that answer with a random emoji; it is rebuilt on every call.
        var emojiReplys = new List<Pair<Type, int>>()
        {
            new Pair<Type, int>(ContactMsgEmojiType.Img_011.GetType(), (int) ContactMsgEmojiType.Img_011),
            new Pair<Type, int>(ContactMsgEmojiType.Img_014.GetType(), (int) ContactMsgEmojiType.Img_014),
            new Pair<Type, int>(ContactMsgEmojiType.Img_015.GetType(), (int) ContactMsgEmojiType.Img_015)
        };
        switch (_this)
        {
            case ContactMsgTextType.Text_001:
            {
                // CCTool.RandomBool chooses between replying with Text_002 and with Img_015;
                // Text_011 below does the same.
                if (CCTool.RandomBool)
                {
                    return new Pair<Type, int>(ContactMsgTextType.Text_002.GetType(),
                        (int) ContactMsgTextType.Text_002);
                }

                return new Pair<Type, int>(ContactMsgEmojiType.Img_015.GetType(), (int) ContactMsgEmojiType.Img_015);
            }
            case ContactMsgTextType.Text_002:
            {
                // Text_002 answers with either itself or Text_001.
                if (CCTool.RandomBool)
                {
                    return new Pair<Type, int>(ContactMsgTextType.Text_002.GetType(),
                        (int) ContactMsgTextType.Text_002);
                }

                return new Pair<Type, int>(ContactMsgTextType.Text_001.GetType(), (int) ContactMsgTextType.Text_001);
            }
            case ContactMsgTextType.Text_003:
            {
                // Text_003 always echoes itself.
                return new Pair<Type, int>(ContactMsgTextType.Text_003.GetType(), (int) ContactMsgTextType.Text_003);
            }
            case ContactMsgTextType.Text_004:
            {
                // Text_004, Text_005, Text_012 and Text_013 all draw from emojiReplys.
                return emojiReplys.GetRandomItem();
            }
            case ContactMsgTextType.Text_005:
            {
                return emojiReplys.GetRandomItem();
            }
            // Text_009 and Text_010 each have one fixed emoji reply.
            case ContactMsgTextType.Text_009:
            {
                return new Pair<Type, int>(ContactMsgEmojiType.Img_015.GetType(), (int) ContactMsgEmojiType.Img_015);
            }
            case ContactMsgTextType.Text_010:
            {
                return new Pair<Type, int>(ContactMsgEmojiType.Img_005.GetType(), (int) ContactMsgEmojiType.Img_005);
            }
            case ContactMsgTextType.Text_011:
            {
                if (CCTool.RandomBool)
                {
                    return new Pair<Type, int>(ContactMsgTextType.Text_002.GetType(),
                        (int) ContactMsgTextType.Text_002);
                }

                return new Pair<Type, int>(ContactMsgEmojiType.Img_015.GetType(), (int) ContactMsgEmojiType.Img_015);
            }
            case ContactMsgTextType.Text_012:
            {
                return emojiReplys.GetRandomItem();
            }
            case ContactMsgTextType.Text_013:
            {
                return emojiReplys.GetRandomItem();
            }
        }

        // A text type with no case returns null, so callers must handle a missing reply.
        return null;
    }
}

#endregion
