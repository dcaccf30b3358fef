using UnityEngine;

/// <summary>
/// モデルのトップクラス
/// </summary>
public class AppBaseModel : aeModel
{	
	//------------------
	// publicメソッド
	//------------------
    public AppBaseModel()
    {
    }
    
    /// <summary>
    /// プレハブから生成
    /// </summary>
	/// <param name="prefab">プレハブ</param>
	public virtual void Initialize(
		GameObject prefab)
	{
		base.Initialize();
		base.CreateEntity(prefab);
	}

    /// <summary>
    /// 全てのメッシュにカラー適用
    /// </summary>
    /// <param name="color">カラー</param>
    public void SetMaterialColor(Color color)
    {
        for (int i = 0; i < m_render_objects.Length; i++)
        {
            // Reading material gives each renderer its own material instance, so shared materials
            // are left unchanged.
            m_render_objects[i].renderer.material.SetColor("_MainColor", color);
        }
    }

    /// <summary>
    /// 全てのメッシュにアルファ値を適用
    /// </summary>
    /// <param name="alpha">アルファ値</param>
    public void SetMaterialAlpha(float alpha)
    {
	        for (int i = 0; i < m_render_objects.Length; i++) {
            // Destroyed or missing render objects are skipped.
            if (!m_render_objects[i]) {
                continue;
            }
            // Only alpha is replaced; the existing RGB of _MainColor is kept.
            var color = m_render_objects[i].renderer.material.GetColor("_MainColor");
            color.a = alpha;
	        m_render_objects[i].renderer.material.SetColor("_MainColor", color);
        }
    }
    
    /// <summary>
    /// ゲームオブジェクト取得
    /// </summary>
    /// <returns>ゲームオブジェクト</returns>
    public GameObject GetGameObject()
    {
        return m_game_object;
    }

    /// <summary>
    /// 名前を取得
    /// </summary>
    /// <returns>名前</returns>
	public string GetName()
	{
		return m_game_object.name;
	}
	
	/// <summary>
	/// 存在確認
	/// </summary>
	/// <returns>存在確認</returns>
	public bool IsExist()
	{
		if (m_game_object)
		{
			return true;
		}
		
		return false;
	}
    
    /// <summary>
    /// 親を設定
    /// </summary>
    /// <param name="parent">親のトランスフォーム</param>
    public void SetParent(Transform parent)
    {
        m_game_object.transform.parent = parent;
    }
    
    /// <summary>
    /// ゲームオブジェクトの削除
    /// MEM: Release ではありません
    /// </summary>
    public virtual void Delete()
    {
        // This destroys only the game object; the base model is not released, unlike Release.
        if (m_game_object)
        {
            aeGameObject.Delete(m_game_object);
        }
    }
	
	/// <summary>
	/// 解放
	/// </summary>
	public override void Release()
	{
		// The game object is destroyed before the base release runs, and overrides of Delete run
		// here as well.
		this.Delete();
		
		base.Release();
	}
}
