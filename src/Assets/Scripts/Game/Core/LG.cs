namespace Assets.Scripts.Game.Core
{
    /// <summary>
    /// Log switch: debug lines are written only while it is on.
    /// </summary>
    public static class LG
    {
        public static bool Debug = false;
    }
}
