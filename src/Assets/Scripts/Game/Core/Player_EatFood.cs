/*
 * Scores food that the player touches directly and frees it. It also adds to the UI power meter
 * unless the player's _isStartPow flag is already set.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Core
{
    public class Player_EatFood : MonoBehaviour
    {
        public BoxCollider2D _collider;

        private void Awake()
        {
            _collider = this.GetComponent<BoxCollider2D>();
        }

        public void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.CompareTag("Food"))
            {
                Food food = collision.GetComponent<Food>();
                EatFood(food);
            }
        }

        private void EatFood(Food food)
        {
            // 显示分数
            Vector2 screenPos = food._transform.position;

            // Food eaten on contact counts as a combo of 30, which scores 300.
            GameManagers.inst.Show_Score(30, screenPos);

            food.Free();

            // Food eaten while _isStartPow is set still scores but adds no power.
            if (!Player.inst._isStartPow)
            {
                MainUI.inst.AddPow();
            }
        }
    }
}
