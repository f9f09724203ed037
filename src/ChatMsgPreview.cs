using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One phrase row inside a pack; idMsg is the key passed back to the controller on click.
/// </summary>
public class ChatMsgPreview : MonoBehaviour
{
    public Text msgText;
    public GameObject checkBox;
    public Image checkedImage;
    public Image previewBgImage;
    public GameObject spacingObj;

    public int idMsg;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
