/*
 * Runs the deck edit scene as a state machine polled by Execution. It waits for the helper's
 * assets, sets up the UI and deck change callback, then plays the opening effect and shows the
 * tutorial if needed. On a deck decision it hides the contents and sends the deck, passing itself
 * as the response handler.
 */
using UnityEngine;
using System;

public class AppDeckEditScene : aeSceneBase, AppRequestDeckChange.ResponseDeckChange {

	public override void StartExecution() {
		base.StartExecution();
		m_helper = new AppUIDeckEditSceneHelper();
		m_status = eSceneStatus.LoadWait;
		m_flag = new aeFlag ();
	}

	public override void EndExecution() {
		m_helper = null;
		base.EndExecution();
		AppCardMaterialManager.GetInstance().ClearLoading();
        AppAssetBundleManager.ResetRequest();
	}

	public override void Execution() {
		base.Execution();
		switch (m_status) {
		case eSceneStatus.LoadWait:
			LoadWait();
			break;
		case eSceneStatus.DeckEditWait:
				break;
		case eSceneStatus.End:
				break;
		case eSceneStatus.DeckChangeStart:
			DeckChangeStart();
			break;
		case eSceneStatus.DeckChangeWait:
				break;
		default:
				break;
		}
	}
	
	private void LoadWait() {
		//アセットの読み込みを待つ。
		if (!m_helper.HasLoaded()) {
			return;
		}
		m_helper.InitializeDeckEditScene();
		m_helper.SetOnDeckChangeDelegate(OnDeckChange);
		aeSceneManager.GetInstance().OpenSceneCahngeEffect(OnOpenSceneEnd);
		m_status = eSceneStatus.OpenSceneWait;
	}
	
	private void OnOpenSceneEnd() {

		// When IsShow returns true, editing starts at once; otherwise the scene stays in
		// TutorialWait until the tutorial's close callback.
		if (AppTutorialDataHelper.IsShow(AppTutorialDataHelper.eTutorialType.DeckEdit, 0)) {
			m_status = eSceneStatus.DeckEditWait;
		} else {
			m_status = eSceneStatus.TutorialWait;
			AppTutorialHelper.Show(AppTutorialDataHelper.eTutorialType.DeckEdit, 0, null,
				()=>{ m_status = eSceneStatus.DeckEditWait; });
		}
	}


	private void OnDeckChange(bool back_scene) {
		m_status = eSceneStatus.DeckChangeStart;
		m_helper.SetSceneContentsActive(false);
		if(back_scene) {
			// Remembered so OnSuccess navigates back after saving instead of returning to editing.
			m_flag.On((int)eFlag.BackAction);
		}
	}

	private void DeckChangeStart() {
		AppRequestDeckChange request = new AppRequestDeckChange(this);
		request.Request(1, AppDeckEditHelper.GetDeck());
		m_status = eSceneStatus.DeckChangeWait;
		m_helper.SetDecideButtonActiveState();
	}

	public void OnSuccess() {
		// 成功時の処理
		int[] deck = AppDeckEditHelper.GetDeck();
		int[] newDeck = new int[deck.Length];
		// The user card manager gets its own copy of the array rather than the helper's.
		Array.Copy(deck, newDeck, newDeck.Length);
		AppUserCardManager.GetInstance().SetDeck(newDeck);
		if(m_flag.IsOn((int)eFlag.BackAction)) {
			m_helper.BackButtonAction();
		} else {
			m_status = eSceneStatus.DeckEditWait;
			m_helper.SetSceneContentsActive(true);
		}
	}
	
	public void OnError(string error) {
		// エラー時の処理
		m_helper.SetSceneContentsActive(true);
	}
	
	AppUIDeckEditSceneHelper m_helper;
	private eSceneStatus m_status;
	aeFlag m_flag;

	private enum eSceneStatus{
		LoadWait,
		OpenSceneWait,
		TutorialWait,
		DeckEditWait,
		DeckChangeStart,
		DeckChangeWait,
		End
	}

	enum eFlag {
		BackAction	// 戻る操作が行われたフラグ
	}
}
