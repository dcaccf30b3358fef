/*
 * Manages a fixed pool of sprite animation slots, where slots 0 and 1 are the head and tail of a
 * doubly linked list kept as previous/next slot indexes, and the other slots hold effects. Create
 * looks up settings by file name, then takes a free slot or replaces one of lower priority. It
 * appends that slot just before the tail and returns a new handle. Callers later address the
 * effect by that handle, which is found by a linear scan of the active slots. Execution walks the
 * list from the head, runs each effect and unlinks finished or inactive ones, after first removing
 * auto-delete effects when the loaded scene name has changed.
 */
using UnityEngine;

namespace aeAnimationSprite
{
	// エフェクト管理クラス
	public class aeAnimationSpriteController : aeBase
	{
		private const int FIRST_OBJECT_ID		= 0;						// 先頭管理番号
		private const int LAST_OBJECT_ID		= 1;						// 終端管理番号
		private const int SYSTEM_RESERVE		= 2;						// システム予約済み任務の個数
		private const int ERROR					= -1;						// エラー
		/// <summary>
		/// Indexes 0 and 1 are the sentinels and pool slots run from SYSTEM_RESERVE to Length-1, so
		/// a pool of 50 gives an array of 52.
		/// </summary>
		protected aeAnimationSprite[] m_effects;							// スプライトアニメーションクラス
		protected int m_active_count;										// 活動中の数
		/// <summary>
		/// Next handle to hand out: each successful Create returns it and then increments it, and
		/// the parameterless DeleteEffect resets it to 0.
		/// </summary>
		protected long	m_handle_id;										// ハンドルID生成用
		/// <summary>
		/// Scene name seen at construction or at the last detected scene change; Execution compares
		/// it with the loaded level.
		/// </summary>
		protected string m_sense_name;										// 管理リスト

		// コンストラクタ
		public aeAnimationSpriteController(int create_count)
		{
			// ゼロ確認
			if(create_count > 0) {
				// クラス生成
				m_effects = new aeAnimationSprite[create_count + SYSTEM_RESERVE];
				// Every slot gets an instance, the sentinels included, because the sentinels keep
				// their links in the same objects.
				for(int i = 0; i < (create_count + SYSTEM_RESERVE); i++) {
					// エフェクトクラスのインスタンスを生成し格納する
					m_effects[i] = new aeAnimationSprite();
				}
			}

			// 初期化
			m_active_count = 0;
			m_handle_id = 0;		// ハンドル値0スタート、-1はエラー
			m_sense_name = aeUnityEngine.aeApplication.GetLoadedLevelName();

			// 先頭と終端をつなげる
			CreateHeadOrTail(FIRST_OBJECT_ID, ERROR, LAST_OBJECT_ID, 0);
			// After both calls the head's next is the tail and the tail's previous is the head,
			// which is an empty list. Both calls index m_effects, so a create_count of zero or
			// less, which leaves the array null, fails here.
			CreateHeadOrTail(LAST_OBJECT_ID, FIRST_OBJECT_ID, ERROR, int.MaxValue);
		}

		// アクティブ中のエフェクトの数を取得
		public int GetEffectActiveCount()
		{
			return m_active_count;
		}

		// 解放
		public override void Dispose()
		{
			// 親解放
			base.Dispose();

			// エフェクト管理リストを解放
			if(m_effects != null) {
				// Only active slots are released, and the links are not touched because the whole
				// array is dropped afterwards.
				for(int i = 0; i < m_effects.Length; i++) {
					// 空（未アクティブ）
					if(m_effects[i].IsActive() == false) {
						continue;
					}

					// エフェクト解放
					m_effects[i].Release();

					// エフェクトクラスの解放
					m_effects[i] = null;
				}

				// エフェクトリストの解放
				m_effects = null;
			}
		}

		// エフェクト情報を登録
		public long Create(string file_name, long handle_id, Vector3 offset, Vector3 scale, Vector3 angle, aeAnimationSprite.CallBack release_call_back)
		{
			// ファイルネームからデータを取得
			aeAnimationSpriteData data = aeAnimationSpriteFile.GetFileData(file_name);
			// ゼロならエラー終了
			if(data == null) {
				// An unknown file name creates nothing and gives ERROR (-1) as the handle.
				return ERROR;
			}

			// 登録場所を確認
			int index = GetNonActiveIndex();
			if(index != ERROR) {
				// ソートして登録
				SortForAdd(index, data.GetPriority());
				m_effects[index].Create(m_handle_id, data, handle_id, offset, scale, angle, release_call_back);
				// The handle returned is the value before the increment, so the first effect gets
				// 0 and the second gets 1.
				m_active_count++;

				// ステート情報を登録
				return m_handle_id++;
			}
			// 登録場所を確認できない場合は低い優先度のスプライトアニメーションがないかチェック
			// 登録場所を確認
			index = GetLowPriorityIndex(data.GetPriority());
			// In the replacement path, SortForDelete first unlinks and releases the victim, which
			// also lowers m_active_count. The slot is then refilled and appended again at the
			// tail, so it moves to the end of the processing order.
			if(index != ERROR) {
				// ソートしてから登録情報を書き換え
				SortForDelete(index);
				m_effects[index].Create(m_handle_id, data, handle_id, offset, scale, angle, release_call_back);
				SortForAdd(index, data.GetPriority());
				// ステート情報を登録
				return m_handle_id++;
			}

			// 上書きに失敗ならエラー
			return ERROR;
		}

