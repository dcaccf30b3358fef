/*
 * Resets how buttons look. SetButtonFirstStatus stops press animations and returns the enabled
 * buttons under an object to Idle. SetButtonDisableStatus stops the animation and swaps the sprite
 * to a disabled one.
 */
using UnityEngine;

/// <summary>
/// ボタンの見た目の状態を設定するヘルパー
/// </summary>
public static class AppButtonHelper
{
	/// <summary>
	/// ボタンを最初の状態(待機中)に戻す
	/// 押した後のアニメーションを止め、有効なボタンは Idle の状態(アニメーション、スプライト)にする
	/// </summary>
	public static void SetButtonFirstStatus(GameObject button_object)
	{
		aeUIButtonComponent[] buttons = button_object.GetComponentsInChildren<aeUIButtonComponent>(true);
		for (int i = 0; i < buttons.Length; ++i)
		{
			StopAnimation(buttons[i]);
			// Disabled buttons keep their current state; only enabled ones are set to Idle.
			if (buttons[i].GetButtonEnabled())
			{
				buttons[i].SetButtonState(aeUIButtonComponent.eButtonStatus.Idle);
			}
		}
	}

	/// <summary>
	/// ボタンを無効の見た目にする
	/// sprite_name を省略した時は aeUIImageButtonComponent の無効時のスプライトにする
	/// </summary>
	public static void SetButtonDisableStatus(GameObject button_object, string sprite_name = null)
	{
		aeUIButtonComponent button = button_object.GetComponent<aeUIButtonComponent>();
		if (button != null)
		{
			StopAnimation(button);
		}

		aeUIImageButtonComponent image_button = button_object.GetComponent<aeUIImageButtonComponent>();
		if (sprite_name == null && image_button != null)
		{
			// Uses the Disabled enum value as an index into SPRITE_NAMES to pick the sprite for
			// that state.
			sprite_name = image_button.SPRITE_NAMES[(int)aeUIButtonComponent.eButtonStatus.Disabled];
		}
		// With no name given and no image button, there is nothing to change.
		if (sprite_name == null)
		{
			return;
		}

		// Image buttons use their target sprite. Otherwise the first UISprite on the object or its
		// children is used.
		UISprite sprite = (image_button != null) ? image_button.TARGET_SPRITE : button_object.GetComponentInChildren<UISprite>();
		if (sprite != null)
		{
			sprite.spriteName = sprite_name;
		}
	}

	// ボタンのアニメーションを止める
	private static void StopAnimation(aeUIButtonComponent button)
	{
		Animation animation = button.GetComponent<Animation>();
		if (animation != null)
		{
			animation.Stop();
		}
	}
}
