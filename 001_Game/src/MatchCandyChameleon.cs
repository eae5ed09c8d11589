using UnityEngine;

/// <summary>
/// Empty MonoBehaviour with no match logic.
/// </summary>
public class MatchCandyChameleon : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
