using UnityEngine;

/// <summary>
/// Every hook here is empty. Scenes override the ones they need.
/// </summary>
public class aeSceneBase : aeBase
{
	/// @brief 実行部分
	/// @param [in]Nothing
	/// @return Nothing
	public virtual void Execution()
	{
	}

	/// @brief 開始の処理
	/// @param [in]Nothing
	/// @return Nothing
	public virtual void StartExecution()
	{
	}

	/// @brief 終了の処理
	/// @param [in]Nothing
	/// @return Nothing
	public virtual void EndExecution()
	{
	}

	/// @brief ポーズされた処理
	/// @param [in]Nothing
	/// @return Nothing
	public virtual void OnPaused()
	{
	}

	/// @brief 再開された処理
	/// @param [in]Nothing
	/// @return Nothing
	public virtual void OnResumed()
	{
	}

	// サブ画面表示中かどうかチェックする
	public virtual bool IsSecondObjectActive()
	{
		// 第二UIパネル確認
		GameObject obj = aeGameObject.GetObject("__aeUIRootSecond");
		// If the second UI root does not exist, no sub screen is counted as showing.
		if(obj == null) {
			return false;
		}

		// 第二UIの配下を確認
		long handle_id = AppUIRootSecond.GetHandleID();
		GameObject[] obj_list = aeLayerManager.GetChildObejctsOfPanel(handle_id);

		// NGUI動作中状態を取得 オブジェクト存在してるかつノードがアクティブならなんか動いてる
		if(obj_list.Length == 0) {
			return false;
		}
		else {
			// オブジェクトをすべてチェック
			for(int i = 0; i < obj_list.Length; i++) {
				// アクティブになってたらOK
				if(obj_list[i].activeSelf) {
					return true;
				}
			}
		}
	
		return false;
	}
}
