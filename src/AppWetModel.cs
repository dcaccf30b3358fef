/*
 * Extends the time-zone model with wetness. InitializeWetDraw finds the renderers on the
 * "WetModel" layer and gives each an AppWetDraw. The WetDraw overloads route wetting by GameObject
 * tag or to all components, and the value methods write or average their alpha levels.
 * Initialisation runs after Initialize and after both animated creation paths, before the caller's
 * callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class AppWetModel : AppTimeZoneModel 
{
	// 濡れモデル
	private AppWetDraw[] m_wet_objects;
	
	//=========================================================================
	///@brief	初期化
	//=========================================================================

	public override void Initialize(GameObject prefab)
	{
		base.Initialize(prefab);

		InitializeWetDraw();
	}

	//=========================================================================
	///@brief	アニメーションキャラクターの作成
	//=========================================================================
	
	public override void CreateAnimationModel(GameObject prefab, string model_type, string default_idling, AppAnimationModel.CompleteAnimationModel end_action)
	{
		base.CreateAnimationModel(prefab, model_type, default_idling, 
			delegate(AppAnimationModel instance)
			{
				InitializeWetDraw();

				// The caller's callback runs after the wet components are ready; it is invoked
				// without a null check.
				end_action(instance);
			} );
	}
	
	//=========================================================================
	///@brief	フェイスアニメーションキャラクターの作成
	//=========================================================================
	
	public override void CreateFaceAnimationModel(GameObject prefab, string model_type, string default_idling, AppAnimationModel.CompleteAnimationModel end_action)
	{
		base.CreateFaceAnimationModel(prefab, model_type, default_idling, 
			delegate(AppAnimationModel instance)
			{
				InitializeWetDraw();

				end_action(instance);
			} );
	}

	//=========================================================================
	///@brief	濡れ描画コンポーネント初期化
	//=========================================================================

	public void InitializeWetDraw()
	{
		var wet_objects = new List<AppWetDraw>();
		{
			for(int i = 0; i < m_render_objects.Length; i++)
			{
				// レイヤーで描画する対象を切り替える
				var wet_obj = m_render_objects[i].GetComponent<AppWetDraw>();
				// Only renderers on the "WetModel" layer get a new component; Head-tagged ones get
				// a 0.25 scale, so each stroke removes a quarter as much alpha.
				if(!wet_obj && m_render_objects[i].layer == LayerMask.NameToLayer("WetModel"))
				{
					wet_obj = m_render_objects[i].AddComponent<AppWetDraw>();

					// 頭は広がりが大圓に成る為、補正する
					if(m_render_objects[i].tag == "Head")
						wet_obj.m_wet_scale = 0.25f;
				}

				// Existing components are reused and reset to dry, so calling this again leaves
				// every component dry.
				if(wet_obj)
				{
					// 初期化
					wet_obj.InitWetValue();

					wet_objects.Add(wet_obj);
				}
			}
		}

		// The array is rebuilt on every call, and the WetDraw overloads use this list.
		m_wet_objects = wet_objects.ToArray();
	}

	//=========================================================================
	///@brief	キャラクターを濡らす
	//=========================================================================
	
	public void WetDraw(string tag_name, Vector3 position)
	{
		for(int i = 0; i < m_wet_objects.Length; i++)
		{
			// Only components whose GameObject tag equals the given tag are wetted.
			if(m_wet_objects[i].tag == tag_name.ToString())
			{
				m_wet_objects[i].Draw(position);
			}
		}
	}

	//=========================================================================
	///@brief	キャラクターを濡らす
	//=========================================================================

	public void WetDraw(string tag_name, Vector3 position, float range)
	{
		for(int i = 0; i < m_wet_objects.Length; i++)
		{
			if(m_wet_objects[i].tag == tag_name.ToString())
			{
				m_wet_objects[i].Draw(position, range);
			}
		}
	}

	//=========================================================================
	///@brief	キャラクターを濡らす
	//=========================================================================
	
	public void WetDraw(string tag_name)
	{
		for(int i = 0; i < m_wet_objects.Length; i++)
		{
			if(m_wet_objects[i].tag == tag_name.ToString())
			{
				m_wet_objects[i].DrawAll();
			}
		}
	}

	//=========================================================================
	///@brief	キャラクターを濡らす
	//=========================================================================

	public void WetDraw()
	{
		for(int i = 0; i < m_wet_objects.Length; i++)
		{
			// Applies DrawAll to every wet component regardless of its tag.
			m_wet_objects[i].DrawAll();
		}
	}

	//=========================================================================
	///@brief	濡れのクリア
	//=========================================================================

	public void WetClear()
	{
		for(int i = 0; i < m_wet_objects.Length; i++)
		{
			m_wet_objects[i].ClearAlpha();
		}
	}
	
	//=========================================================================
	///@brief	キャラクターを強制的に濡らす
	//=========================================================================
	
	public virtual void SetWetValue(float value)
	{
		for(int i = 0; i < m_wet_objects.Length; i++)
		{
			// Writes the same alpha to every vertex of every component, where 1 is dry and 0 wet.
			m_wet_objects[i].SetAllAlpha(value);
		}
	}

	//=========================================================================
	///@brief	濡れ値の取得
	//=========================================================================

	public virtual float GetWetValue()
	{
		float value = 0.0f;
		for(int i = 0; i < m_wet_objects.Length; i++)
		{
			value += m_wet_objects[i].GetWetValue();
		}
		// Each component counts equally whatever its vertex count; components at 1.0 and 0.5 give
		// 0.75.
		value /= m_wet_objects.Length;

		return value;
	}

	//=========================================================================
	///@brief	濡れオブジェクトの取得
	//=========================================================================
	
	public AppWetDraw[] GetWetObjects()
	{
		return m_wet_objects;
	}
}
