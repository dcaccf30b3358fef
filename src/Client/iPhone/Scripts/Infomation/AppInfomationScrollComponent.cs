/*
 * Serves as the table-view data source for the notices whose show date is current. Each row is a
 * copy of a list-item prefab showing the notice title, and its button opens one shared web popup
 * at the notice's note. Start loads the prefab, filters the notices and builds the popup before it
 * initializes the table view with this component. The item methods therefore find m_infomation and
 * m_popup already set. The component disables itself when there is no notice data at all.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppInfomationScrollComponent : aeMonoBehaviourBase , aeTableViewDataInterface
{
	private const string UI_PATH = "2D/UI/Prefab/UIP_InfomationList";

	private GameObject m_prefab;

	private aeUITableViewComponent m_table_view;

	private List<AppMasterInfomation> m_infomation;

	private AppWebPopUpWindow m_popup;

	private void Start()
	{
		m_prefab = aeResource.Load<GameObject>( UI_PATH );

		AppItemTableComponent pAppItemTableComponent = GetComponent< AppItemTableComponent >();
		m_table_view = pAppItemTableComponent.GetObjectFromKey( "TableView" ).GetComponent< aeUITableViewComponent >();

		AppMasterInfomation[] informations = AppMaster.GetInfomationData();
		if (informations != null &&
		    informations.Length > 0)
		{
			m_infomation = new List<AppMasterInfomation>();
			for (int i = 0; i < informations.Length; i++)
			{
				if (informations[i].isShowDate() == true)
				{
					m_infomation.Add( informations[i] );
				}
			}

			// When every notice is outside its show date, neither the popup nor the table view is
			// set up.
			if (m_infomation.Count > 0)
			{
				// ポップアップウィンドウの生成
				m_popup = new AppWebPopUpWindow();
				m_popup.SetButtonCount( 1 );
				m_popup.SetButtonCollor( new AppPopUpWindow.eButtonCollor[1] );
				
				m_popup.SetButtonType( new AppPopUpWindow.eButtonType[]{
					AppPopUpWindow.eButtonType.Close,
				} );
				
				m_popup.SetButtonDelegate( new AppPopUpWindow.OnButtonDownDelegate[]{
					( AppPopUpWindow window, aeUIButtonComponent button )=>{
						window.Hidden();
						
					}
				});
				
				m_popup.SetWindowSize(AppPopUpWindow.eWindowSize.L);
				
				m_popup.Create();
				
				// テーブルビュー初期化
				m_table_view.Initialize( this );
			}
		}
		else
		{
			enabled = false;
		}
	}

	public GameObject GetTableItemObject( int index, aeUITableViewComponent table_view )
	{
		GameObject pItemObject = aeGameObject.Copy<GameObject>( m_prefab );

		AppItemTableComponent pAppItemTableComponent = pItemObject.GetComponent< AppItemTableComponent >();

		AppMasterInfomation info = m_infomation[index];

		UILabel pLabel = pAppItemTableComponent.GetObjectFromKey( "Title" ).GetComponent<UILabel>();
		pLabel.text = info.GetTitle();
		
		aeUIButtonComponent pButton = pAppItemTableComponent.GetObjectFromKey( "Button" ).GetComponent<aeUIButtonComponent>();
		// The closure captures this row's notice, so each button opens its own note and title in
		// the shared popup.
		pButton.RegistrButtonActionEvent( ( aeUIButtonComponent call ) =>
		{
			m_popup.SetURL( info.GetNote() );
			m_popup.SetTitleText( info.GetTitle() );
			m_popup.Show();
		});

		return pItemObject;
	}
	
	public Vector2 GetTableItemSize( int index, aeUITableViewComponent table_view )
	{
		// Every row has the prefab's size, whatever the index: the half extents times 4, divided
		// by the screen height. Extents of (100, 20) on a screen 640 high give (0.625, 0.125).
		return (Vector2)( NGUIMath.CalculateRelativeWidgetBounds( m_table_view.transform, m_prefab.transform, true ).extents * 4f / aeViewPort.GetScreenHeight() );
	}

	public int GetTableItemCount( aeUITableViewComponent table_view )
	{
		return m_infomation.Count;
	}
}
