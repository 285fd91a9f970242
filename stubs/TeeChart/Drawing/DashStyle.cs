// Stand-in for TeeChart's line dash styles.
namespace Steema.TeeChart.Drawing
{
    public enum DashStyle
    {
        Solid,
        Dash,
    }
}
