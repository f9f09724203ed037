using ru.evrevex.durak;

/// <summary>
/// Names of the card game types as the match request knows them.
/// </summary>
public static class PreMatchGameType
{
	public const MainGameController.GameType GameTypeDurak = MainGameController.GameType.ThrowIn;
	public const MainGameController.GameType GameTypePerevodnoy = MainGameController.GameType.Transferable;
}
