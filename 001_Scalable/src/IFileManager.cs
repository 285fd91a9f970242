using System.Threading.Tasks;

namespace Scalable
{
    /// <summary>ファイル入出力を行います。</summary>
    public interface IFileManager
    {
        /// <summary>ファイルを保存</summary>
        Task Save(string filename, byte[] saveData);

        /// <summary>ファイルを読み込む</summary>
        byte[] Read(string filename);

        /// <summary>データファイルの格納先を返す</summary>
        string GetLocalPath();
    }
}
