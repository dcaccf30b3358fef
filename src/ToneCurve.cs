/*
 * A colour-correction effect. Editable red, green and blue curves, and optionally depth curves,
 * are sampled into small lookup textures that a shader applies while copying the camera image.
 * Each frame, OnRenderImage calls CheckData to test support and to create any missing materials
 * and textures. On the first supported frame it also bakes the curves into the textures. It then
 * blits the image through the colour or depth material. With the selective option, that result
 * goes to a temporary texture first and a second blit with the selective material writes it to the
 * destination.
 */
using UnityEngine;
using System;

public class ToneCurve : ImageEffectBase
{
    // カラーカーブ
    [Serializable]
    public class ColorCurve
    {
        public AnimationCurve red;
        public AnimationCurve green;
        public AnimationCurve blue;
        
        public ColorCurve()
        {
            var keys = new Keyframe[]
            {
                new Keyframe( 0.000f,  0.000f, 1.000f, 1.000f),
                new Keyframe( 1.000f,  1.000f, 1.000f, 1.000f)
            };
            red = new AnimationCurve(keys);
            green = new AnimationCurve(keys);
            blue = new AnimationCurve(keys);
        }
    };

    // 深度カーブ
    [Serializable]
    public class DepthCurve
    {
        public AnimationCurve z;
        public AnimationCurve red;
        public AnimationCurve green;
        public AnimationCurve blue;

        public DepthCurve()
        {
            var keys = new Keyframe[]
            {
                new Keyframe( 0.000f,  0.000f, 1.000f, 1.000f),
                new Keyframe( 1.000f,  1.000f, 1.000f, 1.000f)
            };
            z = new AnimationCurve(keys);
            red = new AnimationCurve(keys);
            green = new AnimationCurve(keys);
            blue = new AnimationCurve(keys);
        }
    };

    //----------------------------------
    //	変数
    //----------------------------------
    // 彩色に使うカーブ類
    public float saturation = 1;
    public ColorCurve m_ColorCurve = new ColorCurve();
    private Texture2D m_color_texture;                  // カラー用テクスチャ
    private Shader ColorCurveShader = Shader.Find("Hidden/ColorCorrectionCurvesSimple");
    private Material m_color_material;

    // 深度に使うカーブ類
    public bool m_UseDepth = false;
    public DepthCurve m_DepthCurve = new DepthCurve();
    private Texture2D m_z_curve_texture;                // 深度用 zカーブ用テクスチャ
    private Texture2D m_depth_texture;                  // 深度用 rgb_xyz用テクスチャ
    private Shader DepthCurveShader = Shader.Find("Hidden/ColorCorrectionCurves");
    private Material m_depth_material;

    // 選択可能かーブ類
    public bool m_UseSelectiveCollection = false;
    public Color m_SelectiveKeyColor = Color.gray;
    public Color m_SelectiveTargetColor = Color.gray;
    private Shader SelectiveColorShader = Shader.Find("Hidden/ColorCorrectionSelective");
    private Material m_selective_color_material;

    // パラメータ変更フラグ
    private bool m_is_update = true;

    //----------------------------------
    //	制作に必要なデータかを確認するメソッド
    //----------------------------------
    bool CheckData()
    {
        // サポートチェック
        CheckSupport(m_UseDepth);

        // 彩色用の
        m_color_material = SettingMaterial(ColorCurveShader, m_color_material);
        if (!m_color_texture)
        {
            // 256 samples wide with 4 rows, of which rows 0–2 hold red, green and blue. It has no
            // mipmaps, and the final true makes it a linear texture. It is created once and
            // reused.
            m_color_texture = new Texture2D(256, 4, TextureFormat.ARGB32, false, true);
        }
        m_color_texture.hideFlags = HideFlags.DontSave;
        m_color_texture.wrapMode = TextureWrapMode.Clamp;

        // 深度彩色用
        if (m_UseDepth)
        {
             // The depth material and its two textures are prepared only while depth is enabled.
             m_depth_material = SettingMaterial(DepthCurveShader, m_depth_material);
             if (!m_depth_texture)
             {
                 m_depth_texture = new Texture2D(256, 4, TextureFormat.ARGB32, false, true);
             }
             if (!m_z_curve_texture)
             {
                 m_z_curve_texture = new Texture2D(256, 1, TextureFormat.ARGB32, false, true);
             }

             m_depth_texture.hideFlags = HideFlags.DontSave;
             m_z_curve_texture.hideFlags = HideFlags.DontSave;
             m_depth_texture.wrapMode = TextureWrapMode.Clamp;
             m_z_curve_texture.wrapMode = TextureWrapMode.Clamp;
        }

        // 選択可能色用
        if (m_UseSelectiveCollection)
        {
            m_selective_color_material = SettingMaterial(SelectiveColorShader, m_selective_color_material);
        }

        // サポートされていないならログ表示
        if (!GetSupport())
        {
            NotSupportLog();
        }

        // The result reflects the support checks and the material setup done above.
        return GetSupport();
    }

