namespace Scalable
{
    /// <summary>アクション モード</summary>
    public enum ActionMode
    {
        /// <summary>再起動</summary>
        Reboot,
        /// <summary>シャットダウン</summary>
        Shutdown
    }
}
