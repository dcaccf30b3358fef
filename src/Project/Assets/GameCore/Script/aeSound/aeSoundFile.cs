namespace aeSound
{
	/// <summary>
	/// サウンドファイルのデータを管理するクラス
	/// </summary>
	public class aeSoundFile
	{
		/// <summary>
		/// サウンドファイルのデータ
		/// </summary>
		private static aeSoundFileData[] m_files =
		{
			new aeSoundFileData(
				aeResource.eTag.Bgm, aeSoundFileName.eList.BgmClear.ToString(), "Sound/BGM/bgm_clear",
				0, 100, true,
				1, 1, 0, 0.3f, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Bgm, aeSoundFileName.eList.BgmGameOver.ToString(), "Sound/BGM/bgm_gameover",
				0, 100, true,
				1, 1, 0, 0.3f, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Bgm, aeSoundFileName.eList.BgmStage.ToString(), "Sound/BGM/bgm_stage",
				0, 100, true,
				1, 1, 0, 0.3f, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Bgm, aeSoundFileName.eList.BgmMypage.ToString(), "Sound/BGM/bgm_mypage",
				0, 100, true,
				1, 1, 0, 0.3f, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Bgm, aeSoundFileName.eList.BgmTitle.ToString(), "Sound/BGM/bgm_title",
				0, 100, true,
				1, 1, 0, 0.3f, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.SeEnemyDamage.ToString(), "Sound/SE/se_game_enemydamage",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.SeEnter.ToString(), "Sound/SE/se_enter",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.SeSplash.ToString(), "Sound/SE/se_splash",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.SeWaveStart.ToString(), "Sound/SE/se_wave_start",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.SE_Shot00.ToString(), "Sound/SE/SE_Shot00",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.SE_Shot01.ToString(), "Sound/SE/SE_Shot01",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.SE_Shot02.ToString(), "Sound/SE/SE_Shot02",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.SE_Shot03.ToString(), "Sound/SE/SE_Shot03",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.SE_Shot04.ToString(), "Sound/SE/SE_Shot04",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.SE_Shot05.ToString(), "Sound/SE/SE_Shot05",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.SE_Shot06.ToString(), "Sound/SE/SE_Shot06",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.SE_Shot07.ToString(), "Sound/SE/SE_Shot07",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.SE_Shot08.ToString(), "Sound/SE/SE_Shot08",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.SE_Shot09.ToString(), "Sound/SE/SE_Shot09",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.SE_Shot10.ToString(), "Sound/SE/SE_Shot10",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.SE_Cancel.ToString(), "Sound/SE/se_cancel",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Bgm, aeSoundFileName.eList.BgmFanfare.ToString(), "Sound/BGM/bgm_fanfare",
				0, 100, false,
				1, 1, 0, 0.3f, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Bgm, aeSoundFileName.eList.bgm_adv_pinch.ToString(), "Sound/BGM/bgm_adv_pinch",
				0, 100, true,
				1, 1, 0, 0.3f, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Bgm, aeSoundFileName.eList.BgmStageBoss.ToString(), "Sound/BGM/bgm_stage_boss",
				0, 100, true,
				1, 1, 0, 0.3f, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.SE_Roulette.ToString(), "Sound/SE/se_game_roulette",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.SE_RouletteStop.ToString(), "Sound/SE/se_game_roulettestop",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Voice, aeSoundFileName.eList.voice_system_title_1.ToString(), "Sound/Voice/voice_system_title_1",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Voice, aeSoundFileName.eList.voice_system_volume_1.ToString(), "Sound/Voice/voice_system_volume_1",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Voice, aeSoundFileName.eList.voice_system_volume_2.ToString(), "Sound/Voice/voice_system_volume_2",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Voice, aeSoundFileName.eList.voice_system_volume_3.ToString(), "Sound/Voice/voice_system_volume_3",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Voice, aeSoundFileName.eList.voice_system_download_1.ToString(), "Sound/Voice/voice_system_download_1",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Voice, aeSoundFileName.eList.voice_system_download_2.ToString(), "Sound/Voice/voice_system_download_2",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Voice, aeSoundFileName.eList.voice_system_download_3.ToString(), "Sound/Voice/voice_system_download_3",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Voice, aeSoundFileName.eList.voice_system_download_4.ToString(), "Sound/Voice/voice_system_download_4",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Voice, aeSoundFileName.eList.voice_system_download_5.ToString(), "Sound/Voice/voice_system_download_5",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Voice, aeSoundFileName.eList.voice_system_download_6.ToString(), "Sound/Voice/voice_system_download_6",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Voice, aeSoundFileName.eList.voice_system_download_7.ToString(), "Sound/Voice/voice_system_download_7",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_enemydisappearance1.ToString(), "Sound/SE/se_game_enemydisappearance1",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_enemydisappearance2.ToString(), "Sound/SE/se_game_enemydisappearance2",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_enemydisappearance3.ToString(), "Sound/SE/se_game_enemydisappearance3",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_enemydisappearance4.ToString(), "Sound/SE/se_game_enemydisappearance4",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_enemydisappearance5.ToString(), "Sound/SE/se_game_enemydisappearance5",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_enemydisappearance6.ToString(), "Sound/SE/se_game_enemydisappearance6",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_enemydisappearance7.ToString(), "Sound/SE/se_game_enemydisappearance7",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_enemydisappearance8.ToString(), "Sound/SE/se_game_enemydisappearance8",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_enemydisappearance9.ToString(), "Sound/SE/se_game_enemydisappearance9",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_enemydisappearance10.ToString(), "Sound/SE/se_game_enemydisappearance10",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_popup.ToString(), "Sound/SE/se_popup",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_noreaction.ToString(), "Sound/SE/se_noreaction",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_gosei_light.ToString(), "Sound/SE/se_gosei_light",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_gosei_assemble.ToString(), "Sound/SE/se_gosei_assemble",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_gosei_end.ToString(), "Sound/SE/se_gosei_end",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_gosei_success.ToString(), "Sound/SE/se_gosei_success",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_gosei_greatsuccess.ToString(), "Sound/SE/se_gosei_greatsuccess",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_gosei_gaugeup.ToString(), "Sound/SE/se_gosei_gaugeup",
				0, 100, true,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_gosei_levelup.ToString(), "Sound/SE/se_gosei_levelup",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_gosei_limitbreak.ToString(), "Sound/SE/se_gosei_limitbreak",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_bosswave_start.ToString(), "Sound/SE/se_bosswave_start",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_weaponchange.ToString(), "Sound/SE/se_game_weaponchange",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_weaponrecovery.ToString(), "Sound/SE/se_game_weaponrecovery",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_skill.ToString(), "Sound/SE/se_game_skill",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_skillflight.ToString(), "Sound/SE/se_game_skillflight",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_skillset.ToString(), "Sound/SE/se_game_skillset",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_pinch.ToString(), "Sound/SE/se_game_pinch",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_danger.ToString(), "Sound/SE/se_game_danger",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_enemy.ToString(), "Sound/SE/se_game_enemy",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_enemyattack.ToString(), "Sound/SE/se_game_enemyattack",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_enemycritical.ToString(), "Sound/SE/se_game_enemycritical",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_poisondisappearance.ToString(), "Sound/SE/se_game_poisondisappearance",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_bombdisappearance.ToString(), "Sound/SE/se_game_bombdisappearance",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_supportrecovery.ToString(), "Sound/SE/se_game_supportrecovery",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_supportstatusup.ToString(), "Sound/SE/se_game_supportstatusup",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_namidamage.ToString(), "Sound/SE/se_game_namidamage",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_box.ToString(), "Sound/SE/se_game_box",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_boxset.ToString(), "Sound/SE/se_game_boxset",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_result_exp.ToString(), "Sound/SE/se_game_result_exp",
				0, 100, true,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_result_coin.ToString(), "Sound/SE/se_game_result_coin",
				0, 100, true,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_result_rankup.ToString(), "Sound/SE/se_game_result_rankup",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_result_boxopen.ToString(), "Sound/SE/se_game_result_boxopen",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_normaldischarge.ToString(), "Sound/SE/se_game_normaldischarge",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_speeddischarge.ToString(), "Sound/SE/se_game_speeddischarge",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_chargedischarge.ToString(), "Sound/SE/se_game_chargedischarge",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_powerdischarge.ToString(), "Sound/SE/se_game_powerdischarge",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_gacha_blackhole.ToString(), "Sound/SE/se_gacha_blackhole",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_gacha_flight.ToString(), "Sound/SE/se_gacha_flight",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_gacha_crashin.ToString(), "Sound/SE/se_gacha_crashin",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_gacha_getcard.ToString(), "Sound/SE/se_gacha_getcard",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_gacha_getcards.ToString(), "Sound/SE/se_gacha_getcards",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_gacha_junk.ToString(), "Sound/SE/se_gacha_junk",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_gacha_cardexpansion.ToString(), "Sound/SE/se_gacha_cardexpansion",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_skill_watkddamage.ToString(), "Sound/SE/se_game_skill_watkddamage",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_skill_watktdamage.ToString(), "Sound/SE/se_game_skill_watktdamage",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_skill_watksdamege.ToString(), "Sound/SE/se_game_skill_watksdamege",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_skill_poisondamage.ToString(), "Sound/SE/se_game_skill_poisondamage",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_skill_knockbackd.ToString(), "Sound/SE/se_game_skill_knockbackd",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_skill_statusup.ToString(), "Sound/SE/se_game_skill_statusup",
				0, 100, true,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_skill_namirecovery.ToString(), "Sound/SE/se_game_skill_namirecovery",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_skill_weaponrecovery.ToString(), "Sound/SE/se_game_skill_weaponrecovery",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_skill_enemyskillstop.ToString(), "Sound/SE/se_game_skill_enemyskillstop",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_skill_enemyslow.ToString(), "Sound/SE/se_game_skill_enemyslow",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_game_skill_enemystop.ToString(), "Sound/SE/se_game_skill_enemystop",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_stagelist_stageaddition.ToString(), "Sound/SE/se_stagelist_stageaddition",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_stagelist_itemcomplete.ToString(), "Sound/SE/se_stagelist_itemcomplete",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_stagelist_omakescenario.ToString(), "Sound/SE/se_stagelist_omakescenario",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Voice, aeSoundFileName.eList.voice_system_tink_1.ToString(), "Sound/Voice/voice_system_tink_1",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Voice, aeSoundFileName.eList.voice_system_tink_2.ToString(), "Sound/Voice/voice_system_tink_2",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Voice, aeSoundFileName.eList.voice_system_tink_3.ToString(), "Sound/Voice/voice_system_tink_3",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Voice, aeSoundFileName.eList.voice_system_tink_4.ToString(), "Sound/Voice/voice_system_tink_4",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Voice, aeSoundFileName.eList.voice_system_tink_5.ToString(), "Sound/Voice/voice_system_tink_5",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Voice, aeSoundFileName.eList.voice_system_tink_6.ToString(), "Sound/Voice/voice_system_tink_6",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Voice, aeSoundFileName.eList.voice_system_tink_7.ToString(), "Sound/Voice/voice_system_tink_7",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Voice, aeSoundFileName.eList.voice_system_tink_8.ToString(), "Sound/Voice/voice_system_tink_8",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Voice, aeSoundFileName.eList.voice_system_tink_9.ToString(), "Sound/Voice/voice_system_tink_9",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Voice, aeSoundFileName.eList.voice_system_tink_10.ToString(), "Sound/Voice/voice_system_tink_10",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Voice, aeSoundFileName.eList.voice_system_tink_11.ToString(), "Sound/Voice/voice_system_tink_11",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Voice, aeSoundFileName.eList.voice_system_tink_12.ToString(), "Sound/Voice/voice_system_tink_12",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Voice, aeSoundFileName.eList.voice_system_tink_13.ToString(), "Sound/Voice/voice_system_tink_13",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Voice, aeSoundFileName.eList.voice_system_tink_14.ToString(), "Sound/Voice/voice_system_tink_14",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Voice, aeSoundFileName.eList.voice_system_tink_15.ToString(), "Sound/Voice/voice_system_tink_15",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Voice, aeSoundFileName.eList.voice_system_tink_16.ToString(), "Sound/Voice/voice_system_tink_16",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Voice, aeSoundFileName.eList.voice_system_tink_17.ToString(), "Sound/Voice/voice_system_tink_17",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Voice, aeSoundFileName.eList.voice_system_tink_18.ToString(), "Sound/Voice/voice_system_tink_18",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Voice, aeSoundFileName.eList.voice_system_tink_19.ToString(), "Sound/Voice/voice_system_tink_19",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Voice, aeSoundFileName.eList.voice_system_tink_20.ToString(), "Sound/Voice/voice_system_tink_20",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Voice, aeSoundFileName.eList.voice_system_tink_21.ToString(), "Sound/Voice/voice_system_tink_21",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Se, aeSoundFileName.eList.se_gallery_shutter.ToString(), "Sound/SE/se_gallery_shutter",
				0, 100, false,
				1, 1, 0, 0, 0
			),
			new aeSoundFileData(
				aeResource.eTag.Bgm, aeSoundFileName.eList.bgm_gallery.ToString(), "Sound/BGM/bgm_gallery",
				0, 100, true,
				1, 1, 0, 0.3f, 0
			),
		};

		/// <summary>
		/// ファイル名からサウンドファイルのデータを取得
		/// </summary>
		public static aeSoundFileData GetFileData(string file_name)
		{
			// The search is linear over the whole array, so each call costs up to one comparison
			// per entry. With more than a hundred entries, a miss compares every one of them
			// before the warning. The scan runs in table order and stops at the first hit. If two
			// entries ever shared a name, the earlier one would always win and the later one could
			// never be reached. Adding an entry therefore needs a name that is not already in the
			// table. Its position only matters for how soon it is found.
			for (int i = 0; i < m_files.Length; i++)
			{
				// C# string equality here compares by value, character by character, and is case
				// sensitive. For example, "BgmTitle" matches the fifth entry (index 4), but
				// "bgmtitle" or "BgmTitle " with a trailing space matches nothing and reaches the
				// warning below. A null argument compares unequal to every stored name, because
				// each name comes from an enum ToString and so is not null. Null input therefore
				// also ends in the warning and a null result rather than an exception.
				if (m_files[i].GetFileName() == file_name)
				{
					// Returns the table's own instance, not a new one, so every caller asking for
					// the same name gets the same object. Its fields are private and only getters
					// are shown, so callers cannot change the shared settings through this type.
					return m_files[i];
				}
			}
			// Reached only after every entry has been compared without a match. The warning names
			// the requested string, so a misspelled or outdated key shows up in the log instead of
			// failing silently.
			aeDebug.Warning(string.Format("Not found file：{0}", file_name));
			// Null is the only signal of a miss; no exception is thrown. Callers must check the
			// result before calling getters such as GetPath or IsLoop, or they will get a
			// NullReferenceException at that point, away from where the bad name was passed.
			return null;
		}
	}
}
