/*
 * Draws an integer as a row of NGUI sprites from an atlas: one sprite per digit, with optional
 * thousands separators, a left and a right image, and a slash followed by a second number. All
 * sprites are children of an anchor object that realigns the row. Awake creates and indexes the
 * sprites when IsPlaying is true. Setters such as SetNumber and SetAlpha only raise a flag in
 * m_flag, and Update turns each raised flag into one SetNumberObjects or UpdateAlpha pass. Child
 * names encode each sprite's role and slot, and FindNumberObjects decodes them to rebuild the
 * arrays.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AppNumberComponent : aeMonoBehaviourBase
{
	/**縦方向の揃え位置*/
	public enum H_ALIGN
	{
		/**上揃え*/
		Top,
		/**中央揃え*/
		Center,
		/**下揃え*/
		Bottom,
	}

	/**ピボットを設定できます*/
	public enum Pivot
	{
		/// <summary>
		/// Sets the horizontal origin of the row: AppNumberAnchor shifts the row left by nothing,
		/// by half of its measured width, or by all of it.
		/// </summary>
		Left, 
		Center, 
		Right,
	}

	/**表示サイズの再計算用*/
	public bool MAKE_UP_NUMBER_SIZE = true;

	/**アンカーのオブジェクト名*/
	protected const string ANCHOR_OBJECT_NAME = "_AppAnchor";

	/**左側の単位表示アトラス名*/
	protected const string FRONT_OBJECT_NAME = "front";

	/**右側の単位表示アトラス名*/
	protected const string BACK_OBJECT_NAME = "last";

	/**分母との区切り記号表示アトラス*/
	protected const string SLASH_OBJECT_NAME = "slash";

	/**区切り記号表示アトラス名*/
	protected const string COMMA_FRONT_NAME = "comma";

	/**区切り記号表示アトラス名*/
	protected const string COMMON_COMMA_FRONT_NAME = "bunbo_comma";

	/**表示する数値*/
	public int NUMBER;
	
	/**何桁表示するか*/
	public int MAX_DIGITS;
	
	/**数字アトラス間の単の大きさ*/
	public int NUM_SPACE_SIZE;
	
	/**数字とコンマの間の隙間の大きさ*/
	public int COMMA_TO_NUM_SPACE_SIZE;
	
	/**コンマと数字の間の隙間の大きさ*/
	public int COMMA_SPACE_SIZE;
	
	/**指定した桁で0の表示を行うかどうか*/
	public bool ZERO_ENABLE;
	
	/**数字を区切り表示するかどうか*/
	public bool COMMA_ENABLE;

	/**選択中の数値を使うか*/
	public bool USE_SELECT_NUMBER;

	/**各画像に設定する描画順*/
	public int DEPTH;

	/**左側の画像表示を有効にするか*/
	public bool USE_FRONT;

	/**左側の画像表示座標*/
	public Vector2 FRONT_OFFSET;

	/**右側の画像表示を有効にするか*/
	public bool USE_BACK;

	/**右側の画像表示座標*/
	public Vector2 BACK_OFFSET;

	/**コンマの座標*/
	public Vector2 COMMA_OFFSET;

	/**アタッチしてあるnguiのatlas*/
	public UIAtlas ATLAS;

	/**原点設定変更*/
	public Pivot ANCHOR_PIVOT;

	/**縦方向の揃え位置*/
	public H_ALIGN ANCHOR_H_ALIGN = H_ALIGN.Center;

	/**原点設定変更オブジェクト*/
	public GameObject ANCHOR_OBJ = null;
	
	/**追加した画像情報*/
	public AppNumberData NUMBER_INFO;

	/**追加した画像情報*/
	public AppNumberData SELECT_NUMBER_INFO;
	
	/**分母を有効にする場合のチェック*/
	public bool USE_COMMON_NUMBER;
	
	/**有効な場合に入れる数値*/
	public int COMMON_NUMBER;

	/**数値部分*/
	protected UISprite[] m_num_game_object;
	/**数値部分*/
	protected UISprite[] m_common_num_game_object;
	/**数字の左に付けられる画像*/
	protected UISprite m_front_game_object;
	/**数字の右に付けられる画像*/
	protected UISprite m_back_game_object;
	/**分母との区切り記号*/
	protected UISprite m_slash_game_object;
	/**区切り記号*/
	protected UISprite[] m_comma;
	/**区切り記号*/
	protected UISprite[] m_common_comma;

	/**オブジェクト全体の幅*/
	protected float m_width; 

	/**アンカー対策*/
	protected AppNumberAnchor m_anchorComp;

	/**画面表示に関わる透過率*/
	protected float	m_disp_alpha = 1.0f;
	/**自分が持っている透過率*/
	protected float m_root_alpha = 1.0f;

	/**選択中かどうか*/
	public bool m_select = false;

	/// <summary>
	/// Flag indices for m_flag. SetNumber requests a redraw in Update, UpdateAlpha requests an
	/// alpha pass, and Initialized records that the digit sprites were created and indexed.
	/// </summary>
	protected enum eFlag
	{
		SetNumber,
		UpdateAlpha,
		Initialized,
	}
	
	protected aeFlag m_flag = new aeFlag();

	protected void Awake()
	{
		// The anchor must exist before Initialize, because every sprite is created as its child.
		CreateAnchorObject();

		if( aeUnityEngine.aeApplication.IsPlaying() ){
			Initialize();
		}
		
		m_flag.On( (int)eFlag.Initialized );
		m_flag.On( (int)eFlag.SetNumber );
	}

	/// <summary>
	/// 色々行うので、そのためのアンカーオブジェクト生成を行います。
	/// </summary>
	public void CreateAnchorObject()
	{
		if( m_anchorComp == null )
		{
			// An anchor assigned beforehand is reused and only its AppNumberAnchor is fetched.
			// Otherwise a fresh child is made at the origin with unit scale, so child offsets map
			// one-to-one.
			if( ANCHOR_OBJ == null )
			{
				ANCHOR_OBJ = aeGameObject.Create( ANCHOR_OBJECT_NAME );
				aeGameObject.AddChild( gameObject, ANCHOR_OBJ );
				ANCHOR_OBJ.transform.localPosition = Vector3.zero;
				ANCHOR_OBJ.transform.localScale = Vector3.one;
				m_anchorComp = ANCHOR_OBJ.AddComponent<AppNumberAnchor>();
			}
			else
			{
				m_anchorComp = ANCHOR_OBJ.GetComponent<AppNumberAnchor>();
			}
		}

		// Both data sets are initialized against the same ATLAS.
		NUMBER_INFO.InitializeNumberData( ATLAS );

		if( SELECT_NUMBER_INFO != null && USE_SELECT_NUMBER == true )
		{
			SELECT_NUMBER_INFO.InitializeNumberData( ATLAS );
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Each flag is cleared after its pass, so several setter calls in one frame produce a
		// single redraw.
		if( m_flag.IsOn( (int)eFlag.SetNumber ) )
		{
			if( !m_flag.IsOn( (int)eFlag.Initialized ) )
			{
				CreateAnchorObject();
				Initialize();
				m_flag.On( (int)eFlag.Initialized );
			}
			SetNumberObjects( NUMBER );
			m_flag.Off( (int)eFlag.SetNumber );
		}

		if( m_flag.IsOn( (int)eFlag.UpdateAlpha ) )
		{
			UpdateAlpha();
			m_flag.Off( (int)eFlag.UpdateAlpha );
		}
	}
	
	/// <summary>
	/// 管理している各画像の表示、非表示を行います。
	/// </summary>
	public void SetDisplayAlpha(bool active)
	{
		// Visibility is a separate factor of 0 or 1 that is multiplied with m_root_alpha, so
		// hiding and showing keeps the alpha set through SetAlpha. It is applied at once, not
		// deferred to Update.
		if(active==true)
		{
			m_disp_alpha = 1.0f;
		}
		else
		{
			m_disp_alpha = 0.0f;
		}

		UpdateAlpha();
	}
	
	/**
	 * 自分が持っている透過率を取得
	 * @return		透過率
	 */
	public float GetAlpha()
	{
		return m_root_alpha;
	}

	/// <summary>
	/// 各画像の透過率を変更できます。
	/// </summary>
	public void SetAlpha(float alpha)
	{
		// Deferred: the new value reaches the sprites on the next Update.
		m_root_alpha = alpha;		
		m_flag.On( (int)(eFlag.UpdateAlpha) );
	}

	/// <summary>
	/// 各画像の透過率をフレームの終わりに集約して変更を行います。
	/// </summary>
	protected void UpdateAlpha()
	{
		// Each sprite found under the anchor gets the product. For example, display on with root
		// 0.5 gives 0.5, and display off gives 0 whatever the root is.
		UISprite[] spriteList = ANCHOR_OBJ.GetComponentsInChildren<UISprite>();
		for( int i = 0; i < spriteList.Length; ++i)
		{
			spriteList[i].alpha = m_disp_alpha * m_root_alpha;
		}
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		// Destroying the anchor takes every digit, separator and image sprite with it, since all
		// of them are its children.
		if( ANCHOR_OBJ != null )
		{
			Destroy( ANCHOR_OBJ );
			ANCHOR_OBJ = null;
			m_anchorComp = null;
		}
		
		if( ATLAS != null )
		{
			ATLAS = null;
		}
	}

	/// <summary>
	/// 追加した画像を削除対象にします。
	/// </summary>
	protected void releaseNumberObject()
	{
		// The count is read once. Destroy only takes effect at the end of the frame, so the
		// GetChild indices stay valid throughout the loop.
		int numChlidren = ANCHOR_OBJ.transform.childCount;
		for( int i = 0; i < numChlidren; ++i )
		{
			Transform gameObject = ANCHOR_OBJ.transform.GetChild( i );
			Destroy( gameObject.gameObject );
		}
	}
	
	/// <summary>
	/// 表示用の画像オブジェクトを生成し、登録します。
	/// </summary>
	public void Initialize()
	{
		// Children are only created for an empty anchor, so an anchor that already has children is
		// reused as it is and just indexed by FindNumberObjects.
		if( ANCHOR_OBJ.transform.childCount == 0 )
		{
			int num = MAX_DIGITS;
			// One separator slot per full group of three digits: MAX_DIGITS 7 gives 2, for the
			// separators before the 3rd and 6th digit from the right.
			int num2 = MAX_DIGITS / 3;

			for( int i = 0; i < num; ++i )
			{
				// Digit slot i is named with i + 1 zeros ("0", "00", ...), and FindNumberObjects
				// recovers the index from the name length.
				CreateEmptySprite( "0".PadLeft( (i + 1), '0' ) );
			}

			if( USE_COMMON_NUMBER == true )
			{
				for( int i = 0; i < num; ++i )
				{
					// Denominator slot i is an underscore plus i + 1 zeros ("_0", "_00", ...),
					// decoded later as the length minus 2.
					CreateEmptySprite( "_0".PadRight( (i + 2), '0' ) );
				}

				CreateEmptySprite( SLASH_OBJECT_NAME );
			}

			if( COMMA_ENABLE == true )
			{
				for( int i = 0; i < num2; ++i )
				{
					CreateEmptySprite( COMMA_FRONT_NAME + i );
					// Denominator separators are created here even when USE_COMMON_NUMBER is off.
					CreateEmptySprite( COMMON_COMMA_FRONT_NAME + i );
				}
			}

			if( USE_FRONT == true )
			{
				CreateEmptySprite( FRONT_OBJECT_NAME );
			}

			if( USE_BACK == true )
			{
				CreateEmptySprite( BACK_OBJECT_NAME );
			}
		}

		FindNumberObjects();

		UpdateAlpha();

		m_flag.On( (int)eFlag.Initialized );
	}
	
	/// <summary>
	/// 数字を格納するための箱を作っています。数字を制御するためのオブジェクトの場となっています。
	/// </summary>
	protected UISprite CreateEmptySprite(string obj_name)
	{
		GameObject gameObject = aeGameObject.Create( obj_name );
		gameObject.transform.parent = ANCHOR_OBJ.transform;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localScale = Vector3.one;

		// Sprites start disabled, and SetNumberObjects enables them only when needed. The top-left
		// pivot makes localPosition the sprite's left edge, so x offsets add up from left to
		// right.
		UISprite sprite = gameObject.AddComponent<UISprite>();
		sprite.enabled = false;
		//原点設定変更
		sprite.pivot = UIWidget.Pivot.TopLeft;
		sprite.atlas = ATLAS;
		
		sprite.depth = DEPTH;

		return sprite;
	}

	/// <summary>
	/// 生成した数字オブジェクトを数字オブジェクトに再登録します。
	/// </summary>
	protected void FindNumberObjects()
	{
		Transform anchorTrans = ANCHOR_OBJ.transform;
		int childNum = anchorTrans.childCount;

		//主に数値データに関与するところ
		List< GameObject > numberGameObject = new List<GameObject>();

		//数値データの最大値に関与するところ（分母用）
		List< GameObject > maxNumberGameObject = new List<GameObject>();

		//コンマ
		List< GameObject > commaGameObject = new List<GameObject>();
		List< GameObject > maxCommaGameObject = new List<GameObject>();

		// Dispatches on the first character of the child name: 0 is a digit, _ a denominator
		// digit, c a separator, b a denominator separator, f the front image, l the back image and
		// s the slash. Any other name is ignored.
		for( int i = 0; i < childNum; ++i )
		{
			Transform myTrans = anchorTrans.GetChild( i );

			switch( myTrans.name.Substring( 0, 1 ) )
			{
			case "0" :
				numberGameObject.Add( myTrans.gameObject );
				break;

			case "_" :
				maxNumberGameObject.Add( myTrans.gameObject );
				break;

			case "c" :
				commaGameObject.Add( myTrans.gameObject );
				break;

			case "b" :
				maxCommaGameObject.Add( myTrans.gameObject );
				break;

			case "f" :
				m_front_game_object = aeGameObject.GetComponent<UISprite>( myTrans.gameObject );
				m_front_game_object.enabled = false;
				break;

			case "l" :
				m_back_game_object = aeGameObject.GetComponent<UISprite>( myTrans.gameObject );
				m_back_game_object.enabled = false;
				break;

			case "s" :
				m_slash_game_object = aeGameObject.GetComponent<UISprite>( myTrans.gameObject );
				m_slash_game_object.enabled = false;
				break;
			}
		}

		//数値データ
		m_num_game_object = new UISprite[ numberGameObject.Count ];
		for( int i = 0; i < m_num_game_object.Length; ++i )
		{
			GameObject myObject = numberGameObject[ i ];
			
			UISprite sprite = aeGameObject.GetComponent<UISprite>( myObject );
			if( sprite == null )sprite = aeGameObject.AddComponent<UISprite>( myObject );
			// The slot comes from the name, not the child order: "000" goes to index 2. The array
			// is sized by the number of such children, so the names must run without gaps.
			m_num_game_object[ myObject.name.Length - 1 ] = sprite;
			
			sprite.enabled = false;
		}
		
		//分母データ
		if( USE_COMMON_NUMBER == true )
		{
			m_common_num_game_object = new UISprite[ maxNumberGameObject.Count ];
			for( int i = 0; i < m_common_num_game_object.Length; ++i )
			{
				GameObject myObject = maxNumberGameObject[ i ];
				
				UISprite sprite = aeGameObject.GetComponent<UISprite>( myObject );
				if( sprite == null )sprite = aeGameObject.AddComponent<UISprite>( myObject );
				// Same scheme shifted by the underscore: "_000" goes to index 2.
				m_common_num_game_object[ myObject.name.Length - 2 ] = sprite;
				
				sprite.enabled = false;
			}
		}
		
		//コンマデータ
		if( COMMA_ENABLE )
		{			
			m_comma = new UISprite[ commaGameObject.Count ];
			for( int i = 0; i < m_comma.Length; ++i )
			{
				GameObject myObject = commaGameObject[ i ];

				// Only one character after the prefix is parsed, so separator indices are read as
				// single digits.
				string numStr = myObject.name.Substring( COMMA_FRONT_NAME.Length, 1 );
				
				UISprite sprite = aeGameObject.GetComponent<UISprite>( myObject );
				if( sprite == null )sprite = aeGameObject.AddComponent<UISprite>( myObject );
				m_comma[ int.Parse( numStr ) ] = sprite;
			
				sprite.enabled = false;
			}

			// When no denominator separators exist yet, fresh ones are created here, as many as
			// there are numerator separators, and stored in creation order.
			if( USE_COMMON_NUMBER && maxCommaGameObject.Count <= 0 && MAX_DIGITS >= 3 )
			{
				m_common_comma = new UISprite[ commaGameObject.Count ];

				for( int i = 0; i < m_common_comma.Length; ++i )
				{
					UISprite sprite = CreateEmptySprite( COMMON_COMMA_FRONT_NAME + i );
					m_common_comma[ i ] = sprite;
					
					sprite.enabled = false;
				}
			}
			else
			{
				m_common_comma = new UISprite[ maxCommaGameObject.Count ];

				for( int i = 0; i < m_common_comma.Length; ++i )
				{
					GameObject myObject = maxCommaGameObject[ i ];

					string numStr = myObject.name.Substring( COMMON_COMMA_FRONT_NAME.Length, 1 );
					
					UISprite sprite = aeGameObject.GetComponent<UISprite>( myObject );
					if( sprite == null )sprite = aeGameObject.AddComponent<UISprite>( myObject );
					m_common_comma[ int.Parse( numStr ) ] = sprite;
					
					sprite.enabled = false;
				}
			}
		}
	}

	/// <summary>
	/// 画像の原点を設定しなおす
	/// Left	:左端
	/// Center	:中央
	/// Right	:右端
	/// </summary>
	public void SetPivot( Pivot anchor )
	{
		// The new alignment is applied after the redraw, when SetNumberObjects calls RePosition on
		// the anchor.
		ANCHOR_PIVOT = anchor;

		m_flag.On( (int)eFlag.SetNumber );
	}

	/// <summary>
	/// 縦方向の揃え位置を設定します。
	/// </summary>
	public void SetHAlign( H_ALIGN align )
	{
		ANCHOR_H_ALIGN = align;

		m_flag.On( (int)eFlag.SetNumber );
	}

	/// <summary>
	/// 表示オブジェクト全体の横幅を取得します。
	/// </summary>
	public float GetWidth()
	{
		return m_width;
	}

	/// <summary>
	/// 表示オブジェクト全体の縦幅を取得します。
	/// </summary>
	public float GetHeight()
	{
		// The height comes from NUMBER_INFO even while the select data set is drawn, and is 0 when
		// there is no NUMBER_INFO.
		return NUMBER_INFO != null ? NUMBER_INFO.numberSize.y : 0.0f;
	}
	
	public bool GetSelectStatus()
	{
		return m_select;	
	}

	public void SetSelectStatus( bool select )
	{
		m_select = select;
		m_flag.On( (int)eFlag.SetNumber );
	}

	private static Dictionary<string, int> pl;

	/// <summary>
	/// 数字オブジェクトにそれぞれの桁を割り当てた上で、位置を設定し、画像が欠損していないかどうかを検査します。
	/// </summary>
	public void SetNumberObjects( decimal number )
	{
		if( NUMBER_INFO == null ){
			return;
		}

		//生数値の桁を取得
		int lKeta = (number != 0) ? (int)Mathf.Log10( (float)number ) + 1 : 1;
		// The digit count comes from log10: 12345 gives 4.09, so 5 digits, and zero counts as 1. A
		// value wider than MAX_DIGITS is clamped to all nines; for example, MAX_DIGITS 3 turns
		// 12345 into 999, while lKeta stays 5, so every slot is shown.
		if( lKeta > MAX_DIGITS ) number = (decimal)((long)Mathf.Pow( 10, MAX_DIGITS ) - 1);

		//分母の桁を取得
		int lMaxKeta = (COMMON_NUMBER != 0) ? (int)Mathf.Log10( (float)COMMON_NUMBER ) + 1 : 1;
		// The denominator is clamped the same way, but the field itself is overwritten, so the
		// clamp persists.
		if( lMaxKeta > MAX_DIGITS ) COMMON_NUMBER = (int)Mathf.Pow( 10, MAX_DIGITS ) - 1;

		// 各桁の数値を保持する配列
		int[] numDigits = new int[ MAX_DIGITS ];

		//配列に各桁の数値を保持させる
		decimal wNumber = number;// 10^10以上対応
		// Fills the digits from least significant upward. wNumber /= 10 is decimal division, not
		// integer division, and the (int) cast of the remainder drops the fraction. For 1234: 1234
		// % 10 = 4, then 123.4 % 10 = 3.4 gives 3, and so on, giving [4,3,2,1] with zeros above.
		for( int i = 0; i < numDigits.Length; ++i )
		{
			// 現在桁を取得する
			numDigits[i] = (int)(wNumber % 10);

			// 次桁用に計算する
			wNumber /= 10;
		}

		// 分母側も各桁の数値を保持する配列
		int[] maxNumDigits = null;

		if( USE_COMMON_NUMBER )
		{
			maxNumDigits = new int[ MAX_DIGITS ];

			wNumber = COMMON_NUMBER;
			for( int i = 0; i < maxNumDigits.Length; ++i )
			{
				// 現在桁を取得する
				maxNumDigits[i] = (int)( wNumber % 10 );
				// 次桁用に計算する
				wNumber /= 10;
			}
		}

		AppNumberData useNumberInfo = m_select && SELECT_NUMBER_INFO != null && USE_SELECT_NUMBER == true ? SELECT_NUMBER_INFO : NUMBER_INFO;

		// The running x position in anchor space. Each drawn element is placed at its floored
		// value and then advances it by its width plus spacing.
		float offsetX = 0.0f;

		//先頭にオブジェクト挿入する場合
		if( USE_FRONT == true )
		{
			Vector2 imageSize = useNumberInfo.frontImageSize;
			
			// An image with zero width or height leaves the front sprite unchanged and reserves no
			// space.
			if( imageSize.x != 0 && imageSize.y != 0 )
			{
				if( m_front_game_object.enabled == false )
				{
					m_front_game_object.enabled = true;
				}

				m_front_game_object.spriteName = useNumberInfo.getFrontImageSpriteName();
				m_front_game_object.MakePixelPerfect();
				
				m_front_game_object.gameObject.transform.localPosition = new Vector3( Mathf.FloorToInt( offsetX ) + FRONT_OFFSET.x,
				                                                                      FRONT_OFFSET.y,
				                                                                      0.0f );
				
				offsetX += m_front_game_object.width + NUM_SPACE_SIZE;
			}
		}

		// 数値界の設定
		for( int numberLoop = numDigits.Length - 1; numberLoop >= 0; --numberLoop )
		{
			int number_ = numDigits[ numberLoop ];
			int digit = numberLoop + 1;

			// Leading zeros are hidden unless ZERO_ENABLE is set. A hidden slot neither draws nor
			// advances offsetX, so the visible digits stay packed from x = 0.
			bool enable = ZERO_ENABLE || (numberLoop < lKeta); 			// 位置揃え用

			//桁が3の倍数の場合に区切り記号を入れるかどうか
			if( COMMA_ENABLE == true && ( digit != 0 && (digit % 3) == 0 ) )
			{
				// The separators for digit positions 3, 6 and 9 are slots 0, 1 and 2, and each
				// sits to the left of its digit. A separator shows only when a more significant
				// real digit exists: for 1234 (lKeta 4) index 2 passes 2 < 3, while for 234 it
				// fails 2 < 2. This depends on lKeta and not on ZERO_ENABLE, so padded zeros get
				// no separators.
				UISprite comma = m_comma[ (digit / 3) - 1 ];
				
				bool commaEnable = numberLoop < lKeta - 1;
				if( comma.enabled != commaEnable )
				{
					comma.enabled = commaEnable;
				}
				
				if( comma.enabled == true )
				{
					offsetX += COMMA_TO_NUM_SPACE_SIZE;
					
					comma.spriteName = useNumberInfo.getCommaSpriteName();
					comma.MakePixelPerfect();
					
					comma.gameObject.transform.localPosition = new Vector3( Mathf.FloorToInt( offsetX ) + COMMA_OFFSET.x,
					                                                        COMMA_OFFSET.y,
					                                                        0.0f );
					
					offsetX += comma.width + COMMA_SPACE_SIZE;
				}
			}

			if( enable == false )
			{				
				m_num_game_object[ numberLoop ].enabled = false;
			}
			else
			{
				if( m_num_game_object[ numberLoop ].enabled == false )
				{
					m_num_game_object[ numberLoop ].enabled = true;
				}
				
				//数値画像のセット
				m_num_game_object[ numberLoop ].spriteName = useNumberInfo.getSpriteNameToNumber( number_ );
				m_num_game_object[ numberLoop ].MakePixelPerfect();
				
				m_num_game_object[ numberLoop ].gameObject.transform.localPosition = new Vector3( Mathf.FloorToInt( offsetX ), 
				                                                                                  0.0f, 
				                                                                                  0.0f );
				
				// With MAKE_UP_NUMBER_SIZE, every digit advances by the data set's widest digit,
				// so for a fixed digit count the row width does not change as the digit values
				// change. Otherwise each digit advances by its own sprite width.
				float width = MAKE_UP_NUMBER_SIZE ?	// 数字の幅を最大幅に揃える
					useNumberInfo.GetMaxWidth() : m_num_game_object[ numberLoop ].width;
				offsetX += width + NUM_SPACE_SIZE;
			}
		}

		//分母を使用するかどうか
		if( USE_COMMON_NUMBER )
		{
			// Both the GameObject and the sprite are switched on, and the slash is placed right
			// after the last numerator element.
			if( m_slash_game_object.gameObject.activeSelf == false )
			{
				m_slash_game_object.gameObject.SetActive( true );
			}

			m_slash_game_object.spriteName = useNumberInfo.getSlashSpriteName();
			m_slash_game_object.MakePixelPerfect();

			if( m_slash_game_object.enabled == false )
			{
				m_slash_game_object.enabled = true;
			}
			m_slash_game_object.gameObject.transform.localPosition = new Vector3( Mathf.FloorToInt( offsetX ), 0.0f, 0.0f );

			offsetX += m_slash_game_object.width + NUM_SPACE_SIZE;

			// 数値界の設定
			for( int i = maxNumDigits.Length - 1; i >= 0; --i )
			{
				int number_ = maxNumDigits[ i ];
				int digit = i + 1;
				
				//桁が3の倍数の場合に区切り記号を入れるかどうか
				if( COMMA_ENABLE == true && ( digit != 0 && (digit % 3) == 0 ) )
				{
					UISprite comma = m_common_comma[ (digit / 3) - 1 ];
					
					// Same separator rule as the numerator, measured against the denominator's
					// digit count lMaxKeta.
					bool commaEnable = i < lMaxKeta - 1;
					if( comma.enabled != commaEnable )
					{
						comma.enabled = commaEnable;
					}
					
					if( comma.enabled == true )
					{
						offsetX += COMMA_TO_NUM_SPACE_SIZE;
						
						comma.spriteName = useNumberInfo.getCommaSpriteName();
						comma.MakePixelPerfect();
						
						comma.gameObject.transform.localPosition = new Vector3( Mathf.FloorToInt( offsetX ) + COMMA_OFFSET.x,
						                                                        COMMA_OFFSET.y,
						                                                        0.0f );
						
						offsetX += comma.width + COMMA_SPACE_SIZE;
					}
				}


				// 0 を表示しない設定の場合、分母の桁数を超える桁は表示しない
				if( !ZERO_ENABLE && i >= lMaxKeta )
				{
					// Denominator slots beyond lMaxKeta are hidden unless ZERO_ENABLE is set, and
					// they take no space, mirroring the numerator.
					if( m_common_num_game_object[ i ].enabled == true )
					{
						m_common_num_game_object[ i ].enabled = false;
					}
				}
				else
				{
					if( m_common_num_game_object[ i ].enabled == false )
					{
						m_common_num_game_object[ i ].enabled = true;
					}

					//数値画像のセット
					m_common_num_game_object[ i ].spriteName = useNumberInfo.getSpriteNameToNumber( number_ );
					m_common_num_game_object[ i ].MakePixelPerfect();

					m_common_num_game_object[ i ].gameObject.transform.localPosition = new Vector3( Mathf.FloorToInt( offsetX ), 
					                                                                                0.0f, 
					                                                                                0.0f ); 	

					float width = MAKE_UP_NUMBER_SIZE ? // 数字の幅を最大幅に揃える
						useNumberInfo.GetMaxWidth() : m_common_num_game_object[ i ].width;
					offsetX += width + NUM_SPACE_SIZE;
				}
			}
		}
		
		//後方にオブジェクト挿入する場合
		if( USE_BACK == true )
		{
			Vector2 imageSize = useNumberInfo.backImageSize;
			
			if( imageSize.x != 0 && imageSize.y != 0 )
			{
				if( m_back_game_object.enabled == false )
				{
					m_back_game_object.enabled = true;
				}
				
				m_back_game_object.spriteName = useNumberInfo.getBackImageSpriteName();
				m_back_game_object.MakePixelPerfect();
			
				m_back_game_object.gameObject.transform.localPosition = new Vector3( Mathf.FloorToInt( offsetX ) + BACK_OFFSET.x, 
				                                                                     BACK_OFFSET.y, 
				                                                                     0.0f );
	
				offsetX += m_back_game_object.width + NUM_SPACE_SIZE;
			}
		}

		// The width includes the trailing spacing after the last element. Example: 1234 with
		// separators, a max digit width of 20, NUM_SPACE_SIZE 2, COMMA_TO_NUM_SPACE_SIZE 1, a
		// separator width of 6 and COMMA_SPACE_SIZE 1 gives 22, then 30 after the separator, then
		// 52, 74 and finally 96.
		m_width = Mathf.Abs( Mathf.FloorToInt( offsetX ) );
		// Alignment happens on the anchor's next Update, using the bounds of the sprites just
		// placed.
		m_anchorComp.RePosition();
	}

	/// <summary>
	/// 現時点で設定されている数値を確認できます。
	/// </summary>
	public int GetNumber()
	{
		return NUMBER;
	}

	/// <summary>
	/// 数値の更新したいときに使ってください。
	/// </summary>
	public void SetNumber( int number )
	{
		// An unchanged value raises no flag, so repeated calls with the same number cost nothing.
		if( NUMBER != number )
		{
			NUMBER = number;
			m_flag.On( (int)eFlag.SetNumber );
		}
	}

	/// <summary>
	/// 分母を更新したいときに使ってください。
	/// </summary>
	public void SetCommonNumber( int number )
	{
		if( COMMON_NUMBER != number )
		{
			COMMON_NUMBER = number;
			m_flag.On( (int)eFlag.SetNumber );
		}
	}

	/// <summary>
	/// 何桁で表示させるか通知します。
	/// </summary>
	public void Setmethod( int maxdigits )
	{
		MAX_DIGITS = maxdigits;
		// Rebuilds right away instead of raising a flag, so the sprite arrays that Initialize
		// builds must already exist.
		ReCreateNumberObject();
	}

	/// <summary>
	/// 数字が進んだときに、数字表示オブジェクトに余剰が出たとき、余剰を表示させるかどうかを指定します。
	/// </summary>
	public void SetZeroEnable( bool zero_enable )
	{
		ZERO_ENABLE = zero_enable;
		m_flag.On( (int)eFlag.SetNumber );
	}

	/// <summary>
	/// 数字の区切りを付けるかどうか
	/// </summary>
	public void SetCommaEnable( bool comma_enable )
	{
		COMMA_ENABLE = comma_enable;
		// Handles enabling separators on a component built without them. The empty arrays make
		// ReCreateNumberObject see zero slots and create all of them; for example, MAX_DIGITS 6
		// adds comma0, comma1, bunbo_comma0 and bunbo_comma1.
		if( comma_enable && m_comma == null && m_num_game_object != null )
		{
			m_comma = new UISprite[ 0 ];
			m_common_comma = new UISprite[ 0 ];
			ReCreateNumberObject();
		}
		m_flag.On( (int)eFlag.SetNumber );
	}

	/// <summary>
	/// 数値数が大きくなったときに、表示する桁を追加します。
	/// </summary>
	protected void ReCreateNumberObject()
	{
		int comma = MAX_DIGITS / 3;
		// Slots are only added or removed when the digit count or a separator count differs from
		// MAX_DIGITS or MAX_DIGITS / 3. The rest always runs: it re-indexes all children, redraws
		// at once and reapplies alpha.
		if( m_num_game_object.Length != MAX_DIGITS ||
			( COMMA_ENABLE && ( comma != m_comma.Length || 
			comma != m_common_comma.Length ) ) )
		{
			if( m_num_game_object.Length > MAX_DIGITS )
			{
				DeleteOverSupplyNum();
			} 
			else if( m_num_game_object.Length < MAX_DIGITS )
			{
				AddDeficiencyNum();
			}
			
			if( COMMA_ENABLE && m_comma.Length > comma )
			{
				DeleteOverSupplyComma( m_comma, comma );
			}
			else if( COMMA_ENABLE && m_comma.Length < comma )
			{
				AddDeficiencyComma( m_comma, COMMA_FRONT_NAME, comma);
			}

			if( COMMA_ENABLE && m_common_comma.Length > comma )
			{
				DeleteOverSupplyComma( m_common_comma, comma );
			}
			else if( COMMA_ENABLE && m_common_comma.Length < comma )
			{
				AddDeficiencyComma( m_common_comma, COMMON_COMMA_FRONT_NAME, comma);
			}
		}
		
		FindNumberObjects();
		SetNumberObjects( NUMBER );
		UpdateAlpha();
	}

	/// <summary>
	/// 数値オブジェクトの追加
	/// </summary>
	protected void AddDeficiencyNum()
	{
		// New slots continue the naming scheme from the current length: going from 3 to 5 digits
		// creates "0000" and "00000".
		for( int i = m_num_game_object.Length; i < MAX_DIGITS; ++i )
		{
			CreateEmptySprite( "0".PadLeft( (i + 1), '0' ) );
		}

		if( USE_COMMON_NUMBER == true )
		{
			// Requires the denominator array, which FindNumberObjects only builds when
			// USE_COMMON_NUMBER is on.
			for( int i = m_common_num_game_object.Length; i < MAX_DIGITS; ++i )
			{
				CreateEmptySprite( "_0".PadRight( (i + 2), '0' ) );
			}
		}
	}

	/// <summary>
	/// 数値オブジェクトの削除
	/// </summary>
	protected void DeleteOverSupplyNum()
	{
		// DestroyImmediate removes the UISprite components of the slots at MAX_DIGITS and above at
		// once, rather than at the end of the frame.
		for( int i = MAX_DIGITS; i < m_num_game_object.Length; ++i )
		{
			DestroyImmediate( m_num_game_object[ i ] );
		}
	}

	/// <summary>
	/// コンマオブジェクトの追加
	/// </summary>
	protected void AddDeficiencyComma( UISprite[] commas, string comma_name, int comma )
	{
		// Names continue from the current slot count with the given prefix; for example, with 2
		// slots present and 3 needed, this creates comma2.
		for( int i = commas.Length; i < comma; ++i )
		{
			CreateEmptySprite( comma_name + i );
		}
	}

	/// <summary>
	/// コンマオブジェクトの削除
	/// </summary>
	protected void DeleteOverSupplyComma( UISprite[] commas, int comma )
	{
		for( int i = comma; i < commas.Length; ++i )
		{
			DestroyImmediate( commas[ i ] );
		}		
	}

	/// <summary>
	/// ユーザー使用
	/// 色の操作、任意の色に設定できます。
	/// </summary>
	public void SetNumberCollor( Color color )
	{
		// Colors only the numerator digit sprites; separators, the slash and the images keep their
		// colors.
		for( int i = 0; i < m_num_game_object.Length; ++i )
		{
			m_num_game_object[ i ].color = color;
		}
	}

	/// <summary>
	/// ユーザー使用
	/// 分母色の操作、任意の色に設定できます。
	/// </summary>
	public void SetCommonNumberColor( Color color )
	{
		// Needs the denominator array, which is built only when USE_COMMON_NUMBER was on during
		// FindNumberObjects.
		for( int i = 0; i < m_common_num_game_object.Length; ++i )
		{
			m_common_num_game_object[ i ].color = color;
		}
	}
}
