namespace Scalable
{
    /// <summary>ローカライズのユーティリティクラスです。</summary>
    public interface ILocalizer
    {
        /// <summary>現在のロケールを返す</summary>
        string GetCurrent();

        /// <summary>Localize.Locateの各種文字列を実地に切り替える</summary>
        void SetLocale();
    }
}
