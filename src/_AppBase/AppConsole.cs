/*---------------------------------------------------
///////////////////////////////////////////
名称　：コンソール
処理概要：
ゲームプレイ中のテキストを表示
----------------------------------------------------*/
public class AppConsole : aeMonoBehaviourBase
{
////変数定義
	protected float			m_NowCount;
	protected int 			m_FontSize;
	protected int 			m_SizeX;
	protected int 			m_SizeY;
	
	protected float 		m_OldFPS;
	
	protected System.Text.StringBuilder m_Text;
	
	/// <summary>
	/// The time accumulated in m_NowCount must pass this many seconds before the text is rebuilt;
	/// 0.33 gives about three refreshes a second.
	/// </summary>
	protected float m_UpdateCount 	= 0.33f;						//更新間隔
	/// <summary>
	/// This is compared with the absolute change in instantaneous FPS, so a jump from 60 to 50
	/// rebuilds the text at once.
	/// </summary>
	protected float m_ImmediatelyFPSDiff = 5f;						// FPSのみの即時更新判定 [フレーム]
	
	/// <summary>
	/// The builder is created on first read, so OnGUI can draw before Update has built any text.
	/// </summary>
	protected System.Text.StringBuilder	Text{
		get{
			if(	m_Text	==null ) {
				m_Text		= new System.Text.StringBuilder();
				m_Text.Append( string.Empty );
			}
			return m_Text;
		}
		set{
			m_Text		= value;
		}
	}
////関数定義
/// <summary>
/// 初期化を行う.
/// </summary>
	public void OnEnable(){
		// Sizes come from the screen when the component is enabled. A 1280x720 screen gives a font
		// size of 32 and a 640x240 panel, and a later resolution change is ignored until it is
		// re-enabled.
		m_OldFPS = 1f / (UnityEngine.Time.deltaTime);
		m_FontSize = UnityEngine.Screen.width/40;
		m_SizeX = UnityEngine.Screen.width/2;
		m_SizeY = UnityEngine.Screen.height/3;
		m_NowCount = 0;
	}
	
	protected void Update()
	{
		// Instantaneous FPS from the last frame only; a deltaTime of 0.02 gives 50.
		float fps = 1f / (UnityEngine.Time.deltaTime);
		
		m_NowCount += UnityEngine.Time.deltaTime;
		
		//更新間隔か即時更新の条件に適合していた。
		if( (m_NowCount>m_UpdateCount) ||
			(UnityEngine.Mathf.Abs( fps - m_OldFPS )>m_ImmediatelyFPSDiff) )
		{
			m_NowCount = 0;
			//文字更新
			Text = new System.Text.StringBuilder();
			Text.Append( "利用可能なメモリ    " );
			Text.Append( UnityEngine.SystemInfo.systemMemorySize );
			Text.Append( " MB\n" );
			Text.Append( "メモリ使用量        " );
			// usedHeapSize is in bytes; integer division by 1048576 truncates it to whole
			// megabytes.
			Text.Append( UnityEngine.Profiler.usedHeapSize / 1048576 );
			Text.Append( " MB\n" );
			Text.Append( "FPS            " );
			Text.Append( fps.ToString("0.0") + "\n" );
			m_OldFPS = fps;
		}	
	}
    /// <summary>
	/// GUI 画面上 のGUI
	/// </summary>
	public void OnGUI(){ 
		UnityEngine.GUI.skin.label.fontSize	= m_FontSize;
        // The panel's top sits six font heights above the screen bottom, leaving room for the
        // three text lines; box and label share one rect, so the text lies on the box.
        UnityEngine.GUI.Box( new UnityEngine.Rect(0,UnityEngine.Screen.height-m_FontSize*6,m_SizeX,m_SizeY), string.Empty );
		UnityEngine.GUI.Label(
			new UnityEngine.Rect(0,UnityEngine.Screen.height-m_FontSize*6,m_SizeX,m_SizeY),
			Text.ToString()
		);
	}
}
