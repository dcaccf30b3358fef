/*
 * Makes a camera face the opposite way while an ancestor's Animation plays. Awake walks up the
 * parent chain to find the first Animation. LateUpdate then runs a three-state machine that
 * applies CameraRotate on every frame the animation is playing. Doing this in LateUpdate puts the
 * flip after the animation has written the transform for that frame. Callers can read or force the
 * state through GetCameraStatus and SetCameraStatus.
 */
using UnityEngine;

public class AppMayaCameraAnimation : aeMonoBehaviourBase 
{
	public enum eCameraStatus
	{
		Wait,
		Stop,
		Move,
	}
	
	/// <summary>カメラの状態。  </summary>
	private eCameraStatus m_status;
	
	/// <summary>アニメ。  </summary>
	private Animation m_animation;

    private void Awake()
    {
        // The search only runs when no Animation is held yet; it begins at the parent, not at this
        // object, and stops at the first ancestor that has one.
        if ( null == m_animation ) {
            GameObject obj = base.gameObject;

            do {
                obj = aeGameObject.GetParentObject( obj );

                m_animation = obj.animation;

            } while ( null == m_animation && null != obj );
        }

        m_status = eCameraStatus.Wait;
    }

	/// <summary>
	/// 更新。
	/// </summary>
    protected void LateUpdate() 
    {
        switch ( m_status ) {

            // The first frame on which playback is seen is flipped at once, and the state moves to
            // Move.
            case eCameraStatus.Wait:

                if ( m_animation.isPlaying ) {
                    CameraRotate();

                    m_status = eCameraStatus.Move;
                }

                break;

            // Coming back from Stop does not flip on that frame; the flip starts on the next
            // frame, in Move.
            case eCameraStatus.Stop:

                if ( m_animation.isPlaying ) {
                    m_status = eCameraStatus.Move;
                }
                break;

            case eCameraStatus.Move:
                // When playback ends, the method returns before rotating, so the last pose is left
                // as the animation set it.
                if ( m_animation.isPlaying == false ) {
                    m_status = eCameraStatus.Stop;
                    return;
                }

                CameraRotate();

                break;
        }
    }

    /// <summary>
    /// カメラの回転。
    /// </summary>
    protected void CameraRotate()
    {
        Transform trans = GetTransform();

        Vector3 rotate;
        rotate = trans.eulerAngles;
        // Mirrors the pitch and turns the yaw by half a turn, e.g. Euler (30, 10, 0) becomes (330,
        // 190, 0).
        rotate.x = 360f - rotate.x;
        rotate.y += 180;
        trans.eulerAngles = rotate;
    }

	/// <summary>
	/// カメラの状態を取得。
	/// </summary>
	/// <returns></returns>
	public eCameraStatus GetCameraStatus()
	{
		return m_status;
	}

	/// <summary>
	/// 状態の変更。
	/// </summary>
	/// <param name="status"></param>
	public void SetCameraStatus(eCameraStatus status)
	{
		m_status = status;
	}
}
