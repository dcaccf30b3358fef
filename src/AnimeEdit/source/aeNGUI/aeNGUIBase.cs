/*
 * Base for UI wrappers that hold a GameObject and its transform. The transform accessors fall back
 * to defaults when no transform is set: scale one, position zero and rotation zero.
 * SetLocalPosition can shift the given position by an aspect offset. The offset is half the
 * difference between the current screen size and the default screen size, computed once and shared
 * by every instance through static fields. Each instance picks at most one horizontal and one
 * vertical direction through the SetAspectCorrection methods. Dispose deletes the held GameObject,
 * so the wrapper owns it.
 */
using System;                   //■ C# システムを使用する
using System.Collections.Generic;    //■ C# コレクションを使用する
using System.Linq;              //■ C# で Linq を使用する
using System.Text;              //■ C# テキストを使用する
using UnityEngine;              //■ UnityEngine を使用する

namespace aeNGUI
{
    //■ UI 基盤
    public class aeNGUIBase : aeBase
    {
        //========================================================
        // ■ 宣言
        //========================================================
        // ▼ [列挙型] アスペクト補正
        private enum eAspectCorrection
        {
            /// <summary>
            /// The values are bit flags, so one horizontal and one vertical direction can be stored
            /// together in m_aspect_correction.
            /// </summary>
            None = 0,           // なし
            AXisLeft = 1,       // X軸
            AXisRight = 2,      // X軸
            AXisUp = 4,         // Y軸
            AXisDown = 8,       // Y軸
        }

        //========================================================
        // ■ メンバ変数
        //========================================================
        protected GameObject    m_object = null;        // 本体
        /// <summary>
        /// The transform stays null unless a derived class sets it. While it is null, the getters
        /// return defaults and the setters do nothing.
        /// </summary>
        protected Transform     m_transform;            // トランスフォーム
        /// <summary>
        /// This is a cached flag, and SetActive compares against it rather than the object's real
        /// active state.
        /// </summary>
        protected bool          m_is_active;            // 有効無効
        /// <summary>
        /// This flag is static. Once it is set, the offset is never recomputed, so a screen size
        /// change after the first corrected placement is not reflected.
        /// </summary>
        private static bool     m_aspect = false;       // アスペクト補正確認
        /// <summary>
        /// Per-instance bitmask of eAspectCorrection values, starting at None.
        /// </summary>
        private int             m_aspect_correction;    // アスペクト補正
        /// <summary>
        /// The offset is shared by all instances. Its x and y are half-differences in screen units.
        /// </summary>
        private static Vector2  m_aspect_size;          // アスペクト比

        //========================================================
        // ■ メンバ関数
        //========================================================
        // ● コンストラクタ
        public aeNGUIBase()
        {
            // The flag starts true, so a first SetActive(true) does nothing, even if the object is
            // inactive.
            m_is_active = true; // 有効無効のフラグ
            m_aspect_correction = 0;   // アスペクト補正なし
            m_transform = null;
        }

        // ● 解放
        public override void Dispose()
        {
            m_transform = null;

            // ゲームオブジェクトの解放
            if( m_object != null )
            {
                // The held object is deleted here, so callers must not keep using the object
                // returned by GetGameObject after Dispose.
                aeGameObject.Delete( m_object );
                m_object = null;
            }

            base.Dispose();
        }

        // ● ローカルスケールを取得
        public Vector3 GetLocalScale()
        {
            // Without a transform, the scale reads as one.
            return	m_transform != null ? m_transform.localScale : Vector3.one;
        }
        
        // ● ローカルスケールを設定
        public void SetLocalScale( Vector3 scale )
        {
		    // Without a transform, the new scale is dropped silently.
		    if( m_transform != null ) m_transform.localScale = scale;
        }


        // ● ローカルポジションを取得
        public Vector3 GetLocalPosition()
        {
            return	m_transform!= null ? m_transform.localPosition : Vector3.zero;
        }
        
