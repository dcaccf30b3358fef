/*
 * Shows an integer with a fixed row of digit sprites, ones digit first, and builds each sprite
 * name from a format string.
 */
using UnityEngine;

/// <summary>
/// 決まった桁数の数字をスプライトで表示するコンポーネント(スタミナの分秒、ウェーブ数、残弾数など)
/// </summary>
public class APP2DIndicativeComponent : aeMonoBehaviourBase
{
	/**各桁のスプライト(一の位から順に)*/
	public UISprite[] DIGIT_SPRITES;

	/**数字からスプライト名を作る書式({0}に0～9が入る)*/
	public string SPRITE_NAME_FORMAT = "{0}";

	/**上の桁の0を表示するかどうか*/
	public bool ZERO_ENABLE;

	/**表示している数値*/
	public int NUMBER;

	/// <summary>
	/// 数値を表示する(桁数を超える時は表示できる最大値)
	/// </summary>
	public void SetNum( int num )
	{
		NUMBER = num;

		// Clamps the value to 0..(10^digits − 1). With three sprites, 1234 shows 999 and −5 shows
		// 000.
		int value = Mathf.Clamp( num, 0, (int)Mathf.Pow( 10, DIGIT_SPRITES.Length ) - 1 );
		// This is the digit count of the clamped value. A value of 0 counts as one digit, so a
		// lone zero still shows.
		int keta = value.ToString().Length;
		for( int i = 0; i < DIGIT_SPRITES.Length; ++i )
		{
			// Example with three sprites, 45 and ZERO_ENABLE off: sprite 0 gets 5, sprite 1 gets
			// 4, and sprite 2 gets 0 but stays hidden.
			DIGIT_SPRITES[ i ].enabled = ZERO_ENABLE || i < keta;
			DIGIT_SPRITES[ i ].spriteName = string.Format( SPRITE_NAME_FORMAT, value % 10 );
			value /= 10;
		}
	}
}
