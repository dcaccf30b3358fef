/*
 * Shows POP_UP_OBJECT with its animation while the sibling button is pressed and hides it
 * otherwise. The state listener is added in OnEnable and removed in OnDisable. The button is
 * fetched on first use in either method.
 */
using UnityEngine;

/// <summary>
/// ボタンの状態にしたがいオブジェクトのアニメーションをプレイ
/// </summary>
[RequireComponent( typeof( aeUIButtonComponent ) )]
public class AppPopUpButtonComponent : aeMonoBehaviourBase
{
	/// <summary> アニメーションを行うオブジェクトをセットしていく </summary>
	public  	aeUIAnimationComponent POP_UP_OBJECT;

	private		aeUIButtonComponent		 m_button;

	// 登録処理
	private void OnEnable()
	{
		if (this.m_button == null)
		{
			this.m_button = aeGameObject.GetComponent<aeUIButtonComponent>(this.GetGameObject());
		}

		this.m_button.RegistrStateChangeEvent(this.OnStateChange);
	}

	// 登録解除
	private void OnDisable()
	{
		if (this.m_button == null)
		{
			this.m_button = aeGameObject.GetComponent<aeUIButtonComponent>(this.GetGameObject());
		}

		this.m_button.DeleteStateChangeEvent(this.OnStateChange);
	}

	/// <summary> ボタンの状態が変わった際に呼ばれる </summary>
	/// <param name="state"> ボタンの状態 </param>
	private void OnStateChange(aeUIButtonComponent.eButtonStatus state)
	{
		aeUIButtonComponent.eButtonStatus	animationState	= state;

		if( animationState == aeUIButtonComponent.eButtonStatus.Press )
		{
			// The show animation starts only when the object is inactive, so repeated Press events
			// do not restart it.
			if( POP_UP_OBJECT.gameObject.activeSelf == false )
			{
				this.POP_UP_OBJECT.SetActiveAnimation( true, 
			        (aeUIAnimationComponent anim) => 
			        {
			        	// If the button was released while the show animation was running, the
			        	// popup is hidden once that animation ends.
			        	if (this.m_button.GetButtonState () != aeUIButtonComponent.eButtonStatus.Press )
						{
								this.POP_UP_OBJECT.SetActiveAnimation( false );
						}
			        }
				);
			}
		}
		else
		{
			// Any state other than Press hides the popup, but only if it is currently active.
			if( POP_UP_OBJECT.gameObject.activeSelf == true )
			{
				this.POP_UP_OBJECT.SetActiveAnimation( false );
			}
		}
	}
}
