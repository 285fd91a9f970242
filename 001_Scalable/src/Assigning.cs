namespace Scalable
{
    /// <summary>スケジュール割当結果</summary>
    public enum Assigning
    {
        /// <summary>OK</summary>
        None,

        /// <summary>OK</summary>
        Ok,

        /// <summary>スケジュール数が上限を超過</summary>
        Limit,

        /// <summary>スケジュールの時間帯が重複</summary>
        Overlap
    }
}
