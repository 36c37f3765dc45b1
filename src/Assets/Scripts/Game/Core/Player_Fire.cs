/*
 * Keeps exactly one of the player's three flame children active. Awake looks up the children named
 * InitStart, Run and Pow. Each Switch method passes its own child to Show, which activates that
 * one and deactivates the other two.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Core
{
    /// <summary>
    /// 玩家火焰: one child object for each state, the others hidden
    /// </summary>
    public class Player_Fire : MonoBehaviour
    {
        GameObject _initStartFire;
        GameObject _runFire;
        GameObject _powFire;

        private void Awake()
        {
            // If a child with this name is missing, Find gives null and reading .gameObject
            // throws.
            _initStartFire = transform.Find("InitStart").gameObject;
            _runFire = transform.Find("Run").gameObject;
            _powFire = transform.Find("Pow").gameObject;
        }

        public void SwitchInitStartGameStatus()
        {
            Show(_initStartFire);
        }

        public void SwitchRunStatus()
        {
            Show(_runFire);
        }

        public void SwitchPowStatus()
        {
            Show(_powFire);
        }

        private void Show(GameObject fire)
        {
            _initStartFire.SetActive(fire == _initStartFire);
            _runFire.SetActive(fire == _runFire);
            _powFire.SetActive(fire == _powFire);
        }
    }
}
