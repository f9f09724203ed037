/*
 * Sets every background image's sprite to the texture whose name equals the first element of the
 * nested argument array, stopping at the first match; if no texture matches, the images keep their
 * sprites.
 */
using ru.evrevex.durak;

using UnityEngine;
using UnityEngine.UI;

public class MainBgView : GameComponentBase, IGameComponent 
{
    public Image[] elementsBg;
    public Sprite[] textures;

    public override event ru.evrevex.logic.DLogicEvent OnResult;

    public void SetTexture(params object[] args)
    {
        string cardBackTexId = (string)(((object[])args[0])[0]);
        for(int i = 0; i < textures.Length; i++)
        {
            if(textures[i].name == cardBackTexId)
            {
                for(int j = 0; j < elementsBg.Length; j++)
                {
                   elementsBg[j].sprite = textures[i];
                }
            break;
            }
        }
    }
}
