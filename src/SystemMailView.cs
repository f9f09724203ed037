/*
 * Binds one system mail item to its list row: it shows the mail title, registers the row as the
 * mail's view, and forwards button clicks, tagged by button name, to the mail controller.
 */
using UnityEngine;
using UnityEngine.UI;
using ru.evrevex.durak;

public class SystemMailView : MonoBehaviour
{
	public Text username;
	public Text title;
	public Button showBtn;
	
	MailController controller;
	IMail model;
	

	public void Init(MailController c, IMail m)
	{
		controller = c;
		model = m;

		username.text = "BRIGHTLEAF GAMES";
		// The model must be a SystemMail; other IMail types fail on this cast.
		title.text = ((SystemMail)m).Title;


		((SystemMail)model).View = this;
	}

	public void OnClickBtn(string nameBtn)
	{
		controller.OnItemClickBtn(model, nameBtn);
	}

	public void Destroy()
	{
		// Removes the row's GameObject after a 0.1-second delay.
		Destroy(gameObject, 0.1f);
	}
}
