/*
 * Runs an immediate-mode GUI viewer screen that drives an AppViewer object. The left panel
 * switches between picking models and picking motions, and the right column holds fixed-position
 * buttons and sliders. Initialize reads the motion list from "Data/ViewerData". It merges entries
 * that share Motion, Tab and Type into one key that collects their faces and notes, then gathers
 * the distinct tabs, clamps the default body and hair indices, and registers the viewer with the
 * task manager. OnGUI draws nothing until the viewer exists and reports loaded, then redraws every
 * control each frame. The controls pass the user's choices, usually with the selected time zone,
 * to the viewer.
 */
using UnityEngine;
using System.Collections.Generic;
using gs;
using ItemInfoTable;
using aeUnityEngine;


/// <summary>
/// ビューアのための設定用クラス
/// </summary>
public class AppViewerSceneSetting : aeSceneSettingBase
{
	//PrefabData
	[System.Serializable]
	public class PrefabData
	{
		public string ButtonName;
		public string KeyName;

		/// <summary>
		/// Cached prefab filled by GetPrefab; as a private field it is not part of the serialized
		/// data.
		/// </summary>
		GameObject game_object;
		/// <summary>
		/// Loads from Resources once, using path plus KeyName, and reuses the cached object
		/// afterwards, so later calls ignore path; a failed load leaves the cache empty and is
		/// retried on the next call.
		/// </summary>
		public GameObject GetPrefab( string path )
		{
			if ( !game_object )
			{
				this.game_object = Resources.Load<GameObject>( path + KeyName );
			}

			return game_object;
		}
	};


	//BackGroundData
	[System.Serializable]
	public class BGData
	{
		public PrefabData prefab;

		public Vector3 position;
		public Vector3 angle;
	};

	[System.Serializable]
	public class NameData
	{
		public string ButtonName;
		public string KeyName;
	}

	/// <summary>
	/// Used as a dictionary key without Equals or GetHashCode overrides, so keys compare by
	/// reference; Initialize therefore finds duplicates by comparing fields in a loop rather than
	/// with ContainsKey.
	/// </summary>
	public class MotionData
	{
		public string Tab=string.Empty;
		public string Type=string.Empty;
		public string Motion;
	}

	/// <summary>
	/// Face and Note are parallel lists: Note[i] belongs to Face[i], and AnimationSelect logs it
	/// when that face is played; ShowFace expands or collapses the face buttons under a motion.
	/// </summary>
	public class FaceData
	{
		public bool ShowFace;

		public List<string> Face = new List<string>();
		public List<string> Note = new List<string>();
	}

	/// <summary>
	/// カメラ
	/// </summary>
	public Camera m_Camera;

	/// <summary>
	/// 背景データ
	/// </summary>
	public BGData[] m_BackGroundData;
	/// <summary>
	/// キャラ体データ
	/// </summary>
	public int m_DefaultBody;
	public PrefabData[] m_CharacterBody;
	/// <summary>
	/// キャラ髪データ
	/// </summary>
	public int m_DefaultHair;
	public PrefabData[] m_CharacterHair;

	/// <summary>
	/// 憑依データ
	/// </summary>
	public NameData[] m_Possession;
	/// <summary>
	/// アタッチメントデータ
	/// </summary>
	public NameData[] m_Attachment;

	/// <summary>
	/// アセットバンドルから再生
	/// </summary>
	public bool m_UseAssetBundle;
	/// <summary>
	/// 再生プラットフォーム
	/// </summary>
	public ePlatformType m_Platform;

	public float m_character_alpha = 1f;

	/// <summary>
	/// 操作説明
	/// </summary>
	private string[] EXAMPLE_SMARTPHONE = new string[]{
		"タッチ：リアクション",
		"1点ドラッグ：回転",
		"2点ドラッグ：移動",
		"ピンチイン、アウト：ズーム",
	};

	//デバイスタイプ
	public enum ePlatformType
	{
		Android,
		iPhone,
	}

	//モーションリスト
	private Dictionary<MotionData,FaceData> m_motion_list = new Dictionary<MotionData,FaceData>();
	/// <summary>
	/// Distinct tab names in first-seen order, drawn as the tab buttons of the animation panel.
	/// </summary>
	private List<string> m_motion_tab=new List<string>();

