/*
 * Ends the game when the body collider touches any object tagged CircleGroundLine. Player turns
 * this collider on only while outside a ring, and turns it off for pows and landings.
 */
using UnityEngine;

namespace Assets.Scripts.Game.Core
{
    /// <summary>
    /// 玩家碰撞——检测胜负
    /// </summary>
    public class Player_Collision : MonoBehaviour
    {

        private void Awake()
        {
            _collider = GetComponent<BoxCollider2D>();
        }
        public void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.CompareTag("CircleGroundLine"))
            {
                if (LG.Debug)
                {
                    Debug.Log("Player_Collision enter2d...." + collision.name+",gameover...");
                }
                GameManagers.inst.GameOver();
            }
        }
        public Collider2D _collider;
    }
}
