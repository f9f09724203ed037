// Stand-in for the ShowOffEmoji plugin: no emoji art is shipped, so a message becomes a plain Text child of its container.
using UnityEngine;
using UnityEngine.UI;

public class ShowOffEmoji : MonoBehaviour
{
    public void CreateEmojiText(string text, GameObject container)
    {
        GameObject line = new GameObject("EmojiText");
        line.transform.SetParent(container.transform, false);
        line.AddComponent<Text>().text = text;
    }
}
