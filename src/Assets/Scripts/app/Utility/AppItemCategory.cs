/*
 * Turns reward category values into display names and counting units by indexing fixed string
 * arrays with the enum value. Out-of-range values get fallback text. For Card and GalleryItem with
 * an item ID, the name comes from master data and is wrapped in 【】. GetItemCategory converts a raw
 * integer into the enum and falls back to None.
 */
using System;
using UnityEngine;

public class AppItemCategory : aeBase 
{
	// 報酬カテゴリー
	public enum eItemCategoryID
	{
		/// <summary>
		/// Each value is an index into ITEM_NAME and ITEM_UNIT_NAME, so both arrays must keep this
		/// order and length, currently 10 entries each.
		/// </summary>
		None = 0,
        Stone,              // 聖石
        StoneFree,          // 無料聖石
		Money,              // コイン
		GachaPoint,         // ガチャコイン
		StaminaTicket,      // 回復アイテム
		GachaTicket,        // ガチャチケ
		ContinueTicket,     // 復活アイテム
		Card,               // カード
        GalleryItem,        // ギャラリーアイテム
	};
    private const string UNKNOWN_CARD = "不明なカード";
    private const string UNKNOWN_GALLERY_ITEM = "不明な装飾";
    private const string UNKNOWN_CATEGORY_NAME = "不明なアイテム";

    //----------------------------------
    // 名称指定
    //----------------------------------
    private static readonly string[] ITEM_NAME = {
        "無指定",
        "聖石",
        "聖石",
        "コイン",
        "ガチャコイン",
        "回復の雫",
        "ガチャチケ",
        "復活の雫",
        "カード",
        "ギャラリーアイテム",
    };


    //----------------------------------
    // 名称指定
    //----------------------------------
    private static readonly string[] ITEM_UNIT_NAME = {
        "個",
        "個",
        "個",
        "枚",
        "枚",
        "個",
        "枚",
        "個",
        "枚",
        "個",
    };

    //----------------------------------
    // 報酬アイテムの名称取得
    //----------------------------------
    public static string GetItemCategoryName(eItemCategoryID category)
    {
        int i = (int)category;

        // Values outside the array, such as a cast from an unknown ID, get the unknown-item text.
        if (i < 0 || ITEM_NAME.Length <= i)
        { 
            // 不明っす
            return UNKNOWN_CATEGORY_NAME;
        }

        return ITEM_NAME[i];
    }
    public static string GetItemCategoryName(eItemCategoryID category, int item_id)
    {
        switch (category)
        {
        case eItemCategoryID.Card:
            {
                // If there is no card master entry for the ID, the unknown-card text is used,
                // still inside the brackets.
                AppMasterCard master = AppDeckHelper.GetMasterCard(item_id);
                string name = master != null ? master.GetName() : UNKNOWN_CARD;
                return string.Format("【{0}】", name);
            }
        case eItemCategoryID.GalleryItem:
            {
                // アイテムの名称取ってみて、ダメならダメ扱い
                AppGCVMasterItem master = Array.Find(AppGCVMasterData.GetInstance().GetItemList(), 
                    delegate(AppGCVMasterItem serch){ return serch.GetItemID() == item_id; });
                string name = master != null ? master.GetName() : UNKNOWN_GALLERY_ITEM;
                return string.Format("【{0}】", name);
            }
        default:
            return GetItemCategoryName(category);
        }
    }    

	//----------------------------------
    // IDから種類を取得する
	//----------------------------------
    public static eItemCategoryID GetItemCategory(int id)
    {
        // The range check uses the number of members, which assumes the values run from 0 without
        // gaps. Example: 9 gives GalleryItem, and 10 or −1 gives None.
        int length = System.Enum.GetNames(typeof(eItemCategoryID)).Length;

        if (id < 0 || id > length - 1)
        {
            return eItemCategoryID.None;
        }
        return (eItemCategoryID)System.Enum.ToObject(typeof(eItemCategoryID), id);
    }

    public static string GetItemCategoryUnitName(eItemCategoryID category)
    {
        int i = (int)category;

        // Out-of-range categories fall back to the same unit as most categories.
        if (i < 0 || ITEM_UNIT_NAME.Length <= i)
        {
            // ふつー
            return "個";
        }

        return ITEM_UNIT_NAME[i];
    }

}
