/*
 * Holds one level target's UI parts: its image, check mark and count text, plus the target it
 * shows.
 */
using UnityEngine;
using Game;
using UnityEngine.UI;
using Dorrimex;

public class CollectTarget : MonoBehaviour {

    public LevelTargetBase Target
    {
        get; set;
    }


    public Image Image;
    public GameObject Check;
    public Text Count;


	void Start () {
    }
	
	void Update () {
    }

}
