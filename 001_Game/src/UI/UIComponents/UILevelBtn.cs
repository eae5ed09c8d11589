using Dorrimex.UI;
using Game;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UIComponents
{
    /// <summary>
    /// Level button on a map page: shows the level's name, its locked or unlocked look and the
    /// stars earned. Tapping an unlocked level opens its play popup; a locked one does nothing.
    /// </summary>
    public class UILevelBtn : MonoBehaviour
    {
        public Text LevelText;
        public GameObject LockObj;
        public GameObject UnlockObj;
        public GameObject[] StarNum;

        public LevelData Level { get; private set; }

        void Awake()
        {
            UIEventListener.Get(gameObject).onClick = (go, data) =>
            {
                if (Level.Lock)
                {
                    return;
                }

                UIMenuPlay.Ins.Level = Level;
                UIMenuPlay.Ins.Show();
            };
        }

        public void SetData(LevelData level)
        {
            Level = level;
            LevelText.text = level.LevelName;
            LockObj.SetActive(level.Lock);
            UnlockObj.SetActive(!level.Lock);
            StarNum[0].SetActive(level.Star1);
            StarNum[1].SetActive(level.Star2);
            StarNum[2].SetActive(level.Star3);
        }
    }
}
