/*
 * Shop panel whose only behaviour is calling Back when its close button is clicked.
 */
using Dorrimex;
using Dorrimex.UI;
using Dorrimex.Util;
using GameClient;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class UIGemsShop : UIBehaviour<UIGemsShop>
{
    public GameObject CloseBtn;

    void Start()
    {
        UIEventListener.Get(CloseBtn).onClick = (go, data) =>
        {
            Back();
        };
    }

    void Update()
    {
    }
}
