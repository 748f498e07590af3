/// <summary>
/// 使用统计接口
/// </summary>
public interface AnalyticsInterface
{
}
