/*
 * Displays one friend in an invite list: the name, an avatar once SetImage supplies one, and an
 * invite button that is disabled while the friend is marked as invited. Init links the view and
 * model both ways and subscribes to the model's invite changes. A click hands the model back to
 * the owning GameFriendsListView.
 */
using UnityEngine;
using UnityEngine.UI;
using ru.evrevex.durak;

public class SocialFriendsListItemView : MonoBehaviour {

    public Text username;
    public RawImage avatar;

    public Button invateBtn;

    public Sprite[] itemBgSprites;
    public Image itemBg;

    private GameFriendsListView controller;
    private IFriend model;

    public void Init(GameFriendsListView c, IFriend m, int ind) {
        controller = c;
        model = m;
        username.text = m.Name;
        // The avatar stays hidden until SetImage gives it a texture.
        avatar.enabled = false;

        ((SocialFriendToInvate)model).View = this;
        ((SocialFriendToInvate)model).OnIsInvatedChanged += HandleOnIsInvatedChanged;

        // Even and odd indices alternate between the two background sprites.
        if (ind % 2 == 0)
        {
            itemBg.sprite = itemBgSprites[0];
        } else {
            itemBg.sprite = itemBgSprites[1];
        }
    }

    public void OnClickBtn() {
        controller.OnItemClickBtn(model);
    }

    public void Destroy() {
        // The GameObject is destroyed 0.1 seconds later.
        Destroy(gameObject, 0.1f);
    }

    private void HandleOnShowChange(object[] args) {
        gameObject.SetActive((bool)args[0]);
    }

    public void SetImage(Texture image) {
        if(avatar != null) {
            avatar.enabled = true;
            avatar.texture = image;
        }
    }

    private void HandleOnIsInvatedChanged(object[] args) {
        Debug.Log((bool)args[0]);
        invateBtn.interactable = !(bool)args[0];
    }
}
