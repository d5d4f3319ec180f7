namespace BrameTo
{
    /// <summary>
    /// The mask a traced tile shows: an end of the trace, a straight piece or a turn.
    /// </summary>
    public enum MaskShowMode
    {
        Default,
        TapOne,
        OriginToUp,
        OriginToDown,
        OriginToLeft,
        OriginToRight,
        Up,
        Down,
        Left,
        Right,
        UpToLeft,
        LeftToUp,
        UpToRight,
        RightToUp,
        BottomToLeft,
        LeftToBottom,
        BottomToRight,
        RightToBottom,
    }

    /// <summary>
    /// The direction from one traced tile to the next.
    /// </summary>
    public enum PointerMoveDirection
    {
        Default,
        Up,
        Down,
        Left,
        Right,
    }
}
