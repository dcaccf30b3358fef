/*
 * Describes where number digits and optional symbols (comma, leading image, trailing image, slash)
 * lie on an atlas texture, and appends matching sprite entries to a UI atlas. Subclasses register
 * sprite names through the protected setters into one Hashtable, keyed by the ints 0 to 9 for
 * digits and by fixed strings for the symbols. They also fill the public position and size fields.
 * addSprite then emits ten digit entries plus one entry for each symbol whose size is nonzero on
 * both axes.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public abstract class AppNumberSpriteInfo
{
    // 数値画像の始まり
    public Vector2 m_startNumberPos = new Vector2(0.0f, 0.0f);
    // 数値画像のサイズ
    public Vector2 m_numberSize = new Vector2(0.0f, 0.0f);

    // ,画像の始まり
    public Vector2 m_startCommaPos = new Vector2(0.0f, 0.0f);

    // ,画像のサイズ
    public Vector2 m_commaSize = Vector2.zero;

    // 数値画像の横の間隔
    public float m_numberSpaceWidth;

    // 表示前の画像の始まり
    public Vector2 m_frontImagePos = Vector2.zero;

    // 表示前の画像のサイズ
    public Vector2 m_frontImageSize = Vector2.zero;

    // 表示後の画像の始まり
    public Vector2 m_backImagePos = Vector2.zero;

    // 表示後の画像のサイズ
    public Vector2 m_backImageSize = Vector2.zero;

    // /画像の始まり
    public Vector2 m_slashImagePos = Vector2.zero;

    // /画像のサイズ
    public Vector2 m_slashImageSize = Vector2.zero;

    #region 関数

    // コンストラクタ
    public AppNumberSpriteInfo()
    { 
        // 初期化
        this.init();
    }

    // 数値画像の始まり
    public Vector2 startNumberPos
    {
        // These read-only properties return copies of the public Vector2 fields, since Vector2 is
        // a struct.
        get { return m_startNumberPos; }
    }

    // 数値画像のサイズ
    public Vector2 numberSize
    {
        get { return m_numberSize; }
    }


    // ,画像の始まり
    public Vector2 startCommaPos
    {
        get { return m_startCommaPos; }
    }

    // ,画像のサイズ
    public Vector2 commaSize
    {
        get { return m_commaSize; }
    }

    // 表示前の画像の始まり
    public Vector2 frontImagePos
    {
        get { return m_frontImagePos; }
    }

    // 表示前の画像のサイズ
    public Vector2 frontImageSize
    {
        get { return m_frontImageSize; }
    }

    // 表示後の画像の始まり
    public Vector2 backImagePos
    {
        get { return m_backImagePos; }
    }

    // 表示後の画像のサイズ
    public Vector2 backImageSize
    {
        get { return m_backImageSize; }
    }

    // /画像の始まり
    public Vector2 slashImagePos
    {
        get { return m_slashImagePos; }
    }

    // /画像のサイズ
    public Vector2 slashImageSize
    {
        get { return m_slashImageSize; }
    }


    // 数値の画像名を登録
    protected void setNumberSpriteName(int number, string spriteName)
    {
        // Insert or overwrite: registering the same digit again replaces its name instead of
        // throwing, as Hashtable.Add would for a duplicate key.
        if (m_table.ContainsKey(number))
        {
            m_table[number] = spriteName;
        }
        else
        {
            m_table.Add(number, spriteName);
        }
    }
    // スプライト名を登録
    protected void setCommaSpriteName(string spriteName)
    {
        // Same insert-or-overwrite rule under the "," key; int digit keys and string symbol keys
        // never collide in the shared table.
        if (m_table.ContainsKey(COMMA_TXT))
        {
            m_table[COMMA_TXT] = spriteName;
        }
        else
        {
            m_table.Add(COMMA_TXT, spriteName);
        }
    }

    // スプライト名を登録
    protected void setFrontImageSpriteName(string spriteName)
    {
        if (m_table.ContainsKey(IMAGE_FRONT_TXT))
        {
            m_table[IMAGE_FRONT_TXT] = spriteName;
        }
        else
        {
            m_table.Add(IMAGE_FRONT_TXT, spriteName);
        }
    }

    // 数値の後ろにつける画像用
    protected void setBackImageSpriteName(string spriteName)
    {
        if (m_table.ContainsKey(IMAGE_BACK_TXT))
        {
            m_table[IMAGE_BACK_TXT] = spriteName;
        }
        else
        {
            m_table.Add(IMAGE_BACK_TXT, spriteName);
        }
    }

    /// <summary>
    /// Public, unlike the other setters, but it follows the same insert-or-overwrite rule.
    /// </summary>
    public void setSlashImageSpriteName(string spriteName)
    {
        if (m_table.ContainsKey(IMAGE_SLASH_TXT))
        {
            m_table[IMAGE_SLASH_TXT] = spriteName;
        }
        else
        {
            m_table.Add(IMAGE_SLASH_TXT, spriteName);
        }
    }

    // アトラスにスプライトを追加
    public void addSprite(UIAtlas atlas)
    {
        // A null atlas adds nothing. Digits go in first, then the comma, front, back and slash,
        // each appended to atlas.spriteList in that order.
        if (atlas == null) return;

        // 数値
        addNumberSprite(atlas);

        // ，
        addCommaSprite(atlas);

        // 前に表示する画像の画像名を登録する
        addFrontSprite(atlas);

        // 後ろに表示する画像の画像名を登録する
        addBackSprite(atlas);

        // /
        addSlashSprite(atlas);
    }

    #endregion
    #region 抽象関数

    /// <summary>
    /// 初期化
    /// </summary>
    protected abstract void init();

    #endregion

    #region addSprite関連
    /// <summary>
    /// Lays the ten digits out in one row, where digit n starts at m_startNumberPos.x + n × (width
    /// + m_numberSpaceWidth). With start 0, width 20 and spacing 2, digit 3 starts at x 66; all
    /// digits share the start y and the digit size.
    /// </summary>
    protected virtual void addNumberSprite(UIAtlas atlas)
    {
       
        // 数値画像１つずつ分の領域を作る
        UISpriteData sprite_data;
        string sprite_name;
        
        for (int n = 0; n < 10; ++n)
        {
            sprite_data = new UISpriteData();
            sprite_name = this.getSpriteNameToNumber(n);
            // An entry is added even when the name is null, left with UISpriteData defaults.
            if (sprite_name != null)
            {
                //スプライトが数値画像
                sprite_data.name = sprite_name;
                sprite_data.x = (int)(m_startNumberPos.x + n * (m_numberSize.x + m_numberSpaceWidth));
                sprite_data.y = (int)m_startNumberPos.y;
                sprite_data.width = (int)m_numberSize.x;
                sprite_data.height = (int)m_numberSize.y;
            }

            // アトラスに登録
            atlas.spriteList.Add(sprite_data);
        }
    }

    private void addCommaSprite( UIAtlas atlas )
    {
        // スプライト作成しない場合が多いのでそれかの確認を入れる。
        if (m_commaSize.x == 0 || m_commaSize.y == 0) return;
      
        // Skipped when either size axis is 0, the default, so a symbol that was never configured
        // adds nothing; the size, not the name, decides this.
        UISpriteData sprite_data = new UISpriteData();
        string sprite_name = this.getCommaSpriteName();

        // With a size but no registered name, a default unnamed entry is still appended.
        if (sprite_name != null)
        {
            sprite_data.name = sprite_name;
            // The int casts truncate the float fields, so 12.7 becomes 12.
            sprite_data.x = (int)m_startCommaPos.x;
            sprite_data.y = (int)m_startCommaPos.y;
            sprite_data.width = (int)m_commaSize.x;
            sprite_data.height = (int)m_commaSize.y;
        }
        // アトラスに登録
        atlas.spriteList.Add(sprite_data);
    }

    // 数値の前により画像
    private void addFrontSprite(UIAtlas atlas)
    {
        // スプライト作成しない場合が多いのでそれかの確認を入れる。
        if (m_frontImageSize.x == 0 || m_frontImageSize.y == 0) return;

        // Same rule as the comma: emitted only with a nonzero size, copying the front position and
        // size.
        UISpriteData sprite_data = new UISpriteData();
        string sprite_name = this.getFrontImageSpriteName();

        if (sprite_name != null)
        {
            // スプライト名
            sprite_data.name = sprite_name;
            // スプライトの横軸
            sprite_data.x = (int)m_frontImagePos.x;
            // スプライトの縦軸
            sprite_data.y = (int)m_frontImagePos.y;
            // スプライトの横幅
            sprite_data.width = (int)m_frontImageSize.x;
            // スプライトの縦幅
            sprite_data.height = (int)m_frontImageSize.y;
        }

        // アトラスに登録
        atlas.spriteList.Add(sprite_data);
    }

    // 後ろにより画像
    private void addBackSprite(UIAtlas atlas)
    {
        // スプライト作成しない場合が多いのでそれかの確認を入れる。
        if (m_backImageSize.x == 0 || m_backImageSize.y == 0) return;
        
        // Same rule for the trailing image.
        UISpriteData sprite_data = new UISpriteData();
        string sprite_name = this.getBackImageSpriteName();

        if (sprite_name != null)
        {
            // スプライト名
            sprite_data.name = sprite_name;
            // スプライトの横軸
            sprite_data.x = (int)m_backImagePos.x;
            // スプライトの縦軸
            sprite_data.y = (int)m_backImagePos.y;
            // スプライトの横幅
            sprite_data.width = (int)m_backImageSize.x;
            // スプライトの縦幅
            sprite_data.height = (int)m_backImageSize.y;
        }

        // アトラスに登録
        atlas.spriteList.Add(sprite_data);
    }


    private void addSlashSprite(UIAtlas atlas)
    {
        // スプライト作成しない場合が多いのでそれかの確認を入れる。
        if (m_slashImageSize.x == 0 || m_slashImageSize.y == 0) return;
        
        // Same rule for the slash image.
        UISpriteData sprite_data = new UISpriteData();
        string sprite_name = this.getSlashSpriteName();

        if (sprite_name != null)
        {
            // スプライト名
            sprite_data.name = sprite_name;
            // スプライトの横軸
            sprite_data.x = (int)m_slashImagePos.x;
            // スプライトの縦軸
            sprite_data.y = (int)m_slashImagePos.y;
            // スプライトの横幅
            sprite_data.width = (int)m_slashImageSize.x;
            // スプライトの縦幅
            sprite_data.height = (int)m_slashImageSize.y;
        }

        // アトラスに登録
        atlas.spriteList.Add(sprite_data);
    }

    #endregion

    #region set系
    
    // スプライトの名前
    public string getSpriteNameToNumber(int n)
    {
        // Hashtable returns null for a missing key, and the as-cast gives null for a non-string,
        // so an unregistered digit yields null rather than an exception.
        return m_table[n] as string;
    }

    // スプライトの名前,
    public string getCommaSpriteName()
    {
        // Same null-for-missing rule under the comma key.
        return m_table[COMMA_TXT] as string;
    }

    #region スプライトの名前、 !追加

    /// <summary>
    /// !の画像名
    /// </summary>
    public string getFrontImageSpriteName()
    {
        return m_table[IMAGE_FRONT_TXT] as string;
    }

    /// <summary>
    /// 後の画像名
    /// </summary>
    public string getBackImageSpriteName()
    {
        return m_table[IMAGE_BACK_TXT] as string;
    }

    public string getSlashSpriteName()
    {
        return m_table[IMAGE_SLASH_TXT] as string;
    }

    #endregion
    #endregion

    #region フィールド

    /// <summary>
    /// Keys under which the symbol names are stored in m_table. m_table is created by its field
    /// initializer, which runs before the constructor body calls init, so the setters can already
    /// use it there.
    /// </summary>
    private const string COMMA_TXT = ",";
    private const string IMAGE_FRONT_TXT = "front";
    private const string IMAGE_BACK_TXT = "back";
    private const string IMAGE_SLASH_TXT = "slash";

    // 数値表示
    // 数値とスプライトの情報を取得するためのテーブル
    private Hashtable m_table = new Hashtable();

    #endregion
}
