namespace Scalable
{
    /// <summary>ベースとなる濃度の取得</summary>
    public interface IBaseDensity
    {
        /// <summary>ベースとなる濃度を取得</summary>
        DensityResult Get();
    }
}
