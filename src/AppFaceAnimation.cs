/*
 * Puts a face's UV parts on screen each frame: expression clips on the required Animation move
 * controller objects, and LateUpdate reads their positions, adds blink, mouth and gaze cells
 * computed here, and passes the result and the part's textures to SetUVOffset. The blink and mouth
 * timers are state shared by the public triggers and LateUpdate; Pause stops both the clips and
 * those timers.
 */
using UnityEngine;

// 顔アニメーション
// 表情のアニメーションクリップが制御オブジェクト（AppUVAnimeData）の位置を動かし、
// その位置のコマ（x, y）とテクスチャ番号（z）で顔のパーツの UV とテクスチャを切り替える。
// 瞬き、口パク、視線は制御オブジェクトのコマをずらして重ねる。
[RequireComponent(typeof(Animation))]
public class AppFaceAnimation : MonoBehaviour
{
	// 切り替えるテクスチャ
	[System.Serializable]
	public class FaceTexture
	{
		public Texture2D[] brow;
		public Texture2D[] blink;
		public Texture2D[] left_eye;
		public Texture2D[] right_eye;
		public Texture2D[] mouth;
	}

	// 顔のパーツの制御オブジェクト
	[System.Serializable]
	public class FaceController
	{
		public AppUVAnimeData brow;
		public AppUVAnimeData left_blink;
		public AppUVAnimeData right_blink;
		public AppUVAnimeData left_eye;
		public AppUVAnimeData right_eye;
		public AppUVAnimeData mouth;
		public AppUVAnimeData cheek;
	}

	// 目の位置
	[System.Serializable]
	public class EyeTransform
	{
		public Transform left;
		public Transform right;
	}

	// UV アニメーションのテクスチャ名
	private const string UV_PARAMETER = "_UVAnimeTex";

	// 瞬きの 1 コマの時間
	private const float BLINK_FRAME_TIME = 0.05f;

	// 瞬きのコマ（閉じていき、開く段）
	private static readonly int[] BLINK_PATTERN = new int[] { 1, 2, 3, 2, 1, 0 };

	// 口パクの 1 コマの時間
	private const float DEFAULT_MOUTH_SPEED = 0.1f;

	// 視線で黒目をずらす幅（コマ）
	private const float EYE_MOVE_CELL = 0.1f;

	/// <summary>
	/// Passed instead of a null texture array so SetUVOffset never receives null.
	/// </summary>
	private static readonly Texture2D[] NO_TEXTURE = new Texture2D[0];

	public FaceTexture FACE_TEXTURE = new FaceTexture();
	public FaceController FACE_CONTROLLER = new FaceController();
	public EyeTransform EYE_TRANSFORM = new EyeTransform();
	public Transform EYE_TARGET;

	// 再生中の表情
	private string m_play_name = string.Empty;

	// 残りの瞬きの回数
	private int m_blink_count;

	// 瞬きの経過時間
	private float m_blink_time;

	// 口パクの 1 コマの時間（0 で止まっている）
	private float m_mouth_speed;

	// 口パクの経過時間
	private float m_mouth_time;

	// 一時停止
	private bool m_pause;

	//=========================================================================
	///@brief	表情のアニメーションクリップの追加
	//=========================================================================

	public void AddClip(AnimationClip clip)
	{
		// Skips a name already present, so a second clip with the same name is ignored and the
		// first one stays.
		if(animation.GetClip(clip.name) == null)
		{
			animation.AddClip(clip, clip.name);
		}
	}

	//=========================================================================
	///@brief	表情の再生
	//=========================================================================

	public void Play(string animation_name)
	{
		// Remembered so IsPlaying asks about this clip rather than any clip on the Animation.
		m_play_name = animation_name;
		animation.Play(animation_name);
	}

	public bool IsPlaying()
	{
		return animation.IsPlaying(m_play_name);
	}

	//=========================================================================
	///@brief	口パク
	//=========================================================================

	public void StartMouthAnimation()
	{
		StartMouthAnimation(DEFAULT_MOUTH_SPEED);
	}

	public void StartMouthAnimation(float speed)
	{
		// Resetting the time starts each new mouth run on a closed frame.
		m_mouth_speed = speed;
		m_mouth_time = 0.0f;
	}

	public void StopMouthAnimation()
	{
		m_mouth_speed = 0.0f;
	}

	//=========================================================================
	///@brief	瞬き
	//=========================================================================

	public void BlinkAnimationOnce()
	{
		m_blink_count = 1;
		m_blink_time = 0.0f;
	}

	public void BlinkAnimationTwice()
	{
		m_blink_count = 2;
		m_blink_time = 0.0f;
	}

	//=========================================================================
	///@brief	一時停止
	//=========================================================================

