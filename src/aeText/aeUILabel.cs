/*
 * Shows one piece of text through a TextMesh that it adds itself. Color comes from a root
 * delegate's root and edit colors combined with LABEL_COLOR. SetLabel applies the delegate's font
 * and picks a material shared per font texture from a static cache. It then applies the text at
 * the end of the frame, waits for an optional aeUILabelStyle, and reports readiness to the
 * delegate. Width and height come from the first character only. Subclasses change how color is
 * applied through IsFixColor and GetWorldColor.
 */
using UnityEngine;
using System.Collections;

namespace aeText
{
	public class aeUILabel : aeUIDrawCode
	{
		private const string DEFAULT_SHADER_NAME = "GUI/Text Shader";
		
		protected string		m_label;
		protected TextMesh		m_text_mesh;
		protected MeshRenderer	m_mesh_renderer;
		protected Material		m_original_material;
		protected Material		m_fix_material;
		protected int			m_label_index;
		public Color			LABEL_COLOR = Color.white;
		protected Color 		m_label_color;
		protected CharacterInfo m_character_info = new CharacterInfo();
		protected float			m_draw_wait_time;
		//サイズ調整用
		protected Vector2		m_label_space_rate;
		//親リソース
		protected aeUILabelRootDelegate m_label_root_delegate;
		
		//マテリアルキャッシュ
		protected class MaterialManager 
		{
			/// <summary>
			/// The key is the texture's hash code as a string, so every label using the same font
			/// texture shares one material instance.
			/// </summary>
			private static Hashtable m_material_table;
			
			//コンストラクタ
			static MaterialManager()
			{
				m_material_table = new Hashtable();
			}
			
			public static void ClearCache()
			{
				m_material_table.Clear();
			}
			
			//マテリアル確保
			public static Material GetMaterial(Texture texture, Shader used_shader)
			{
				Material mat;
				string hash;
				if (texture != null) {
					hash = string.Concat(texture.GetHashCode());
				}else{
					// A null texture gives null, and the caller falls back to its original
					// material. On a cache hit, the shader argument is ignored.
					return null;
				}
				
				//キャッシュ確認
				if (m_material_table.ContainsKey(hash)) {
					//キャッシュからもらう
					mat = m_material_table[hash] as Material;
				}else{
					//新規作成
					if(used_shader == null) return null;
					mat = new Material(used_shader);
					mat.mainTexture = texture;
					mat.color = Color.white;
					if(mat != null){
						m_material_table.Add(hash, mat);
					}
				}
				return mat;
			}
		}

		public aeUILabel()
		{
		}
		//マテリアルを削除する
		public static void ClearMaterial()
		{
			// This only empties the table. Renderers that already hold a cached material keep it.
			MaterialManager.ClearCache();
		}

		protected virtual void Awake()
		{
			GameObject game_obj = gameObject;
			// GetComponent on the next line relies on a MeshRenderer being present on this object
			// once TextMesh is added.
			m_text_mesh = game_obj.AddComponent<TextMesh>();
			m_label = m_text_mesh.text;
			m_mesh_renderer = game_obj.GetComponent<MeshRenderer>();
			// The copy keeps later color and shader changes off the renderer's original material.
			m_original_material = new Material(m_mesh_renderer.material);
			m_original_material.color = Color.white;
			m_original_material.shader = Shader.Find(DEFAULT_SHADER_NAME);
			m_fix_material = m_original_material;
			m_mesh_renderer.sharedMaterial = m_original_material;
			m_label_root_delegate = null;
			//基本設定
			m_text_mesh.fontSize = 35;
			m_text_mesh.characterSize = 12.0f;
			m_text_mesh.richText = false;
			m_label_space_rate.x = 1.0f;
			m_label_space_rate.y = 1.0f;
			m_label_color  = Color.white;
			// This runs with no font yet, so the cache returns null and the original material
			// becomes the fixed one.
			UpdateFixMaterial();
		}
		
		private void Start()
		{
		}
		
