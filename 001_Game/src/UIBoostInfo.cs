/*
 * Boost info panel. Its close button only backs out of it.
 */
using Dorrimex.UI;
using UnityEngine;

public class UIBoostInfo : UIBehaviour<UIBoostInfo> {

    public GameObject CloseBtn;


	public override void Awake () {
        base.Awake();
	}
	
	void Start () {

        UIEventListener.Get(CloseBtn).onClick = (go, data) =>
        {
            Back();
        };
    }
	
	void Update () {
		
	}
}
