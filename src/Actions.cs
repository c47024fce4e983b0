namespace RewiredConsts
{
    /// <summary>
    /// The ids of the input actions, as Rewired's editor exports them.
    /// </summary>
    public static class Actions
    {
        public const int UISubmit = 0;
        public const int UICloseEditingTool = 1;
        public const int UIEditName = 2;
        public const int UISwitchPageLeft = 3;
        public const int UISwitchPageRight = 4;
    }
}
