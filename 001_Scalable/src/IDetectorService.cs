using System.Collections.Generic;

namespace Scalable
{
    /// <summary>
    /// マシン名から対象となる DC3200 のアドレスを取得します。
    /// </summary>
    public interface IDetectorService
    {
        /// <summary>
        /// 端末が接続する機器（DC3200）を検出する
        /// </summary>
        IEnumerable<string> Run();
    }
}
