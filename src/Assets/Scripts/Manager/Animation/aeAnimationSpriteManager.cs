using UnityEngine;

namespace aeAnimationSprite
{
	// エフェクト管理クラス
	public class aeAnimationSpriteManager : aeObjectTask
	{
		/// <summary>
		/// The pool holds 50 effects, plus 2 head/tail slots, giving 52.
		/// </summary>
		public const int DEFAULT_MAX_STOCK_COUNT = 50;						// 最大ストック数

		/// <summary>
		/// This instance is created lazily on the first static call. Release clears it, so the next
		/// call builds a fresh manager and controller.
		/// </summary>
		protected static aeAnimationSpriteManager m_instance;				// インスタンス
		private aeAnimationSpriteController m_controller;					// エフェクト管理クラス

		// コンストラクタ
		private aeAnimationSpriteManager()
		{
			// This runs in the constructor, so it happens once for each instance.
			aeObjectTaskManager.GetInstance().RegistTask(this, 60000);
			SetAutoDeleteFlg(false);

			// コントローラーを作成
			m_controller = new aeAnimationSpriteController(DEFAULT_MAX_STOCK_COUNT);
		}

		// エフェクト管理インスタンスを取得する
		private static aeAnimationSpriteManager GetInstance()
		{
			// ゼロなら生成する
			if(m_instance == null) {
				m_instance = new aeAnimationSpriteManager();
			}

			// エフェクト管理クラスのインスタンスを返す
			return m_instance;
		}

		// コントローラーを取得する
		private static aeAnimationSpriteController GetCntroller()
		{
			// Every public static method goes through here, so any call creates the manager if
			// none exists.
			return GetInstance().m_controller;
		}

		// アクティブ中のエフェクトの数を取得
		public static int GetActiveCount()
		{
			return GetCntroller().GetEffectActiveCount();
		}

		/// @brief スプライトアニメーション起動（file_name指定）
		/// @param [eList]file_name ファイル名リスト指定
		/// @param [long]handle_id 親のハンドルID
		/// @return 生成したスプライトにかけられたハンドルID
		/// @details デフォルト設定の物を起動する
		public static long Regist(aeAnimationSpriteFileName.eList file_name, long handle_id)
		{
			// Uses zero offset, unit scale, zero angle and no release callback.
			return GetCntroller().Create(file_name.ToString(), handle_id, Vector3.zero, Vector3.one, Vector3.zero, null);
		}

		/// @brief スプライトアニメーション起動（file_name指定）
		/// @param [string]file_name ファイル名指定
		/// @param [long]handle_id 親のハンドルID
		/// @return 生成したスプライトにかけられたハンドルID
		/// @details デフォルト設定の物を起動する
		public static long Regist(string file_name, long handle_id)
		{
			return GetCntroller().Create(file_name, handle_id, Vector3.zero, Vector3.one, Vector3.zero, null);
		}

		/// @brief スプライトアニメーション起動（file_name指定）
		/// @param [eList]file_name ファイル名リスト指定
		/// @param [long]handle_id 親のハンドルID
		/// @param [CallBack]release_call_back 終了後に呼ぶ関数
		/// @return 生成したスプライトにかけられたハンドルID
		/// @details デフォルト設定の物を起動する
		public static long Regist(aeAnimationSpriteFileName.eList file_name, long handle_id, aeAnimationSprite.CallBack release_call_back)
		{
			return GetCntroller().Create(file_name.ToString(), handle_id, Vector3.zero, Vector3.one, Vector3.zero, release_call_back);
		}

		/// @brief スプライトアニメーション起動（file_name指定）
		/// @param [string]file_name ファイル名指定
		/// @param [long]handle_id 親のハンドルID
		/// @param [CallBack]release_call_back 終了後に呼ぶ関数
		/// @return 生成したスプライトにかけられたハンドルID
		/// @details デフォルト設定の物を起動する
		public static long Regist(string file_name, long handle_id, aeAnimationSprite.CallBack release_call_back)
		{
			return GetCntroller().Create(file_name, handle_id, Vector3.zero, Vector3.one, Vector3.zero, release_call_back);
		}