		protected virtual void Update()
		{
			// LABEL_COLOR is public, so it can change from outside. The material and text color
			// are rebuilt only when it differs from the last value applied.
			if(LABEL_COLOR != m_label_color){
				m_label_color = LABEL_COLOR;
				UpdateFixMaterial();
			}
			UpdateMaterialColor();
			//レイアウトに合わせて描画順番を調整する
			if(m_label_root_delegate != null){
				int render_queue = m_label_root_delegate.GetRenderQueue();
				m_fix_material.renderQueue = render_queue;
				// The shared material may be the cached one, so the render queue also changes for
				// every other label using that font texture.
				m_mesh_renderer.sharedMaterial.renderQueue = render_queue;
			}
		}
		
		protected virtual void UpdateMaterialColor()
		{
			if(!IsFixColor()){
				// In this class IsFixColor is always true, so only subclasses reach this per-frame
				// color write.
				m_mesh_renderer.sharedMaterial.color = GetWorldColor();
			}
		}

		//文字列の1文字ずつの描画開始
		public override void DrawStart()
		{
			gameObject.SendMessage("OnDrawStart", SendMessageOptions.DontRequireReceiver);
		}
		
		//文字列の一括描画
		public override void DrawAll()
		{
			gameObject.SendMessage("OnDrawAll", SendMessageOptions.DontRequireReceiver);
		}
		
		//フォント情報ごと文字列を更新する
		public void SetLabel(string label)
		{
			m_label = label;
			// The font must come from the delegate before UpdateFixMaterial, which looks up the
			// cache by the font's texture. Without a delegate, the font is cleared.
			UpdateFont();
			UpdateFixMaterial();
			StopCoroutine("SetLabel_Couroutine");
			// Restarting the coroutine means that, with rapid calls, only the last label reaches
			// the TextMesh and the ready notice.
			StartCoroutine("SetLabel_Couroutine", label);
		}
		
		//文字列を取得する
		public string GetLabel()
		{
			return m_label;
		}
		
		//フォントサイズ設定
		public void SetFontSize(int fontSize)
		{
			m_text_mesh.fontSize = fontSize;
		}
		
		//フォントサイズ取得
		public int GetFontSize()
		{
			return m_text_mesh.fontSize;
		}
		
		//文字列,間隔設定
		public void SetLabelSpaceRate(Vector2 space_rate)
		{
			m_label_space_rate = space_rate;
		}
		
		//ラベル行間設定 x
		public float GetLabelSpaceRateX()
		{
			return m_label_space_rate.x;
		}
		//ラベル行間設定 y
		public float GetLabelSpaceRateY()
		{
			return m_label_space_rate.y;
		}
		
		//親リソースへ接続
		public void SetLabelRootDelegate(aeUILabelRootDelegate _delegate)
		{
			m_label_root_delegate = _delegate;
		}
		
		//親リソース取得
		public aeUILabelRootDelegate GetLabelRootDelegate()
		{
			return m_label_root_delegate;
		}
		
		//文字スタートインデックス指定
		public void SetLabelIndex(int index)
		{
			m_label_index = index;
		}
		
		//文字スタートインデックス取得
		public int GetLabelIndex()
		{
			return m_label_index;
		}
		
		//順番をずらして文字列を変更する
		private IEnumerator SetLabel_Couroutine(string label)
		{
			yield return new WaitForEndOfFrame();
			m_text_mesh.text = label;
			UpdateCharacterInfo();
			
			//文字列のスタイル設定完了待ち
			aeUILabelStyle labelStyleComponent = gameObject.GetComponent<aeUILabelStyle>();
			if(labelStyleComponent != null){
				// The ready notice waits each frame until the style component, if there is one,
				// reports it can draw.
				while(!labelStyleComponent.IsDrawReady()){
					yield return 0;
				}
			}
			//親レイアウトへ準備が終わったことを通知
			if(m_label_root_delegate != null){
				m_label_root_delegate.OnLabelDrawReady(this);
			}
		}
		
		public override float GetWidth()
		{
			// This uses the first character's width only. Example: width 20 with characterSize 12
			// gives 20 × 12 / 10 = 24.
			return m_character_info.width * m_text_mesh.characterSize / 10f;
		}
		
		public override float GetHeight()
		{
			// Example: with fontSize 35 and characterSize 12, a found character gives 47. An index
			// of -1 gives 35.
			return (m_character_info.index != -1) ? m_text_mesh.fontSize + m_text_mesh.characterSize : m_text_mesh.fontSize;
		}
		
