/// <summary>
/// A leaderboard row.
/// </summary>
public interface IRecord
{
	int Place { get; }
	int SocialId { get; }
	int Score { get; }
	string Nickname { get; }
	string Url { get; }
	bool ItsMe { get; }
	RecordCollection Collection { get; set; }
}
