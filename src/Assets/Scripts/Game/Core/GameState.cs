namespace Assets.Scripts.Game.Core
{
    public enum GameState
    {
        /// <summary>
        /// The menu, until a game runs (the player moving in included)
        /// </summary>
        Main,
        Run,
        Over
    }
}
