using Dorrimex.UI;
using GameClient;
using UnityEngine;

/// <summary>
/// Loading screen on the Tip layer (set in its prefab), shown by Client.Start. It starts the
/// client's loading; when that is done the client hides Loading and shows BackGroundItem, and
/// tapping that item starts play.
/// </summary>
public class UILoading : UIBehaviour<UILoading>
{
    public GameObject Loading;
    public GameObject BackGroundItem;

    void Start()
    {
        UIEventListener.Get(BackGroundItem).onClick = (go, data) =>
        {
            Client.Ins.StartPlay();
        };

        // Run on the client rather than on this screen, so hiding the screen cannot stop the
        // loading.
        Client.Ins.StartCoroutine(Client.Ins._loading());
    }
}
