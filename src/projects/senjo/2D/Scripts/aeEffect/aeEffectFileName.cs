public class aeEffectFileName
{
	/// <summary>
	/// Members take implicit values from 0 in declaration order, so inserting or reordering an
	/// entry shifts the value of every entry after it.
	/// </summary>
	public enum eList
	{
		AttackAllBom,			// 全方位攻撃
		AttackAuto,			// 自動攻撃
		AttackBom,				// 斜め攻撃
		AttackCharge,			// 溜め攻撃
		EnemyBom,				// 敵 自爆に使用
		EnemyAppears,			// 敵　登場演出
		EnemyDisappears2,		// 敵　消滅演出
		EnemyHit2,				// 敵 爆破物　通常ヒット
		EnemyIdlebom,			// 敵 待機時ゆらゆら 爆発物
		EnemyIdle2,			// 敵 待機時ゆらゆら
		SplashA,
		EnemyHealing,			// 敵　タフネス回復特殊演出
		EnemyHardening,		// 敵　タフネス硬質化特殊演出
		PoisonDisappears,		// 敵　毒消滅演出
		EnemyAcceleration,		// 敵　加速特殊演出
		SkillSkillCharge,		// スキル　スキルチャージ増加ブースト
		SkillHpUp,			// スキル　HPアップ
		SkillAttackUp,			// スキル　攻撃アップ
		SkillReloadUp,			// スキル　リロードアップ
		SkillEnemySpeedDown,	// スキル　敵スロー
		SkillCriticalUp,		// スキル　クリティカル
		SkillPoisnHit,			// スキル　毒攻撃
		SkillPoisnScreen,		// スキル　毒攻撃　画面処理
		SkillRangeUp,			// スキル　アイテム効果範囲アップ
		SkillSkillRecovery,	// スキル　スキルチャージ回復
		SkillBulletRecovery,	// スキル	リロード回復
		SkillSlow,				// スキル	
		KnockBackUP,			// スキル
		Condensation,			// スキル
		BulletInfinity,		// スキル
		Snipe,					// スキル
		SkillKnockBackScreen,	// スキル	ノックバック　画面
		SkilStopScreen,		// スキル　ストップ　画面
		CriticalHit,			// クリティカル発生
		EnemyATUP,				// 敵　AT UP 演出
	};
};
