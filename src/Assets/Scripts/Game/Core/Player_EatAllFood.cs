/*
 * Pulls food to the player. Food that enters this trigger has its collider turned off, is flagged,
 * and joins a queue. On each frame while the game runs, Update moves queued food toward the
 * player's current position. Once a piece is close enough, it is scored and freed. ClearData
 * empties the queue without freeing the food in it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.Core
{
    public class Player_EatAllFood : MonoBehaviour
    {
        [HideInInspector]
        public BoxCollider2D _collider;
        [HideInInspector]
        public Transform _transform;
        [HideInInspector]
        public GameObject _gameObject;

        // 吃掉的食物列表
        private List<Food> _eatList = new List<Food>();

        private void Awake()
        {
            _transform = this.transform;
            _gameObject = this.gameObject;
            _collider = _transform.GetComponent<BoxCollider2D>();
        }

        public void ClearData()
        {
            _eatList.Clear();
        }

        public void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.CompareTag("Food"))
            {
                Food food = collision.GetComponent<Food>();
                // Turning off the collider stops the same food from entering again and being
                // queued twice.
                food._collider.enabled = false;
                food._isPow = true;
                _eatList.Add(food);
            }
        }

        private void Update()
        {
            // While the game isn't running, queued food stays where it is until play resumes.
            if (GameManagers.inst.IsRun() && _eatList.Count > 0)
            {
                Vector3 playerPos = Player.inst._transform.position;

                for (int i = _eatList.Count - 1; i >= 0; i--)
                {
                    Food food = _eatList[i];
                    Vector3 foodPos = food._transform.position;

                    // Food moves at most 0.25 units per frame.
                    food._transform.position = Vector3.MoveTowards(foodPos, playerPos, 0.25f);

                    // The check uses the position from before this frame's step. A squared
                    // distance under 0.1 means within about 0.316 units, so food 0.3 units away is
                    // eaten.
                    if ((playerPos - foodPos).sqrMagnitude < 0.1)
                    {
                        EatFood(food);
                        // Removing the food after EatFood is safe because the loop runs backwards.
                        _eatList.RemoveAt(i);
                    }
                }
            }
        }

        private void EatFood(Food food)
        {
            Vector2 screenPos = food._transform.position;

            // Pulled food counts as a combo of 40, which scores 400, and adds no power.
            GameManagers.inst.Show_Score(40, screenPos);

            food.Free();
        }
    }
}
