/*
 * Runs the "CAMERA" and "CAMERA_ACT" script commands against one shared camera locator. "CAMERA"
 * moves the locator in world space to a target position and rotation, either instantly or over a
 * timed, eased tween. "CAMERA_ACT" plays an asset-bundle animation on the locator's parent and
 * polls until it ends. Each kind has its own coroutine handle, and a new command of the same kind
 * aborts the one still running. Both coroutines call the completion callback once, either early
 * when elapsed time reaches a non-negative wait time or else when the motion finishes.
 */
namespace nortaRel
{
    using System.Collections.Generic;
    using System.Collections;
    using UnityEngine;
    using aeUnityEngine;

    public class AppAdvCommandCamera : AppAdvCommandBase
    {
        private static AppAdvCommandCamera m_instance; // インスタンス
        /// <summary>
        /// The locator object found by name and its parent. They are static and set only when the
        /// instance is created, so after Release clears them the next GetInstance looks them up
        /// again.
        /// </summary>
        private static GameObject m_camera = null;
        private static GameObject m_camera_object = null;
        /// <summary>
        /// Handles to the running animation and tween coroutines. They are kept only so that a
        /// newer command can abort the older one.
        /// </summary>
        private aeCoroutine m_camera_file_action;
        private aeCoroutine m_camera_action;

        // インスタンス取得
        public static AppAdvCommandCamera GetInstance()
        {
            // Lazy creation. This needs an object named "Locator_Camera" that has a parent in the
            // scene, because the parent is dereferenced at once.
            if (m_instance == null)
            {
                m_instance = new AppAdvCommandCamera();
                m_camera = aeGameObject.GetObject("Locator_Camera");
                m_camera_object = m_camera.transform.parent.gameObject;
            }

            return m_instance;
        }

        public static void DeleteInstance()
        {
            if (m_instance != null)
            {
                m_instance.Release();
                m_instance = null;
            }
        }

        public override void CommandExecution(Dictionary<string, string> data, string command_type, OnCommandExecutionEnded end_delegate)
        {
            // Any other command type does nothing, and end_delegate is not called.
            switch (command_type)
            {
                case "CAMERA":
                    CommandCameraExecution(data, end_delegate);
                    break;
                case "CAMERA_ACT":
                    CommandCameraActionExecution(data, end_delegate);
                    break;
            }
        }

        private void CommandCameraActionExecution(Dictionary<string, string> data, OnCommandExecutionEnded call_back)
        {
            // An aborted animation coroutine never reaches its own callback, so only the newest
            // command reports completion.
            if (m_camera_file_action != null && m_camera_file_action.IsRunning() == true)
            {
                m_camera_file_action.Abort();
                m_camera_file_action = null ;
            }
            m_camera_file_action = aeCoroutine.Execution(CameraFileAction(data, call_back));
        }

        private IEnumerator CameraFileAction(Dictionary<string, string> data, OnCommandExecutionEnded call_back)
        {
            float total_time = 0f;
            bool has_callbacked = false;
            // With no action the command completes at once and no animation is started.
            string action = GetAction(data);
            if (action == null)
            {
                CallBack(call_back);
                yield break;
            }
            float wait_time = GetWaitTime(data);

            // OnCameraActionEnded is empty. Completion is detected by polling the animation state
            // with the returned id.
            var animation_id = AppCameraAnimationHelper.PlayMayaAnimationInAssetBundle(m_camera_object, action,
                OnCameraActionEnded);

            while (true)
            {
                total_time += aeTime.GetDeltaTime();
                // A negative wait time defers the callback to the end. For example, with wait_time
                // 0.5 the caller is released after about half a second while the animation keeps
                // playing.
                if (wait_time >= 0f && total_time >= wait_time && has_callbacked == false)
                {
                    has_callbacked = true;
                    CallBack(call_back);
                }
                if (AppAnimationHelper.GetInstance().GetAnimationState(animation_id)
                    == AppAnimationHelper.eAnimationState.PlayEnd)
                {
                    break;
                }
                
                yield return 0;
            }

            // This ensures the callback still fires exactly once when the wait time was never
            // reached.
            if (has_callbacked == false)
            {
                CallBack(call_back);
            }
        }

        void OnCameraActionEnded(GameObject camera)
        {
            
        }

