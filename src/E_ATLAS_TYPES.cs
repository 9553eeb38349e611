/// <summary>
/// Atlas kinds numbered from zero; the last member equals the count of real kinds, three.
/// </summary>
public enum E_ATLAS_TYPES
{
	E_ATLAS_FE = 0,
	E_ATLAS_LOADING,
	E_ATLAS_STORE,
	NUM_OF_ATLAS_TYPES,
}
