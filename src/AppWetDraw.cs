/*
 * Stores wetness in a mesh's vertex colour alpha, where 1 is dry and 0 fully wet. Draw wets the
 * vertices around the vertex nearest a point, DrawAll wets every vertex, and the Set methods write
 * alphas directly. Each change recomputes m_wet_value as the mean alpha. AppWetModel owns one
 * component per wettable renderer and averages their values.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppWetDraw : aeMesh 
{
	// 濡れ値
	private float m_wet_value;

	// 描画範囲
	[Range(1.0f , 10.0f)]
	public float m_wet_range = 2.0f;

	// 一回に塗る量(数値が大きいほど一回に塗る量が多い＝すぐに乾く)
	[Range(0.0f, 1.0f)]
	public float m_wet_scale = 1.0f;

	//=========================================================================
	///@brief	初期化
	//=========================================================================

	public void InitWetValue()
	{
		// A fresh component is fully dry.
		m_wet_value = 1.0f;
		SetAllAlpha(1.0f);
	}

	//=========================================================================
	///@brief	削除
	//=========================================================================
	
	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	//=========================================================================
	///@brief	描画
	//=========================================================================
	
	public void Draw(Vector3 position, float range)
	{
		Vector3[] vertex = GetVertices();

		// Wetting is centred on the vertex nearest the point, not on the point itself. The nearest
		// vertex is at distance 0, so it is always included when range is positive.
		Vector3 near_vertex = vertex[GetNearIndex(vertex, position)];
		int[] range_indexes = GetRangeIndex(vertex, near_vertex, range);

		var colors = GetMeshColors();
		for(int i = 0; i < range_indexes.Length; i++)
		{
			// The falloff is linear. With a range of 2 and a scale of 1, a vertex 0.5 away loses 1
			// − 0.25 = 0.75 alpha; with a Head scale of 0.25 it loses 0.1875.
			float dist = Vector3.Distance(vertex[range_indexes[i]], near_vertex) / range;

			dist = (1.0f - dist) * m_wet_scale;

			colors[range_indexes[i]].a -= dist;
			if(colors[range_indexes[i]].a < 0.0f)
				colors[range_indexes[i]].a = 0.0f;
		}

		m_wet_value = 0.0f;
		for(int i = 0; i < colors.Length; i++)
		{
			m_wet_value += colors[i].a;
		}
		// The wet value is the mean alpha over all vertices, not only those just drawn.
		m_wet_value /= colors.Length;

		SetMeshColors(colors);
	}

	//=========================================================================
	///@brief	描画
	//=========================================================================
	
	public void Draw(Vector3 position)
	{
		Draw(position, m_wet_range);
	}

	//=========================================================================
	///@brief	描画
	//=========================================================================
	
	public void DrawAll()
	{
		m_wet_value = 0.0f;

		var colors = GetMeshColors();
		for(int i = 0; i < colors.Length; i++)
		{
			// Every alpha drops by m_wet_scale and is clamped at 0; with a scale of 1, one call
			// wets the whole mesh.
			colors[i].a -= m_wet_scale;

			if(colors[i].a < 0)
				colors[i].a = 0;

			m_wet_value += colors[i].a;
		}

		m_wet_value /= colors.Length;

		SetMeshColors(colors);
	}

	//=========================================================================
	///@brief	α値の取得
	//=========================================================================

	public float[] GetAlpha()
	{
		var colors = GetMeshColors();

		float[] alphas = new float[colors.Length];
		for(int i = 0; i < colors.Length; i++)
		{
			alphas[i] = colors[i].a;
		}

		return alphas;
	}

	//=========================================================================
	///@brief	α値の設定
	//=========================================================================

	public void SetAlpha(float[] alpha)
	{
		m_wet_value = 0.0f;

		var colors = GetMeshColors();

		// A length mismatch returns before any alpha is written.
		if(colors.Length != alpha.Length)
			return;

		for(int i = 0; i < colors.Length; i++)
		{
			colors[i].a = alpha[i];
			m_wet_value += alpha[i];
		}

		m_wet_value /= colors.Length;

		SetMeshColors(colors);
	}

	//=========================================================================
	///@brief	α値の設定
	//=========================================================================
	
	public void SetAllAlpha(float alpha)
	{
		m_wet_value = 0.0f;

		var colors = GetMeshColors();
		for(int i = 0; i < colors.Length; i++)
		{
			colors[i].a = alpha;
			m_wet_value += alpha;
		}

		m_wet_value /= colors.Length;

		SetMeshColors(colors);
	}

	//=========================================================================
	///@brief	α値のクリア
	//=========================================================================
	
	public void ClearAlpha()
	{
		SetAllAlpha(1.0f);
		// Set explicitly because SetAllAlpha's average is 0/0 on a mesh with no colours.
		m_wet_value = 1.0f;
	}
	
	//=========================================================================
	///@brief	描く値
	//=========================================================================
	
	public float GetWetValue()
	{
		return m_wet_value;
	}

	//=========================================================================
	///@brief	指定の位置から近いインデックスを見つける
	//=========================================================================
	
	private int GetNearIndex(Vector3[] vertex, Vector3 position)
	{
		float dist = 0.0f;
		// For an empty array the result stays 0; on ties the first vertex found wins.
		bool is_first = false;
		int result = 0;

		for(int i = 0; i < vertex.Length; i++)
		{
			if(!is_first)
			{
				dist = Vector3.Distance(position, vertex[i]);
				result = i;
				is_first = true;
			}
			else if(Vector3.Distance(position, vertex[i]) < dist)
			{
				dist = Vector3.Distance(position, vertex[i]);
				result = i;
			}
		}

		return result;
	}

	//=========================================================================
	///@brief	基準地点の指定範囲内のインデックスを取得
	//=========================================================================

	private int[] GetRangeIndex(Vector3[] vertex, Vector3 position, float range)
	{
		var result = new List<int>();

		for(int i = 0; i < vertex.Length; i++)
		{
			// The comparison is strict, so a vertex exactly at range distance is excluded and gets
			// no wetness.
			if(Vector3.Distance(position, vertex[i]) < range)
			{
				result.Add(i);
			}
		}

		return result.ToArray();
	}
}
