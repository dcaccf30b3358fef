/*
 * Shared base for the app's sound groups that turns an AppSoundAsset entry into aeSound sound
 * data. Starting from GetInitializeSoundData, it copies the clip, volume, loop, pan and pause and
 * replay times from the asset. It applies the given volume rates, position, transform and
 * callback, sets priority to 0 and picks a random pitch.
 */
using UnityEngine;

public class AppAssetSoundBase : aeSound.aeSoundGroupBase
{
	/// <summary>
	/// 「SoundAssetData」からサウンドデータを作成する
	/// </summary>
	protected aeSound.stSoundData CreateSoundData( AppSoundAsset.SoundAssetData asset_data, 
													float master_group_voulme_rate,
													float group_voulme_rate,
													Vector3 position,
													Transform transform,
													aeSound.stSoundData.CallBack call_back )
	{
		aeSound.stSoundData data = GetInitializeSoundData();

		// SetVolume などは、外で調節しなければいけない場合がある
		data.SetClip( asset_data.Clip );
		data.SetVolume( asset_data.Volume );
		data.SetMasterGroupVolumeRate( master_group_voulme_rate );
		data.SetGroupVolumeRate( group_voulme_rate );
		data.SetPriority( 0 );
		data.SetLoop( asset_data.Loop );
		// The pitch is drawn anew on every call between MinPitch and MaxPitch. Equal values, such
		// as 1 and 1, give a fixed pitch.
		data.SetPitch( UnityEngine.Random.Range( asset_data.MinPitch, asset_data.MaxPitch ) );
		data.SetPan( asset_data.Pan );
		data.SetPauseTime( asset_data.PoseStartTime );
		data.SetRePlayTime( asset_data.PoseEndTime );
		data.SetPosition( position );
		data.SetTransform( transform );
		data.SetCallBack( call_back );

		return data;
	}
}
