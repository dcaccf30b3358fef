/*
 * Decides when each screen's master data needs a server refresh, and issues that refresh. Last
 * update dates are kept per scene name in a static dictionary of four known scenes, set to the
 * device time when the class loads, and SetUpdateDate writes only those keys. IsNeedUpdate
 * compares the server time with the next scheduled time derived from the stored date and the
 * interval. RequestUpdate picks the matching request class, whose success stores the server time
 * as the new date and then runs the caller's callback. The callbacks are static, so a second
 * RequestUpdate made before the first finishes replaces them.
 */
using UnityEngine;
using System.Collections.Generic;
using aeJson;

//---------------------------------------------------------------------------------------------------------
//! @class  AppMasterDataUpdateHelper
//!
//! @brief  マスターデータ更新ヘルパークラス
//---------------------------------------------------------------------------------------------------------
public class AppMasterDataUpdateHelper : aeBase
{
    //! サーバーから更新情報を受け取る間隔（分）
    private static int   m_update_interval_minute;
    //! 最後の更新日時を管理する辞書<シーン名、更新日時>
    private static Dictionary<string, System.DateTime>  m_setting_update_dates = new Dictionary<string, System.DateTime>{
        {"UI_MyPageScene"       , System.DateTime.Now },    //!< マイページ
        {"UI_GachaScene"        , System.DateTime.Now },    //!< ガチャ
        {"UI_StageSelectScene"  , System.DateTime.Now },    //!< エリア選択
        {"UI_GalleryTopScene"   , System.DateTime.Now },    //!< ギャラリートップ
    };

    //!< 更新成功時のコールバック
    private static System.Action           m_success_action;
    //!< 更新失敗時のコールバック
    private static System.Action           m_error_action;

    //---------------------------------------------------------------------------------------------------------
    /*!
    @brief サーバーから更新情報を受け取る間隔（分）を取得する。

    @return 更新間隔（分）
    */
    //---------------------------------------------------------------------------------------------------------
    public static int GetUpdateIntervalMinute()
    {
        return m_update_interval_minute;
    }

    //---------------------------------------------------------------------------------------------------------
    /*!
    @brief サーバーから更新情報を受け取る間隔（分）を設定する。

    @param[in] 更新間隔
    */
    //---------------------------------------------------------------------------------------------------------
    public static void SetUpdateIntervalMinute( int update_interval_minute )
    {
        m_update_interval_minute = update_interval_minute;
    }

    //---------------------------------------------------------------------------------------------------------
    /*!
    @brief 更新判定処理で使用する”次の更新予定”の時間を計算して返す

    @param[in]　now_date　現在日時。 DateTime.Now.
    @return     次の更新予定の時間
    */
    //---------------------------------------------------------------------------------------------------------
    public static System.DateTime CalcNextUpdateTime( System.DateTime   now_date )
    {
        // 更新間隔が０なら もう更新する必要ない
        if ( m_update_interval_minute == 0 ){
            // The interval is 0 until SetUpdateIntervalMinute is called; then the next time equals
            // the stored date, so IsNeedUpdate turns true once the server time passes it.
            return now_date;
        }

        //  現在の時間から更新間隔を加算していき、 現在の時間以上になるまで
        //  分以下の端数をけずって　次の更新時間にかならず
        System.DateTime _cur_date = new System.DateTime( now_date.Year, now_date.Month, now_date.Day, now_date.Hour, 0, 0 );
        do{
            // Counting starts at the top of the stored hour. Stored 10:30 with 60 minutes goes
            // 10:00 to 11:00 and stops there; with 20 minutes it goes 10:20, then 10:40, and
            // returns 10:40. A stored 10:00 still advances to 11:00, because the loop adds before
            // it tests.
            _cur_date = _cur_date.AddMinutes( m_update_interval_minute );
        }while( _cur_date < now_date );

        return _cur_date;
    }

    //---------------------------------------------------------------------------------------------------------
    /*!
    @brief 更新日時を更新する。

    @param[in] シーン名　
    */
    //---------------------------------------------------------------------------------------------------------
    public static void SetUpdateDate( string scene_name )
    {										
        // Uses the server time, not device time, so it shares a clock with the comparison in
        // IsNeedUpdate.
        SetUpdateDate( scene_name, AppMasterConfig.GetServerTime() );
    }

