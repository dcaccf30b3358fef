/*
 * Lazily created singleton that owns a "__AppSound" master object and one sound group per
 * eSoundAssetType value. All of these are built on the first static access. The static getters
 * return the BGM, SE and Voice groups cast to their types. SetMasterVolumeRate sends a rate to all
 * three groups, and GetMasterVolumeRate reads it back from BGM only. Execution has to be called
 * every frame so each group runs its Exection. Release disposes the groups, deletes the master
 * object and clears the instance, so the next static call builds everything again.
 */
using UnityEngine;

public class AppAssetSoundManager : aeBase
{
	/// <summary> マスターオブジェクトの名前 </summary>
	private const string MASTER_OBJECT_NAME = "__AppSound";

	/// <summary>
	/// Cleared in Dispose, which lets GetInstance create a new manager afterwards.
	/// </summary>
	static AppAssetSoundManager m_instance = null;
	
	/// <summary> マスター用オブジェクト </summary>
	GameObject m_master_object = null;
	/// <summary> 各グループ </summary>
	AppAssetSoundBase[] m_groups = null;

	/// <summary> インスタンスの取得 </summary>
	static private AppAssetSoundManager GetInstance()
	{
		// The first caller constructs the manager and Make builds the master object and all groups
		// before the instance is returned.
		if( m_instance == null )
		{
			m_instance = new AppAssetSoundManager();
			m_instance.Make();
		}

		return m_instance;
	}
	
	/// <summary> 終了処理 </summary>
	public static new void Release()
	{
		// Does nothing if no static access has created the manager yet.
		if( m_instance != null )
		{
			m_instance.Dispose();
		}
	}
	
	/// <summary> 終了処理 </summary>
	public override void Dispose()
	{
		base.Dispose();

		// Each group is disposed before the array is dropped so that its own objects are released.
		if( m_groups != null )
		{
			for( int i=0; i<m_groups.Length; ++i )
			{
				m_groups[i].Dispose();
				m_groups[i] = null;
			}
			
			m_groups = null;
		}
		
		if( m_master_object != null )
		{
			aeGameObject.Delete( m_master_object );
			m_master_object = null;
		}
		
		// Clearing the static reference is what lets a later GetInstance rebuild from scratch.
		m_instance = null;
	}
	
	/// <summary> マスター用オブジェクトの作成 </summary>
	private void Make()
	{
		// The null checks make a second Make call reuse existing objects instead of creating
		// duplicates.
		if( m_master_object == null )
		{
			m_master_object = aeGameObject.Create( MASTER_OBJECT_NAME );
			
			// パフォーマンス処理などで削除されないようにします
			aeGameObject.DontDeleteOnLoad( m_master_object );
		}
		
		if( m_groups == null )
		{
			// 各サウンドタイプ数の取得
			int type_max = System.Enum.GetValues( typeof(eSoundAssetType) ).Length;
			
			// サウンド数作成
			m_groups = new AppAssetSoundBase[type_max];
			// Slot i is matched against the enum's int values. This relies on eSoundAssetType
			// holding just BGM, SE and Voice, numbered from 0 up to its count.
			for( int i=0; i<m_groups.Length; ++i )
			{
				// タイプに合わせて作成していく
				switch( i )
				{
				case(int)eSoundAssetType.BGM:
					m_groups[i] = new AppAssetSoundBGM();
					break;
				case(int)eSoundAssetType.SE:
					m_groups[i] = new AppAssetSoundSE();
					break;
				case(int)eSoundAssetType.Voice:
					m_groups[i] = new AppAssetSoundVoice();
					break;
				}
				
				// 各サウンドの再生処理の作成
				m_groups[i].Create( m_master_object );
			}
		}
	}

	/// <summary> 各サウンドグループの取得 </summary>
	private AppAssetSoundBase GetSoundGroup( int index )
	{
		// Index is not range-checked; callers pass only enum values cast to int.
		if( m_groups == null ) return null;
		if( m_groups[index] == null ) return null;

		return m_groups[index];
	}
	
	/// <summary> BGM </summary>
	public static AppAssetSoundBGM GetBGM()
	{
		AppAssetSoundManager manager = GetInstance();
		AppAssetSoundBase	 group   = manager != null ? manager.GetSoundGroup( (int)eSoundAssetType.BGM ) : null;
		return group != null ? (AppAssetSoundBGM)group : null;
	}
	/// <summary> SE </summary>
	public static AppAssetSoundSE GetSE()
	{
		AppAssetSoundManager manager = GetInstance();
		AppAssetSoundBase	 group   = manager != null ? manager.GetSoundGroup( (int)eSoundAssetType.SE ) : null;
		return group != null ? (AppAssetSoundSE)group : null;
	}
	/// <summary> Voice </summary>
	public static AppAssetSoundVoice GetVoice()
	{
		AppAssetSoundManager manager = GetInstance();
		AppAssetSoundBase	 group   = manager != null ? manager.GetSoundGroup( (int)eSoundAssetType.Voice ) : null;
		return group != null ? (AppAssetSoundVoice)group : null;
	}
	
	/// <summary>
	/// All three groups get the same rate, which is why GetMasterVolumeRate can read it from BGM
	/// alone.
	/// </summary>
	public static void SetMasterVolumeRate( float master_rate )
	{
		GetBGM().SetMasterVolumeRate( master_rate );
		GetSE().SetMasterVolumeRate( master_rate );
		GetVoice().SetMasterVolumeRate( master_rate );
	}
	public static float GetMasterVolumeRate()
	{
		return GetBGM().GetMasterVolumeRate();
	}
	
	/// <summary> フレーム周期 </summary>
	public static void Execution()
	{
		// Also creates the manager if it did not exist yet, so the first frame call builds all
		// groups.
		AppAssetSoundManager manager = GetInstance();
		
		manager.UpDate();
	}
	
	/// <summary> フレーム周期 </summary>
	public void UpDate()
	{
		if( m_groups != null )
		{
			for( int i=0; i<m_groups.Length; ++i )
			{
				m_groups[i].Exection();
			}
		}
	}
}
