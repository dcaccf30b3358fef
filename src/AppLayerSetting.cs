/*
 * Holds fixed layout values for the NGUI layers: depths, root positions, and the names given to
 * root, camera and panel objects. It has no behaviour of its own. The depths rise strictly in
 * declaration order, from -100 for the full-screen blackout setting up to 90 for the pop-up root.
 * Each root position is a distinct point: the pop-up cover and the pop-up share y = -3000 and are
 * 1000 apart on x, and the other roots sit at y from 10000 to 30000 on x = 0.
 */
using UnityEngine;

/// <summary>
/// Seven layers each get a matching root, camera and panel name: connection dialog, footer, header,
/// pop-up, pop-up cover, settings screen and the redraw root. The blackout setting has only an
/// object name. The numeric and string values are const, so they are copied into calling code when
/// it is compiled, and changing one means recompiling its users. The positions are static readonly
/// because a Vector3 cannot be const.
/// </summary>
public class AppLayerSetting : aeBase
{
	// nguiのroot側
	/**ディスプレイ全体を黒塗りするための設定*/
	public const int DISPLAY_CLEAR_CAMERA_DEPTH = -100;

	/**画面遷移のroot側*/
	public const int UI_ROOT_DEPTH = 0;

	/**背面UIのroot側*/
	public const int UI_BOTTOM_DEPTH = 40;

	/**背面UI:低のroot側*/
	public const int UI_LOW_DEPTH = 41;

	/**画面遷移:高のroot側*/
	public const int SCENE_CHANGE_DEPTH = 50;

	/**想定外UIのroot側*/
	public const int UI_HIGH_DEPTH = 60;

	/**ヘッダーフッターの雛形が使う設定*/
	public const int UI_TOP_DEPTH = 61;

	/**再描写用のUI*/
	public const int UI_SECOND_DEPTH = 70;

	/**画面遷移:最高のroot側*/
	public const int SCENE_CHANGE_SECOND_DEPTH = 80;
	
	/**ポップアップウィンドウカバーのroot側*/
	public const int UNDER_POP_UP_WINDOW_DEPTH = 84;
	
	/**接続中のダイアログはどのようなタイミングでも表示されるべきなので*/
	public const int CONNECTION_DISPLAY_DEPTH = 85;

	/**ポップアップのroot側*/
	public const int POP_UP_WINDOW_DEPTH = 90;

	/**ポップアップウィンドウカバーのroot側の座標*/
	public static readonly Vector3 UNDER_POP_UP_ROOT_POSITION = new Vector3(1000.0f, -3000.0f, 0.0f);

	/**ポップアップのroot側の座標*/
	public static readonly Vector3 POP_UP_ROOT_POSITION = new Vector3(0.0f, -3000.0f, 0.0f);

	/**ヘッダーのroot側*/
	public static readonly Vector3 HEADER_ROOT_POSITION = new Vector3(0.0f, 10000.0f, 0.0f);
	
	/**フッターのroot側*/
	public static readonly Vector3 FOOTER_ROOT_POSITION = new Vector3(0.0f, 13000.0f, 0.0f);

	/**接続中ダイアログのroot側*/
	public static readonly Vector3 CONNECTION_ROOT_POSITION = new Vector3(0.0f, 16000.0f, 0.0f);
	
	/**ディスプレイ全体を黒塗りするための設定オブジェクトの座標*/
	public static readonly Vector3 DISPLAY_CLEAR_CAMERA_POSITION = new Vector3(0.0f, 19000.0f, 0.0f);

	/**設定変更画面の座標*/
	public static readonly Vector3 GAME_PAUSE_ROOT_POSITION = new Vector3(0.0f, 22000.0f, 0.0f);

	/**画面遷移の再描写用の設定オブジェクトの座標*/
	public static readonly Vector3 UIROOT_SECOND_POSITION = new Vector3(0.0f, 30000.0f, 0.0f);

	/**接続中ダイアログが使用するrootオブジェクト名*/
	public const string CONNECTION_ROOT_NAME = "_AppConnectionRoot";

	/**フッターが使用するrootオブジェクト名*/
	public const string FOOTER_ROOT_NAME = "_AppFooterRoot";

	/**ヘッダーが使用するrootオブジェクト名*/
	public const string HEADER_ROOT_NAME = "_AppHeaderRoot";

	/**ポップアップウィンドウが使用するrootオブジェクト名*/
	public const string POP_UP_ROOT_NAME = "_AppPopUpWindowRoot";

	/**画面遷移の再描写用の設定オブジェクトが使用するrootオブジェクト名*/
	public const string UIROOT_SECOND_ROOT_NAME = "__aeUIRootSecond";

	/**設定変更画面が使用するrootオブジェクト名*/
	public const string GAME_PAUSE_ROOT_NAME = "__aeUIGamePause";

	/**ポップアップウィンドウカバーが使用するrootオブジェクト名*/
	public const string UNDER_POP_UP_ROOT_NAME = "__aeUIRootUnderPopup";

	/**ディスプレイ全体を黒塗りするための設定オブジェクトの名前*/
	public const string DISPLAY_CLEAR_CAMERA_NAME = "_AppDisplayClearCamera";

	/**接続中ダイアログが使用するオブジェクト名*/
	public const string CONNECTION_CAMERA_NAME = "_AppConnectionCamera";

	/**フッターが使用するオブジェクト名*/
	public const string FOOTER_CAMERA_NAME = "_AppFooterCamera";

	/**ヘッダーが使用するオブジェクト名*/
	public const string HEADER_CAMERA_NAME = "_AppHeaderCamera";

	/**ポップアップウィンドウカバーが使用するオブジェクト名*/
	public const string UNDER_POP_UP_CAMERA_NAME = "__aeCamera2DUnderPopup";

	/**ポップアップウィンドウが使用するオブジェクト名*/
	public const string POP_UP_CAMERA_NAME = "_AppPopUpWindowCamera";

	/**設定変更画面が使用するオブジェクト名*/
	public const string GAME_PAUSE_CAMERA_NAME = "__aeUIGamePauseCamera2D";

	/**画面遷移の再描写用の設定オブジェクトが使用するオブジェクト名*/
	public const string UIROOT_SECOND_CAMERA_NAME = "__aeCamera2D";

	/**接続中ダイアログが使用するパネル名*/
	public const string CONNECTION_PANEL_NAME = "_AppConnectionPanel";
	
	/**フッターが使用するパネルオブジェクト名*/
	public const string FOOTER_PANEL_NAME = "_AppFooterPanel";

	/**ヘッダーが使用するパネルオブジェクト名*/
	public const string HEADER_PANEL_NAME = "_AppHeaderPanel";

	/**ポップアップウィンドウカバーが使用するパネルオブジェクト名*/
	public const string UNDER_POP_UP_PANEL_NAME = "__aeUIPanelUnderPopup";

	/**ポップアップウィンドウが使用するパネルオブジェクト名*/
	public const string POP_UP_PANEL_NAME = "_AppPopUpWindowPanel";

	/**設定変更画面が使用するパネルオブジェクト名*/
	public const string GAME_PAUSE_PANEL_NAME = "__aeUIGamePausePanel";

	/**画面遷移の再描写用の設定オブジェクトのパネル名*/
	public const string UIROOT_SECOND_PANEL_NAME = "__aeUIPanel";
}
