using UnityEngine;

namespace Assets.Scripts.Game.Core
{
    /// <summary>
    /// What is kept for the player between games.
    /// </summary>
    public class PlayerData
    {
        public static readonly PlayerData inst = new PlayerData();

        const string TeachingKey = "IsTeaching";

        /// <summary>
        /// Whether the teaching has been done once.
        /// </summary>
        public bool GetIsTeaching()
        {
            return PlayerPrefs.GetInt(TeachingKey, 0) == 1;
        }

        public void SetIsTeaching()
        {
            PlayerPrefs.SetInt(TeachingKey, 1);
        }
    }
}
