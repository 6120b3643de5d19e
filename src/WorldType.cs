/// <summary>
/// The worlds a level can be switched between; NONE stands for no world.
/// </summary>
public enum WorldType
{
	NONE,
	EARTH,
	SHADOW,
	WONDER
}