		// 非アクティブ登録場所を取得
		private int GetNonActiveIndex()
		{
			// The search starts after the two sentinels and returns the lowest free index.
			for(int i = SYSTEM_RESERVE; i < m_effects.Length; i++) {
				// 空（未アクティブ）
				if(m_effects[i].IsActive() == false) {
					return i;
				}
			}

			// 登録場所が見つからなければ終了
			aeDebug.Warning("アニメーションスプライト格納上限に達しました");
			return ERROR;
		}

		// 低い優先度のスプライトアニメーション登録場所を取得
		private int GetLowPriorityIndex(int priority)
		{
			// Picks the lowest pool index whose current priority is strictly below the requested
			// one. Equal priority does not qualify, so a request of priority 0 only displaces
			// slots that report a negative priority.
			for(int i = SYSTEM_RESERVE; i < m_effects.Length; i++) {
				// 与えられた優先度が自分の優先度を超えた
				if(priority > m_effects[i].GetPriority()) {
					return i;
				}
			}

			// 登録場所が見つからなければ終了
			aeDebug.Warning("アニメーションスプライト格納上限に達した上に上書きできる優先度のスプライトが無いです。");
			return ERROR;
		}

		// @brief リスト読み込み順番に追加
		// @param index : インデックス
		// return なし
		private void SortForAdd(int index, int priority)
		{
			// インデックス範囲外なら
			if((index < SYSTEM_RESERVE) || (index >= m_effects.Length)) {
				// Sentinels and out-of-range indexes are never linked as effects.
				return;
			}

			// 前後リストを取得
			int prnev_id = m_effects[LAST_OBJECT_ID].GetPreviousID();
			int next_id = LAST_OBJECT_ID;

			// 変更リストを登録
			m_effects[index].SetPreviousID(prnev_id);
			m_effects[index].SetNextID(next_id);

			// 前がシステムリストでなかったら
			if(prnev_id >= FIRST_OBJECT_ID && prnev_id < m_effects.Length) {
				// 前の次登録リストも変更
				m_effects[prnev_id].SetNextID(index);
			}

			// 後がシステムリストでなかったら
			if(next_id >= FIRST_OBJECT_ID && next_id < m_effects.Length) {
				// 後ろの次登録リストも変更
				m_effects[next_id].SetPreviousID(index);
			}
		}

		// 削除におけるソート
		private void SortForDelete(int index)
		{
			// インデックスゼロどまりなら終了
			if((index < FIRST_OBJECT_ID) || (index >= m_effects.Length)) {
				// An index of ERROR (-1), as from a failed handle lookup, ends here with no
				// effect.
				return;
			}

			// 前後リストを取得
			int prev_id = m_effects[index].GetPreviousID();
			int next_id = m_effects[index].GetNextID();

			// 指定リスト解放
			m_effects[index].Release();
			// Each unlink counts as one active effect fewer.
			m_active_count--;

			// 前がシステムリストでなかったら
			if(prev_id >= FIRST_OBJECT_ID && prev_id < m_effects.Length) {
				// 前の次登録リストも変更
				m_effects[prev_id].SetNextID(next_id);
			}

			// 後がシステムリストでなかったら
			if(next_id >= FIRST_OBJECT_ID && next_id < m_effects.Length) {
				// 後ろの次登録リストも変更
				m_effects[next_id].SetPreviousID(prev_id);
			}
		}

		// head or tailの作成
		private void CreateHeadOrTail(int index, int prev_id, int next_id, int priority)
		{
			// リストID作成
			m_effects[index].SetPreviousID(prev_id);
			m_effects[index].SetTaskID(index);
			m_effects[index].SetNextID(next_id);
			m_effects[index].SetPriority(priority);
		}

		// エフェクト情報を削除
		public void DeleteEffect(long handle_id)
		{
			// ハンドルIDから表示番号取得
			int index = GetEffectIndex(handle_id);
			// Unknown handles and slots that are already inactive are skipped.
			if(index != ERROR && m_effects[index].IsActive()) {
				SortForDelete(index);
			}
		}

		/// @brief エフェクト情報を削除
		/// @param [long]handle_id 削除するエフェクトのハンドルID
		/// @return Nothing
		/// @details ハンドルIDから1つだけのエフェクトを削除する。
		public void Delete(long handle_id)
		{
			// ハンドルIDから表示番号取得
			int index = GetEffectIndex(handle_id);
			// There is no active check here: a missing handle gives ERROR, which the range test in
			// SortForDelete rejects.
			SortForDelete(index);
		}

