/*
 * Holds two sprite-info variants that feed digit and symbol rectangles into a UI atlas.
 * AppNumberData is serializable and configured by sprite names. Once InitializeNumberData supplies
 * an atlas, it registers those names and copies each named sprite's rectangle into the base class
 * fields, which the base addSprite later turns into atlas entries. AppNumberPackageSpriteInfo uses
 * fixed digit names and lays the ten digits out on a grid sized by values from a key-based table.
 * Both rely on the base constructor calling init before their own constructor bodies run.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The name fields come from serialized data; a null or empty name switches its sprite off.
/// </summary>
[Serializable]
public class AppNumberData : AppNumberSpriteInfo
{
    public string FRONT_SPRITE_NAME;
    public string BACK_SPRITE_NAME;
    public string COMMA_SPRITE_NAME;
    public string ZERO_SPRITE_NAME;
    public string SLASH_SPRITE_NAME;
    private UIAtlas m_atlas;

    /// <summary>
    /// Width that GetMaxWidth reports; it starts at zero and only ever grows.
    /// </summary>
    private int m_sprite_width;

    /// <summary>
    /// The base constructor runs init here, while m_atlas and the names are still unset, so nothing
    /// is registered until InitializeNumberData runs.
    /// </summary>
    public AppNumberData() : base() { }

    public void InitializeNumberData(UIAtlas atlas)
    {
        m_atlas = atlas;
        // Must run before addSprite, since this is the call that actually fills the names and
        // rectangles.
        init();
    }

    protected override void init()
    {
        {
            // ,画像
            if (COMMA_SPRITE_NAME != null
            && COMMA_SPRITE_NAME != string.Empty)
            {
                // ,のName
                this.setCommaSpriteName( COMMA_SPRITE_NAME );

                // The named sprite's atlas rectangle becomes the position and size that
                // addCommaSprite later reads; a nonzero size is what lets that sprite be emitted.
                UISpriteData sprite_data = m_atlas.GetSprite(COMMA_SPRITE_NAME);

                m_startCommaPos = new Vector2((float)sprite_data.x, (float)sprite_data.y);
                m_commaSize = new Vector2((float)sprite_data.width, (float)sprite_data.height);
            }
        }

        {
            // 前の画像
            if (FRONT_SPRITE_NAME != null
            && FRONT_SPRITE_NAME != string.Empty)
            {
                // 前のName
                this.setFrontImageSpriteName(FRONT_SPRITE_NAME);

                UISpriteData sprite_data = m_atlas.GetSprite(FRONT_SPRITE_NAME);

                m_frontImagePos = new Vector2((float)sprite_data.x, (float)sprite_data.y);
                m_frontImageSize = new Vector2((float)sprite_data.width, (float)sprite_data.height);
            }
        }

        {
            // 後ろの画像
            if (BACK_SPRITE_NAME != null
            && BACK_SPRITE_NAME != string.Empty)
            {
                // 後ろのName
                this.setBackImageSpriteName(BACK_SPRITE_NAME);

                UISpriteData sprite_data = m_atlas.GetSprite(BACK_SPRITE_NAME);

                m_backImagePos = new Vector2((float)sprite_data.x, (float)sprite_data.y);
                m_backImageSize = new Vector2((float)sprite_data.width, (float)sprite_data.height);

            }
        }
        {
            // /画像
            if (SLASH_SPRITE_NAME != null
            && SLASH_SPRITE_NAME != string.Empty)
            {
                // /のName
                this.setSlashImageSpriteName(SLASH_SPRITE_NAME);

                UISpriteData sprite_data = m_atlas.GetSprite(SLASH_SPRITE_NAME);

                m_slashImagePos = new Vector2((float)sprite_data.x, (float)sprite_data.y);
                m_slashImageSize = new Vector2((float)sprite_data.width, (float)sprite_data.height);

            }
        }

        {
            // Digit names are built only when a zero sprite name is set.
            if (ZERO_SPRITE_NAME != null
            && ZERO_SPRITE_NAME != string.Empty)
            {
                this.SetNumberSpriteNames();
            }
        }
    }

    public void ChangeNumberSpriteNames(string change_name)
    {
        // For example, change_name "num" gives "num_0". The ten names are rebuilt only when that
        // differs from the current zero name, so repeating the same name does nothing.
        string new_zero_name = change_name + "_0";
        if (new_zero_name != this.ZERO_SPRITE_NAME)
        {
            this.ZERO_SPRITE_NAME = new_zero_name;
            this.SetNumberSpriteNames();
        }
    }

    /// <summary>
    /// Derives the ten digit names from the zero name by dropping its last character and appending
    /// the digit, so "num_0" yields "num_1" through "num_9" under keys 0 to 9. The name built after
    /// 9 is discarded when the loop ends.
    /// </summary>
    private void SetNumberSpriteNames()
    {
        int sprite_id = 0;
        string sprite_name = this.ZERO_SPRITE_NAME;
        do
        {
            setNumberSpriteName(sprite_id, sprite_name);
            ++sprite_id;
            sprite_name = sprite_name.Substring(0, this.ZERO_SPRITE_NAME.Length - 1) + sprite_id;

            UISpriteData sprite_data = m_atlas.GetSprite(this.ZERO_SPRITE_NAME);

            // m_sprite_width keeps the larger of its current value and the looked-up sprite's
            // width.
            if (sprite_data.width > m_sprite_width)
            {
                m_sprite_width = sprite_data.width;
            }
        } while (sprite_id < 10);

        {
            // 数値の一番最初の画像
            UISpriteData sprite_data = m_atlas.GetSprite(this.ZERO_SPRITE_NAME);

            // The digit layout starts at the zero sprite's rectangle; the base addNumberSprite
            // steps right from this point.
            m_startNumberPos = new Vector2((float)sprite_data.x, (float)sprite_data.y);
            m_numberSize = new Vector2((float)sprite_data.width, (float)sprite_data.height);
        }
    }

    public int GetMaxWidth()
    {
        return m_sprite_width;
    }
}

public class AppNumberPackageSpriteInfo : AppNumberSpriteInfo
{
    /// <summary>
    /// Prefix for the fixed digit names, suffixed with 0 to 9 by init.
    /// </summary>
    private const string NUMBER_SPRITE_NAME = "AL_NumberPackageSpriteInfo";
    private const string NUMBER_UV_W = "UV_W";
    private const string NUMBER_UV_H = "UV_H";

    /// <summary>
    /// Table holding the UV_W and UV_H cell sizes that addNumberSprite reads.
    /// </summary>
    private Hashtable m_numberJson;

    public AppNumberPackageSpriteInfo(string number_key)
        : base()
    {
        // Assigned after the base constructor has already run init, which does not read it.
        this.m_numberJson = loadNumberJson(number_key);
    }

    #region AppNumberSpriteInfoInterface実装

    protected override void init()
    {
        for (int i = 0; i < 10; ++i)
        {
            this.setNumberSpriteName(i, AppNumberPackageSpriteInfo.NUMBER_SPRITE_NAME + i);
        }
    }

    protected override void addNumberSprite(UIAtlas atlas)
    {
        // Each guard returns without adding any sprite: a missing material, texture or table, or
        // cell sizes not stored as ints.
        if (atlas.spriteMaterial == null) return;

        Texture texture = atlas.spriteMaterial.mainTexture;

        if (texture == null) return;

        if (m_numberJson == null) return;
        if (!(m_numberJson[NUMBER_UV_W] is int) || !(m_numberJson[NUMBER_UV_H] is int)) return;

        int texW = texture.width;
        m_numberSize.x = (int)m_numberJson[NUMBER_UV_W];
        m_numberSize.y = (int)m_numberJson[NUMBER_UV_H];
        // 横と縦に数値が入っている数
        int w_n = (int)(texW / m_numberSize.x);

        // w_n is how many cells fit across the texture. For a 128-wide texture with 32-wide cells
        // it is 4, so digit 6 sits at column 2, row 1, that is 64 right of and one cell height
        // below m_startNumberPos. A cell wider than the texture gives 0, and nothing is added.
        if (w_n > 0)
        {
            // 数値画像１つずつ作って登録していく
            UISpriteData sprite_data = null;
            string sprite_name;

            int x = 0;
            int y = 0;

            for (int n = 0; n < 10; ++n)
            {
                x = n % w_n;
                y = n / w_n;
                sprite_data = new UISpriteData();
                sprite_name = this.getSpriteNameToNumber(n);

                // A digit with no registered name is still added as a default UISpriteData, so
                // each call that passes the guards adds ten entries.
                if (sprite_name != null)
                {
                    sprite_data.name = sprite_name;
                    sprite_data.x = (int)(m_startNumberPos.x + x * m_numberSize.x);
                    sprite_data.y = (int)(m_startNumberPos.y + y * m_numberSize.y);
                    sprite_data.width = (int)m_numberSize.x;
                    sprite_data.height =(int) m_numberSize.y;
                }

                // アトラスに登録
                atlas.spriteList.Add(sprite_data);
            }
           
        }


    }
    #endregion

    #region AppNumberPackageSpriteInfo関数

    private Hashtable loadNumberJson(string key)
    {
        Hashtable ret = new Hashtable();
        // Returns null for a null key and a new Hashtable otherwise.
        if (key == null) return null;
        return ret;
    }

    #endregion
}