	//タグタイプ
	private enum TagType
	{
		Model,
		Animation,
	}
	TagType m_tag_type;
	
	//モデルタイプ
	private enum ModelType
	{
		None,
		BG,
		CharaBody,
		CharaHair,
		Possession,
		Attachment,
	}
	/// <summary>
	/// None hides the list below the model type buttons.
	/// </summary>
	ModelType m_model_type;

	/// <summary>
	/// 選択したモーションタイプ
	/// </summary>
	private string m_motion_type;

	//スクロールビューの位置
    private Vector2 m_scroll_pos;

	//選択したBGの番号
	private int m_select_bg;
	//選択したキャラ体の番号
	private int m_select_body;
	//選択したキャラ髪の番号
	private int m_select_hair;
	//選択した時間帯
	eTimeZone m_select_time;
	//背景の表情变化用体力
	private int m_hp;
	//背景の表情变化用水気
	private int m_wet;
	/// <summary>
	/// 操作説明を表示するかどうか
	/// </summary>
	private bool m_show_example;

	/// <summary>
	/// Both flags start true in Initialize and mirror what was last sent to the viewer, so the
	/// toggle buttons can show their state.
	/// </summary>
	private bool m_camera_controll_flag;
	private bool m_camera_look_flag;



	AppViewer m_viewer;
	/// <summary>
	/// Kept so the viewer can be unregistered in OnDestroy and in ReturnTitleButton.
	/// </summary>
	int m_viewer_task_id;
	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Initialize()
	{
		base.Initialize();
		Handheld.StopActivityIndicator();

		// タグ
		m_tag_type = TagType.Model;
		m_model_type = ModelType.None;

		// モーションリストの取得
		AppEntityViewerData viewer_data = aeResource.Load<AppEntityViewerData>("Data/ViewerData");
		AppEntityViewerData.MotionData[] motion = viewer_data.MotionList.ToArray();
		foreach ( AppEntityViewerData.MotionData data in motion )
		{
			bool exists = false;

			// 重複登録がないかチェック
			foreach ( KeyValuePair<MotionData,FaceData> pair in m_motion_list )
			{
				// Example: entries (A, Idling, Walk, face f1) and (A, Idling, Walk, face f2) end
				// up as one key with Face [f1, f2] and both notes.
				if ( pair.Key.Motion == data.Motion && pair.Key.Tab == data.Tab && pair.Key.Type == data.Type )
				{
					exists = true;
					pair.Value.Face.Add( data.Face );
					pair.Value.Note.Add( data.Note );
				}
			}

			if ( !exists )
			{
				//モーションリストの作成
				MotionData motion_data = new MotionData();
				motion_data.Tab = data.Tab;
				motion_data.Type = data.Type;
				motion_data.Motion = data.Motion;
				FaceData face_data = new FaceData();
				face_data.Face.Add( data.Face );
				face_data.Note.Add( data.Note );
				m_motion_list.Add( motion_data, face_data );
			}

			//タブ登録

			bool find_item = false;
			// A tab is added only the first time it appears, so a tab name shared by many motions
			// shows as one button.
			foreach ( string search_name in m_motion_tab )
			{
				if ( search_name == data.Tab )find_item = true;
			}

			if ( !find_item )
			{
				m_motion_tab.Add( data.Tab );
			}
		}

		m_motion_type = string.Empty;

		//操作説明
		m_show_example = false;
		//パラメータ系
		m_hp = 100;
		m_wet = 100;

		m_select_body = m_DefaultBody;
		if ( m_select_body < 0 )m_select_body = 0;
		// Out-of-range defaults fall back to 0, e.g. default 5 with three bodies selects 0; with
		// an empty array the index also becomes 0.
		if ( m_select_body > m_CharacterBody.Length-1 )m_select_body = 0;

		m_select_hair = m_DefaultHair;
		if ( m_select_hair < 0 )m_select_hair = 0;
		if ( m_select_hair > m_CharacterHair.Length-1 )m_select_hair = 0;

		m_viewer = new AppViewer();
		// The returned id is the handle needed later to unregister this viewer.
		m_viewer_task_id = aeObjectTaskManager.GetInstance().RegistTask( m_viewer ,1 ,true );

		m_select_time = eTimeZone.DayTime;
		m_camera_controll_flag = true;
		m_camera_look_flag = true;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		// Removes the temporary wet save file when the scene is destroyed and unregisters the
		// viewer task.
		AppTemporaryWetData.DeleteFile();
		aeObjectTaskManager.GetInstance().UnRegist( m_viewer_task_id );
	}