		// できてるエフェクトを全部削除
		public void DeleteEffect()
		{
			// エフェクト管理リストを解放
			for(int i = 0; i < m_effects.Length; i++) {
				// 空（未アクティブ）
				if(m_effects[i].IsActive() == false) {
					continue;
				}

				// ソートしてDelete登録
				SortForDelete(i);
			}
			// アクティブ数ゼロ
			m_active_count = 0;
			// ハンドルIDリセット
			m_handle_id = 0;	// ハンドル値0スタート、-1はエラー
		}

		// ハンドルIDからエフェクト管理リスト番号取得
		private int GetEffectIndex(long handle_id)
		{
			// Scans the whole array, sentinels included, and skips inactive slots. The first
			// active slot with a matching handle wins, otherwise the result is ERROR.
			for(int i = 0; i < m_effects.Length; i++) {
				if(m_effects[i].IsActive() == false) {
					continue;
				}

				if(m_effects[i].GetHandleID() == handle_id) {
					return i;
				}
			}

			return ERROR;
		}

		// @brief ポーズ初期化処理
		// @param なし
		// @return なし
		// @note アクティブなエフェクトを一時停止する
		public void PauseInitializeProcess()
		{
			// Walks the list from the head's successor. The loop runs while the index is above 0,
			// so it also visits the tail (1) and stops on the tail's ERROR (-1) next link.
			int current = m_effects[FIRST_OBJECT_ID].GetNextID();
			while(current > FIRST_OBJECT_ID && current < m_effects.Length) {
				int next = m_effects[current].GetNextID();
				if(m_effects[current].IsActive()) {
					m_effects[current].Pause();
				}
				current = next;
			}
		}

		// @brief ポーズ開放処理
		// @param なし
		// @return なし
		// @note アクティブなエフェクトを再開する
		public void PauseTerminateProcess()
		{
			// Same list walk as PauseInitializeProcess, resuming instead of pausing.
			int current = m_effects[FIRST_OBJECT_ID].GetNextID();
			while(current > FIRST_OBJECT_ID && current < m_effects.Length) {
				int next = m_effects[current].GetNextID();
				if(m_effects[current].IsActive()) {
					m_effects[current].Resume();
				}
				current = next;
			}
		}

		// エフェクト情報を更新
		public void Execution()
		{
			// ２Dエフェクトはシーン移動したら削除
			if(m_sense_name != aeUnityEngine.aeApplication.GetLoadedLevelName()) {
				// On a scene change this scans the whole array rather than the list and removes
				// every active effect with its auto-delete flag set. Other effects survive the
				// switch.
				for(int i = 0; i < m_effects.Length; i++) {
					// 自動削除フラグONだったら消す
					if(m_effects[i].IsActive() && m_effects[i].IsAutoDelete()) {
						// 削除
						SortForDelete(i);
					}
				}
				// リストシーン名を更新
				m_sense_name = aeUnityEngine.aeApplication.GetLoadedLevelName();
			}

			// 優先度順にソートされた結果を実行 for文だと先頭ゼロから送っていく
			int current = m_effects[FIRST_OBJECT_ID].GetNextID();
			// Effects are processed in list order, which is insertion order. The walk also reaches
			// the tail (1), which the SYSTEM_RESERVE test skips.
			while(current > FIRST_OBJECT_ID && current < m_effects.Length) {
				// The successor is saved first because SortForDelete may unlink the current node
				// during this iteration.
				int next = m_effects[current].GetNextID();
				// 先頭ではない
				if(current >= SYSTEM_RESERVE) {
					if(m_effects[current].IsActive()) {
						// A true result from the effect's Execution removes it right after this
						// update.
						if(m_effects[current].Execution()) {
							SortForDelete(current);
						}
					}
					// 非アクティブ
					else {
						// 消す
						SortForDelete(current);
					}
				}
				current = next;
			}
		}

		/// <summary>
		/// These setters look up the handle on every call, and unknown or finished handles are
		/// silently ignored.
		/// </summary>
		public void SetEffectColor(long handle_id, Color color)
		{
			int index = GetEffectIndex(handle_id);
			if(index != ERROR) {
				m_effects[index].SetColor(color);
			}
		}

		public void SetEffectAlpha(long handle_id, float alpha)
		{
			int index = GetEffectIndex(handle_id);
			if(index != ERROR) {
				m_effects[index].SetAlpha(alpha);
			}
		}

		public void FadeInEffect(long handle_id, float time, float start_alpha, float end_alpha)
		{
			int index = GetEffectIndex(handle_id);
			if(index != ERROR) {
				m_effects[index].FadeIn(time, start_alpha, end_alpha);
			}
		}

		public void FadeOutEffect(long handle_id, float time, float start_alpha, float end_alpha)
		{
			int index = GetEffectIndex(handle_id);
			if(index != ERROR) {
				m_effects[index].FadeOut(time, start_alpha, end_alpha);
			}
		}

		// ハンドルIDからターゲットを指定
		public void SetTargetModel(long handle_id, GameObject target_model)
		{
			int index = GetEffectIndex(handle_id);
			if(index != ERROR && m_effects[index].IsActive()) {
				m_effects[index].SetTargetModel(target_model);
			}
		}
	}

}
