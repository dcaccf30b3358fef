/*
 * Base for camera image effects. Subclasses call a CheckSupport overload to test device features
 * and then SettingMaterial for each shader they need. Any failure goes through SetSupport(false),
 * which turns the component off and clears the flag returned by GetSupport. OnEnable sets that
 * flag again, so re-enabling tries again. The base OnRenderImage draws a full-screen quad with the
 * current GL state and sets no material itself.
 */
using UnityEngine;

// エフェクト用の親クラス
[RequireComponent (typeof (Camera))]
public class ImageEffectBase : aeMonoBehaviourBase
{
    /// <summary>
    /// Added to every vertex's y, which moves the quad down by this amount in the 0–1 orthographic
    /// space.
    /// </summary>
    private const float HEIGHT_CORRECTION = -0.0015f;   // 高さ修正分
    private bool m_support_dx11 = false;        // DX11対応チェック
    private bool m_support_hdr = true;          // HDR対応チェック
    private bool m_is_support = true;           // このエフェクトが使用できるか
    //----------------------------------
    //	自動で呼ばれるメソッド
    //----------------------------------
    protected virtual void OnEnable()
    {
        m_is_support = true;
    }

    //----------------------------------
    //	エフェクト用のマテリアル生成
    //----------------------------------
	protected Material SettingMaterial(Shader shader, Material material)
    {
        // シェーダがアタッチされているかどうかで分岐
		if(!shader){
			// A missing shader turns the component off directly without clearing m_is_support.
			Debug.LogError("["+shader+"]シェーダは存在しません");
			enabled = false;
			return null;
		}

        // シェーダがサポートされているかチェック
		if(shader.isSupported && material && material.shader == shader)
        {
			// Reuses a material already built from this shader instead of creating a new one on
			// every call.
			return material;
		}

		// サポートされていなかったら
		if(!shader.isSupported){
			SetSupport(false);
			Debug.LogError("[" + shader + "]シェーダはサポートされていません");
			return null;
		}

		//シェーダからマテリアル生成
		material = new Material(shader);
		// DontSave keeps the generated material out of the saved scene.
		material.hideFlags = HideFlags.DontSave;

        // マテリアルが正常にできたか確認
		if(material){
			return material;
		}

        Debug.LogError("マテリアルの作成に失敗しました");
		return null;
	}

    //----------------------------------
    //	各種サポートチェック
    //----------------------------------
	protected bool CheckSupport()
    {
		return CheckSupport(false);
	}

    protected bool CheckSupport(bool use_depth)
    {
        // カメラのイメージエフェクトがサポートされているかチェック
        m_is_support = true;
        // HDR support is judged by whether half-float ARGB render textures are available. DX11
        // support requires shader level 50 or higher and compute shaders.
        m_support_hdr = SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBHalf);
        m_support_dx11 = SystemInfo.graphicsShaderLevel >= 50 && SystemInfo.supportsComputeShaders;
        if (!SystemInfo.supportsImageEffects || !SystemInfo.supportsRenderTextures)
        {
            SetSupport(false);
            return false;
        }

        // 深度テクスチャがサポートされているかチェック
        if (use_depth && !SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.Depth))
        {
            SetSupport(false);
            return false;
        }

        // 深度テクスチャをつかう場合は、深度テクスチャを描画
        if(use_depth){
            // Asks the camera to render a depth texture that the effect's shaders can sample.
            camera.depthTextureMode |= DepthTextureMode.Depth;
        }

        return true;
	}

    protected bool CheckSupport(bool use_depth, bool use_hdr)
    {
        // 基本のサポートチェック
        // 深度テクスチャがサポート確認
        if (!CheckSupport(use_depth))
        {
            aeDebug.Log("深度テクスチャがサポートされていません");
            return false;
        }

        // HDRチェック
        if (use_hdr && !m_support_hdr)
        {
            // HDR fails the check only when the caller asks for it.
            aeDebug.Log("HDRがサポートされていません");
            SetSupport(false);
            return false;
        }

        return true;
    }

    protected bool Dx11Support()
    {
        return m_support_dx11;
    }

    //----------------------------------
    //	サポートされているかどうかの確認
    //----------------------------------
    void SetSupport(bool support)
    {
        // The enabled state and the support flag always change together here.
        enabled = support;
        m_is_support = support;
    }
    
    public bool GetSupport()
    {
        return m_is_support;
    }

    //----------------------------------
    //	サポートされていない時にログを吐かせる
    //----------------------------------
    protected void NotSupportLog()
    {
        Debug.LogWarning("[" + ToString() + "]イメージエフェクトはサポートされていません");
    }
	

    //----------------------------------
    //	イメージエフェクト描画
    //----------------------------------
    protected virtual void  OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // 全画面矩形を描画する設定にする
        GL.PushMatrix();
        // LoadOrtho maps the screen to 0..1 on both axes, so the four vertices cover the full
        // view.
        GL.LoadOrtho();
        GL.Begin(GL.QUADS);

        // テクスチャ後処理用の頂点描画
        if (QualitySettings.antiAliasing == 0)
        {
            GL.TexCoord2(0.0f, 0.0f); GL.Vertex3(0.0f, HEIGHT_CORRECTION, 0.0f);
            GL.TexCoord2(1.0f, 0.0f); GL.Vertex3(1.0f, HEIGHT_CORRECTION, 0.0f);
            GL.TexCoord2(1.0f, 1.0f); GL.Vertex3(1.0f, 1.0f + HEIGHT_CORRECTION, 0.0f);
            GL.TexCoord2(0.0f, 1.0f); GL.Vertex3(0.0f, 1.0f + HEIGHT_CORRECTION, 0.0f);
        }
        else
        {
            GL.TexCoord2(0.0f, 0.0f); GL.Vertex3(0.0f, 1.0f + HEIGHT_CORRECTION, 0.0f);
            GL.TexCoord2(1.0f, 0.0f); GL.Vertex3(1.0f, 1.0f + HEIGHT_CORRECTION, 0.0f);
            GL.TexCoord2(1.0f, 1.0f); GL.Vertex3(1.0f, HEIGHT_CORRECTION, 0.0f);
            GL.TexCoord2(0.0f, 1.0f); GL.Vertex3(0.0f, HEIGHT_CORRECTION, 0.0f);
        }
        
        GL.End();
        GL.PopMatrix();
    }
}