	/// <summary>
	/// タイトルへ戻るボタン
	/// </summary>
	private void ReturnTitleButton()
	{
		// The right column is a fifth of the screen wide with rows Screen.height/20 tall; on
		// 1920x1080 it starts at x 1536, 384 wide, rows 54 high, and this button takes row 0.
		Rect rect = new Rect( Screen.width - Screen.width/5,0,Screen.width/5,Screen.height/20 );
		if ( GUI.Button( rect, "タイトル" ) )
		{
			//ビューア開放
			aeObjectTaskManager.GetInstance().UnRegist( m_viewer_task_id );
			// The viewer is unregistered first and then disposed before the title scene starts
			// loading.
			m_viewer.Dispose();
			aeApplication.LoadLevelAsync( "TitleScene" );
		}
	}

	/// <summary>
	/// 操作説明ボタン
	/// </summary>
	private void ExampleButton()
	{
		Rect rect = new Rect( Screen.width - Screen.width/5,Screen.height/20,Screen.width/5,Screen.height/20 );
		if ( GUI.Button( rect, "操作説明" ) )
		{
			if ( m_show_example ) m_show_example = false;
			else m_show_example = true;
		}
	}

	/// <summary>
	/// 時間帯切り替えボタン
	/// </summary>
	private void TimeZoneButton()
	{
		Rect rect = new Rect( Screen.width - Screen.width/5,Screen.height/20*2,Screen.width/5,Screen.height/20 );
		// SetButtonActive turns the button text black for the current time zone and white for the
		// others.
		if ( m_select_time==eTimeZone.DayTime )SetButtonActive( true ); else SetButtonActive( false );
		if ( GUI.Button( rect, "昼" ) )
		{
			m_select_time = eTimeZone.DayTime;
			m_viewer.SetTimeZone( eTimeZone.DayTime );
		}

		if ( m_select_time==eTimeZone.Twilight )SetButtonActive( true ); else SetButtonActive( false );
		// Each following button moves down one row, so the day, twilight and night buttons fill
		// rows 2 to 4.
		rect.center += Vector2.up * Screen.height/20;
		if ( GUI.Button( rect, "夕" ) )
		{
			m_select_time = eTimeZone.Twilight;
			m_viewer.SetTimeZone( eTimeZone.Twilight );
		}

		if ( m_select_time==eTimeZone.Night )SetButtonActive( true ); else SetButtonActive( false );
		rect.center += Vector2.up * Screen.height/20;
		if ( GUI.Button( rect, "夜" ) )
		{
			m_select_time = eTimeZone.Night;
			m_viewer.SetTimeZone( eTimeZone.Night );
		}
	}

	/// <summary>
	/// 表示切り替えボタン
	/// </summary>
	private void TagTypeButton()
	{
		Rect rect = new Rect( Screen.width - Screen.width/5,Screen.height/20*5,Screen.width/5,Screen.height/20 );
		// The label is the enum name of the current mode; switching modes also clears the model
		// type and motion tab selections.
		if ( GUI.Button( rect, m_tag_type.ToString() ) )
		{
			 switch( m_tag_type )
			 {
			 case TagType.Model:
				 m_tag_type = TagType.Animation;
				 break;
			 case TagType.Animation:
				 m_tag_type = TagType.Model;
				 break;
			 }
			m_model_type = ModelType.None;
			m_motion_type = string.Empty;
		}
	}

	/// <summary>
	/// 濡れ保存ボタン
	/// </summary>
	private void SaveWetButton()
	{
		Rect rect = new Rect( Screen.width - Screen.width/5,Screen.height - Screen.height/20*10,Screen.width/5,Screen.height/20 );
		if ( GUI.Button( rect, "濡れ保存" ) )
		{
			m_viewer.SaveWetData();
		}
	}

