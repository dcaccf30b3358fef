/*
 * Builds and drives a full-screen coloured overlay for the "FADE_IN" and "FADE_OUT" script
 * commands. The overlay is created on the first command: a 2x2 white texture becomes a runtime
 * atlas, and a single sprite sized to the screen is placed on a UI panel. Fading out sets the
 * requested colour and raises alpha from 0 to 1. Fading in lowers alpha from 1 to 0.01. Both
 * directions share one coroutine handle, so a new fade aborts the running one, and the callback
 * fires when the fade completes.
 */
namespace nortaRel
{
    using System.Collections.Generic;
    using System.Collections;
    using UnityEngine;
    using aeUnityEngine;

    public class AppAdvCommandFade : AppAdvCommandBase
    {
        private static AppAdvCommandFade m_instance;
        /// <summary>
        /// Duration in seconds passed to GetTime as the default when a command gives no time.
        /// </summary>
        private const float DEFAULT_FADE_TIME = 2f;

        private GameObject m_fade_object;

        private UISprite m_sprite;

        private aeCoroutine m_fade_coroutine;

        public AppAdvCommandFade()
        {

        }

        public static AppAdvCommandFade GetInstance()
        {

            if (m_instance == null)
            {
                m_instance = new AppAdvCommandFade();
            }

            return m_instance;
        }

        public static void DeleteInstance()
        {

            if (m_instance != null)
            {
                m_instance.Release();
                m_instance = null;
            }
        }

        public override void CommandExecution(Dictionary<string, string> data, string command_type, OnCommandExecutionEnded end_delegate)
        {
            // The overlay is built lazily on the first fade command.
            if (m_fade_object == null)
            {
                LoadFadeObject();
            }
            switch (command_type)
            {
                // フェードイン
                case "FADE_IN":
                    FadeInExecution(data, end_delegate);
                    break;
                // フェードアウト
                case "FADE_OUT":
                    FadeOutExecution(data, end_delegate);
                    break;
            }
        }

        private void FadeOutExecution(Dictionary<string, string> data, OnCommandExecutionEnded end_delegate)
        {
            if (m_fade_coroutine != null && m_fade_coroutine.IsRunning() == true)
            {
                m_fade_coroutine.Abort();
            }
            m_fade_coroutine = aeCoroutine.Execution(FadeOut(data, end_delegate));
        }

        // フェードアウト
        private IEnumerator FadeOut(Dictionary<string, string> data, OnCommandExecutionEnded call_back)
        {
            Color color = GetColor(data);

            m_fade_object.SetActive(true);
            // The colour sets RGB, and alpha is then reset to 0 so the overlay starts transparent.
            m_sprite.color = color;
            m_sprite.alpha = 0f;

            float time = 0f;
            float alpha = 0f;

            float fade_time = GetTime(data, DEFAULT_FADE_TIME);

            while (true)
            {
                yield return 0;

                time += aeTime.GetDeltaTime();
                // With fade_time 2 and time 0.5 the alpha is 0.25. The value is clamped so it
                // never exceeds 1.
                alpha = time / fade_time;

                if (alpha > 1f)
                {
                    alpha = 1f;
                }

                m_sprite.alpha = alpha;

                // Stops on the first frame that time passes fade_time, when alpha has already been
                // clamped to 1.
                if (time > fade_time)
                {
                    break;
                }
            }

            CallBack(call_back);
        }

        private void FadeInExecution(Dictionary<string, string> data, OnCommandExecutionEnded end_delegate)
        {
            if (m_fade_coroutine != null && m_fade_coroutine.IsRunning() == true)
            {
                m_fade_coroutine.Abort();
            }
            m_fade_coroutine = aeCoroutine.Execution(FadeIn(data, end_delegate));
        }

