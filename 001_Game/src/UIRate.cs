using UnityEngine;
using Dorrimex.UI;

public class UIRate : UIBehaviour<UIRate>
{
    public GameObject CloseBtn;

    public override void Awake()
    {
        base.Awake();
        // Uses layer 2 so the dialog sits above the normal UI layer.
        Layer = UILayer.Layer2;
    }
    // Use this for initialization
    void Start()
    {
        this.UIEventListener(CloseBtn).onClick = (go, data) =>
        {
            this.Back();
        };
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
