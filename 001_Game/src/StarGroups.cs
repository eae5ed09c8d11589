/*
 * Star rating row. Clicking a child star button lights that star and every star before it, stores
 * the 1-based rating in Value and fires onValueChange.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class StarGroups : MonoBehaviour
{
    public int Value;
    public UnityEvent onValueChange;

    Button[] stars;

    private void Awake()
    {
        stars = GetComponentsInChildren<Button>();
        for (int i = 0; i < stars.Length; i++)
        {
            // A local copy, so each listener captures its own button rather than the loop
            // variable.
            var btn = stars[i];
            btn.onClick.AddListener(() =>
            {
                OnClickStar(btn);
            });
            // A button's first child is its lit marker, and all markers start hidden.
            btn.transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    void OnClickStar(Button button)
    {
        // The sibling index is the star position, so the buttons must be the only siblings and in
        // order. For example, clicking the third button (index 2) lights stars 0–2 and sets Value
        // to 3.
        int index = button.transform.GetSiblingIndex();
        for (int i = 0; i < stars.Length; i++)
        {
            var go = stars[i].transform.GetChild(0).gameObject;
            if (i < index+1)
            {
                go.SetActive(true);
            }
            else
            {
                go.SetActive(false);
            }
        }
        Value = index + 1;
        onValueChange.Invoke();
    }
}
