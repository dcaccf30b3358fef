/*
 * Fades label text in by scaling the base color's alpha with m_mul_alpha, which runs from 0 to 1.
 * While the value is below 1, the renderer uses a non-fixed material and its color is updated
 * every frame. SetAlphaMax ends the fade: it sets full alpha, switches to the fixed material and
 * tells the root delegate that drawing has ended. OnDisable resets the label so that a re-enabled
 * object starts empty and transparent.
 */
using UnityEngine;
using System.Collections;

namespace aeText
{
	public class aeUIAnimeLabel : aeUILabel
	{
		protected float m_mul_alpha;
		
		public aeUIAnimeLabel()
		{
		}
		
		protected override void Awake()
		{
			base.Awake();
			m_mul_alpha = 0.0f;
		}
		
		protected override void Update()
		{
			base.Update();
		}

		private void OnDisable()
		{
			if(m_text_mesh != null){
				m_text_mesh.text = string.Empty;
			}
			// This stop works only because SetLabel starts the coroutine by its name string. It
			// drops a pending text assignment.
			StopCoroutine("SetLabel_Couroutine");
			m_label = string.Empty;
			m_label_index = 0;
			m_draw_wait_time = 0f;
			m_label_space_rate = Vector2.zero;
			m_mul_alpha = 0.0f;
		}
		
		protected override void UpdateMaterialColor()
		{
			if(!IsFixColor()){
				// At exactly zero alpha, the renderer takes the cached material for the font
				// texture. Between 0 and 1, it goes back to the original material.
				if(m_mul_alpha == 0.0f){
					Font font = m_text_mesh.font;
					Texture fontTexture = (font != null) ? font.material.mainTexture : null;
					m_mesh_renderer.sharedMaterial = MaterialManager.GetMaterial(fontTexture, m_original_material.shader);
					m_text_mesh.color = GetWorldColor();
				}else{
					m_mesh_renderer.sharedMaterial = m_original_material;
					m_text_mesh.color = GetWorldColor();
				}
			}
		}
		
		public override void DrawStart()
		{
			base.DrawStart();
			// Drawing skips the fade entirely: alpha jumps to 1 and the end-of-draw notice is sent
			// right after the base message.
			SetAlphaMax();
		}

		public override void DrawAll()
		{
			base.DrawAll();
			SetAlphaMax();
		}
		
		private IEnumerator AlphaAnime_Couroutine()
		{
			//一瞬だけ遅延させます
			yield return 0;
			
			//演出秒数取得
			float alpha_time = 0.0f;
			if(m_label_root_delegate != null){
				alpha_time = m_label_root_delegate.GetLabelRootAlphaAnmTime();
			}
			//アルファ値アニメの速度
			float alpha_rate;
			if(alpha_time <= 0.0f){
				alpha_rate = 1.0f;
			}else{
				// The two frame-rate factors cancel in the loop, so alpha gains 1/alpha_time per
				// second. With alpha_time 0.5, alpha rises by 2 per second and ends after about
				// 0.5 s. With no time set, a rate of 1 at 60 fps with a 1/60 s frame adds 1, which
				// ends the fade in one step.
				alpha_rate = 1.0f / Application.targetFrameRate / alpha_time;
			}
			
			while(m_mul_alpha < 1.0f){
				//ポーズ中は更新しない
				if(m_label_root_delegate != null){
					// While the root reports a pause, alpha is held where it is.
					while(m_label_root_delegate.IsPause()){
						yield return 0;
					}
				}
				m_mul_alpha += alpha_rate * Time.deltaTime * Application.targetFrameRate;
				yield return 0;
			}
			SetAlphaMax();
		}
		
		private void SetAlphaMax()
		{
			m_mul_alpha = 1.0f;
			UpdateFixMaterial();
			//文字列制御側へ通知
			if(m_label_root_delegate != null){
				m_label_root_delegate.OnLabelDrawEnded(this);
			}
		}
		
		protected override bool IsFixColor()
		{
			return (m_mul_alpha >= 1.0f) ?  true : false;
		}
		
		protected override Color GetWorldColor()
		{
			Color fix_color = GetFixColor();
			// Example: a fixed alpha of 0.8 with m_mul_alpha at 0.25 gives 0.2.
			fix_color.a *= m_mul_alpha;
			return fix_color;
		}
	}
}
