/*
 * Serializable record of an atlas's sprite list and names; from it CreateAtlasObject builds a new
 * GameObject with a UIAtlas, the same sprites and a material using the texture the caller passes
 * in.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

public class AppUIAtlasDataXML : AppBaseXML
{
    public UISpriteData[] SPRITE_DATA_LIST;
    public string TEXTURE_NAME;
    public string ATLAS_NAME;

    GameObject m_atlas_object;
    UIAtlas m_atlas;
    /// <summary>
    /// Shader.Find runs for each new instance, including those the XML serializer creates.
    /// </summary>
    readonly Shader ATLAS_SHADER = Shader.Find("Unlit/Transparent Colored");
   
    public void CreateXML( UIAtlas atlas_data )
    {
        SPRITE_DATA_LIST = atlas_data.spriteList.ToArray();
        TEXTURE_NAME = atlas_data.texture.name;
        ATLAS_NAME = atlas_data.name;
    }
    public UIAtlas CreateAtlasObject( Texture texture )
    {
        m_atlas_object = aeGameObject.Create(ATLAS_NAME);
        m_atlas = aeGameObject.AddComponent<UIAtlas>(m_atlas_object);

        //スプライトリスト追加
        m_atlas.spriteList.AddRange(SPRITE_DATA_LIST);

        Material atlas_material = new Material(ATLAS_SHADER);
        atlas_material.mainTexture = texture;
        m_atlas.spriteMaterial = atlas_material;

        return m_atlas;
    }
}
