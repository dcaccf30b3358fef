/*
 * Wraps an NGUI UISprite component and the UIAtlas it draws from, on a GameObject held by the
 * widget base. Every Create overload leads into the four-argument GameObject version, and the
 * string overloads first create an object with the given name. That method resets both references,
 * attaches the component, optionally loads the atlas and parents the object, then sizes it from
 * the atlas sprite. Each other member checks for a missing sprite component first, so calls made
 * before a successful Create do nothing or return a default.
 */
using UnityEngine;

using aeNGUI;

using aeNGUI.aeNGUIWidget;

public class aeNGUISprite : aeNGUIWidgetBase
{
	protected UISprite			m_sprite;
	protected UIAtlas			m_atlas;

	// コンストラクタ
	public aeNGUISprite()
	{
	}

	// 解放
	public override void Dispose()
	{
		// 解放
		if(m_sprite != null) {
			// Only the references are cleared here; the component itself stays on the GameObject.
			m_sprite = null;
		}

		// 解放
		if(m_atlas != null) {
			m_atlas = null;
		}

		// 解放
		base.Dispose();
	}

	// 初期化
	protected void Initialize()
	{
		m_sprite = null;
		m_atlas = null;
	}

	// 生成
	public bool Create(string object_name)
	{
		// These overloads fill a missing atlas path or sprite name with an empty string and a
		// missing parent with null.
		return this.Create(aeGameObject.Create(object_name), string.Empty, string.Empty, null);
	}
	public bool Create(string object_name, string atlas_path)
	{
		return this.Create(aeGameObject.Create(object_name), atlas_path, string.Empty, null);
	}
	public bool Create(string object_name, string atlas_path, string sprite_name)
	{
		return this.Create(aeGameObject.Create(object_name), atlas_path, sprite_name, null);
	}
	public bool Create(string object_name, string atlas_path, string sprite_name, GameObject parent_obj)
	{
		return this.Create(aeGameObject.Create(object_name), atlas_path, sprite_name, parent_obj);
	}
	public bool Create(GameObject obj)
	{
		return this.Create(obj, string.Empty, string.Empty, null);
	}
	public bool Create(GameObject obj, string atlas_path)
	{
		return this.Create(obj, atlas_path, string.Empty, null);
	}
	public bool Create(GameObject obj, string atlas_path, string sprite_name)
	{
		return this.Create(obj, atlas_path, sprite_name, null);
	}
	public bool Create(GameObject obj, string atlas_path, string sprite_name, GameObject parent_obj)
	{

		// --------------------------------------------------------------------
		// 0. 引数チェック
		// --------------------------------------------------------------------
		this.Initialize();
		// Initialize runs before this check, so a failed call also drops any sprite and atlas from
		// an earlier Create.
		if(obj == null || atlas_path == null || sprite_name == null){
			return false;
		}

		// --------------------------------------------------------------------
		// 1. 生成
		// --------------------------------------------------------------------

		// スプライトオブジェクト
		this.m_object = obj;
		
		// アトラス
		if(atlas_path != string.Empty) {
			// An empty path leaves m_atlas null, and the component below is then given that null
			// atlas.
			this.m_atlas = aeResource.Load<UIAtlas>(aeResource.eTag.UIAtlas, atlas_path);
		}

		// 親子付けするオベジェクト
		if(parent_obj != null) {
			// The object takes the parent's layer before it is attached as a child.
			m_object.layer = parent_obj.layer;
			aeGameObject.AddChild(parent_obj, this.m_object);
		}

		// スプライトコンポーネント
		this.m_sprite = aeGameObject.AddComponent<UISprite>(this.m_object);
		this.m_sprite.atlas = m_atlas;

		// NGUIのパラメータ制設定
		this.SetParams();

		// スプライト名設定
		if(sprite_name == string.Empty){
			// With no sprite name the two-argument SetDimensions is used. Otherwise the size comes
			// from the atlas entry at scale 1, and MakePixelPerfect is applied after it.
			this.SetDimensions(1.0f, 1.0f);
		} else {
			this.SetSpriteName(sprite_name);
			this.SetDimensions(1.0f);
			this.m_sprite.MakePixelPerfect();
		}

		return true;
	}

	// アトラス設定
	protected bool SetAtlas(UIAtlas atlas, string sprite_name)
	{
		// アトラスの入力がなかったらエラー
		if(atlas == null || this.m_sprite == null) {
			// Needs a prior successful Create; if either is missing, this returns false and
			// changes nothing.
			return false;
		}

		// 上書き
		this.m_sprite.atlas = atlas;
		this.m_atlas = atlas;

		// 指定されたスプライトをスプライト配列から取得してスプライト設定
		this.SetSpriteName(sprite_name);

		// サイズ設定
		this.SetDimensions(1.0f);

		return true;
	}