	/// <summary>
	/// 濡れ読込ボタン
	/// </summary>
	private void LoadWetButton()
	{
		Rect rect = new Rect( Screen.width - Screen.width/5,Screen.height - Screen.height/20*9,Screen.width/5,Screen.height/20 );
		if ( GUI.Button( rect, "濡れ読込" ) )
		{
			m_viewer.LoadWetData();
		}
	}

	/// <summary>
	/// HP変動用スライダー
	/// </summary>
	private void HPSlider()
	{
		// These sizes go into the shared skin, so the vertical slider and its thumb are the same
		// size in both sliders.
		GUI.skin.verticalSlider.fixedWidth = Screen.width/10;
		GUI.skin.verticalSliderThumb.fixedWidth = Screen.width/10;
		GUI.skin.verticalSlider.fixedHeight = Screen.height/10;
		GUI.skin.verticalSliderThumb.fixedHeight = Screen.height/30;
		
		Rect rect = new Rect( Screen.width - Screen.width/5,Screen.height-Screen.height/20*7,Screen.width/10,Screen.height/10 );

		int temp = m_hp;
		// The maximum is the top value, so dragging up raises HP; the cast truncates the float to
		// a whole number.
		m_hp = (int)GUI.VerticalSlider( rect, m_hp,100,0 );
		// A damage motion plays only when HP drops, with the drop times 100, e.g. 100 to 73 gives
		// 2700; raising HP plays nothing.
		if ( m_hp < temp )m_viewer.PlayDamageMotion( Mathf.Abs( m_hp - temp ) * 100 );

		// The box is moved up and made taller by Screen.height/30 so its caption sits above the
		// slider.
		rect.center -= Vector2.up * Screen.height/30;
		rect.height += Screen.height/30;

		GUI.Box( rect, "体力" );
	}

	/// <summary>
	/// 濡れ変動用スライダー
	/// </summary>
	private void WetSlider()
	{
		GUI.skin.verticalSlider.fixedWidth = Screen.width/10;
		GUI.skin.verticalSliderThumb.fixedWidth = Screen.width/10;
		GUI.skin.verticalSlider.fixedHeight = Screen.height/10;
		GUI.skin.verticalSliderThumb.fixedHeight = Screen.height/30;
		
		Rect rect = new Rect( Screen.width - Screen.width/10,Screen.height-Screen.height/20*7,Screen.width/10,Screen.height/10 );

		int temp = m_wet;
		m_wet = (int)GUI.VerticalSlider( rect, m_wet,100,0 );
		// Wetness goes to the viewer as a fraction, e.g. 45 becomes 0.45, and only when the value
		// changed this frame.
		if ( temp != m_wet )m_viewer.WetUpdate( m_wet / 100.0f );

		rect.center -= Vector2.up * Screen.height/30;
		rect.height += Screen.height/30;

		GUI.Box( rect, "濡れ" );
	}

	/// <summary>
	/// キャラクターのウェーブアクションボタン
	/// </summary>
	private void WaveActionButton()
	{
		Rect rect = new Rect( Screen.width - Screen.width/5,Screen.height - Screen.height/20*5,Screen.width/5,Screen.height/20 );
		if ( GUI.Button( rect, "Wave" ) )
		{
			// Passes the current HP times 100, e.g. 60 becomes 6000.
			m_viewer.PlayWaveMotion( m_hp*100 );
		}
	}

	/// <summary>
	/// キャラクターのリザルトアクションボタン
	/// </summary>
	private void ResultActionButton()
	{
		Rect rect = new Rect( Screen.width - Screen.width/5,Screen.height - Screen.height/20*4,Screen.width/5,Screen.height/20 );
		if ( GUI.Button( rect, "リザルト" ) )
		{
			// An HP of exactly 0 plays the game over motion; any other HP plays the win motion
			// with the current HP and wetness.
			if ( m_hp == 0 )m_viewer.PlayGameOverMotion();
			else m_viewer.PlayWinMotion( m_hp, m_wet );
		}
	}

