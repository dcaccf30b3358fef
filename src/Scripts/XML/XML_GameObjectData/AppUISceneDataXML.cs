/*
 * Turns UI atlases and panels into serializable data and later rebuilds them from an asset bundle.
 * CreateSceneObject reads both arrays, which CreateXML or deserialization must fill first.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

public class AppUISceneDataXML : AppBaseXML 
{
    public AppUIAtlasDataXML[] ATLAS_DATA_LIST;
    public AppPanelDataXML[] PANEL_DATA_LIST;

    public void CreateXML(UIPanel[] panels,UIAtlas[] atlases)
    {
        ATLAS_DATA_LIST = new AppUIAtlasDataXML[atlases.Length];
        for (int i = 0; i < ATLAS_DATA_LIST.Length; ++i)
        {
            ATLAS_DATA_LIST[i] = new AppUIAtlasDataXML();
            ATLAS_DATA_LIST[i].CreateXML(atlases[i]);
        }
        PANEL_DATA_LIST = new AppPanelDataXML[panels.Length];
        for (int i = 0; i < PANEL_DATA_LIST.Length; ++i)
        {
            PANEL_DATA_LIST[i] = new AppPanelDataXML();
            PANEL_DATA_LIST[i].CreateXML(panels[i].gameObject);
        }
    }
    public void CreateSceneObject(AssetBundle asset)
    {
        // Atlases are built before any panel, in ATLAS_DATA_LIST order, so every panel receives
        // the complete atlas array.
        UIAtlas[] m_atlases = Array.ConvertAll<AppUIAtlasDataXML, UIAtlas>(ATLAS_DATA_LIST, data => 
        {
            // The texture is found by its stored name; if the bundle lacks it, the cast yields
            // null.
            Texture texture = asset.Load(data.TEXTURE_NAME) as Texture;
            return data.CreateAtlasObject(texture);
        });

        for (int i = 0; i < PANEL_DATA_LIST.Length; ++i)
        {
            PANEL_DATA_LIST[i].CreatePanelObject(m_atlases);
        }
    }
}