        private void CommandCameraExecution(Dictionary<string, string> data, OnCommandExecutionEnded call_back)
        {
            Vector3 end_pos = GetPosition(data);
            Vector3 end_rot = GetRotation(data);
            AppEasing.eMoveType type = GetMode(data);
            float time = GetTime(data);
            float wait_time = GetWaitTime(data);
            if (m_camera_action != null && m_camera_action.IsRunning() == true)
            {
                m_camera_action.Abort();
                m_camera_action = null;
            }
            m_camera_action = aeCoroutine.Execution(CameraAction(end_pos, end_rot, type, time, wait_time, call_back));
        }

        // カメラを動かす
        private IEnumerator CameraAction(Vector3 end_pos, Vector3 end_rot, AppEasing.eMoveType type, float time, float wait_time, OnCommandExecutionEnded call_back)
        {
            // A zero duration snaps to the target and calls back at once, ignoring wait_time.
            if (time == 0f)
            {
                // 一瞬で位置移動
                aeGameObject.SetWorldPosition(m_camera, end_pos);
                aeGameObject.SetWorldRotation(m_camera, Quaternion.Euler(end_rot));
                CallBack(call_back);
                yield break;
            }

            Vector3 start_pos = aeGameObject.GetWorldPosition(m_camera);
            Vector3 start_rot = aeGameObject.GetWorldRotation(m_camera).eulerAngles;
            float total_time = 0f;
            float par = 0f;
            Vector3 now_pos = Vector3.zero;
            Vector3 now_rot = Vector3.zero;

            bool has_callbacked = false;

            while (true)
            {
                // The coroutine yields before the first step, so the camera first moves one frame
                // after the command.
                yield return 0;

                total_time += aeTime.GetDeltaTime();

                if (wait_time >= 0f && total_time >= wait_time && has_callbacked == false)
                {
                    has_callbacked = true;
                    CallBack(call_back);
                }
                // The linear fraction is clamped to 1 and then reshaped by the easing mode. For
                // example, time 2 and total_time 0.5 give 0.25 before easing.
                par = total_time / time;
                if (par > 1f)
                {
                    par = 1f;
                }
                par = AppEasing.GetValue(type, par);

                now_pos = start_pos + (end_pos - start_pos) * par;
                // Each axis uses DeltaAngle, the shortest signed difference within -180..180.
                // Going from 350 to 10 degrees therefore turns +20, not -340, and passes 360 at
                // the midpoint.
                now_rot = start_rot + new Vector3(Mathf.DeltaAngle(start_rot.x, end_rot.x), Mathf.DeltaAngle(start_rot.y, end_rot.y), Mathf.DeltaAngle(start_rot.z, end_rot.z)) * par;

                aeGameObject.SetWorldPosition(m_camera, now_pos);
                aeGameObject.SetWorldRotation(m_camera, Quaternion.Euler(now_rot));

                // On the last step the exact end values are written, so the camera lands precisely
                // on the target.
                if (par >= 1f)
                {
                    aeGameObject.SetWorldPosition(m_camera, end_pos);
                    aeGameObject.SetWorldRotation(m_camera, Quaternion.Euler(end_rot));
                    break;
                }
            }

            if (has_callbacked == false)
            {
                CallBack(call_back);
            }
        }

        /// <summary>
        /// A missing "mode" key gives None. An unknown value logs a warning and also gives None.
        /// Matching is case-sensitive, so "In" counts as unknown.
        /// </summary>
        private AppEasing.eMoveType GetMode(Dictionary<string, string> data)
        {
            if (data.ContainsKey("mode") == false)
            {
                return AppEasing.eMoveType.None;
            }

            string mode = data["mode"];

            switch (mode)
            {
                case "in":
                    return AppEasing.eMoveType.In;
                case "out":
                    return AppEasing.eMoveType.Out;
                case "inout":
                    return AppEasing.eMoveType.Inout;
                case "none":
                    return AppEasing.eMoveType.None;
            }

            aeDebug.Warning("Warning : Camera Move Type ->" + mode);
            return AppEasing.eMoveType.None;
        }

        /// <summary>
        /// Clears the static scene references and the instance, then aborts whichever coroutines
        /// are still running.
        /// </summary>
        public override void Release()
        {
            m_camera = null;
            m_camera_object = null;
            m_instance = null;

            if (m_camera_action != null && m_camera_action.IsRunning() == true)
            {
                m_camera_action.Abort();
                m_camera_action = null; 
            }
            
            if (m_camera_file_action != null && m_camera_file_action.IsRunning() == true)
            {
                m_camera_file_action.Abort();
                m_camera_file_action = null;
            }

            base.Release();
        }
    }
}