		//STATE が STATE_DRAW状態のときに、文字出力間隔をこの値で操作する
		public override void SetDrawWaitTime(float wait_time)
		{
			m_draw_wait_time = wait_time;
		}
		
		//STATE が STATE_DRAW状態のときに、ウエイトと設定したフレーム数だけ待つ
		public override float GetDrawWaitTime()
		{
			return m_draw_wait_time;
		}
		
		//デフォルトカラー取得
		private Color GetRootColor()
		{
			return (m_label_root_delegate != null) ? m_label_root_delegate.GetLabelRootColor() : Color.white;
		}
		//編集用可変カラー取得
		private Color GetEditColor()
		{
			return (m_label_root_delegate != null) ? m_label_root_delegate.GetLabelEditColor() : Color.white;
		}
		
		//最終カラー合成
		protected Color GetFixColor()
		{
			Color world_color;
			Color root_color = GetRootColor();
			Color edit_color = GetEditColor();
			// The edit color replaces LABEL_COLOR only while the root reports an edit. Either
			// color is multiplied per channel by the root color. For example, (1,0,0,1) ×
			// (1,1,1,0.5) gives (1,0,0,0.5). With no delegate, both helpers return white.
			if(m_label_root_delegate != null && m_label_root_delegate.IsColorEdited()){
				world_color = edit_color * root_color;
			}else{
				world_color = m_label_color * root_color;
			}
			return world_color;
		}
		
		//ワールドカラー取得
		protected virtual Color GetWorldColor()
		{
			return GetFixColor();
		}
		
		//最終カラーを使用する状態かどうか
		protected virtual bool IsFixColor()
		{
			return true;
		}

		//フォント更新
		private void UpdateFont()
		{
			if(m_label_root_delegate != null){
				m_text_mesh.font = m_label_root_delegate.GetLabelRootFont();
			}else{
				m_text_mesh.font = null;
			}
			if(m_text_mesh.font != null){
				// The texture goes onto whatever material the renderer holds now, which may be the
				// original or a cached one.
				m_mesh_renderer.sharedMaterial.mainTexture = m_text_mesh.font.material.mainTexture;
			}
		}
		
		//カラー補正用のマテリアル取得
		protected void UpdateFixMaterial()
		{
			Color fix_color = GetFixColor();
			Font font = m_text_mesh.font;
			Texture fontTexture = (font != null) ? font.material.mainTexture : null;
			m_fix_material = MaterialManager.GetMaterial(fontTexture, m_mesh_renderer.sharedMaterial.shader);
			// With no font texture or shader, the cache gives null and the original material
			// stands in.
			if(m_fix_material == null) m_fix_material = m_original_material;
			// The combined color goes into the text's vertex color. The material swap below
			// depends on whether the color is fixed.
			m_text_mesh.color = fix_color;
			if(IsFixColor()){
				m_mesh_renderer.sharedMaterial = m_fix_material;
			}else{
				m_mesh_renderer.sharedMaterial = m_original_material;
			}
		}
		
		//文字情報更新
		private void UpdateCharacterInfo()
		{
			string label = m_text_mesh.text;
			if (label != null && label.Length > 0) {
				CharacterInfo outInfo = new CharacterInfo();
				// This looks up only the first character, at the mesh's size and style, and
				// assumes a font is assigned.
				if(m_text_mesh.font.GetCharacterInfo(label.ToCharArray()[0], out outInfo, m_text_mesh.fontSize, m_text_mesh.fontStyle)){
					m_character_info = outInfo;
				}else{
					// Fallback: scan the font's character table for an entry whose index equals
					// the first code point. If none matches, the previous info is kept and a
					// warning is logged.
					int character_utf32 = char.ConvertToUtf32(label, 0);
					CharacterInfo[] tempInfos = m_text_mesh.font.characterInfo;
					foreach(CharacterInfo info in tempInfos){
						if(info.index == character_utf32){
							m_character_info = info;
							return;
						}
					}
					Debug.LogWarning("not found CharacterInfo " + label + " CharacterInfo.index=" + m_character_info.index);
				}
			} else {
				// Empty or null text resets the info, so the width becomes that of a default
				// CharacterInfo.
				m_character_info = new CharacterInfo();
			}
		}
		
	}
	
}