	public bool SetAtlas(string atlas_path, string sprite_name)
	{
		// アトラスの入力がなかったらエラー
		if(atlas_path == string.Empty || this.m_sprite == null) {
			// If the load gives null, the overload above returns false.
			return false;
		}

		// アトラスをロード
		UIAtlas atlas = aeResource.Load<UIAtlas>(aeResource.eTag.UIAtlas, atlas_path);

		// Set
		return SetAtlas(atlas, sprite_name);
	}
	
	// スプライト名取得
	public string GetSpriteName()
	{
		return (this.m_sprite != null)? this.m_sprite.spriteName: string.Empty;
	}

	// スプライト名設定
	public void SetSpriteName(string sprite_name)
	{
		// 変数の初期化
		if(this.m_sprite != null) {
			this.m_sprite.spriteName = sprite_name;
		}
	}

	// サイズ設定	
	public void SetDimensions(float scale)
	{
		// アトラスの初期状態
		if(this.m_sprite == null || this.m_sprite.spriteName == string.Empty || this.m_atlas == null || this.m_atlas.GetSprite(this.m_sprite.spriteName) == null) {
			// The size is left unchanged when there is no component, no sprite name or no atlas,
			// or when the atlas has no entry with that name.
			return;
		}

		// サイズ調整
		UISpriteData data = this.m_atlas.GetSprite(this.m_sprite.spriteName);
		// The atlas entry's pixel size is multiplied by scale; for example, a 64×32 entry at scale
		// 0.5 gives 32×16.
		base.SetDimensions(new Vector2((float)data.width * scale, (float)data.height * scale));
	}

	/// <summary>
	/// 現在の塗りつぶされる方向を取得する
	/// </summary>
	/// <param name="FillDirection">塗りつぶされる方向</param>
	/// <returns>塗りつぶされる方向</returns>
	public UISprite.FillDirection GetFillDirection(UISprite.FillDirection direction)
	{
		// Without a component this returns Horizontal.
		return (this.m_sprite != null)? this.m_sprite.fillDirection: UISprite.FillDirection.Horizontal;
	}

	/// <summary>
	/// スプライトを塗りつぶす方向を設定する
	/// </summary>
	/// <param name="FillDirection">塗りつぶされる方向</param>
	/// <returns>Nothing</returns>
	public void SetFillDirection(UISprite.FillDirection direction)
	{
		if(this.m_sprite != null) {
			this.m_sprite.fillDirection = direction;
		}
	}

	/// <summary>
	/// 現在の塗りつぶす量を取得する
	/// </summary>
	/// <returns>塗りつぶす量(0.0f～1.0f)</returns>
	public float GetFillAmount()
	{
		// Without a component this returns 0.
		return (this.m_sprite != null)? this.m_sprite.fillAmount: 0.0f;
	}

	/// <summary>
	/// スプライトを塗りつぶす量を設定する
	/// </summary>
	/// <param name="FillAmount">塗りつぶす量(0.0f～1.0f)</param>
	/// <returns>Nothing</returns>
	public void SetFillAmount(float fill_amount)
	{
		if(this.m_sprite != null) {
			this.m_sprite.fillAmount = fill_amount;
		}
	}

	/// <summary>
	/// 現在の状態を取得する
	/// </summary>
	/// <returns>trueだと数値が0に近くなると見えなくなる</returns>
	public bool GetInvert()
	{
		return (this.m_sprite != null)? this.m_sprite.invert: false;
	}

	/// <summary>
	/// 塗りつぶしの方向を上書きする
	/// </summary>
	/// <param name="flag">trueだと数値が0に近くなると見えなくなる</param>
	/// <returns>Nothing</returns>
	public void SetInvert(bool flag)
	{
		// Writes only when the value actually changes.
		if(this.m_sprite != null && this.m_sprite.invert != flag) {
			this.m_sprite.invert = flag;
		}
	}

	/// <summary>
	/// マテリアルを指定（主にシェーダー）
	/// </summary>
	/// <param name="material">敷くマテリアル</param>
	/// <returns>Nothing</returns>
	public void SetMaterial(Material material)
	{
		if(this.m_sprite != null && this.m_atlas != null) {
			// The material is set on the atlas, so every sprite holding this same UIAtlas instance
			// is affected, not only this one.
			this.m_atlas.spriteMaterial = material;
		}
	}

}
