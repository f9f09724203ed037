/*
 * Runs the startup screen: it loads the language, offers login buttons, retries a remembered login
 * and then loads the DurakPortrait scene. On the first frame, CheckRegistrationEarlier reads the
 * saved auth type and either shows the buttons or starts a login. The wait ends with LoginResult
 * or a 10-second timeout in Update. The quitKey flag lets Escape quit only while the buttons are
 * on offer, and ChangeScene hides the buttons, shows the advice panel and loads the scene after a
 * one-second coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SceneLoaderController : MonoBehaviour
{
	public VkAuthController vkController;
	public FBAuthContoller fbContoller;
	public GPlusAuthController gpController;

	public GameObject alController;

    public Text gameNameText;
    public Text loadingText;

    public Button[] buttons;
    private bool authStart;
    private float df;
    private bool firstUpdate = true;

    /// <summary>
    /// Cleared while a login or scene change is under way, so Escape does not quit then.
    /// </summary>
    private bool quitKey = true;
 
	void Start()
	{
	    if (Application.systemLanguage == SystemLanguage.Russian) {
            TextManager.LoadLanguage("russian");
        }
        else {
            TextManager.LoadLanguage("english");
        }

        gameNameText.text = TextManager.GetString("Durak");
        loadingText.text = TextManager.GetString(" LOADING...");

        SetTextLocalization();
		gameNameText.enabled = true;
        loadingText.enabled = false;

        // Resets the stored VK user id, name and avatar to "-1" on every start.
        RefreshPlayerPrefs();

        quitKey = false;
        authStart = false;
        df = 0;
		alController.GetComponent<AdviceLoadingController> ().HideAdvice ();
		alController.SetActive (false);
	}

    void Update()
    {
        // Runs once, on the first frame after Start.
        if (firstUpdate)
        {
            firstUpdate = false;
            CheckRegistrationEarlier();
        }

        if (Input.GetKeyDown(KeyCode.Escape) && quitKey==true) {
            Application.Quit();
        }

        if (authStart)
        {
            df += Time.deltaTime;
            // If no LoginResult arrives within 10 seconds, the buttons come back and Escape works
            // again; a later result is still handled by LoginResult.
            if (df > 10f)
            {
                authStart = false;
                df = 0;
                Debug.Log("10 sec off");
                quitKey = true;
                gameNameText.enabled = true;
                SetActiveButton(true);
            }
        }
    }
    
	public void OnBtnClick (string name)
	{
		// Only "vk" and "guest" are handled; other names do nothing.
		switch (name) {
            case "vk" :
                quitKey = false;
                authStart = true;
                vkController.Login();
                break; 
			case "guest":
                quitKey = false;
				ChangeScene();
				break;
		}
	}

	public void LoginResult(string result)
	{
        // Any result ends the timeout; strings other than "success" and "failed" change nothing
        // else.
        authStart = false;
		switch(result)
		{
            case "success" : ChangeScene(); break;
            case "failed": quitKey = true; SetActiveButton(true); break;
		}
	}

    private void CheckRegistrationEarlier()
    {
        // A value of 0, the default when nothing is stored, shows the buttons. Values 1, 2 and 3
        // hide them and start gpController, vkController or fbContoller, and any other value goes
        // straight to the scene.
        int authtype = PlayerPrefs.GetInt("authtype", 0);
        Debug.Log("AUTH TYPE: " + authtype);
        switch (authtype)
        {
            case 0: quitKey = true; gameNameText.enabled = true; SetActiveButton(true); break;
            case 1: authStart = true; SetActiveButton(false); gpController.Login(); break;
            case 2: authStart = true; SetActiveButton(false); vkController.Login(); break;
            case 3: authStart = true; SetActiveButton(false); fbContoller.Login(); break;
            default: ChangeScene(); break;
        }
    }

    private void SetActiveButton(bool isActive)
    {
        foreach (Button btn in buttons)
        {
            btn.interactable = isActive;
            // Buttons are both made non-interactable and deactivated.
            btn.gameObject.SetActive(isActive);
        }
    }

    private void ChangeScene()
    {
        SetActiveButton(false);
        alController.SetActive(true);
        alController.GetComponent<AdviceLoadingController>().SetAdvice();
        alController.GetComponent<AdviceLoadingController>().ShowAdvice();
        gameNameText.enabled = false;
        loadingText.enabled = true;
        // The coroutine is started by name and waits one second before the scene loads.
        StartCoroutine("TestCoroutine", 1f);
    }

    private IEnumerator TestCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);

        Application.LoadLevel("DurakPortrait");
    }

    private void RefreshPlayerPrefs()
    {
        PlayerPrefs.SetString ("vk_user_info_id", "-1");
        PlayerPrefs.SetString ("vk_user_info_name", "-1");
        PlayerPrefs.SetString ("vk_user_info_ava", "-1");
        PlayerPrefs.Save ();
    }

    private void SetTextLocalization()
    {
        foreach (Button btn in buttons)
        {
            if (btn != null)
            {
                string name = btn.name;
                // Each button's GameObject name is its localization key.
                btn.GetComponentInChildren<Text>().text = TextManager.GetString(name);
            }
        }
    }
}
