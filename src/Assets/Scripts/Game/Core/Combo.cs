/*
 * Shows a combo count on a FairyGUI panel: Awake looks up the text component and two transitions,
 * and SetCombo writes the number and plays both, returning this object to the pool when the
 * "combo" transition finishes.
 */
using FairyGUI;
using UnityEngine;

namespace Assets.Scripts.Game.Core
{
    public class Combo : MonoBehaviour
    {
        [SerializeField]
        private UIPanel _uiPanel;

        private GTextField _comboTxt;
        private GComponent _comboCom;
        private Transition _action;
        private Transition _lightAction;

        Transform _transform;
        GameObject _gameObject;

        void Awake()
        {
            _transform = transform;
            _gameObject = gameObject;
            GComponent blackCom = _uiPanel.ui;
            _comboCom = blackCom.GetChild("txtCom").asCom;
            _comboTxt = _comboCom.GetChild("txt").asTextField;
            _action = blackCom.GetTransition("combo");
            _lightAction = blackCom.GetTransition("light");
            // Both elements go on the "Combo" sort layer, the text with order 0 and the "light"
            // child with order 10.
            Framework.UI.FGUIUtils.SetSortLayerName(_comboCom, "Combo", 0);
            Framework.UI.FGUIUtils.SetSortLayerName(blackCom.GetChild("light"), "Combo", 10);
        }

        public void SetCombo(int cnt)
        {
            _comboTxt.text = cnt + string.Empty;
            _action.Play(ShowFinish);
            _lightAction.Play();
        }

        void ShowFinish()
        {
            // Runs only as the "combo" transition's completion callback, so pooling waits for that
            // animation and not for "light".
            engine.pools.Pools.Free(_gameObject, false);           
        }
    }
}