		/// @brief スプライトアニメーション起動（file_name指定）
		/// @param [eList]file_name ファイル名リスト指定
		/// @param [long]handle_id 親のハンドルID
		/// @param [Vector3]offset 初期位置オフセット
		/// @param [Vector3]scale 初期大きさ調整
		/// @param [Vector3]angle 初期回転調整
		/// @param [CallBack]release_call_back 終了後に呼ぶ関数
		/// @return 生成したスプライトにかけられたハンドルID
		/// @details デフォルト設定を無視しつつ初期表示ステートを外部入力から入力する
		public static long Regist(aeAnimationSpriteFileName.eList file_name, long handle_id, Vector3 offset, Vector3 scale, Vector3 angle, aeAnimationSprite.CallBack release_call_back)
		{
			return GetCntroller().Create(file_name.ToString(), handle_id, offset, scale, angle, release_call_back);
		}

		/// @brief スプライトアニメーション起動（file_name指定）
		/// @param [string]file_name ファイル名指定
		/// @param [long]handle_id 親のハンドルID
		/// @param [Vector3]offset 初期位置オフセット
		/// @param [Vector3]scale 初期大きさ調整
		/// @param [Vector3]angle 初期回転調整
		/// @param [CallBack]release_call_back 終了後に呼ぶ関数
		/// @return 生成したスプライトにかけられたハンドルID
		/// @details デフォルト設定を無視しつつ初期表示ステートを外部入力から入力する
		public static long Regist(string file_name, long handle_id, Vector3 offset, Vector3 scale, Vector3 angle, aeAnimationSprite.CallBack release_call_back)
		{
			return GetCntroller().Create(file_name, handle_id, offset, scale, angle, release_call_back);
		}

		/// @brief スプライトアニメーション情報を一つ削除
		/// @param [long]handle_id ハンドル情報
		/// @return なし
		/// @details 登録してるスプライトアニメーションのハンドルID指定でそのスプライトアニメーションだけ削除する。
		public static void Delete(long handle_id)
		{
			// 削除
			GetCntroller().DeleteEffect(handle_id);
		}

		/// @brief スプライトアニメーション情報を全て削除
		/// @return なし
		/// @details 登録してるスプライトアニメーションの情報をすべて削除する。
		public static void Delete()
		{
			// 全消し
			GetCntroller().DeleteEffect();
		}
		
		// @brief ポーズ時専用実行（初期とか終了）
		// @param なし
		// @return なし
		// @note ポーズのマネージャー専用
		public override void PauseExecution()
		{
			// The controller still steps effects while the game is paused. Effects that should
			// stay still are stopped by PauseInitializeProcess.
			base.PauseExecution();

			// 実行
			GetCntroller().Execution();
		}

		// @brief ポーズ初期化処理
		// @param なし
		// @return なし
		// @note アクティブなエフェクトを一時停止する
		public override void PauseInitializeProcess()
		{
			base.PauseInitializeProcess();

			// 一時停止
			GetCntroller().PauseInitializeProcess();
		}

		// @brief ポーズ開放処理
		// @param なし
		// @return なし
		// @note アクティブなエフェクトを再開する
		public override void PauseTerminateProcess()
		{
			base.PauseTerminateProcess();

			// 再開
			GetCntroller().PauseTerminateProcess();
		}

		public override void Execution()
		{
			base.Execution();

			// 実行
			GetCntroller().Execution();
		}

		// エフェクトの色を設定
		public static void SetColor(long handle_id, Color color)
		{
			GetCntroller().SetEffectColor(handle_id, color);
		}

		// エフェクトのアルファ値を設定
		public static void SetAlpha(long handle_id, float alpha)
		{
			GetCntroller().SetEffectAlpha(handle_id, alpha);
		}

		// 指定したエフェクトをフェードインさせる
		public static void FadeIn(long handle_id, float time, float start_alpha, float end_alpha)
		{
			GetCntroller().FadeInEffect(handle_id, time, start_alpha, end_alpha);
		}

		// 指定したエフェクトをフェードアウトさせる
		public static void FadeOut(long handle_id, float time, float start_alpha, float end_alpha)
		{
			GetCntroller().FadeOutEffect(handle_id, time, start_alpha, end_alpha);
		}

		// ノードに親子付けする
		public static void SetTargetModel(long handle_id, GameObject target_model)
		{
			GetCntroller().SetTargetModel(handle_id, target_model);
		}

		// 解放
		public override void Release()
		{
			base.Release();

			// コントローラーを解放&インスタンスの解放
			GetCntroller().Dispose();
			// Dispose runs first, through the instance that is still set. Both references are
			// cleared afterwards.
			m_controller = null;
			// メンバムのところはnullにしておく
			m_instance = null;
		}
	}
}
