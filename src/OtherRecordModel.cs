/// <summary>
/// Record for a row below the top places, linked to its RecordView so the row can be destroyed on
/// removal.
/// </summary>
public class OtherRecordModel : RecordModel {

	public RecordView view;
	public OtherRecordModel(int place, int socialId, int score, string nickname, string url):base(place,socialId,score,nickname,url)
	{

	}

	public OtherRecordModel(int place, int socialId, int score, string nickname, string url,bool itsMe):base(place,socialId,score,nickname,url,itsMe)
	{
		
	}
}
