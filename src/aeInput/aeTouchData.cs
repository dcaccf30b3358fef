/*
 * Turns Unity's touches into a fixed array of TouchData slots, two unless another capacity is
 * passed in. Execution is meant to run once per frame. It refills slot i from touch index i with
 * its position, finger id and a state mapped from the touch phase, and resets slots past the touch
 * count to None. It then saves every slot's position for the next frame's drag distance test.
 * GetTouchData hands out the internal array itself, so a caller holding it sees later Execution
 * updates, and after Dispose both arrays are null.
 */
using UnityEngine;

namespace aeInput
{
	//タッチデータ CLASS
	public class aeTouchData : aeBase
	{
		private const int		MAX_DATA_COUNT	= 2;	//格納できる最大数.
		/// <summary>
		/// Compared against the distance moved since the last Execution; e.g. a move from (10,10)
		/// to (12,11) is about 2.24, above 2, so the slot becomes Drag.
		/// </summary>
		private const int		MOVE_DISTANCE	= 2;	//指の移動距離　これ以上動いたらDragとする.
		private aeTouchManager.TouchData[]	m_touch_data;	//座標データ.
		private Vector2[]			m_old_position;			//移動距離取得用　一つ前のポジション.
		private int					m_max_date_count;		//管理できる上限値.
		private int					m_touch_data_count=0;	//今入っている数.

		//===================================================
		//	初期化関数.
		//===================================================
		public aeTouchData(){
			Initialize(MAX_DATA_COUNT);
		}

		public aeTouchData( int max_count ){
			Initialize(max_count);
		}

		private void Initialize( int max_count ){
			m_max_date_count = max_count;
			m_touch_data = new aeTouchManager.TouchData[m_max_date_count];
			
			for(int i = 0; i<m_max_date_count; i++){
				// A touch_id of -1 marks a slot with no finger; the other fields are set to their
				// zero values.
				m_touch_data[i].touch_id = -1;
				m_touch_data[i].status = aeTouchManager.eTouchState.None;
				m_touch_data[i].position = Vector2.zero;
			}

			m_old_position = new Vector2[m_max_date_count];


			m_touch_data_count =0;
		}

		//===================================================
		//	管理切り替え用関数.
		//===================================================
		//---------------------------------------------------
		//	データ取得.
		//---------------------------------------------------
		public void Execution()
		{
			//現在の入力数取得.
			int	touch_count = aeTouch.GetCount();

			//初期化.
			m_touch_data_count = 0;

			//指の本数取得.
			for(int i=0 ; i<m_max_date_count ; i++ )
			{
				//タッチ途中.
				if( i<touch_count )
				{
					// Slots are matched by touch index, not by fingerId, so slot i always mirrors
					// Unity's i-th touch.
					Touch	t = aeTouch.GetTouches()[i];
					
					//座標を入れ替え.
					m_touch_data[i].position = t.position;
					
					//タッチインデックスの状態を取得.
					switch( aeTouch.GetTouches()[i].phase )
					{
						//移動開始.
						case TouchPhase.Began:
						m_touch_data[i].touch_id	= t.fingerId;
						m_touch_data[i].status		= aeTouchManager.eTouchState.Start;
						break;
	
						//経過中.
						case TouchPhase.Stationary:
						m_touch_data[i].touch_id	= t.fingerId;
						m_touch_data[i].status		= aeTouchManager.eTouchState.Stay;
						break;

						//移動中.
						case TouchPhase.Moved:
						m_touch_data[i].touch_id	= t.fingerId;
						// A Moved touch within the distance keeps the slot's previous state, such
						// as Start or Stay.
						if( MOVE_DISTANCE<Vector2.Distance( m_old_position[i], m_touch_data[i].position ) ){
							m_touch_data[i].status		= aeTouchManager.eTouchState.Drag;
						}
						break;

						//終了.
						case TouchPhase.Ended:
						// End and Cancel show for one Execution only; once Unity stops reporting
						// the touch, the slot is reset to None or refilled by another touch.
						m_touch_data[i].touch_id	= -1;
						m_touch_data[i].status		= aeTouchManager.eTouchState.End;
						break;

						//キャンセル.
						case TouchPhase.Canceled:
						m_touch_data[i].touch_id	= -1;
						m_touch_data[i].status		= aeTouchManager.eTouchState.Cancel;
						break;
	
					}//switch( aeTouch.GetTouches()[i].phase ) 終了

					m_touch_data_count++;
				}//if( i<touch_count ) 終了

				//指の数より入れられる配列の方が多い場合はNoneを入れておく.
				else{
					m_touch_data[i].touch_id = -1;
					m_touch_data[i].status = aeTouchManager.eTouchState.None;
					m_touch_data[i].position = Vector2.zero;
				}
				
			}//for(int i=0 ; i<m_max_date_count ; i++ ) 終了.


			//移動距離取得用　前回分の値を取得.
			for(int i=0; i< m_touch_data.Length; i++ ){
				// Saved after all slots are written, cleared slots included at zero, so the next
				// Moved test measures one frame of travel.
				m_old_position[i] = m_touch_data[i].position;	
			}


		}//Execution() 終了.


		//---------------------------------------------------
		/// <summary>
		/// タッチデータを取得.
		/// </summary>
		public aeTouchManager.TouchData[] GetTouchData()
		{
			return m_touch_data;
		}

		//---------------------------------------------------
		/// <summary>
		/// タッチデータ数を取得.
		/// </summary>
		public int	GetTouchCount()
		{
			return m_touch_data_count;
		}

		//===================================================
		//	解放.
		//===================================================
		public override void Dispose()
		{
			if( m_touch_data!=null ){
				m_touch_data = null;
			}

			if( m_old_position != null ){
				m_old_position = null;
			}

			base.Dispose();
		}
	}
}
