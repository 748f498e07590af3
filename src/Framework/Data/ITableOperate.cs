namespace Framework.Data
{
    /// <summary>
    /// Implemented by every Tab_* row class; nothing calls through it.
    /// </summary>
    public interface ITableOperate
    {
    }
}
