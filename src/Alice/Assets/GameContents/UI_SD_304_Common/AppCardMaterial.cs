/*
 * Packs card images into one texture and material that many UI textures can share, each showing
 * its own card through a UV rectangle. CreateMaterial picks the layout by card size. Full and
 * Normal use the first supplied texture as it is, with a single UV rect. Icon, List and Weapon
 * allocate a square power-of-two atlas and copy each image into a grid cell. SetImage places
 * pixels and GetRectValue computes the UV rect from the same slot index, so both must agree on
 * columns and scale. AddTexture fills later slots without uploading them, and MainTextureApply
 * uploads the pending changes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// AppCardを描画するためのマテリアルを作るためのクラス
/// </summary>
public class AppCardMaterial : aeBase
{
	public static readonly Shader CARD_SHADER = Shader.Find("Unlit/Transparent Colored");	// カード画像を表示するシェーダ

	private Material m_material;							// カード表示に使うマテリアル
	/// <summary>
	/// For Full and Normal this is the caller's texture itself rather than a new atlas, so Dispose
	/// destroys that texture too.
	/// </summary>
	public Texture2D m_main_texture;						// このクラスで使っているテクスチャ
	/// <summary>
	/// Also serves as the next free slot index: AddTexture writes at this slot and then increments
	/// it.
	/// </summary>
	private int m_total_count;								// 追加されたテクスチャ数
	private Vector2 m_one_size;								// 一つのカード画像の大きさ
	private Dictionary<int, Rect> m_uv_list;				// マテリアルに描画したカードの番号
	/// <summary>
	/// x is the column count used in slot-to-cell math and y is the row count; Icon and List set
	/// both to the same value, while Weapon uses 2 columns by 4 rows.
	/// </summary>
	private Vector2 m_image_colums;							// 巨大テクスチャ内の画像の並び数
	/// <summary>
	/// Fraction of the atlas, in UV units, that the grid covers, since the atlas is rounded up to a
	/// power of two.
	/// </summary>
	private float m_image_scale_height;						// 必要なテクスチャサイズと確保したテクスチャサイズの比
	private float m_image_scale_width;						// 必要なテクスチャサイズと確保したテクスチャサイズの比
	private AppCardAssetManager.eCardSize m_size;			// カードのサイズ

	/// <summary>
	/// Starts true; AddTexture clears it, and CreateMainMaterial or MainTextureApply set it again
	/// after Apply.
	/// </summary>
	private bool m_is_appryed = true;						// テクスチャの変更を反映しているか


	/// <summary>
	/// マテリアルを作る
	/// </summary>
	public void CreateMaterial(Dictionary<int, Texture> image_cache, AppCardAssetManager.eCardSize size)
	{
		// マテリアルの生成
		m_material = new Material(CARD_SHADER);
		int width = 0;
		m_size = size;
		m_one_size = AppCardAssetManager.GetCardSize(size);
		m_total_count = image_cache.Count;

		switch(size)
		{
		case AppCardAssetManager.eCardSize.Full:
		case AppCardAssetManager.eCardSize.Normal:
			{
				m_main_texture = image_cache.First().Value as Texture2D;
				m_uv_list = new Dictionary<int, Rect>();
				m_uv_list.Add(image_cache.First().Key, AppCardAssetManager.CalcImageUVRect(size));
				break;
			}
		case AppCardAssetManager.eCardSize.Icon:
		case AppCardAssetManager.eCardSize.List:
			{
				// The grid side is the integer square root of this size's capacity, raised by one
				// if the given images would not fit; e.g. a capacity of 16 gives 4 columns, and 17
				// images would give 5.
				int max = (int)Mathf.Sqrt(AppCardMaterialManager.MAX_COUNT_IN_MATERIAL[(int)size]);
				if(max * max < m_total_count)
				{
					++max;
				}
				m_image_colums = new Vector2(max, max);
				// Needed pixel width, columns times one card's width; the atlas is square, so this
				// width also sizes the height.
				m_image_scale_height = m_image_colums.x * m_one_size.x;
				width = GetExponentOf2(m_image_scale_height);

				// Turns the needed size into a UV fraction; e.g. 4 columns of 100 px need 400, the
				// atlas becomes 512, and both scales are 0.78125.
				m_image_scale_width = m_image_scale_height /= width;
				CreateMainMaterial(width, width, image_cache);
				break;
			}
		case AppCardAssetManager.eCardSize.Weapon:
			{
				// 描画領域を作る
				m_image_colums = new Vector2(2, 4);
				// The atlas side covers the larger of 4 card heights and 2 card widths, and each
				// axis keeps its own UV fraction.
				width = GetExponentOf2(Mathf.Max(m_one_size.y * m_image_colums.y, m_one_size.x * m_image_colums.x));
				m_image_scale_height = (m_one_size.y * m_image_colums.y) / width;
				m_image_scale_width = (m_one_size.x * m_image_colums.x) / width;

				CreateMainMaterial(width, width, image_cache);
			}
			break;
		}
	}


	private void CreateMainMaterial(int width, int height, Dictionary<int, Texture> image_cache)
	{
		// メインテクスチャの作成
		m_main_texture = new Texture2D(width, height, TextureFormat.RGB24, false, true);
		m_main_texture.wrapMode = TextureWrapMode.Repeat;
		// 異方性フィルタリングのレベルを1にする
		m_main_texture.anisoLevel = 1;

		// マテリアルをメインテクスチャで初期化
		m_material.mainTexture = m_main_texture;


		// 画像からメインテクスチャを作る
		m_uv_list = new Dictionary<int, Rect>();
		int count = 0;
		if(image_cache != null)
		{
			// Slots follow dictionary enumeration order, and the same count feeds SetImage and
			// GetRectValue so pixels and UV rect match.
			foreach(var key in image_cache.Keys)
			{
				SetImage(image_cache[key], key, count);
				m_uv_list.Add(key, GetRectValue(count));
	
				++count;
				//一つ作り終わったとき
				if(count >= m_total_count)
				{
					// Copies at most m_total_count images, the count taken in CreateMaterial.
					break;
				}
			}
		}

		m_main_texture.Apply();

		// マテリアルが全部埋まったときのみ圧縮する
		if(AppCardMaterialManager.MAX_COUNT_IN_MATERIAL[(int)m_size] == m_total_count)
		{
			// Compressed only once every slot is filled, because AddTexture would otherwise still
			// write raw pixels into it.
			m_main_texture.Compress(true);
		}

		m_is_appryed = true;
	}


	// 指定された数値のすぐ上の2のべき乗を返す
	private int GetExponentOf2(float input)
	{
		// Smallest power of two that is at least input, never below 128; e.g. 400 gives 512 and 90
		// gives 128.
		int ret = 128;
		while(input > ret)
		{
			ret *= 2;
		}
		return ret;
	}

	/// <summary>
	/// 画像をセットする
	/// </summary>
	private void SetImage(Texture texture, int key, int count)
	{
		Texture2D cache_tex = texture as Texture2D;
		// 切り出すピクセルの左角の座標を取得
		int current_x_num = count % (int)m_image_colums.x;
		int current_y_num = count / (int)m_image_colums.x;

		// Texture rows count from the bottom, so row 0 sits at the top edge (y = height - card
		// height - row * card height); the source is the top-left card-sized block of the given
		// image.
		m_main_texture.SetPixels(
			(int)(current_x_num * m_one_size.x),
			(int)(m_main_texture.height - m_one_size.y) - (int)(current_y_num * m_one_size.y),
			(int)m_one_size.x,
			(int)m_one_size.y,
			cache_tex.GetPixels(0, cache_tex.height - (int)m_one_size.y, (int)m_one_size.x, (int)m_one_size.y));
	}

	/// <summary>
	/// カードテクスチャを設定する
	/// </summary>
	public void SetCardTexture(UITexture ui_texture, int id)
	{
		AppryImage(ui_texture, m_uv_list[id]);
	}
	private void AppryImage(UITexture ui_texture, Rect rect)
	{
		ui_texture.mainTexture = m_main_texture;
		ui_texture.material = m_material;
		ui_texture.uvRect = rect;
	}


	/// <summary>
	/// すでに使われているuvの値を取得する
	/// </summary>
	private Rect GetRectValue(int index)
	{
		int current_x_num = index % (int)m_image_colums.x;
		int current_y_num = index / (int)m_image_colums.x;
		// Same cell layout in UV units; e.g. with scale 0.78125 and 4 columns, each cell is
		// 0.1953125 wide, and slot 5 starts at x 0.1953125, y 1 - 2 * 0.1953125 = 0.609375.
		return new Rect(current_x_num / m_image_colums.x * m_image_scale_width
					  , 1.0f - (m_image_scale_height / m_image_colums.y) - current_y_num * (m_image_scale_height / m_image_colums.y)
					  , m_image_scale_width / m_image_colums.x
					  , m_image_scale_height / m_image_colums.y);
	}

	public override void Dispose ()
	{
		base.Dispose ();

		if(m_main_texture != null)
		{
			Object.Destroy(m_main_texture);
			m_main_texture = null;
		}

		if(m_material != null)
		{
			Object.Destroy(m_material);
			m_material = null;
		}

		if(m_uv_list != null)
		{
			m_uv_list.Clear();
			m_uv_list = null;
		}
	}

	public bool HasMaterial(int id)
	{
		// Throws after Dispose, which nulls the UV list.
		return m_uv_list.ContainsKey(id);
	}

	/// <summary>
	/// 保持しているテクスチャの枚数を取得
	/// </summary>
	public int GetTotalCount()
	{
		return m_total_count;
	}

	/// <summary>
	/// このマテリアルにテクスチャを追加
	/// </summary>
	public void AddTexture(Texture tex, int id)
	{
		// A duplicate id is ignored; capacity is not checked here, so callers must keep the count
		// below MAX_COUNT_IN_MATERIAL.
		if(!m_uv_list.ContainsKey(id))
		{
			// tex を m_main_texture に張り込む
			SetImage(tex, id, m_total_count);
			m_uv_list.Add(id, GetRectValue(m_total_count));
			++m_total_count;

			// Pixels are written but not uploaded until MainTextureApply.
			m_is_appryed = false;
		}
	}

	/// <summary>
	/// メインテクスチャにApplyする
	/// </summary>
	public void MainTextureApply()
	{
		if(!m_is_appryed)
		{
			m_main_texture.Apply();

			// マテリアルが全部埋まったときのみ圧縮する
			if(AppCardMaterialManager.MAX_COUNT_IN_MATERIAL[(int)m_size] == m_total_count)
			{
				m_main_texture.Compress(true);
			}

			m_is_appryed = true;
		}
	}

	public bool IsAppry()
	{
		return m_is_appryed;
	}
}
