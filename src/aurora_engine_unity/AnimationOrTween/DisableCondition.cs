namespace AnimationOrTween
{
	/// <summary>

	/// What to do when the tween reaches the end of its animation.

	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Values mirror Direction: -1 reverse, 1 forward, 0 never disables.
		/// </summary>
		DisableAfterReverse = -1,

		DoNotDisable = 0,

		DisableAfterForward = 1,
	}
}
