namespace Scalable
{
    /// <summary>ルーバー</summary>
    public enum Louver
    {
        /// <summary>無し</summary>
        NoUse,

        /// <summary>スイング</summary>
        Swing,

        /// <summary>1</summary>
        F1,

        /// <summary>2</summary>
        F2,

        /// <summary>3</summary>
        F3,

        /// <summary>4</summary>
        F4,

        /// <summary>5</summary>
        F5,

        /// <summary>停止</summary>
        Stop
    }
}
