/*
 * Shows the leaderboard rows below the top places. Init binds the view to a RecordCollection.
 * After that, each Add spawns a RecordItem row and starts its avatar download, and each removal
 * destroys the row. Show and Hide run scale animations. Only HideScroll moves the panel off
 * screen, and the end of the "hide" animation calls it through AnimationEventController.
 */
using UnityEngine;
using System.Collections.Generic;
using com.calroRix.VkUnityPlugin;
using ru.evrevex.durak;

public class AllRecordsView : GameComponentBase {

	List<RecordView> views = new List<RecordView>();

	public GameObject content;
	RecordCollection collection;
	Vector3 startPosition;
	Downloader downl;

	public override event ru.evrevex.logic.DLogicEvent OnResult;

	void Awake()
	{
		downl = GetComponent<Downloader>();
	}

	void Start()
	{
		startPosition = transform.position;
		HideScroll();
		views = new List<RecordView>();
	}

	/// <summary>
	/// Also links AnimationEventController back to this view. Start calls this first, so the link
	/// is set before a "hide" animation can end.
	/// </summary>
	public void HideScroll()
	{
		transform.position = new Vector3(transform.position.x, -1000, transform.position.z);
		content.GetComponent<AnimationEventController>().view = this;
		if(OnResult != null)
		{
			OnResult(this, new ru.evrevex.logic.LogicEventArgs("EventOnOnlineStatHide"));
		}
	}

	public void Show(params object[] args)
	{
		transform.position = startPosition;
		GetComponent<ShowMessage>().InitScaleShow();
	}

	public void Hide(params object[] args)
	{
		GetComponent<ShowMessage>().InitScaleHide();
	}

	public void Init(params object[] args)
	{
		// The first argument must be an object array whose first element is the RecordCollection.
		args = args[0] as object[];

		// RemoveAll runs before unsubscribing, so HandleOnRemoved still destroys the old
		// collection's rows.
		if (collection != null) {
			collection.RemoveAll ();
			collection.OnAdded -= HandleOnAdded;
			collection.OnRemoved -= HandleOnRemoved;
		}
		collection = (RecordCollection)args [0];
		collection.OnAdded += HandleOnAdded;
		collection.OnRemoved += HandleOnRemoved;

	}

	private void HandleOnAdded (object[] args)
	{
		CreateItem((IRecord)args[0]);
	}

	private void HandleOnRemoved (object[] args)
	{
        // The cast needs OtherRecordModel entries. RecordView.Init stored the row in record.view,
        // so the row to destroy is found through the model.
        OtherRecordModel record = (OtherRecordModel)args[0];
        Object.Destroy(record.view.gameObject);
        views.Remove(record.view);
	}

	void CreateItem(IRecord record)
	{
		var go = (GameObject)Instantiate (Resources.Load ("RecordItem"));
		// RecordCollection.Add appends before raising OnAdded, so Count - 1 is the new record's
		// index: the third record gets "item_2".
		go.name = "item_" + (collection.Count - 1);
		go.transform.SetParent (content.transform, false);
		go.GetComponent<RecordView> ().Init (record.Place, record.SocialId, record.Score, record.Nickname, record.ItsMe, record);
        views.Add(go.GetComponent<RecordView>());

		// The tag carries the prefix that OnDownloadFinished checks. No avatar is requested when
		// Url is empty.
		string str = "record_photo_200&"+(collection.Count-1);
        if (!string.IsNullOrEmpty(record.Url))
        {
            downl.download(record.Url,OnDownloadFinished,new object[]{str,go.GetComponent<RecordView>()});   
        }
	}

    private System.Action<WWW, object[]> OnDownloadFinished = (WWW www, object[] param) =>
        {
            if (string.IsNullOrEmpty(www.error) && ((string)param[0]).StartsWith("record_photo_200"))
            {
                Debug.Log("Entered Here");
                var str = param[0] as string;
                var c = (RecordView)param[1];

                c.SetImage(www.texture);
            }
        };
}