	private void LookCameraButton()
	{
		Rect rect = new Rect( Screen.width - Screen.width/5,Screen.height - Screen.height/20*3,Screen.width/5,Screen.height/20 );

		// The text is black while following is on; pressing the button flips the flag and tells
		// the viewer, and the color is set back to white afterwards so later buttons are not
		// affected.
		if ( m_camera_look_flag )
		{
			SetButtonActive( true );
			if ( GUI.Button( rect, "カメラ追従" ) )
			{
				m_camera_look_flag = false;
				m_viewer.SetLookTargetEnable( false );
			}
		}
		else
		{
			SetButtonActive( false );
			if ( GUI.Button( rect, "カメラ追従" ) )
			{
				m_camera_look_flag = true;
				m_viewer.SetLookTargetEnable( true );
			}
		}
		SetButtonActive( false );
	}

	/// <summary>
	/// カメラ操作ボタン
	/// </summary>
	private void CameraButton()
	{
		Rect rect = new Rect( Screen.width - Screen.width/5,Screen.height - Screen.height/20*2,Screen.width/5,Screen.height/20 );

		if ( m_camera_controll_flag )
		{
			SetButtonActive( true );
			if ( GUI.Button( rect, "カメラ操作" ) )
			{
				m_camera_controll_flag = false;
				m_viewer.SetViewewControllFlag( false );
			}
		}
		else
		{
			SetButtonActive( false );
			if ( GUI.Button( rect, "カメラ操作" ) )
			{
				m_camera_controll_flag = true;
				m_viewer.SetViewewControllFlag( true );
			}
		}
		SetButtonActive( false );
	}

	private void ResetButton()
	{
		Rect rect = new Rect( Screen.width - Screen.width/5,Screen.height - Screen.height/20*1,Screen.width/5,Screen.height/20 );

		if ( GUI.Button( rect, "リセット" ) )
		{
			// The sliders return to 100 so they match the character reset.
			m_hp = 100;
			m_wet = 100;
			m_viewer.ResetCharacter();
		}
	}

	/// <summary>
	/// 操作説明
	/// </summary>
	private void Example()
	{
		if ( m_show_example )
		{
			// The help box is a square half the screen width wide, centered on screen.
			int width = Screen.width/2;
			int height = width;

			Rect rect = new Rect( Screen.width/2-width/2 , Screen.height/2-height/2 ,width,height);
			GUI.Box( rect,"操作方法" );

			// The shift before the loop plus one shift per line leaves a blank row under the
			// title; each line moves down Screen.width/30.
			rect.center += Vector2.up * Screen.width / 30f;
			for ( int i = 0; i < EXAMPLE_SMARTPHONE.Length; i++ )
			{
				rect.center += Vector2.up * Screen.width / 30f;
				GUI.Label( rect,EXAMPLE_SMARTPHONE[i] );
			}
		}
	}

