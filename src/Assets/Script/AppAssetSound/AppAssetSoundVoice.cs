/*
 * Sound group for voices, with 8 channels under a "__AppVoice" group object. It mirrors the sound
 * effect group: chained overloads default to zero position, no target and no callback, unknown
 * names log a warning and return -1, and the base methods receive freshly built sound data. Play
 * also accepts an already looked-up SoundAssetData, and the name-based Play goes through that
 * overload, so its asset is checked for null twice. FadeIn, FadeOut and Fader take only names.
 */
using UnityEngine;

public class AppAssetSoundVoice : AppAssetSoundBase
{
	private const int CHANNEL_MAX = 8;
	private const string GROUP_OBJECT_NAME = "__AppVoice";
	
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
	protected aeSound.stSoundData GetSoundData( AppSoundAsset.SoundAssetData asset_data,
												Vector3 pos,
												Transform target,
												aeSound.stSoundData.CallBack call_back )
	{
		// Position, target and callback come from the caller, as in the sound effect group.
		return CreateSoundData( asset_data,
								m_master_volume_rate, // マスター調整ボリューム
								m_group_volume_rate, // グループ調整ボリューム
								pos, 
								target, 
								call_back );
	}

	/// <summary>
	/// Defaults: zero position, no target and no callback.
	/// </summary>
	public long Play( string name )
	{
		return Play( name, Vector3.zero, null, null );
	}
	public long Play( string name, Vector3 pos )
	{
		return Play( name, pos, null, null );
	}
	public long Play( string name, Vector3 pos, Transform target )
	{
		return Play( name, pos, target, null );
	}
	/// <summary>
	/// After a successful name lookup it delegates to the data overload, which checks for null
	/// again.
	/// </summary>
	public long Play( string name, Vector3 pos, Transform target, aeSound.stSoundData.CallBack callback )
	{
		AppSoundAsset.SoundAssetData data = AppSoundAsset.GetSound( eSoundAssetType.Voice, name );
		if( data == null )
		{
			aeDebug.Warning( "SoundAssetData is null name:"+name );
			return -1;
		}

		return Play( data, pos, target, callback );
	}

	/// <summary>
	/// Lets callers that already hold a SoundAssetData skip the name lookup. A null asset gives -1
	/// with a warning.
	/// </summary>
	public long Play( AppSoundAsset.SoundAssetData data, Vector3 pos, Transform target, aeSound.stSoundData.CallBack callback )
	{
		if( data == null )
		{
			aeDebug.Warning( "SoundAssetData is null" );
			return -1;
		}

		// The sound data is built per call, so the current volume rates and a new random pitch
		// apply.
		return base.Play( GetSoundData( data, pos, target, callback ) );
	}
	
	/// <summary>
	/// Same defaults as Play before the call reaches the full FadeIn.
	/// </summary>
	public long FadeIn( string name, float fade_time )
	{
		return FadeIn( name, fade_time, Vector3.zero, null, null );
	}
	public long FadeIn( string name, float fade_time, Vector3 pos )
	{
		return FadeIn( name, fade_time, pos, null, null );
	}
	public long FadeIn( string name, float fade_time, Vector3 pos, Transform target )
	{
		return FadeIn( name, fade_time, pos, target, null );
	}
	/// <summary>
	/// Looks up the Voice asset and hands its sound data and fade_time to the base FadeIn, or
	/// returns -1 if the name is unknown.
	/// </summary>
	public long FadeIn( string name, float fade_time, Vector3 pos, Transform target, aeSound.stSoundData.CallBack call_back )
	{
		AppSoundAsset.SoundAssetData asset_data = AppSoundAsset.GetSound( eSoundAssetType.Voice, name );
		if( asset_data == null )
		{
			aeDebug.Warning( "asset_data is null name:"+name );
			return -1;
		}
		
		return base.FadeIn( GetSoundData( asset_data, pos, target, call_back ), fade_time );
	}
	
	/// <summary>
	/// Forwards with zero position, no target and no callback.
	/// </summary>
	public long FadeOut( string name, float fade_time )
	{
		return FadeOut( name, fade_time, Vector3.zero, null, null );
	}
	public long FadeOut( string name, float fade_time, Vector3 pos )
	{
		return FadeOut( name, fade_time, pos, null, null );
	}
	public long FadeOut( string name, float fade_time, Vector3 pos, Transform target )
	{
		return FadeOut( name, fade_time, pos, target, null );
	}
	/// <summary>
	/// Looks up the Voice asset and passes its sound data with fade_time to the base FadeOut, or
	/// returns -1 if the name is unknown.
	/// </summary>
	public long FadeOut( string name, float fade_time, Vector3 pos, Transform target, aeSound.stSoundData.CallBack call_back )
	{
		AppSoundAsset.SoundAssetData asset_data = AppSoundAsset.GetSound( eSoundAssetType.Voice, name );
		if( asset_data == null )
		{
			aeDebug.Warning( "asset_data is null name:"+name );
			return -1;
		}
		
		return base.FadeOut( GetSoundData( asset_data, pos, target, call_back ), fade_time );
	}
	
	/// <summary>
	/// Separate fade-in and fade-out times, both passed unchanged to the base Fader.
	/// </summary>
	public long Fader( string name, float fade_in_time, float fade_out_time )
	{
		return Fader( name, fade_in_time, fade_out_time, Vector3.zero, null, null );
	}
	public long Fader( string name, float fade_in_time, float fade_out_time, Vector3 pos )
	{
		return Fader( name, fade_in_time, fade_out_time, pos, null, null );
	}
	public long Fader( string name, float fade_in_time, float fade_out_time, Vector3 pos, Transform target )
	{
		return Fader( name, fade_in_time, fade_out_time, pos, target, null );
	}
	/// <summary>
	/// Looks up the Voice asset and hands its sound data and both fade times to the base Fader, or
	/// returns -1 if the name is unknown.
	/// </summary>
	public long Fader( string name, float fade_in_time, float fade_out_time, Vector3 pos, Transform target, aeSound.stSoundData.CallBack call_back )
	{
		AppSoundAsset.SoundAssetData asset_data = AppSoundAsset.GetSound( eSoundAssetType.Voice, name );
		if( asset_data == null )
		{
			aeDebug.Warning( "asset_data is null name:"+name );
			return -1;
		}
		
		return base.Fader( GetSoundData( asset_data, pos, target, call_back ), fade_in_time, fade_out_time );
	}
}
