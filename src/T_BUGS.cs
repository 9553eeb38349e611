public enum T_BUGS
{
	/// <summary>
	/// Older bug kinds, kept for MercuryFlyTrap's priority list. They start at 1 so that none of
	/// them equals an E_BUG_TYPE value; the centipede parts take the E_BUG_TYPE values, because
	/// they are passed on as scoring types.
	/// </summary>
	BASIC = 1,
	FAST,
	MERCURY,
	BABY,
	ATTACK_MOUTH,
	SPIT_MOUTH,
	ASSISTANT_CARRIER,
	MOUTH_ATTACHED_TO_TIMEOUT_BUG,
	BUG_TIMEOUT,
	SHOT_CARRIER,
	CENTIPEDE_HEAD = (int)E_BUG_TYPE.BUG_CENTIPEDE_HEAD,
	CENTIPEDE_BODY = (int)E_BUG_TYPE.BUG_CENTIPEDE,
}