	/// <summary>
	/// モデルを選ぶ
	/// </summary>
	private void ModelSelect()
	{
		GUILayout.BeginHorizontal();
		ModelTypeButton( "背景", ModelType.BG );
		ModelTypeButton( "服装", ModelType.CharaBody );
		ModelTypeButton( "髪型", ModelType.CharaHair );
		ModelTypeButton( "憑依", ModelType.Possession );
		ModelTypeButton( "AT", ModelType.Attachment );
		GUILayout.EndHorizontal();

		GUI.skin.verticalScrollbar.fixedWidth = Screen.width / 20;
		// The scroll position is shared by the model and animation lists.
		m_scroll_pos = GUILayout.BeginScrollView(m_scroll_pos, GUILayout.Width(Screen.width / 3) );
		switch( m_model_type )
		{
		case ModelType.BG:
			for ( int i = 0; i < m_BackGroundData.Length; ++ i )
			{
				// m_select_bg is never set in Initialize, so it begins at 0.
				SetButtonActive( i == m_select_bg );
				if ( GUILayout.Button( m_BackGroundData[i].prefab.ButtonName, GUILayout.Width(Screen.width/4), GUILayout.Height(Screen.height/20 ) ) )
				{
					// Pressing the selected background again does nothing; a new choice changes
					// the background and then applies the selected time zone again.
					if( i != m_select_bg )
					{
						m_select_bg = i;
						m_viewer.ChangeBG( m_select_time, m_select_bg );
						m_viewer.SetTimeZone( m_select_time );
					}
				}
				SetButtonActive( false );
			}
			break;
		case ModelType.CharaBody:
			for ( int i = 0; i < m_CharacterBody.Length; ++ i )
			{
				SetButtonActive( i == m_select_body );
				if ( GUILayout.Button( m_CharacterBody[i].ButtonName, GUILayout.Width(Screen.width/4), GUILayout.Height(Screen.height/20 ) ) )
				{
					if ( i != m_select_body )
					{
						// Changing body or hair resets HP and wetness to 100 and rebuilds the
						// character with both current indices.
						m_hp = 100;
						m_wet = 100;
						m_select_body = i;
						m_viewer.ChangeCharacter( m_select_time, m_select_body, m_select_hair );
						m_viewer.SetTimeZone( m_select_time );
					}
				}
				SetButtonActive( false );
			}
			break;
		case ModelType.CharaHair:
			for ( int i = 0; i < m_CharacterHair.Length; ++ i )
			{
				SetButtonActive( i == m_select_hair );
				if ( GUILayout.Button( m_CharacterHair[i].ButtonName, GUILayout.Width(Screen.width/4), GUILayout.Height(Screen.height/20 ) ) )
				{
					if ( i != m_select_hair )
					{
						m_hp = 100;
						m_wet = 100;
						m_select_hair = i;
						m_viewer.ChangeCharacter( m_select_time, m_select_body, m_select_hair );
						m_viewer.SetTimeZone( m_select_time );
					}
				}
				SetButtonActive( false );
			}
			break;
		case ModelType.Possession:
			// Possession and attachment buttons keep no selection; each press sends that entry's
			// KeyName, and the extra button after the list removes it.
			for ( int i = 0; i < m_Possession.Length; ++ i )
			{
				if ( GUILayout.Button( m_Possession[i].ButtonName, GUILayout.Width(Screen.width/4), GUILayout.Height(Screen.height/20 ) ) )
				{
					m_viewer.SetPossession( m_select_time, m_Possession[i].KeyName );
				}
			}

			if ( GUILayout.Button( "解除", GUILayout.Width(Screen.width/4), GUILayout.Height(Screen.height/20 ) ) )
			{
				m_viewer.ResetPossession();
			}
			break;
		case ModelType.Attachment:
			for ( int i = 0; i < m_Attachment.Length; ++ i )
			{
				if ( GUILayout.Button( m_Attachment[i].ButtonName, GUILayout.Width(Screen.width/4), GUILayout.Height(Screen.height/20 ) ) )
				{
					m_viewer.SetAttachment( m_select_time, m_Attachment[i].KeyName );
				}
			}

			if ( GUILayout.Button( "削除", GUILayout.Width(Screen.width/4), GUILayout.Height(Screen.height/20 ) ) )
			{
				m_viewer.DeleteAttachment();
			}
			break;
		}
		GUILayout.EndScrollView();

	}

	/// <summary>
	/// モーション選択画面
	/// </summary>
	private void AnimationSelect()
	{
		GUILayout.BeginHorizontal();
		for ( int i = 0 ; i < m_motion_tab.Count; ++i )
			AnimationTypeButton( m_motion_tab[i] );
		GUILayout.EndHorizontal();
		

		GUI.skin.verticalScrollbar.fixedWidth = Screen.width/20;
		m_scroll_pos = GUILayout.BeginScrollView(m_scroll_pos, GUILayout.Width(Screen.width / 3) );
		foreach ( var item in m_motion_list )
		{
			// Only motions in the selected tab are listed.
			if ( item.Key.Tab != m_motion_type ) continue;

			// The font shrinks to fit the name into the button: a 1080-wide screen with "Walk"
			// gives 270 / 3 = 90; Max keeps the divisor at least 1 for names of one character.
			GUI.skin.button.fontSize = Screen.width/4 / Mathf.Max( 1, item.Key.Motion.Length-1 );
			if ( GUILayout.Button( item.Key.Motion,
			                       GUILayout.Width(Screen.width/4),
			                       GUILayout.Height(Screen.height/20 ) ) )
			{
				// Pressing a motion name calls ResetWaitMotion on the viewer and toggles its face
				// list.
				m_viewer.ResetWaitMotion();
				if ( item.Value.ShowFace )item.Value.ShowFace = false;
				else item.Value.ShowFace = true;
			}

			GUILayout.BeginHorizontal();
			if ( item.Value.ShowFace ) //表示
			{
				GUILayout.Space( Screen.width/30 );
				GUILayout.BeginVertical();
				for ( int i = 0; i < item.Value.Face.Count; ++ i )
				{
					string face_name = item.Value.Face[i];

					GUI.skin.button.fontSize = Screen.width/4 / Mathf.Max( 1, face_name.Length-1 );
					if ( GUILayout.Button( face_name, GUILayout.Width(Screen.width/4), GUILayout.Height(Screen.height/20 ) ) )
					{
						// Only the types "Idling" and "Reaction" start a motion; for any other
						// type the note is still logged.
						switch ( item.Key.Type )
						{
						case "Idling":
							m_viewer.PlayIdling( item.Key.Motion, face_name );
							break;
						case "Reaction":
							m_viewer.PlayReaction( item.Key.Motion, face_name );
							break;
						}
						aeDebug.Log( item.Value.Note[i] );
					}
				}
				GUILayout.EndVertical();
			}
			GUILayout.EndHorizontal();
		}
		GUILayout.EndScrollView();

		// The font size is set back to the base size because the list changed it for each button.
		GUI.skin.button.fontSize = Screen.width/30;
	}

