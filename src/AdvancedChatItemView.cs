/*
 * A chat entry view: SetData shows name, avatar and color, links the message model back to this
 * view and has the parent chat build the text inside container, and a click returns the model to
 * the parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdvancedChatItemView : MonoBehaviour 
{
    public Text username;
	public Image avatar;
    
    private IMessage model;
	
    public Color[] colors;
	
	private AdvancedChatView parent;
	
    public GameObject container;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{	
	}

    /// <summary>
    /// The model must be an AdvancedChatMsg and index must lie within colors, or the cast or the
    /// lookup throws.
    /// </summary>
    public void SetData(IMessage model,string username,Sprite spr,string text,int index, AdvancedChatView p)
	{
        this.model = model;
        ((AdvancedChatMsg)this.model).View = this;
        this.username.text = username.ToUpper();
		avatar.sprite = spr;
		this.username.color = colors[index];
		this.parent = p;
        parent.emojiCreator.CreateEmojiText(text, container);
	}

	public void Destroy()
	{
		Destroy(gameObject,0.01f);
	}
	
	public void OnClick()
	{
        parent.OnItemClick(this.model);
	}
}
