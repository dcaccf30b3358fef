// Replacement for NGUI: UIAtlas and UISpriteData. An atlas keeps its sprite list and material;
// the art is a blank placeholder, so GetSprite answers data for any name (a sprite of the list,
// or an empty one of that name) and an atlas without a material answers a blank one.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x;
	public int y;
	public int width;
	public int height;
}

[ArtAsset]
public class UIAtlas : MonoBehaviour
{
	private const int PLACEHOLDER_SIZE = 1024;

	[SerializeField] private Material m_material;
	[SerializeField] private List<UISpriteData> m_sprites = new List<UISpriteData>();

	public Material spriteMaterial
	{
		get
		{
			if (m_material == null)
			{
				Texture texture = new Texture();
				texture.name = name;
				texture.width = PLACEHOLDER_SIZE;
				texture.height = PLACEHOLDER_SIZE;
				m_material = new Material((Shader)null);
				m_material.mainTexture = texture;
			}
			return m_material;
		}
		set { m_material = value; }
	}

	public Texture texture { get { return spriteMaterial.mainTexture; } }

	public List<UISpriteData> spriteList
	{
		get { return m_sprites; }
		set { m_sprites = value ?? new List<UISpriteData>(); }
	}

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData data in m_sprites)
		{
			if (data != null && data.name == name) return data;
		}
		UISpriteData blank = new UISpriteData();
		blank.name = name;
		return blank;
	}
}
