namespace Valtanix.Logging
{
    public class Logger
    {
    }

    /// <summary>
    /// A service that sets up logging; services that log from their start initialize after it.
    /// </summary>
    public interface ILoggerConfiguratorService
    {
    }
}