    //----------------------------------
    //	パラメータの更新
    //----------------------------------
    public void UpdateParameters()
    {
        // OnRenderImage calls this only on the first supported frame, so later curve edits take
        // effect only when this method is called directly.
        CheckData();
        if(m_ColorCurve.red != null && m_ColorCurve.green != null && m_ColorCurve.blue != null)
        {
            // それぞれの色に対してカーブの値を取って設定する
            for (float i = 0.0f; i <= 1.0f; i += 1.0f / 255.0f) {
                float rCh = Mathf.Clamp(m_ColorCurve.red.Evaluate(i), 0, 1);
                float gCh = Mathf.Clamp(m_ColorCurve.green.Evaluate(i), 0, 1);
                float bCh = Mathf.Clamp(m_ColorCurve.blue.Evaluate(i), 0, 1);

                // 本来は[rgb]['r']等に入るようだが、一時回避
                m_color_texture.SetPixel((int)Mathf.Floor(i * 255.0f), 0, new Color(rCh, rCh, rCh));
                m_color_texture.SetPixel((int)Mathf.Floor(i * 255.0f), 1, new Color(gCh, gCh, gCh));
                m_color_texture.SetPixel((int)Mathf.Floor(i * 255.0f), 2, new Color(bCh, bCh, bCh));

                // 深度カーブ用の色設定
                if(m_UseDepth){
                    float _zCh = Mathf.Clamp(m_DepthCurve.z.Evaluate(i), 0, 1);
                    // The z curve uses the single row of its own texture.
                    m_z_curve_texture.SetPixel((int)Mathf.Floor(i * 255.0f), 0, new Color(_zCh, _zCh, _zCh));

                    rCh = Mathf.Clamp(m_DepthCurve.red.Evaluate(i), 0, 1);
                    gCh = Mathf.Clamp(m_DepthCurve.green.Evaluate(i), 0, 1);
                    bCh = Mathf.Clamp(m_DepthCurve.blue.Evaluate(i), 0, 1);

                    m_depth_texture.SetPixel((int)Mathf.Floor(i * 255.0f), 0, new Color(rCh, rCh, rCh));
                    m_depth_texture.SetPixel((int)Mathf.Floor(i * 255.0f), 1, new Color(gCh, gCh, gCh));
                    m_depth_texture.SetPixel((int)Mathf.Floor(i * 255.0f), 2, new Color(bCh, bCh, bCh));
                }
            }
           
            // グラフィックスで使えるように反映させる
            m_color_texture.Apply();
            if (m_UseDepth)
            {
                m_depth_texture.Apply();
                m_z_curve_texture.Apply();
            }
        }
    }

    //----------------------------------
    //	エフェクト処理
    //----------------------------------
    protected override void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // 制作に必要なデータがあるかの確認
        if (!CheckData())
        {
            // When support or the setup fails, the image is passed through unchanged.
            Graphics.Blit(source, destination);
        }
        else
        {
            // 更新するか
            if (m_is_update)
            {
                // m_is_update starts true and is cleared here, so the curves are baked once.
                UpdateParameters();
                m_is_update = false;
            }

            // 深度データ使用可能にしている
            if (m_UseDepth)
            {
                camera.depthTextureMode |= DepthTextureMode.Depth;
            }

            // テンポラリにソース記録しておく
            RenderTexture tempRender = destination;
            if (m_UseSelectiveCollection)
            {
                tempRender = RenderTexture.GetTemporary(source.width ,source.height);
            }

            // 深度を使う
            if (m_UseDepth)
            {
                // マテリアルに値設定
                m_depth_material.SetTexture("_RgbTex", m_color_texture);
                // The depth material receives the colour lookup as well as the z curve and the
                // depth colour rows.
                m_depth_material.SetTexture("_ZCurve", m_z_curve_texture);
                m_depth_material.SetTexture("_RgbDepthTex", m_depth_texture);
                m_depth_material.SetFloat("_Saturation", saturation);

                // エフェクト処理
                Graphics.Blit(source, tempRender, m_depth_material);
            }
            // 深度を使わない
            else
            {
                // マテリアルに値設定
                m_color_material.SetTexture("_RgbTex", m_color_texture);
                m_color_material.SetFloat("_Saturation", saturation);

                // エフェクト処理
                Graphics.Blit(source, tempRender, m_color_material);
            }

            // 選択可能な色
            if (m_UseSelectiveCollection)
            {
                m_selective_color_material.SetColor("selColor", m_SelectiveKeyColor);
                m_selective_color_material.SetColor("targetColor", m_SelectiveTargetColor);
                Graphics.Blit(tempRender, destination, m_selective_color_material);
                RenderTexture.ReleaseTemporary(tempRender);
            }

            // The base quad is drawn after the blits have written the destination.
            base.OnRenderImage(source, destination);
        }
    }
}
