/// <summary>
/// Record for a top-place row, linked to its WinnerRecordView so the row can be destroyed on
/// removal.
/// </summary>
public class WinnerRecordModel : RecordModel {

	public WinnerRecordView view;
	public WinnerRecordModel(int place, int socialId, int score, string nickname, string url):base(place,socialId,score, nickname, url)
	{
		
	}
	
	public WinnerRecordModel(int place, int socialId, int score, string nickname, string url,bool itsMe):base(place,socialId,score, nickname, url,itsMe)
	{
		
	}
}
