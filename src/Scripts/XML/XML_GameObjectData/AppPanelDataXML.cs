/*
 * Serializable record of one UI panel and every object under it, with parent links stored as IDs.
 * CreateXML numbers the objects from 1 so that 0 can mean directly under the panel.
 * CreatePanelObject registers the panel by root, camera and panel names, creates every object in a
 * first pass and attaches them in a second, so each parent exists whatever its place in the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppPanelDataXML : AppBaseXML
{
    const int UNDER_PANEL_ID = 0;

    public AppGameObjectDataXML[] GAME_OBJECT_LIST;

    //格納する為の情報
    public string ROOT_NAME;
    public string CAMERA_NAME;
    public string PANEL_NAME;

	public void CreateXML( GameObject panel )
	{
        PANEL_NAME = panel.name;
        // The panel must be at least three levels deep: its grandparent's name is taken as the
        // camera and the next ancestor's as the root.
        CAMERA_NAME = panel.transform.parent.transform.parent.name;
        ROOT_NAME = panel.transform.parent.transform.parent.transform.parent.name;

        List<GameObject> list = aeGameObject.GetAllObjects(panel);
        list.Remove(panel);
        GameObject[] objs = list.ToArray();
        GAME_OBJECT_LIST = new AppGameObjectDataXML[objs.Length];
        for(int i = 0;i < GAME_OBJECT_LIST.Length;++i)
        {
            GAME_OBJECT_LIST[i] = new AppGameObjectDataXML();
            GAME_OBJECT_LIST[i].CreateXML(objs[i]);
            GAME_OBJECT_LIST[i].ID = i + 1;
        }

        for (int i = 0; i < GAME_OBJECT_LIST.Length; ++i)
        {
            GameObject parent_obj = objs[i].transform.parent != null ? objs[i].transform.parent.gameObject : null;
            if (parent_obj == panel)
            {
                GAME_OBJECT_LIST[i].PARENT_ID = UNDER_PANEL_ID;
            }
            else
            {
                // FindIndex plus one gives the parent's ID, e.g. a parent at index 0 gives 1; a
                // parent missing from the list gives -1 + 1 = 0 and counts as under the panel.
                GAME_OBJECT_LIST[i].PARENT_ID = System.Array.FindIndex<GameObject>(objs, obj => parent_obj == obj) + 1;
            }
        }
	}
    public void CreatePanelObject(UIAtlas[] atlas_list)
    {
        long panel_id = aeLayerManager.Regist(ROOT_NAME, CAMERA_NAME, PANEL_NAME);
        for (int i = 0; i < GAME_OBJECT_LIST.Length; ++i)
        {
            GAME_OBJECT_LIST[i].CreateGameObject(atlas_list);
        }

        for (int i = 0; i < GAME_OBJECT_LIST.Length; ++i)
        {
            if (GAME_OBJECT_LIST[i].PARENT_ID == UNDER_PANEL_ID)
            {
                aeLayerManager.SetGameObjectToPanel(panel_id, GAME_OBJECT_LIST[i].GetGameObject());
                GAME_OBJECT_LIST[i].SetLocalTransformValues();
            }
            else
            {
                int serach = GAME_OBJECT_LIST[i].PARENT_ID;
                // x is -1 when no record has this ID, and the next line then fails.
                int x = System.Array.FindIndex<AppGameObjectDataXML>(GAME_OBJECT_LIST, data => serach == data.ID);

                aeGameObject.AddChild(GAME_OBJECT_LIST[x].GetGameObject(), GAME_OBJECT_LIST[i].GetGameObject());
                GAME_OBJECT_LIST[i].SetLocalTransformValues();
            }
        }

    }
}
