/// <summary>
/// Leaderboard entry holding place, social id, score, nickname, avatar URL and whether it belongs
/// to the current player. Only Collection can change after construction, and RecordCollection.Add
/// sets it. The shorter constructor sets itsMe to false. Place is stored as given:
/// AppLeaderboardInit passes rank minus one for winners and the rank itself for other rows.
/// </summary>
public class RecordModel : IRecord {

	private int place;
	private int socialId;
	private int score;
	private string nickname;
	private string url;
	private bool itsMe;
	private RecordCollection collection;

	public RecordModel(int place, int socialId, int score, string nickname, string url)
	{
		this.place = place;
		this.socialId = socialId;
		this.score = score;
		this.nickname = nickname;
		this.url = url;
		itsMe = false;
	}

	public RecordModel(int place, int socialId, int score, string nickname, string url, bool itsMe)
	{
		this.place = place;
		this.socialId = socialId;
		this.score = score;
		this.nickname = nickname;
		this.url = url;
		this.itsMe = itsMe;
	}

	public int Place {
		get {
			return place;
		}
	}

	public int SocialId {
		get {
			return socialId;
		}
	}

	public int Score {
		get {
			return score;
		}
	}

	public string Nickname {
		get {
			return nickname;
		}
	}

	public string Url {
		get {
			return url;
		}
	}

	public bool ItsMe {
		get {
			return itsMe;
		}
	}

	public RecordCollection Collection {
		get {
			return collection;
		}
		set {
			collection = value;
		}
	}
}
