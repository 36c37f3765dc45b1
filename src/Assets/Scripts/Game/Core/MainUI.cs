/*
 * Keeps the score and the power meter for the game screen, and writes both to FairyGUI text fields
 * after each change. Awake finds the fields and controllers by child name, stores itself as the
 * shared instance and resets. AddScore and AddPow raise the counts, and a full meter calls the
 * player's power start. After StartPowTime, Update drains the meter over the given seconds and
 * then zeroes the steps.
 */
using FairyGUI;
using UnityEngine;

namespace Assets.Scripts.Game.Core
{
    /// <summary>
    /// The screen over the game: score, power meter, teaching and game-over score.
    /// </summary>
    public class MainUI : MonoBehaviour
    {
        public static MainUI inst;

        [SerializeField]
        private UIPanel _uiPanel;

        /// <summary>
        /// Steps that fill the power meter.
        /// </summary>
        public int _powMax = 5;

        private GTextField _scoreTxt;
        private GTextField _powTxt;
        private GTextField _overScoreTxt;
        private Controller _teachingCtr;
        private Controller _overCtr;

        int _score;
        int _pow;
        float _powTime;
        float _powTimeLeft;

        void Awake()
        {
            inst = this;
            GComponent com = _uiPanel.ui;
            _scoreTxt = com.GetChild("score").asTextField;
            _powTxt = com.GetChild("pow").asTextField;
            _overScoreTxt = com.GetChild("overScore").asTextField;
            _teachingCtr = com.GetController("teaching");
            _overCtr = com.GetController("over");
            ResetGame();
        }

        public void ResetGame()
        {
            _score = 0;
            _pow = 0;
            _powTimeLeft = 0;
            ShowTeaching(-1);
            ShowGameOver(false);
            Refresh();
        }

        public void AddScore(int score)
        {
            _score += score;
            Refresh();
        }

        /// <summary>
        /// One step of the power meter; a full meter starts the power flight.
        /// </summary>
        public void AddPow()
        {
            _pow++;
            Refresh();
            // The check uses >=, so each further step while the meter is still full calls StartPow
            // again.
            if (_pow >= _powMax)
            {
                Player.inst.StartPow();
            }
        }

        /// <summary>
        /// The meter empties over this many seconds.
        /// </summary>
        public void StartPowTime(float time)
        {
            _powTime = time;
            _powTimeLeft = time;
        }

        void Update()
        {
            if (_powTimeLeft > 0)
            {
                _powTimeLeft -= Time.deltaTime;
                // When the time runs out, the step count also returns to 0, and the Refresh below
                // still runs this frame, so the meter shows 0%.
                if (_powTimeLeft <= 0)
                {
                    _powTimeLeft = 0;
                    _pow = 0;
                }
                Refresh();
            }
        }

        /// <summary>
        /// Shows teaching 0 or 1; -1 hides it.
        /// </summary>
        public void ShowTeaching(int idx)
        {
            // Controller page 0 is the hidden state, so -1 selects page 0, and teachings 0 and 1
            // select pages 1 and 2.
            _teachingCtr.selectedIndex = idx + 1;
        }

        public void ShowGameOver(bool show)
        {
            // The final score text is set even when hiding.
            _overScoreTxt.text = _score.ToString();
            _overCtr.selectedIndex = show ? 1 : 0;
        }

        private void Refresh()
        {
            _scoreTxt.text = _score.ToString();
            // While the drain runs, the meter shows time left over total time, else steps over
            // _powMax: 3 of 5 steps shows 60%, and 1.5 of 3 seconds left shows 50%.
            float fill = _powTimeLeft > 0 ? _powTimeLeft / _powTime : (float)_pow / _powMax;
            _powTxt.text = Mathf.RoundToInt(fill * 100) + "%";
        }
    }
}
