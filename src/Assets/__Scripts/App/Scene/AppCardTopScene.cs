/*
 * Runs the card top screen. StartExecution creates an AppUICardTopSceneHelper and enters LoadWait,
 * and Execution polls the helper each frame until it has loaded. The scene then builds the card
 * objects and cost display, moves to Wait, and opens the scene change effect, which shows the
 * CardTop tutorial.
 */
using UnityEngine;

public class AppCardTopScene : aeSceneBase
{
    /// <summary>
    /// シーンのステータス状態
    /// </summary>
    private enum eSceneStatus
    {
        LoadWait = 0, /// 読み込み待ち
        Wait = 1,   /// 操作待ち
        End = 2, /// 終了
    }
    
    // 現在のステータス
    private eSceneStatus m_status;

    
    private AppUICardTopSceneHelper m_deck_list;

    /// <summary>
    /// 開始
    /// </summary>
    public override void StartExecution()
    {
        base.StartExecution();
        m_status = eSceneStatus.LoadWait;
        
        m_deck_list   = new AppUICardTopSceneHelper();
    }
    

    /// <summary>
    /// 終了
    /// </summary>
    public override void EndExecution()
    {
        m_deck_list = null;
        base.EndExecution();
    }

    
    /// <summary>
    /// 実行
    /// </summary>
    public override void Execution()
    {
        base.Execution();

        switch (m_status)
        {
		case eSceneStatus.LoadWait:
			LoadWait();
			break;
		case eSceneStatus.Wait:
			break;
		case eSceneStatus.End:
			break;
		default:
			break;
        }
    }
    
    /// <summary>
    /// 読み込み待ち
    /// </summary>
    private void LoadWait()
    {
       // Runs once. Leaving LoadWait here stops the card objects from being created again on the
       // next frame, and Wait does no work per frame.
       if(m_deck_list.HasLoaded()){
			m_deck_list.CreateCardObjects();
		    m_deck_list.CostSetting();
		    m_status = eSceneStatus.Wait;
		    
		    aeSceneManager.GetInstance().OpenSceneCahngeEffect(delegate {
		    	
		    	AppTutorialHelper.FirstShow (
					AppTutorialDataHelper.eTutorialType.CardTop, null, null);
			});
		    
		}
    }

}
