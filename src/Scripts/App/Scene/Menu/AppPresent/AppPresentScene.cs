/*
 * Scene object for the present screen; when it starts, it registers the UI root, the 2D camera and
 * the UI panel layers.
 */
using UnityEngine;

public class AppPresentScene : aeSceneBase {

	public AppPresentScene (){
	}

	//! シーンの実行開始
	public override void StartExecution(){
		base.StartExecution();
		aeLayerManager.Regist( "__aeUIRoot", "__aeCamera2D", "__aeUIPanel" );
	}
}
