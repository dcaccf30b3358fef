/*
 * Runs a scripted adventure scene as a per-frame state machine. A load coroutine fetches the
 * scenario, downloads its assets, caches the font glyphs, and builds the camera, the skip button,
 * the log viewer and a full-screen tap area. After that, the scenario is played one block at a
 * time. Execution dispatches on m_status, while callbacks from the command executor and the text
 * view move the status on: commands run, text draws, a tap either finishes the text or advances,
 * and the next block starts. The scene ends through AdventureEnd, either from the end flag checked
 * after each frame's dispatch or directly from the skip button. EndExecution then records the play
 * for the stage's adventure id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using nortaRel;
using UnityEngine;

/// <summary>
///  アドベンチャーシーンクラス
/// </summary>
public class AppAdventureScene : aeSceneBase
{
    /// <summary>
    /// ステータス
    /// </summary>
    private enum eStatus
    {
        /// <summary>
        /// ロード
        /// </summary>
        Load,

        /// <summary>
        /// オープン
        /// </summary>
        Open,

        /// <summary>
        /// ブロックデータ解析
        /// </summary>
        BlockData,

        /// <summary>
        /// コマンド実行
        /// </summary>
        Command,

        /// <summary>
        /// テキスト描画
        /// </summary>
        TextDraw,

        /// <summary>
        /// 描画完了待ち
        /// </summary>
        DrawWait,

        /// <summary>
        /// 終了待ち
        /// </summary>
        Wait,

        /// <summary>
        /// 次のシーン
        /// </summary>
        NextScene,
    }

    /// <summary>
    /// フォントパス
    /// </summary>
    private const string FONT_PATH = "Font/Font";

    /// <summary>
    /// フォントサイズ
    /// </summary>
    private const int FONT_SIZE = 30;

    /// <summary>
    /// フォントスタイル
    /// </summary>
    private const FontStyle FONT_STYLE = FontStyle.Normal;

    /// <summary>
    /// Current step of the state machine. Load and Command do nothing in Execution, because the
    /// load coroutine and the command executor's callbacks are what change the status out of them.
    /// </summary>
    private AppAdventureScene.eStatus m_status;
    private nortaRel.AppAdvTextView m_text_view;
    private AppAdventureLogViewer m_log_view;
    /// <summary>
    /// Every text block finished so far, in order. After each block a new array copy of this list
    /// is handed to the log viewer.
    /// </summary>
    private List<AppAdventureLogData> m_log_list = new List<AppAdventureLogData>();
    private int m_text_index;

    private AppAdvScenario m_adv_scenario = new AppAdvScenario();
    private AppAdvCommandExecutor m_command_executer = new AppAdvCommandExecutor();

    /// <summary>
    /// Stays -1 until LoadCoroutine registers the UI layer that holds the skip button, the log
    /// viewer and the tap area.
    /// </summary>
    private long m_layer_id = -1;
    private aeUIObject m_ui_text_window;
    /// <summary>
    /// Raised by the end command or by a missing block, and handled at the end of Execution, so
    /// AdventureEnd runs from the frame loop rather than inside a command callback.
    /// </summary>
    private bool m_end_flg = false;
    /// <summary>
    /// Set by a click on the full-screen collider and consumed by DrawWait or Wait, so one tap
    /// causes at most one action.
    /// </summary>
    private bool m_tap;
    private bool m_is_skip = false;
    /// <summary>
    /// Number of blocks started when skip was pressed, stored together with the skip flag in
    /// EndExecution. It stays 0 when the adventure is played through.
    /// </summary>
    private int m_skiped_index;
    /// <summary>
    /// Count of blocks started so far, incremented after each block's command list is launched.
    /// </summary>
    private int m_now_block_index;

    private BoxCollider m_tap_collider;

    /// <summary>
    /// The block being shown. TextDraw, the mouth commands and the log entry all read from it until
    /// BlockExecution fetches the next one.
    /// </summary>
    private AppAdvBlockData m_block_data;

    private Font m_font;
    /// <summary>
    /// Every distinct character of the speaker names and normal text in the scenario, each kept
    /// once. It is requested into the font texture so the glyphs exist before drawing.
    /// </summary>
    private string m_all_string;

    //----------------------------------------------------------
    // シーン関連
    //----------------------------------------------------------

    /// <summary>
    /// シーン開始時処理
    /// </summary>
    public override void StartExecution()
    {
        base.StartExecution();

        // These executor callbacks drive the flow: a finished command list leads to TextDraw, a
        // jump moves the scenario anchor, an end raises the end flag, and start caches the font
        // and begins the adventure.
        m_command_executer.SetCommandEndDelegate(OnCommandEnded);
        m_command_executer.SetJumpCommandDelegate(OnJumpCommand);
        m_command_executer.SetEndCommandDelegate(OnEndCommand);
        m_command_executer.SetStartCommandDelegate(OnOpenEnded);

        Load();
    }

    /// <summary>
    /// シーン中処理
    /// </summary>
    public override void Execution()
    {
        base.Execution();

        // Transitions are BlockData to Command while the executor runs, then TextDraw via
        // OnCommandEnded, then DrawWait or Wait, and a tap in Wait runs BlockExecution for the
        // next block.
        switch (m_status)
        {
            case AppAdventureScene.eStatus.Load:
                break;
            case AppAdventureScene.eStatus.BlockData:
                BlockExecution();
                break;
            case AppAdventureScene.eStatus.Command:
                break;
            case AppAdventureScene.eStatus.TextDraw:
                TextDraw();
                break;
            case AppAdventureScene.eStatus.DrawWait:
                DrawWait();
                break;
            case AppAdventureScene.eStatus.Wait:
                Wait();
                break;
            case AppAdventureScene.eStatus.NextScene:
                break;
        }

        // Checked after the dispatch and cleared before AdventureEnd is called, so each raise of
        // the flag ends the scene only once.
        if (m_end_flg == true)
        {
            m_end_flg = false;
            AdventureEnd();
        }
    }

    /// <summary>
    /// シーン終了時処理
    /// </summary>
    public override void EndExecution()
    {
        base.EndExecution();

        // ステージ番号をもとに、ADV_IDを取得

        int adv_id = AppStageSelectHelper.GetInstance().GetADVID();

        // 今回一番目のプレイなら記録

        if (AppAdvScenarioSkipLog.GetInstance().IsFirstPlay(adv_id))
        {
            // Only the first play of this adventure id is stored. The skip flag is saved as 1 or
            // 0, together with the block count reached when skip was pressed.
            AppAdvScenarioSkipLog.GetInstance().AddPlayedAdv(
                    adv_id,
                    m_is_skip ? 1 : 0,
                    m_skiped_index
                );
        }
    }

    private void Load()
    {
        // Loading runs as a coroutine. m_status stays Load, which Execution ignores, until the
        // coroutine's final step sets BlockData.
        aeCoroutine.Execution(LoadCoroutine());
    }

    private IEnumerator LoadCoroutine()
    {
        // シナリオの読み込み

        m_adv_scenario = new AppAdvScenario();
        // The next line polls every frame until the scenario file has arrived.
        m_adv_scenario.LoadScenerioFile();
        while (m_adv_scenario.HasLoadScenarioFile() == false) yield return 0;

        // リソースのダウンロード

        string[] resouces_array = m_adv_scenario.GetScenarioResourceArray();
        // Resource paths are rewritten into bundle paths and downloads are started. With no
        // resource array, the wait for downloads is skipped as well.
        if (resouces_array != null)
        {
            int cnt = resouces_array.Length;

            for (int index = 0; index < cnt; ++index)
            {
                // Line breaks and surrounding spaces are stripped so each scenario line becomes a
                // bare path. Empty results are skipped below.
                string path = resouces_array[index]
                .Replace("\r", string.Empty)
                .Replace("\n", string.Empty)
                .Trim();
                                
                if (path != null && path.Length != 0)
                {
                    string[] split_path = path.Split('/');

                    // For example, "Sound/Voice/a/b" becomes "Sound/Voice/" plus the bundle name
                    // for "b", and "AnimationClip/X/Character/Y" keeps its prefix with the bundle
                    // name built from X and Y. Other paths are downloaded as written.
                    switch (split_path[0])
                    {
                        case "AnimationClip":
                            if (split_path[2] == "Character")
                            {
                                path = "AnimationClip/" + split_path[1] + "/Character/" + AppAnimationAsset.GetBundleName(split_path[1], split_path[split_path.Length - 1]);
                            }
                            break;
                        case "Sound":
                            if (split_path[1] == "Voice")
                            {
                                path = "Sound/Voice/" + AppSoundAsset.GetBundleName(split_path[split_path.Length - 1]);
                            }
                            break;

                        case "Model":
                            if (split_path[1] == "Attachment")
                            {
                                AppAttachmentHelper.DownloadAttachment(split_path[2]);
                                // Attachments use their own download helper, and continue skips
                                // the generic bundle download for them.
                                continue;
                            }
                            break;
                    }
                    AppAssetBundleManager.StartDownloadAndCache(path, null);
                }
            }

            yield return 0;

            // Waits until the asset bundle manager reports that the started downloads are
            // complete.
            while (AppAssetBundleManager.IsLoadComplete() == false)
            {
                yield return null;
            }
        }
        
        // テキストを作成

        string[] string_array = m_adv_scenario.GetScenarioStringArray();
        m_all_string = string.Empty; ;

        {
            // A single block object is fed every scenario line. The speaker name is read after
            // each line, while the text entries are read once after the loop.
            AppAdvBlockData block_data = new AppAdvBlockData();
            for(int index = 0; index < string_array.Length; ++index)
            {
                block_data.AddData(string_array[index]);
                string at_name = block_data.GetName();
                
                for (int str_index = 0; str_index < at_name.Length; ++str_index)
                {
                    var ch = at_name[str_index].ToString();
                    // Each character is added only once: for the name "Ann" followed by the text
                    // "No", the string grows to "A", then "An", stays "An", then "AnN" and finally
                    // "AnNo".
                    if(m_all_string.Contains(ch))
                    {
                        ch = string.Empty;
                    }

                    m_all_string += ch;
                }
            }

            // テキスト列を取得

            List<Hashtable> text_data_list = block_data.GetTextData();
            for (int text_index = 0; text_index < text_data_list.Count; ++text_index)
            {
                Hashtable text_data = text_data_list[text_index];
                AppAdvTextAnalyzer.eTextType type = (AppAdvTextAnalyzer.eTextType)text_data["type"];

                // Text

                if (type == AppAdvTextAnalyzer.eTextType.NormalText)
                {
                    // Only NormalText entries add characters; other text types are not cached
                    // here.
                    string str = (string)text_data["text"];
                    for (int str_index = 0; str_index < str.Length; ++str_index)
                    {
                        string ch = str[str_index].ToString();
                        if (m_all_string.Contains(ch))
                        {
                            ch = string.Empty;
                        }

                        m_all_string += ch;
                    }
                }
            }

            block_data.Dispose();
            block_data = null;
        }

        // フォント読み込み

        m_font = aeResource.Load<Font>(FONT_PATH);
        // When the font texture is rebuilt, the whole character set is requested again.
        // AdventureEnd removes this callback.
        m_font.textureRebuildCallback = delegate ()
        {
            aeDebug.Warning("フォントテクスチャリフレッシュ : " + m_all_string);
            FontRequest();
        };

        // カメラを作成

        GameObject camera_object = aeGameObject.GetObject("Locator_Camera");
        camera_object.transform.localPosition = new Vector3(0, 30, 28);
        camera_object.transform.localRotation = Quaternion.Euler(new Vector3(8, 180, 0));

        AppAdvScreenEffectCamera.Create();

        // カメラを合成して描画

        AppRenderQueueControl.SetCamera(camera_object.transform);
        Camera camera = camera_object.GetComponent<Camera>();
        camera.clearFlags = CameraClearFlags.SolidColor;

        // テキストViewを作成

        m_text_view = new AppAdvTextView();
        m_text_view.Create();
        // The view reports when a label is about to draw and when all text has drawn. Those
        // callbacks run the text-synced commands and move the status to Wait.
        m_text_view.SetTextViewDrawEndedDelegate(OnTextViewDrawEnded);
        m_text_view.SetTextViewWillDrawStartDelegate(OnTextViewWillDrawStart);

        // テキストViewを登録

        while (m_text_view.HasCreate() == false) yield return 0;
        // Registered with the command window only after the view reports that creation has
        // finished.
        AppAdvCommandWindow.GetInstance().SetTextView(m_text_view);

        // レイヤーを作成

        m_layer_id = aeLayerManager.Regist("__aeUIRoot", "__aeCamera2D", "__aeUIPanel");
        aeLayerManager.SetRootPosition(m_layer_id, new Vector3(10000, 0, 0));

        // スキップボタン
        GameObject skip = aeResource.Load<GameObject>(aeResource.eTag.None, "2D/UI/Prefab/UIP_ADV_Skip", true);
        aeLayerManager.SetGameObjectToPanel(m_layer_id, skip);

        skip.transform.localScale = Vector3.one;
        skip.transform.localPosition = Vector3.zero;

        aeUIButtonComponent skip_button = skip.GetComponentInChildren<aeUIButtonComponent>();
        // Pressing skip ends the adventure at once; see OnSkipButtonTouched.
        skip_button.RegistrButtonActionEvent(this.OnSkipButtonTouched);

        yield return 0;

        // ログビュー作成

        m_log_view = new AppAdventureLogViewer();
        m_log_view.Create(m_layer_id, OnLogCloseButtonTouched, OnLogOpenButtonTouched);

        // タップ領域

        GameObject tap_object = new GameObject("___TapChecker");
        m_tap_collider = tap_object.AddComponent<BoxCollider>();
        aeLayerManager.SetGameObjectToPanel(m_layer_id, tap_object);

        m_tap_collider.transform.localScale = Vector3.one;
        m_tap_collider.transform.localPosition = Vector3.zero;
        m_tap_collider.center = new Vector3(0, 0, -1);

        var tap_checker_button = tap_object.AddComponent<aeUIButtonComponent>();
        tap_checker_button.TRIGGER = aeUIButtonComponent.eTrigger.OnClick;
        tap_checker_button.RegistrButtonActionEvent(ColliderTaped);

        float width = aeViewPort.GetScreenWidth();
        float height = aeViewPort.GetScreenHeight();
        // Sized to the screen so a click anywhere on it sets m_tap. The log viewer's callbacks
        // disable it while the log is open.
        m_tap_collider.size = new Vector3(width, height, 0);

        // BGM

        AppAssetSoundManager.GetBGM().Stop();
        // BGM from both sound managers is stopped before the first block runs.
        aeSoundManager.GetBGM().Stop();

        // フェード

        AppAdvCommandFade.GetInstance().LoadFadeObject();

        // 次のステータスに移行
        m_status = eStatus.BlockData;
    }
    private void BlockExecution()
    {
        // Any voice still playing from the previous block is cut before the next block starts.
        AppAssetSoundManager.GetVoice().Stop();

        m_block_data = m_adv_scenario.GetBlockData();
        // A null block raises the end flag, which is handled later in this frame's Execution.
        // m_text_index only appears in the debug message.
        if (m_block_data == null)
        {
            aeDebug.Log("Scenario Data Error : " + m_text_index);
            m_end_flg = true;
            return;
        }

        // The status is set to Command before the list runs. If the list finishes at once and
        // OnCommandEnded calls TextDraw within this call, the status TextDraw sets is not
        // overwritten.
        m_status = eStatus.Command;
        m_command_executer.CommandExecution(m_block_data.GetCommandList());

        // Incremented after the commands start, so a skip during this block records the block as
        // reached.
        ++m_now_block_index;
    }
    private void TextDraw()
    {
        m_text_view.SetName(m_block_data.GetName());

        // A block without text goes straight to Wait, so the next tap starts the next block
        // without drawing anything.
        if (m_block_data.GetTextData().Count == 0)
        {
            m_status = eStatus.Wait;
        }
        else
        {
            m_text_view.ClearText();
            m_text_view.SetTextData(m_block_data.GetTextData());
            // OnTextViewDrawEnded later moves the status from DrawWait to Wait.
            m_text_view.DrawStart();
            m_status = eStatus.DrawWait;
        }
    }
    private void DrawWait()
    {
        // While text is drawing, a tap shows all remaining text instead of advancing.
        if (m_tap == true)
        {
            m_tap = false;
            m_text_view.DrawAll();
        }
    }
    private void Wait()
    {
        // In Wait, a tap starts the next block directly.
        if (m_tap == true)
        {
            m_tap = false;
            BlockExecution();
        }
    }

    /// <summary>
    /// アドベンチャー終了
    /// </summary>
    private void AdventureEnd()
    {
        // Set first, so the skip button's status check blocks a second call to AdventureEnd.
        m_status = eStatus.NextScene;

        string next_scene_name = AppStageSelectHelper.GetInstance().GetNextSceneName();

        m_text_view.Release();

        nortaRel.AppAdvObjectNameTable.GetInstance().Release();

        AppAssetSoundManager.GetBGM().Stop();
        aeSceneManager.GetInstance().ChangeScene(next_scene_name, false);

        m_log_list.Clear();
        m_log_list = null;
        m_log_view.Release();
        m_command_executer.Release();

        AppAdvScreenEffectCamera.Dispose();

        // Enemy assets are kept only when the next scene is "GameScene".
        if(next_scene_name != "GameScene")
        {
            AppEnemyAssetManager.GetInstance().ReleaseAssets();
        }

        // Unhooks the rebuild callback set in LoadCoroutine, which reads this scene's character
        // set.
        m_font.textureRebuildCallback = null;
    }

    private void ColliderTaped(aeUIButtonComponent button_compo)
    {
        // Only records the tap; DrawWait or Wait consumes it on a later Execution.
        m_tap = true;
    }
    private void OnLogCloseButtonTouched(AppAdventureLogViewer log_view)
    {
        // Closing the log shows the text view again and re-enables the tap collider.
        m_text_view.SetActive(true);
        m_tap_collider.enabled = true;
    }
    private void OnLogOpenButtonTouched(AppAdventureLogViewer log_view)
    {
        // While the log is open, the text view is hidden and the tap collider is off, so taps do
        // not advance the story.
        m_text_view.SetActive(false);
        m_tap_collider.enabled = false;
    }

    private void OnSkipButtonTouched(aeUIButtonComponent button_compornent)
    {
        // The button is disabled so it acts once. AdventureEnd runs immediately unless the scene
        // is already ending.
        button_compornent.SetButtonEnabled(false);
        m_is_skip = true;
        m_skiped_index = m_now_block_index;

        if(m_status != eStatus.NextScene)
        {
            AdventureEnd();
        }
    }

    public void OnJumpCommand(string label)
    {
        m_adv_scenario.SetScenarioAnchor(label);
    }
    public void OnEndCommand()
    {
        m_end_flg = true;
    }
    public void OnCommandEnded()
    {
        // Once a block's commands finish, its text is drawn.
        TextDraw();
    }
    public void OnOpenEnded()
    {
        // テキスト更新したときにFontTextureRebuildCallbackのコールが
        // うまく動かなかったので、強制的に再キャッシュ

        FontRequest();

        // The whole character set is requested before the executor's adventure start runs.
        CallStart();
    }

    private void CallStart()
    {
        m_command_executer.OnAdventureStart();
    }

    public void OnTextViewWillDrawStart(aeUITextView textViewComponent, int labelIndex)
    {
        // Mouth movement starts only with a block's first label.
        if(labelIndex == 0)
        {
            CharacterMouthCommand();
        }
        
        // Runs the commands tied to this label index as its text begins.
        m_command_executer.CommandExecution(labelIndex);
    }
    private void CharacterMouthCommand()
    {
        string character_name = m_block_data.GetMouseMoveCharacterName();
        if (character_name != null && character_name.Length != 0)
        {
            nortaRel.AppAdvCommandCharacter.GetInstance().MouthActionStart(character_name);
        }
    }
    public void OnTextViewDrawEnded(aeUITextView textViewComponent)
    {
        // Leftover text-sync commands are cleared and the status becomes Wait, so the next tap
        // advances.
        m_command_executer.ClearTextSyncCommandList();
        m_status = eStatus.Wait;

        string character_name = m_block_data.GetMouseMoveCharacterName();
        if (character_name != null && character_name.Length != 0)
        {
            nortaRel.AppAdvCommandCharacter.GetInstance().MouthActionEnd(character_name);
        }

        aeDebug.Log("view text" + m_text_view.GetTextViewText());
        aeDebug.Log("name text" + m_block_data.GetName());
        aeDebug.Log("count " + m_text_view.GetLineCount());

        // Each finished block becomes one log entry holding the speaker, the shown text and the
        // line count, with no voice name. The viewer then receives the whole list as a new array.
        AppAdventureLogData log_data = new AppAdventureLogData(
                m_block_data.GetName(),
                m_text_view.GetTextViewText(),
                m_text_view.GetLineCount()
            );
        m_log_list.Add(log_data);
        m_log_view.SetLogData(m_log_list.ToArray());
    }
    private void FontRequest()
    {
        // Requests all collected characters at FONT_SIZE and FONT_STYLE.
        m_font.RequestCharactersInTexture(m_all_string, FONT_SIZE, FONT_STYLE);
    }
    public override void OnPaused()
    {
        base.OnPaused();
    }

    public override void OnResumed()
    {
        base.OnResumed();
    }

    public override void Dispose()
    {
        base.Dispose();
    }

}
