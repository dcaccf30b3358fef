/// <summary>
/// スキルデータヘルパー
/// </summary>
public class AppSkillDataHelper : aeObjectTask 
{
    /// <summary>
    /// スキルの種類
    /// </summary>
    public enum eSkillType
    { 
        Attack = 1,       // 攻撃
        Poison,           // 毒
        ExpandingScope,   // 攻撃範囲拡大
        StrengtheningWeapons, // 両手持ち強化
        Sniper,          // スナイパー化
        Infinite,           // 無限の武器
        CondensationBullets, // ビームボム化
        EntireAttack, //全体攻撃
        KnockBack,  // 吹き飛び
        ReloadAmmo, //リロード
        RapidWeapon, //連射
        Comfort, //リカバリートラップ
        SkillResuscitation, //スキル復活
        StrengtheningBack, //後方強化
        EffectStop, //効果停止
        Slow, //鈍足攻撃
        Stop, //スタン効果追加

    }

    /// <summary>
    /// 武器の種類
    /// </summary>
    public enum eBubleAttackType
    {
        /// <summary>
        /// Initialize loads data only for values 1 to 4, SingleShoot through BomShoot. ALL (99) and
        /// All (100) are distinct values, and AppDeckHelper compares only against ALL.
        /// </summary>
        None = -1,
        OtherWeaponDamage,
        SingleShoot,
        ContinuouslyShoot,
        ChargeShoot,
        BomShoot,
        TotalAttack,
        PoisonDamage,
        ALL = 99,
        All = 100,
    }

    /// <summary>
    /// レアリティ
    /// </summary>
    public enum eReality
    { 
        /// <summary>
        /// Values start at 1, so stored integer rarities can be cast directly; SSR (4) has no case
        /// in AppDeckHelper's sell or synthesis switches.
        /// </summary>
        N = 1,
        R,
        SR,
		SSR,
    }
 
    private static AppSkillDataHelper m_instance;

    private System.Collections.Generic.Dictionary<string,AppBubleData> m_buble_data_cache;

    #region Methods
    /// <summary>
    /// The private constructor registers this object as a task at PRIORITY and creates the cache
    /// before Initialize fills it.
    /// </summary>
    private AppSkillDataHelper()
    {
        aeObjectTaskManager.GetInstance().RegistTask( this,PRIORITY );
        m_buble_data_cache  = new System.Collections.Generic.Dictionary<string, AppBubleData>();
        Initialize();
    }

    public override void Initialize()
    {
        base.Initialize();
        // Loads the AppBubleData asset at SAVE_PATH/name for each type, for example
        // SAVE_PATH/ChargeShoot. Calling this again on the same instance would add duplicate keys,
        // which Dictionary.Add rejects.
        for (int i=1;i<5;i++) {
            var type = ((eBubleAttackType)i).ToString();
            var data = aeResource.Load<AppBubleData>( aeResource.eTag.None,AppBubleData.SAVE_PATH + '/' + type);
            m_buble_data_cache.Add(type, data );
        }
    }
    
    public AppBubleData GetBubleData( string name ) {
        // Names outside the four loaded types, such as "TotalAttack", throw KeyNotFoundException.
        return m_buble_data_cache[ name ];
    }

    /// <summary>
    /// インスタンス取得
    /// </summary>
    /// <returns></returns>
    public static AppSkillDataHelper GetInstance()
    {
        // The instance is created lazily on first access and reused afterwards.
        if (null == m_instance) {
            m_instance = new AppSkillDataHelper();
        }
        return m_instance;
    }
    #endregion

    #region Callbacks
    private const int PRIORITY = 100;
    #endregion
}