	public void Pause()
	{
		m_pause = true;

		// Iterating the Animation yields every clip's state, so clips added by AddClip are paused
		// too.
		foreach(AnimationState state in animation)
		{
			state.speed = 0.0f;
		}
	}

	public void Resume()
	{
		m_pause = false;

		foreach(AnimationState state in animation)
		{
			state.speed = 1.0f;
		}
	}

	//=========================================================================
	///@brief	アニメーションの後で顔に反映
	//=========================================================================

	void LateUpdate()
	{
		// While paused the step is zero, so blink and mouth hold their current frame.
		float delta_time = m_pause ? 0.0f : aeUnityEngine.aeTime.GetDeltaTime();

		// 瞬き
		Vector2 blink_cell = Vector2.zero;
		if(m_blink_count > 0)
		{
			m_blink_time += delta_time;
			// Example: at 0.12 s the frame is 2, giving blink cell 3; one blink of six frames
			// takes 0.3 s.
			int frame = (int)(m_blink_time / BLINK_FRAME_TIME);
			// A large step that jumps past the last frame still wraps to frame 0, so the index
			// never leaves the pattern.
			if(frame >= BLINK_PATTERN.Length)
			{
				m_blink_count--;
				m_blink_time = 0.0f;
				frame = 0;
			}
			// With BlinkAnimationTwice the second blink starts here at frame 0; after the last
			// blink the count is 0 and the cell stays zero.
			if(m_blink_count > 0)
			{
				blink_cell.y = BLINK_PATTERN[frame];
			}
		}

		// 口パク（閉じたコマと隣の開いたコマを交互に）
		Vector2 mouth_cell = Vector2.zero;
		if(m_mouth_speed > 0.0f)
		{
			m_mouth_time += delta_time;
			// Example: speed 0.1 gives closed at 0.05 s, open at 0.15 s, and closed again at 0.25
			// s.
			if((int)(m_mouth_time / m_mouth_speed) % 2 == 1)
			{
				mouth_cell.x = 1.0f;
			}
		}

		SetFace(FACE_CONTROLLER.brow, FACE_TEXTURE.brow, Vector2.zero);
		SetFace(FACE_CONTROLLER.left_blink, FACE_TEXTURE.blink, blink_cell);
		SetFace(FACE_CONTROLLER.right_blink, FACE_TEXTURE.blink, blink_cell);
		SetFace(FACE_CONTROLLER.left_eye, FACE_TEXTURE.left_eye, GetEyeCell(EYE_TRANSFORM.left));
		SetFace(FACE_CONTROLLER.right_eye, FACE_TEXTURE.right_eye, GetEyeCell(EYE_TRANSFORM.right));
		SetFace(FACE_CONTROLLER.mouth, FACE_TEXTURE.mouth, mouth_cell);

		// 頬は制御オブジェクトの位置で濃さを変える
		if(FACE_CONTROLLER.cheek != null && FACE_CONTROLLER.cheek.TARGET_OBJECT != null)
		{
			FACE_CONTROLLER.cheek.SetAlphaY();
		}
	}

	//=========================================================================
	///@brief	制御オブジェクトのコマをずらして UV とテクスチャを切り替える
	//=========================================================================

	private void SetFace(AppUVAnimeData controller, Texture2D[] textures, Vector2 shift_cell)
	{
		// Parts with no controller or no target are skipped, so a face may leave any part
		// unassigned.
		if(controller == null || controller.TARGET_OBJECT == null)
			return;

		// Starts from the position the expression clip gave the controller this frame, then adds
		// the extra cells.
		Vector3 offset = controller.GetPosition();
		offset.x += shift_cell.x / controller.OFFSET_CELL.x;
		offset.y += shift_cell.y / controller.OFFSET_CELL.y;

		AppUVAnimation uv_animation = controller as AppUVAnimation;
		// An AppUVAnimation controller names its own texture property; other controllers use
		// _UVAnimeTex.
		string parameter = uv_animation != null ? uv_animation.PARAMETER : UV_PARAMETER;

		controller.SetUVOffset(parameter, offset, textures != null ? textures : NO_TEXTURE);
	}

	//=========================================================================
	///@brief	視線の先へ黒目をずらすコマ
	//=========================================================================

	private Vector2 GetEyeCell(Transform eye)
	{
		if(eye == null || EYE_TARGET == null)
			return Vector2.zero;

		// A target at the eye's exact position normalizes to zero, leaving the eye centred;
		// example: a target on the eye's local +x gives cell (-0.1, 0).
		Vector3 direction = eye.InverseTransformPoint(EYE_TARGET.position).normalized;

		// UV をずらすと絵は逆に動く
		return new Vector2(-direction.x, -direction.y) * EYE_MOVE_CELL;
	}
}
