/*
 * Shows a floating combo-score popup. Awake caches the panel's transition, score child and
 * controller that Show relies on, so Show must follow Awake. Show places the popup just above the
 * given point, picks a score tier, adds it to the main UI score and plays the transition, whose
 * finish callback returns the object to the pool.
 */
using engine;
using engine.pools;
using FairyGUI;
using UnityEngine;
using Assets.Scripts.Framework.UI;

namespace Assets.Scripts.Game.Core
{
    public class ShowScore : MonoBehaviour
    {
        private Transform _transform;
        private GameObject _gameObject;

        [SerializeField]
        private UIPanel _uiPanel;

        private GComponent _com;

        private Transition _action;

        private Controller _ctr;

        private GComponent _scoreCom;

        void Awake()
        {
            this._transform = this.transform;
            this._gameObject = this.gameObject;
            this._com = this._uiPanel.ui;
            this._action = this._com.GetTransition("t0"); 
            this._scoreCom = this._com.GetChild("scoreCom").asCom;
            FGUIUtils.SetSortLayerName(this._scoreCom, "Combo", 10);
            this._ctr = this._scoreCom.GetController("c1");
        }

        public void Show(int comboCnt,Vector2 pos)
        {
            pos.y += 0.1f;
            this._transform.position = pos;

            // 40 or more gives 400 and view 3, 30–39 gives 300, 1–29 gives 200, and 0 or negative
            // gives 100 with view 0.
            int addScore = 0;
            if (comboCnt >= 40)
            {
                addScore = 400;
                _ctr.selectedIndex = 3;
            }
            else if (comboCnt >= 30)
            {
                addScore = 300;
                _ctr.selectedIndex = 2;
            }
            else if (comboCnt >= 1)
            {
                addScore = 200;
                _ctr.selectedIndex = 1;
            }
            else
            {
                addScore = 100;
                _ctr.selectedIndex = 0;
            }

            MainUI.inst.AddScore(addScore);
            this._action.Play(ShowFinish);
        }

        private void ShowFinish()
        {
            Pools.Free(this._gameObject,false);
        }

    }
}
