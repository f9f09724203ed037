/*
 * Builds the rules screen from one encoded string of tagged segments. Start assembles the string
 * from localized headers and contents, each prefixed by a tag such as <H50> and joined with '_',
 * and adds more segments when the system language is Russian. Show splits the string back and
 * instantiates under Content a Resources prefab named after each tag, filling in text where the
 * tag carries some. The escape button destroys these objects again before the click is forwarded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ru.evrevex.logic;
using ru.evrevex.durak;
using UnityEngine.UI;

/*
 * <EXX> - empty <XX> value
 * <HXX> - text <XX> value
 * <CXX> - little text <XX> value
 * 
 */ 

public class RulesController : GameComponentBase, IGameComponent
{
	public Transform Content;
	public Text header;
	private List<GameObject> ruleElements = new List<GameObject>();
	/// <summary>
	/// Segments are joined with '_', so no segment's text may contain that character or Show will
	/// cut it into extra pieces.
	/// </summary>
	string rules = string.Empty;

	public override event DLogicEvent OnResult;

	void Start()
	{
		header.text = TextManager.GetString("profile_rules");

		string E25 = "<E25>";
		string H50_1 = "<H50>" + TextManager.GetString("HEADER1");
		string E10_1 = "<E10>";
		string C40_1 = "<C40>" + TextManager.GetString("CONTENT1");
		string E25_2 = "<E25>";
		string H50_2 = "<H50>" + TextManager.GetString("HEADER2");
		string E10_2 = "<E10>";
		string C40_2 = "<C40>" + TextManager.GetString("CONTENT2");
		string E25_3 = "<E25>";
		string H50_3 = "<H50>" + TextManager.GetString("HEADER3");
		string E10_3 = "<E10>";
		string H35_1 = "<H35>" + TextManager.GetString("HEADER4");
		string C40_3 = "<C40>" + TextManager.GetString("CONTENT4");
		string E25_5 = "<E25>";
		string H35_2 = "<H35>" + TextManager.GetString("HEADER5");
		string C40_4 = "<C40>" + TextManager.GetString("CONTENT5");
		string E25_6 = "<E25>";
		string H35_3 = "<H35>" + TextManager.GetString("HEADER6");
		string C40_5 = "<C40>" + TextManager.GetString("CONTENT6");
		string E25_7 = "<E25>";
		string H35_4 = "<H35>" + TextManager.GetString("HEADER7");
		string C40_6 = "<C40>" + TextManager.GetString("CONTENT7");
		string E10_5 = "<E10>";
		string C40_7 = "<C40>" + TextManager.GetString("CONTENT8");

		// The Russian layout adds the HEADER7 block and CONTENT8 after CONTENT6; other languages
		// end at CONTENT6.
		if (Application.systemLanguage == SystemLanguage.Russian)
		{
			rules = E25 + "_" + H50_1 + "_" + E10_1 + "_" + C40_1 + "_" + E25_2 + "_" + H50_2 + "_" + E10_2 + "_" + C40_2 + "_" + E25_3 + "_" + H50_3 + "_" + E10_3 + 
				"_" + H35_1 + "_" + C40_3 + "_" + E25_5 + "_" + H35_2 + "_" + C40_4 + "_" + E25_6 + "_" + H35_3 + "_" + C40_5 + "_" + E25_7 + "_" + H35_4 + "_" + C40_6 + "_" + E10_5 + "_" + C40_7;
		}
		else
		{
			rules = E25 + "_" + H50_1 + "_" + E10_1 + "_" + C40_1 + "_" + E25_2 + "_" + H50_2 + "_" + E10_2 + "_" + C40_2 + "_" + E25_3 + "_" + H50_3 + "_" + E10_3 + 
				"_" + H35_1 + "_" + C40_3 + "_" + E25_5 + "_" + H35_2 + "_" + C40_4 + "_" + E25_6 + "_" + H35_3 + "_" + C40_5;
		}
	}

	public void OnBtnClick(string nameBtn)
	{
		if(nameBtn == "escape")
		{
			Clear ();
		}
		OnResult(this, new LogicEventArgs ("EventOnBtnClicked", new object[]{nameBtn}));
	}

	public void Show(params object[] args)
	{
		// Each call adds a full set of elements; nothing is removed until Clear runs from the
		// escape button.
		string[] rulesDraw = rules.Split ('_');
		foreach(string s in rulesDraw)
		{
			// Every tag is five characters, so for "<H50>Title" the prefix is "H50" and the
			// content is "Title", while a bare "<E25>" gives empty content.
			string prefix = s.Substring(1, 3);
			string content = s.Substring(5, s.Length-5);
			CreateElement(prefix, content);
		}
	}

	//EXX - empty element
	//HXX - text element
	//CXX - mini text element
	private void CreateElement(string prefix, string content)
	{
		Debug.Log(prefix + " " + content);
		// The prefix is also the Resources path, so a prefab must exist for every tag used.
		GameObject go = (GameObject)Instantiate(Resources.Load(prefix));
		go.transform.SetParent(Content, false);
		// The E25 and E10 prefabs get no text.
		if (prefix == "H50" || prefix == "C40" || prefix == "H35") {
			go.GetComponent<Text> ().text = content;
		}
		ruleElements.Add (go);
	}

	private void Clear()
	{
		foreach (GameObject go in ruleElements) {
			Destroy(go);
		}
		// The list is emptied after the objects are destroyed, so a later Show starts fresh.
		while (ruleElements.Count > 0) {
			ruleElements.RemoveAt (0);
		}
	}
}