    //---------------------------------------------------------------------------------------------------------
    /*!
    @brief  更新日時を更新する（　更新日時を個別指定する場合用）。

    @param[in] シーン名　
    @param[in] 設定する更新日時　
    */
    //---------------------------------------------------------------------------------------------------------
    public static void SetUpdateDate( string scene_name, System.DateTime setting_date )
    {										
        // Unknown scene names are ignored rather than added, so the dictionary keeps exactly its
        // four keys.
        if (!m_setting_update_dates.ContainsKey(scene_name)){
            return;
        }

        m_setting_update_dates[scene_name] = setting_date;
    }

    //---------------------------------------------------------------------------------------------------------
    /*!
    @brief  更新が必要か判定して返す。

    次の時間を越えていたら更新が必要
    m_update_interval分後、分以下は　切り捨てる
    例：更新間隔1時間で前回アクセスしたときが10：30だった場合　次にくるのは11：00
    @param[in] シーン名　
    @return bool 更新が必要ならtrue
    */
    //---------------------------------------------------------------------------------------------------------
    public static bool IsNeedUpdate( string scene_name )
    {
        if (!m_setting_update_dates.ContainsKey(scene_name)){
            return false;
        }    

        // The test is strictly greater, so at exactly the next update time no update is needed
        // yet.
        return AppMasterConfig.GetServerTime() > CalcNextUpdateTime(m_setting_update_dates[scene_name]);
    }

    //---------------------------------------------------------------------------------------------------------
    /*!
    @brief データの更新を行う

    @param[in] scene_name シーン名
    @param[in] success_action    成功時のコールバック
    @param[in] error_action    失敗時のコールバック
    */
    //---------------------------------------------------------------------------------------------------------
    public static void RequestUpdate( string scene_name, System.Action success_action, System.Action error_action = null )
    {
        // Stored statically before the request is made; a later call replaces them.
        m_success_action = success_action;
        m_error_action = error_action;

        AppBaseRequestMasterDataUpdate request = null;
        switch (scene_name){
        case "UI_MyPageScene":
            request = new AppRequestMyPageUpdate(OnUpdateSuccess, OnUpdateError);
            break;
        case "UI_GachaScene":
            request = new AppRequestGachaUpdate(OnUpdateSuccess, OnUpdateError);
            break;
        case "UI_StageSelectScene":
            request = new AppRequestStageListUpdate(OnUpdateSuccess, OnUpdateError);
            break;
        case "UI_GalleryTopScene":
            request = new AppRequestGalleryUpdate(OnUpdateSuccess, OnUpdateError);
            break;
        default:
            // An unknown scene returns before any request is made, leaving the callbacks just
            // stored in place.
            return;
        }
        request.Request();
    }
    //---------------------------------------------------------------------------------------------------------
    /*!
    @brief  更新要求が成功したときの処理。

    @param[in] aeJsonData 成功したときに送られてくるデータ
    @param[in] scene_name シーン名
    */
    //---------------------------------------------------------------------------------------------------------
    private static void OnUpdateSuccess(aeJsonData data, string scene_name)
    {
        // The date is set before the callback runs, so a check made inside the callback already
        // sees the new date.
        SetUpdateDate(scene_name);

        // 登録されている成功時コールバックの実行
        if (m_success_action != null){
            m_success_action();
            // Cleared after use so each registration runs at most once.
            m_success_action = null;
        }
    }

    //---------------------------------------------------------------------------------------------------------
    /*!
    @brief  更新要求が失敗したときの処理。

    @param[in] error 　エラー
    */
    //---------------------------------------------------------------------------------------------------------
    private static void OnUpdateError( string error )
    {
        // 登録されているエラー時コールバックの実行
        if (m_error_action != null){
            // The error string is not passed on, because the callback takes no arguments; unlike
            // the success path, no update date is set.
            m_error_action();
            m_error_action = null;
        }
    }
}
