/*
 * Static entry points that put a camera clip folder in front of a clip name and play the clip
 * through the shared AppAnimationHelper instance. The Maya variants first look for a child named
 * Locator_Camera, give it an AppMayaCameraAnimation if it has none, and set it to Wait. The asset
 * bundle variant plays the clip directly on the object, then registers only an end callback with
 * the helper.
 */
using UnityEngine;

// カメラアニメーション再生を管理（ゲーム内で使用するカメラアニメーションはここを通して再生）
public class AppCameraAnimationHelper : AppAnimationHelper
{
	// Animation
	private const string CAMERA_ANIMATION_CLIP_PATH	= "Dummy_Resources/Camera/AnimationClip/";
	// AssetBundle
	private const string CAMERA_ANIMATION_ASSETBUNDLE_CLIP_PATH		= "AnimationClip/Camera/";
	// その他
	public const string LOCATOR_CAMERA_NAME			= "Locator_Camera";
	
	public AppCameraAnimationHelper()
	{
	}

	// ハンドル対策はここでする
	public static long PlayAnimation( GameObject game_object, string clip_name, OnCameraAnimationEndDelegate call_back = null )
	{
		// ClipPathを指定してアニメーションを再生する。
		return GetInstance().PlayAnimation( game_object, CAMERA_ANIMATION_CLIP_PATH + clip_name, call_back );
	}
	
	public static long PlayMayaAnimation( GameObject game_object, string clip_name, OnCameraAnimationEndDelegate call_back = null )
	{
		// Locator_Cameraが有るかチェック
		GameObject camera_locator					= aeGameObject.GetObjectChild( game_object, LOCATOR_CAMERA_NAME );
		if( camera_locator != null )
		{
			// AppMayaCameraAnimationを取得
			AppMayaCameraAnimation maya_camera_anim	= aeGameObject.GetComponent<AppMayaCameraAnimation>( camera_locator );
			if( maya_camera_anim == null )
			{
				// 無いとき、AppMayaCameraAnimationを付ける
				maya_camera_anim					= aeGameObject.AddComponent<AppMayaCameraAnimation>( camera_locator );
			}
			maya_camera_anim.SetCameraStatus( AppMayaCameraAnimation.eCameraStatus.Wait );
		}

		// ClipPathを指定してアニメーションを再生する。
		return GetInstance().PlayAnimation( game_object, CAMERA_ANIMATION_CLIP_PATH + clip_name, call_back );
	}

	public static long PlayMayaAnimationInAssetBundle( GameObject game_object, string clip_name, OnCameraAnimationEndDelegate call_back = null )
	{
		// Locator_Cameraが有るかチェック
		GameObject camera_locator					= aeGameObject.GetObjectChild( game_object, LOCATOR_CAMERA_NAME );
		if( camera_locator != null )
		{
			// AppMayaCameraAnimationを取得
			AppMayaCameraAnimation maya_camera_anim	= aeGameObject.GetComponent<AppMayaCameraAnimation>( camera_locator );
			if( maya_camera_anim == null )
			{
				// 無いとき、AppMayaCameraAnimationを付ける
				maya_camera_anim					= aeGameObject.AddComponent<AppMayaCameraAnimation>( camera_locator );
			}
			maya_camera_anim.SetCameraStatus( AppMayaCameraAnimation.eCameraStatus.Wait );
		}

		// The clip is fetched from the asset bundle keyed by folder plus clip name only when the
		// object's Animation component lacks it, and it is added under the bare clip name.
		if( game_object.animation.GetClip(clip_name) == null )
		{
			var asset_bundle				= AppAssetBundleManager.GetAssetBundle(CAMERA_ANIMATION_ASSETBUNDLE_CLIP_PATH + clip_name);
			game_object.animation.AddClip(asset_bundle.mainAsset as AnimationClip, clip_name);
		}

		game_object.animation.PlayQueued( clip_name, QueueMode.PlayNow );

		// ハンドルの生成
		return GetInstance().SetCallBackOnAnimationEnd( game_object, call_back );
	}
}
