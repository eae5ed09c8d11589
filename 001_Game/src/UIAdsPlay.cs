/*
 * The play button closes this panel, shows the game screen and starts the level held by
 * UIMenuPlay.
 */
using Dorrimex.UI;
using UnityEngine;

public class UIAdsPlay : UIBehaviour<UIAdsPlay> {

    public GameObject PlayBtn;

	public override void Awake () {
        base.Awake();
	}
	
	void Start () {

        UIEventListener.Get(PlayBtn).onClick = (go, data) =>
        {
            Back();
            UIBehaviour<UI.UIGame>.Ins.Show();
            UIBehaviour<UI.UIGame>.Ins.GameStart(UIBehaviour<UIMenuPlay>.Ins.Level);
        };

    }
	
	void Update () {
		
	}
}
