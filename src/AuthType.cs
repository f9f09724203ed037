/// <summary>
/// How the player signed in. The int value is sent to the server (acc_type), so each value keeps
/// its number; the short names are the same values.
/// </summary>
public enum AuthType
{
	Custom = 0,
	GooglePlay = 1,
	GPGS = 1,
	Vkontakte = 2,
	VK = 2,
	Facebook = 3,
	FB = 3,
	GC = 4
}
