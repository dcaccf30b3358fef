/*
 * Loads viewer icon textures by name from asset bundles and keeps them in a name-to-texture
 * dictionary for reuse. GetIcon answers from that dictionary when it can; otherwise it maps the
 * name to a bundle with GetBundleName, starts a cached download, picks the texture whose name
 * matches, stores it and calls back. Download ids are gathered so that Release can delete those
 * bundles from the cache and clear the single instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppGCVIcon : aeObjectTask {
	private const string ICON_PATH = "Gallery/CharacterViewer/";

	private List<long> m_id_list;
	private Dictionary<string, Texture> m_icon_data;

	public AppGCVIcon(){
		aeObjectTaskManager.GetInstance().RegistTask(this, 100);
		m_id_list = new List<long>();
		m_icon_data = new Dictionary<string, Texture>();
	}

	private static AppGCVIcon m_instance = null;
	public static AppGCVIcon GetInstance(){
		if( m_instance == null){
			m_instance = new AppGCVIcon();
		}

		return m_instance;
	}

	public void GetIcon( string name, System.Action<Texture> callback){
		if( m_icon_data.ContainsKey( name) == true){
			if( callback != null){
				callback( m_icon_data[ name]);
			}
			return;
		}

		// The whole bundle is loaded, and the last texture whose name equals the requested name
		// wins. The name is stored even when no texture matches, but the callback then gets
		// nothing.
		long id = AppAssetBundleManager.StartDownloadAndCache( "Gallery/CharacterViewer/" + GetBundleName(name), false, new AppAssetBundleLoader.EndDownloadDelegate( ( AssetBundle bundle) => {
			var load = bundle.LoadAll();
			Texture icon = null;
			foreach( var data in load){
				if( data is Texture){
					var tex = data as Texture;
					if( tex.name == name){
						icon = tex;
					}
				}
			}

			if( m_icon_data.ContainsKey( name) == false){
				m_icon_data.Add( name, icon);
			}
			if( icon && callback != null){
				callback( icon);
			}
		}));

		if( id >= 0){
			if( m_id_list.Contains( id) == false){
				m_id_list.Add( id);
			}
		}
	}

	/// <summary>
	/// Numbered icons share one bundle per ten ids, so the numeric suffix is rounded down:
	/// "icon_37" gives "icon_30". A name whose suffix is not a number is used as it stands.
	/// </summary>
	private string GetBundleName( string name){
		int index = 0;
		string drop_name = name.Substring( name.LastIndexOf( "_") + 1);

		string bundle_name = name;

		if( int.TryParse( drop_name, out index) == true){
			index /= 10;
			index *= 10;
			string drop_extention = name.Remove( name.LastIndexOf( "_"));
			bundle_name = drop_extention + "_" + index;
		}

		return bundle_name;
	}

	public override void Release ()
	{
		m_icon_data.Clear();
		m_icon_data = null;

		for( int i = 0; i < m_id_list.Count; ++i){
			AppAssetBundleCache.DeleteAssetBundle( m_id_list[ i]);
		}
		m_id_list.Clear();
		m_id_list = null;

		// Clearing the instance makes the next GetInstance build and register a fresh task.
		m_instance = null;
	}
}
