public enum E_EVENT_GENERATOR_ID
{
	/// <summary>
	/// Who raises a weapon's area event: insects report 1 and centipede segments 2, as the other
	/// weapons' handlers read them. SNOW_PLANT is the snow plant's weapon id (E_WEAPON_SNOW_PP),
	/// under which it registers its area.
	/// </summary>
	ANTANIA = 1,
	CENTIPEDE = 2,
	SNOW_PLANT = (int)E_WEAPON_TYPES.E_WEAPON_SNOW_PP,
}