	/// <summary>
	/// モデルタイプを選ぶためのボタン
	/// </summary>
	private void ModelTypeButton( string name ,ModelType type )
	{
		// Pressing the active type again sets it back to None, which closes the list.
		if ( m_model_type == type )
		{
			SetButtonActive( true );
			if ( GUILayout.Button( name, GUILayout.Width(Screen.width/7), GUILayout.Height(Screen.height/20 ) ) ) m_model_type = ModelType.None;
		}
		else
		{
			SetButtonActive( false );
			if ( GUILayout.Button( name, GUILayout.Width(Screen.width/7), GUILayout.Height(Screen.height/20 ) ) ) m_model_type = type;
		}
		SetButtonActive ( false );
	}

	/// <summary>
	/// モーションタイプを選ぶためのボタン
	/// </summary>
	private void AnimationTypeButton( string tab )
	{
		if ( m_motion_type == tab )
		{
			SetButtonActive( true );
			if ( GUILayout.Button( tab, GUILayout.Width(Screen.width/7), GUILayout.Height(Screen.height/20 ) ) )
				m_motion_type = string.Empty;
		}
		else
		{
			SetButtonActive( false );
			if ( GUILayout.Button( tab, GUILayout.Width(Screen.width/7), GUILayout.Height(Screen.height/20 ) ) )
				m_motion_type = tab;
		}
		SetButtonActive ( false );
	}


	/// <summary>
	/// Changes only the normal-state text color of the shared button style, which stays in effect
	/// for every later button until reset.
	/// </summary>
	private void SetButtonActive( bool flg )
	{
		if ( flg )
		{
			GUI.skin.button.normal.textColor = Color.black;
		}
		else
		{
			GUI.skin.button.normal.textColor = Color.white;
		}
	}

	private void OnGUI()
	{
		// Until the viewer exists and reports loaded, no GUI is drawn.
		if ( m_viewer == null )
		{
			return;
		}
		if ( !m_viewer.IsLoaded() )
		{
			return;
		}

		// Font sizes scale with screen width, e.g. 36 on a 1080-wide screen.
		GUI.skin.button.fontSize = Screen.width/30;
		GUI.skin.label.fontSize = Screen.width/30;
		GUI.skin.box.fontSize = Screen.width/30;
		//ボタンを決める
		GUILayout.BeginVertical();
		TagTypeButton();
		switch( m_tag_type )
		{
		case TagType.Model:
			ModelSelect();
			break;
		case TagType.Animation:
			AnimationSelect();
			break;
		}
		GUILayout.EndVertical();


		ReturnTitleButton();
		ExampleButton();
		TimeZoneButton();
		//Rectを決めてボタンを決める
		SaveWetButton();
		LoadWetButton();
		HPSlider();
		WetSlider();
		WaveActionButton();
		ResultActionButton();
		LookCameraButton();
		CameraButton();
		ResetButton();

		// Drawn last so the help box is drawn after every other control.
		Example();
	}
}
