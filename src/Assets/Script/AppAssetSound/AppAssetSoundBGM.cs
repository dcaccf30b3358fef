/*
 * Sound group for background music, with 2 channels under a "__AppBGM" group object. Each public
 * method looks up the name as a BGM asset, logs a warning and returns -1 if the asset is missing,
 * and otherwise passes the built sound data to the matching base method. The sound data always
 * uses zero position, no transform and no callback.
 */
using UnityEngine;

public class AppAssetSoundBGM : AppAssetSoundBase
{
	/// <summary> 同時再生可能数 </summary>
	private const int CHANNEL_MAX = 2;
	/// <summary> グループオブジェクト名 </summary>
	private const string GROUP_OBJECT_NAME = "__AppBGM";
	
	/// <summary> 終了処理 </summary>
	public override void Dispose()
	{
		// 継承元の処理
		base.Dispose();
	}
	
	/// <summary> 作成処理 </summary>
	public override void Create( GameObject master_object )
	{
		// Called from the manager's Make with the shared master object.
		Generate( master_object, CHANNEL_MAX, GROUP_OBJECT_NAME );
	}
	
	
	/// <summary> サウンドデータの作成 </summary>
	protected aeSound.stSoundData GetSoundData( AppSoundAsset.SoundAssetData asset_data )
	{
		// Kept as a typed local so that null matches the CallBack parameter of CreateSoundData.
		aeSound.stSoundData.CallBack call_back = null;

		return CreateSoundData( asset_data,
								m_master_volume_rate, // マスター調整ボリューム
								m_group_volume_rate, // グループ調整ボリューム
								Vector3.zero, // 常に平行移動
								null, // 常に平行移動のため無し
								call_back ); // 通常再生のため無し
	}
	
	/// <summary> 普通に鳴らす </summary>
	public long Play( string name )
	{
		// A missing asset is reported with -1 rather than a base result.
		AppSoundAsset.SoundAssetData data = AppSoundAsset.GetSound( eSoundAssetType.BGM, name );
		if( data == null )
		{
			aeDebug.Warning( "asset_data is null name:"+name );
			return -1;
		}
		
		if( data == null )
		{
			return -1;
		}
	
		// The sound data is built fresh on every call, so the current master and group volume
		// rates apply.
		return Play( GetSoundData( data ) );
	}

	/// <summary>
	/// The fade time goes unchanged to the base FadeIn.
	/// </summary>
	public long FadeIn( string name, float fade_time )
	{
		AppSoundAsset.SoundAssetData asset_data = AppSoundAsset.GetSound( eSoundAssetType.BGM, name );
		if( asset_data == null )
		{
			aeDebug.Warning( "asset_data is null name:"+name );
			return -1;
		}
		
		return base.FadeIn( GetSoundData( asset_data ), fade_time );
	}
	
	/// <summary>
	/// Builds sound data for the named BGM and hands it to the base FadeOut with the fade time.
	/// </summary>
	public long FadeOut( string name, float fade_time )
	{
		AppSoundAsset.SoundAssetData asset_data = AppSoundAsset.GetSound( eSoundAssetType.BGM, name );
		if( asset_data == null )
		{
			aeDebug.Warning( "asset_data is null name:"+name );
			return -1;
		}
		
		return base.FadeOut( GetSoundData( asset_data ), fade_time );
	}

	/// <summary>
	/// Passes handle_id and time unchanged to the base ChangePlay along with the new BGM's sound
	/// data.
	/// </summary>
	public long Change( long handle_id, string name, float time )
	{
		AppSoundAsset.SoundAssetData asset_data = AppSoundAsset.GetSound( eSoundAssetType.BGM, name );
		if( asset_data == null )
		{
			aeDebug.Warning( "asset_data is null name:"+name );
			return -1;
		}
		
		return base.ChangePlay( handle_id, GetSoundData( asset_data ), time );
	}	
}