        // フェードイン
        private IEnumerator FadeIn(Dictionary<string, string> data, OnCommandExecutionEnded call_back)
        {
            // Starts fully opaque in whatever colour the sprite already has, which is the last
            // fade-out's colour or white.
            m_sprite.alpha = 1f;
            float time = 0f;
            float alpha = 0f;
            float fade_time = GetTime(data, DEFAULT_FADE_TIME);

            while (true)
            {
                yield return 0;

                time += aeTime.GetDeltaTime();
                alpha = time / fade_time;


                if (alpha > 1f)
                {
                    alpha = 1f;
                    m_fade_object.SetActive(true);
                }

                m_sprite.alpha = 1f - alpha;

                if (time > fade_time)
                {
                    // The fade-in ends at alpha 0.01, the same value the overlay is created with,
                    // and the object stays active.
                    m_sprite.alpha = 0.01f;
                    break;
                }
            }

            CallBack(call_back);
        }

        // フェード用オブジェクト生成
        public void LoadFadeObject()
        {
            m_fade_object = new GameObject("ADV_Fade");
            m_sprite = m_fade_object.AddComponent<UISprite>();

            // A pure white texture lets the sprite colour tint the overlay to exactly the
            // requested RGB.
            Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            tex.SetPixel(0, 0, Color.white);
            tex.SetPixel(1, 0, Color.white);
            tex.SetPixel(0, 1, Color.white);
            tex.SetPixel(1, 1, Color.white);
            tex.Apply();
            GameObject atlas_object = CreateAtlas(tex);
            UIAtlas atlas = atlas_object.GetComponent<UIAtlas>();

            UISpriteData fade_sprite = new UISpriteData();
            fade_sprite.name = "fade";
            fade_sprite.x = 0;
            fade_sprite.y = 0;
            fade_sprite.width = 2;
            fade_sprite.height = 2;
            // The sprite entry covers the whole 2x2 texture.
            atlas.spriteList.Add(fade_sprite);

            m_sprite.atlas = atlas;
            m_sprite.spriteName = "fade";
            m_sprite.alpha = 0.01f;
            m_sprite = m_fade_object.GetComponent<UISprite>();

            // The overlay is parented to a panel registered through aeLayerManager so it is drawn
            // in the 2D UI.
            long ui_panel_id = aeLayerManager.Regist("__aeUIRoot", "__aeCamera2D", "__aeUIPanel");
            aeLayerManager.SetGameObjectToPanel(ui_panel_id, m_fade_object);

            m_sprite.transform.localPosition = Vector3.zero;
            m_sprite.transform.localScale = Vector3.one;
            m_sprite.pivot = UIWidget.Pivot.Center;

            // Covers the full screen in pixels around a centred pivot, drawn at depth -11.
            m_sprite.width = (int)aeViewPort.GetScreenWidth();
            m_sprite.height = (int)aeViewPort.GetScreenHeight();
            m_sprite.depth = -11;

        }

        public GameObject CreateAtlas(Texture2D tex)
        {
            // The shader is looked up by name and applies the sprite colour and alpha to the
            // texture.
            Material mat = new Material(Shader.Find ("Unlit/Transparent Colored"));
            mat.SetTexture("_MainTex", tex);

            GameObject obj = new GameObject();
            obj.name = "atlasObject";
            UIAtlas atlas = obj.AddComponent<UIAtlas>();
            atlas.spriteMaterial = mat;

            return obj;
        }

        private Color GetColor(Dictionary<string, string> data)
        {
            // Channels are given as 0-255 and default to 255, so the default colour is white. For
            // example, 128 maps to about 0.502.
            float r = (GetFloatValue(data, "color_r", 255f) / 255f);
            float g = (GetFloatValue(data, "color_g", 255f) / 255f);
            float b = (GetFloatValue(data, "color_b", 255f) / 255f);
            return new Color(r, g, b);
        }

        /// <summary>
        /// Aborts any running fade so it cannot touch the sprite after release.
        /// </summary>
        public override void Release()
        {
            m_instance = null;

            if (m_fade_coroutine != null && m_fade_coroutine.IsRunning() == true)
            {
                m_fade_coroutine.Abort();
            }

            m_fade_coroutine = null;

            base.Release();
        }
    }
}
