/*
 * Boost shop panel. The close button backs out of it, and the info button opens UIBoostInfo
 * without backing out of the shop first.
 */
using Dorrimex.Data.Persistent;
using Dorrimex.UI;
using Game;
using UnityEngine;
using UnityEngine.UI;

public class UIBoostShop : UIBehaviour<UIBoostShop> {

    public GameObject CloseBtn;
    public GameObject InfoBtn;

	void Start () {
        UIEventListener.Get(CloseBtn).onClick = (go, data) =>
          {
              Back();
          };
        UIEventListener.Get(InfoBtn).onClick = (go, data) =>
        {
            UIBehaviour<UIBoostInfo>.Ins.Show();
        };
    }
	
	void Update () {
		
	}
}