        // ● ローカルポジションを設定
        public virtual void SetLocalPosition( Vector3 position )
        {
		    // Left is tested before right, but the setters keep them exclusive. Example: a
		    // 1280x720 screen with a 960x640 default gives an offset of (160, 40), so with the
		    // left bit set, x = 100 is stored as -60.
		    if( m_transform != null)
            {
                // アスペクト補正
                if( ( m_aspect_correction & (int)eAspectCorrection.AXisLeft ) != 0 )   position.x -= GetAspectCorrectionX();
                else if( ( m_aspect_correction & (int)eAspectCorrection.AXisRight ) != 0 )   position.x += GetAspectCorrectionX();
                // The vertical offset works the same way: with the up bit set, y = 0 becomes 40 in
                // the example above, and with the down bit set it becomes -40.
                if( ( m_aspect_correction & (int)eAspectCorrection.AXisUp ) != 0 )   position.y += GetAspectCorrectionY();
                else if( ( m_aspect_correction & (int)eAspectCorrection.AXisDown ) != 0 )    position.y -= GetAspectCorrectionY();
                // 自分のポジションを設定
                m_transform.localPosition = position;
            }
        }

        // ● アスペクト補正
        private static void CalculateAspectCorrection()
        {
            // 初回のみ計算
            if( m_aspect == false )
            {
                // 元になる画面サイズとの差
                m_aspect_size = new Vector2( ( aeViewPort.GetScreenWidth() - aeViewPort.GetDefaultScreenWidth() ) * 0.5f, ( aeViewPort.GetScreenHeight() - aeViewPort.GetDefaultScreenHeight() ) * 0.5f);
                // Marks the offset as computed, so later calls reuse m_aspect_size.
                m_aspect = true;
            }
        }

        // ● X軸に対してのアスペクト補正
        private static float GetAspectCorrectionX()
        {
            // The offset is computed lazily on first use rather than at construction.
            CalculateAspectCorrection();
            return m_aspect_size.x;
        }

        // ● Y軸に対してのアスペクト補正
        private static float GetAspectCorrectionY()
        {
            CalculateAspectCorrection();
            return m_aspect_size.y;
        }


        // ● オイラー角を取得
        public Vector3 GetEulerAngle()
        {
            return	m_transform!= null ? m_transform.eulerAngles : Vector3.zero;
        }
        
        // ● オイラー角を設定
        public void SetEulerAngle( Vector3 eulerAngles )
        {
		    if( m_transform != null ) m_transform.eulerAngles = eulerAngles;
        }

        // ● アスペクト補正を上にする
        public void SetAspectCorrectionUp()
        {
            // The opposite bit is cleared before this one is set, so up and down never apply
            // together.
            m_aspect_correction &= ~( int )( eAspectCorrection.AXisDown );
            m_aspect_correction |= ( int )( eAspectCorrection.AXisUp );
        }
        
        // ● アスペクト補正を下にする
        public void SetAspectCorrectionDown()
        {
            m_aspect_correction &= ~( int )( eAspectCorrection.AXisUp );
            m_aspect_correction |= ( int )( eAspectCorrection.AXisDown );
        }
        
        // ● アスペクト補正を左にする
        public void SetAspectCorrectionLeft()
        {
            // Left and right are likewise kept exclusive.
            m_aspect_correction &= ~( int )( eAspectCorrection.AXisRight );
            m_aspect_correction |= ( int )( eAspectCorrection.AXisLeft );
        }
        
        // ● アスペクト補正を右にする
        public void SetAspectCorrectionRight()
        {
            m_aspect_correction &= ~( int )( eAspectCorrection.AXisLeft );
            m_aspect_correction |= ( int )( eAspectCorrection.AXisRight );
        }


        // ● オブジェクトの有効無効の切り替え
        public void SetActive( bool flag )
        {
            // 現在と同じなら何もしない
            if( m_is_active == flag ) return;
            // This is skipped when the cached flag already matches, so the object's state changed
            // elsewhere is not reapplied.
            aeGameObject.SetActive( m_object, flag );

            // The cache is updated only after the object has been switched.
            m_is_active = flag;
        }

        // ● オブジェクトの有効無効のチェック
        public bool GetActive()
        {
            return m_is_active;
        }

        // ● GameObjectの取得
        public GameObject GetGameObject()
        {
            return m_object;
        }

        // ● GameObject.Transformの取得
        public Transform GetGameObjectTransform()
        {
            // May be null for wrappers whose transform was never set.
            return m_transform;
        }

    }
}
