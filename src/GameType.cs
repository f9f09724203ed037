/// <summary>
/// The mode saved as "maingamemode", with MainGameController.GameMode's values: None is the
/// lobby, Single and Multi the single and multiplayer games; Local, Checkers and Chapaev stand for
/// the other screens that set the mode (multiplayer lobby, mail, friends).
/// </summary>
public enum GameType
{
	None = 0,
	Single = 1,
	Local = 2,
	Multi = 3,
	Checkers = 5,
	Chapaev = 6
}
